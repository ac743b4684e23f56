/*
 * Holds the state for the DogDetail page as fields and properties of a partial class: an injected
 * messenger service, the selected tab id, an extra error list, a first-load flag, the current
 * page, card styling, dropdown option lists for sex, status and breed, the dog edit model, and a
 * list of splash types. A nested SplashTypeGrouping class pairs a splash type with nested lists of
 * jump grid rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Net.Http.Json;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogTitles;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.SplashJumps;
using Jaldezo.Shared.Models.Dogs;
using Havit.Blazor.Components.Web;
using Jaldezo.Shared.Constants;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace Jaldezo.Client.Pages.Dogs;

public partial class DogDetail
{
    /// <summary>
    /// Blazor sets injected properties after construction, so null! only silences the nullable
    /// warning until then.
    /// </summary>
    [Inject] private IHxMessengerService MessengerService { get; set; } = null!;

    /// <summary>
    /// The selected tab starts on "details".
    /// </summary>
    private string _persistentTabId = "details";

    private List<string> _additionalErrors = new();
    
    private bool _initialLoad = true;

    /// <summary>
    /// Paging is one-based, starting at the first page.
    /// </summary>
    private int CurrentPage { get; set; } = 1;

    private CardSettings _cardSettings = new CardSettings()
        { BodyCssClass = "dog-tp" };

    /// <summary>
    /// Each option uses the same letter for Name and Value, so the label shown is also the stored
    /// value.
    /// </summary>
    private List<DropdownItem> Sexes { get; set; } = new List<DropdownItem>
    {
        new() { Name = "M", Value = "M" },
        new() { Name = "F", Value = "F" },
    };

    /// <summary>
    /// Built from Enum.GetValues, so every DogStatus value appears once, in order of value, labelled
    /// with its enum name; adding a member to the enum adds an option here without further change.
    /// </summary>
    private List<DropdownItem<DogStatus>> Statuses { get; set; } = Enum.GetValues(typeof(DogStatus))
        .Cast<DogStatus>().Distinct().Select(m =>
        {
            return new DropdownItem<DogStatus>()
            {
                Name = m.ToString(),
                Value = m
            };
        }).ToList();
    
    /// <summary>
    /// Starts empty, so a dropdown bound to it shows no options until the list is filled.
    /// </summary>
    private List<DropdownItem> Breeds { get; set; } = new();
    
    private DogEditModel DogEditModel { get; set; } = new DogEditModel();
    
    private List<SplashType> aSplashTypes = new();

    public class SplashTypeGrouping
    {
        public SplashType SplashType { get; set; }
        
        /// <summary>
        /// Each inner list is its own collection of grid rows, all under the one SplashType above.
        /// </summary>
        public List<List<SplashJumpGridModel>> Jumps { get; set; }
    }
}
