/*
 * Runs the administration reference-data jobs through the client services: breeds, divisions,
 * titles, seasons, the event and judge pickers, global defaults, judges and their facilities,
 * tenants, feature flags and account types. Most tests add or read a record, change it, then read
 * it back through the same service, so the assertions check what the server stored rather than the
 * object that was sent. Two tests render pages or components with bUnit to check client-side
 * validation. The server is shared by every test in the class, so the season and feature-flag
 * tests put back the state they change.
 */
using Bunit;
using Jaldezo.Client.Pages.GlobalDefaults;
using Jaldezo.Client.Services.Api.AccountTypes;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Client.Services.Api.Divisions;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.Features;
using Jaldezo.Client.Services.Api.GlobalDefaults;
using Jaldezo.Client.Services.Api.Judges;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Client.Services.Api.Tenants;
using Jaldezo.Client.Services.Api.Titles;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.AccountTypes;
using Jaldezo.Shared.Models.Breeds;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Features;
using Jaldezo.Shared.Models.Judges;
using Jaldezo.Shared.Models.Seasons;
using Jaldezo.Shared.Models.Tenants;
using Jaldezo.Shared.Models.Titles;
using Jaldezo.Tests.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.ReferenceData;

/// <summary>The administration jobs, through the client's own services against the stand-in server.</summary>
public class ReferenceDataTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// A property with an expression body, so every access builds a new request and no test can
    /// alter another's paging.
    /// </summary>
    private static DataSourceRequest Page => new() { Page = 1, PageSize = 25 };

    private T Admin<T>() => server.Service<T>(ServerFactory.Admin);

    [Fact]
    public async Task Breeds_are_added_found_edited_and_deleted()
    {
        var breeds = Admin<BreedService>();

        // Add returns the new id in Data; the lowercase search below finds the capitalised name,
        // so grid search ignores case.
        var id = (await breeds.Add(new BreedEditModel { BreedName = "Portuguese Water Dog", BreedAb = "PWD" })).Data;
        var found = await breeds.GetGrid(new BreedGridFilterModel { SearchText = "portuguese", DataSourceRequest = Page });
        Assert.Equal([id], found.CurrentPageData.Select(b => b.Id));

        var breed = await breeds.GetById(id);
        breed.BreedAb = "PWDG";
        Assert.True((await breeds.Update(breed)).HttpResponseMessage.IsSuccessStatusCode);
        Assert.Equal("PWDG", (await breeds.GetById(id)).BreedAb);

        Assert.True((await breeds.Delete(id)).HttpResponseMessage.IsSuccessStatusCode);
        // After a delete, GetById returns null rather than throwing.
        Assert.Null(await breeds.GetById(id));
    }

    [Fact]
    public async Task A_breed_without_its_required_fields_is_refused_with_field_messages()
    {
        var response = await Admin<BreedService>().Add(new BreedEditModel { BreedAb = "X" });

        Assert.Equal(400, (int)response.HttpResponseMessage.StatusCode);
        // Only BreedName is reported, so the given BreedAb passes validation.
        Assert.Equal(["BreedName"], response.ModelStateErrors.Keys);
        // ShowInactive makes sure the refused breed was not stored even as an inactive row.
        var grid = await Admin<BreedService>().GetGrid(new BreedGridFilterModel { ShowInactive = true, DataSourceRequest = Page });
        Assert.DoesNotContain(grid.CurrentPageData, b => b.BreedAb == "X");
    }

    [Fact]
    public async Task Grids_hide_inactive_rows_unless_asked_and_deleting_a_missing_row_fails()
    {
        var breeds = Admin<BreedService>();

        var active = await breeds.GetGrid(new BreedGridFilterModel { DataSourceRequest = Page });
        var all = await breeds.GetGrid(new BreedGridFilterModel { ShowInactive = true, DataSourceRequest = Page });

        // The default grid leaves out inactive rows; ShowInactive brings them back.
        Assert.DoesNotContain(active.CurrentPageData, b => !b.IsActive);
        Assert.Contains(all.CurrentPageData, b => !b.IsActive);
        // Deleting an unknown id comes back as a failed response.
        Assert.False((await breeds.Delete("no-such-breed")).HttpResponseMessage.IsSuccessStatusCode);
    }

    [Fact]
    public async Task A_division_is_saved_under_its_title_and_offered_to_the_title_editor()
    {
        var divisions = Admin<DivisionService>();

        var id = (await divisions.Add(new DivisionEditModel { Title = "Grand Master", Class = "Open", Type = SplashType.HydroDash, Start = 25, End = 29.99m, Order = 9 })).Data;

        var row = (await divisions.GetGrid(new DivisionGridFilterModel { SearchText = "grand", DataSourceRequest = Page })).CurrentPageData.Single();
        // The grid shows the division's Title as its Name.
        Assert.Equal((id, "Grand Master", SplashType.HydroDash, 9), (row.Id, row.Name, row.Type, row.Order));
        // The title editor's division dropdown offers divisions by name, which matches how a title
        // names its division below.
        Assert.Contains(await divisions.GetDropdownForTitleAsync(), d => d.Name == "Grand Master");
        Assert.Contains(await divisions.GetList(), d => d.Id == id);
    }

    [Fact]
    public async Task A_title_shows_its_legs_and_the_splash_type_of_its_division()
    {
        var titles = Admin<TitleService>();

        // The title links to its division by name rather than id.
        await titles.Add(new TitleEditModel { TitleName = "Hydro Master", TitleAb = "HM", TitleAwardType = "Legs", TitleLegs = 7, Division = "Hydro Dash Open" });

        var row = (await titles.GetGrid(new TitleGridFilterModel { SearchText = "hydro master", DataSourceRequest = Page })).CurrentPageData.Single();
        // The grid takes the splash type from the linked division; Legs comes back as a float.
        Assert.Equal((7f, SplashType.HydroDash), (row.Legs, row.DivisionSplashType));
    }

    [Fact]
    public async Task A_season_is_found_by_its_year_and_setting_it_current_moves_the_current_season()
    {
        var seasons = Admin<SeasonService>();
        var id = (await seasons.Add(new SeasonEditModel { SeasonYear = 2031, IsActive = true, ChampionshipEventId = "event-summer-2026" })).Data;

        var row = (await seasons.GetGrid(new SeasonGridFilterModel { SearchText = "2031", DataSourceRequest = Page })).CurrentPageData.Single();
        // The grid resolves the championship event id to the event's name.
        Assert.Equal("Summer Classic 2026", row.ChampionshipName);

        Assert.Equal(id, (await seasons.SetNewCurrentSeason(id)).Id);
        // A service with no signed-in role reads the same current season the admin just set.
        Assert.Equal(id, (await server.Service<SeasonService>(null).GetCurrentSeason()).Id);
        // Only one season may be current, so the earlier current season has lost the flag.
        var current = (await seasons.GetGrid(new SeasonGridFilterModel { ShowInactive = true, DataSourceRequest = Page })).CurrentPageData.Where(s => s.CurrentSeason);
        Assert.Equal([id], current.Select(s => s.Id));

        var season = await seasons.GetById("season-2026");
        season.CurrentSeason = true;
        // Setting CurrentSeason through a plain Update also moves the flag, and puts back the
        // original current season for the other tests.
        await seasons.Update(season);
        Assert.Equal(["season-2026"], (await seasons.GetGrid(new SeasonGridFilterModel { ShowInactive = true, DataSourceRequest = Page })).CurrentPageData.Where(s => s.CurrentSeason).Select(s => s.Id));
    }

    [Fact]
    public async Task The_season_editors_event_picker_pages_events_and_keeps_the_selected_one()
    {
        // With a page size of 1 the picker still returns two items, the page's row plus the
        // selected event passed in Extra, while Total counts every event.
        var picker = await Admin<EventService>().GetDropdownAsync(new DataSourceRequestExtra { Page = 1, PageSize = 1, Extra = "event-fall-2025" });

        Assert.True(picker.Total > 2);
        Assert.Contains(picker.Data, e => e.Value == "event-fall-2025");
        Assert.Equal(2, picker.Data.Count);
    }

    [Fact]
    public async Task Global_defaults_are_read_and_saved()
    {
        var defaults = Admin<GlobalDefaultsService>();
        var model = await defaults.GetGlobalDefaultsAsync();

        model.EventLateFee = 31.5m;
        Assert.True((await defaults.UpdateGlobalDefaultsAsync(model)).HttpResponseMessage.IsSuccessStatusCode);

        var saved = await defaults.GetGlobalDefaultsAsync();
        // The untouched PreRegistrationUS value survives the save unchanged.
        Assert.Equal((31.5m, model.PreRegistrationUS), (saved.EventLateFee, saved.PreRegistrationUS));
    }

    [Fact]
    public async Task An_emptied_fee_is_not_a_number_and_blocks_the_save()
    {
        await using var ctx = server.Pages(ServerFactory.Admin);
        var cut = ctx.Render<GlobalDefaultsPage>();
        // Finds an input through the label whose text matches exactly, following its for
        // attribute.
        AngleSharp.Dom.IElement Input(string label) => cut.Find("#" + cut.FindAll("label").Single(l => l.TextContent == label).GetAttribute("for"));
        // Waits until the loaded defaults replace the empty 0.00 value before editing.
        cut.WaitForAssertion(() => Assert.NotEqual("0.00", Input("Dock Daily Fee").GetAttribute("value")), TimeSpan.FromSeconds(10));

        Input("Jaldezo Daily Fee").Change("99");
        Input("Dock Daily Fee").Change("");
        await cut.Find("form").SubmitAsync();

        Assert.Contains("Dock Daily Fee must be a number.", cut.Markup);
        // The valid change to the other fee is not saved either, so one bad field blocks the whole
        // form.
        Assert.NotEqual(99m, (await Admin<GlobalDefaultsService>().GetGlobalDefaultsAsync()).JaldezoDailyFee);
    }

    [Fact]
    public async Task A_judge_is_saved_with_types_and_facilities_and_a_facility_grid_lists_only_its_judges()
    {
        var judges = Admin<JudgeService>();
        var facility = (await Admin<FacilityService>().GetDropdown()).Single(f => f.Name == "Splash Point Dock").Value;
        var types = await judges.GetJudgeTypesDropdown();

        // Judge types and facilities are sent as ids taken from the dropdowns; the grid reads the
        // types back as names.
        var id = (await judges.Add(new JudgeEditModel { Name = "Jordan Ames", Email = "jordan@mail.example", Country = Country.Canada, State = "QC", IsActive = true, JudgeTypeIds = [types.Single(t => t.Name == "Senior").Value], FacilityIds = [facility] })).Data;

        var row = (await judges.GetGrid(new JudgeGridFilterModel { SearchText = "jordan", DataSourceRequest = Page })).CurrentPageData.Single();
        // The grid reports the country as Country.CA although Country.Canada was sent.
        Assert.Equal((id, Country.CA), (row.Id, row.Country));
        Assert.Equal(["Senior"], row.Types);
        var atFacility = await judges.GetGrid(new JudgeGridFilterModel { FacilityId = facility, DataSourceRequest = Page });
        // Filtering by facility lists only its judges; ShowAllJudges lists judges from outside it
        // as well.
        var everyone = await judges.GetGrid(new JudgeGridFilterModel { FacilityId = facility, ShowAllJudges = true, DataSourceRequest = Page });
        Assert.Contains(atFacility.CurrentPageData, j => j.Id == id);
        Assert.DoesNotContain(atFacility.CurrentPageData, j => j.Id == "judge-lee");
        Assert.Contains(everyone.CurrentPageData, j => j.Id == "judge-lee");
    }

    [Fact]
    public async Task The_splash_judge_picker_lists_active_judges_and_keeps_a_selected_inactive_one()
    {
        var judges = Admin<JudgeService>();

        var picker = await judges.GetDropdownAsync(new DataSourceRequestExtra { Page = 1, PageSize = 25 });
        var withSelected = await judges.GetDropdownAsync(new DataSourceRequestExtra { Page = 1, PageSize = 25, Extra = "judge-robin" });

        Assert.Contains(picker.Data, j => j.Value == "judge-pat");
        // An inactive judge is left out of the picker unless its id is passed in Extra, which
        // returns it with its name.
        Assert.DoesNotContain(picker.Data, j => j.Value == "judge-robin");
        Assert.Contains(withSelected.Data, j => j.Value == "judge-robin" && j.Name == "Robin Hayes");
    }

    [Fact]
    public async Task A_facilitys_judges_are_replaced_as_a_whole()
    {
        var judges = Admin<JudgeService>();

        await judges.UpdateJudgesForFacility(new AddJudgeToFacilityModel { FacilityId = "facility-lakeside", JudgeIds = ["judge-robin"] });

        Assert.Equal(["judge-robin"], (await judges.GetJudgesForFacility("facility-lakeside")).Select(j => j.Id));
        // judge-pat ends up linked only to facility-splash-point, so the replacement removes
        // lakeside links for judges left out of the list.
        Assert.Equal(["facility-splash-point"], (await judges.GetById("judge-pat")).FacilityIds);
    }

    [Fact]
    public async Task Tenants_are_added_with_a_creation_date_and_deleted_by_posting_the_model()
    {
        var tenants = server.Service<TenantService>(ServerFactory.SystemAdmin);

        var id = (await tenants.Add(new TenantEditModel { Name = "Harbor Dogs" })).Data;
        var row = (await tenants.GetGrid(new TenantGridFilterModel { SearchText = "harbor", DataSourceRequest = Page })).CurrentPageData.Single();
        // The creation date is set by the server to the current UTC date.
        Assert.Equal(DateTime.UtcNow.Date, row.DateCreatedUtc.Date);
        Assert.Equal(5, (await tenants.GetGrid(new TenantGridFilterModel { SearchText = "jaldezo", DataSourceRequest = Page })).CurrentPageData.Single().NumActiveAccounts);

        // Delete takes the whole tenant model loaded by GetById, not just its id.
        Assert.True((await tenants.Delete(await tenants.GetById(id))).HttpResponseMessage.IsSuccessStatusCode);
        Assert.Null(await tenants.GetById(id));
    }

    [Fact]
    public async Task Enabling_a_feature_flag_shows_in_the_shells_flags()
    {
        // The client's own service provider is kept so the same FeaturesStateContainer can be read
        // after the refresh.
        var client = server.Client(ServerFactory.SystemAdmin);
        var features = client.GetRequiredService<FeatureService>();
        var multiTenancy = (await features.GetGrid(new FeatureGridFilterModel { SearchText = "multi", DataSourceRequest = Page })).CurrentPageData.Single();

        await features.Update(new FeatureEditModel { Id = multiTenancy.Id, Name = multiTenancy.Name, IsEnabled = true });
        // The container only changes after UpdateFeaturesContainer; it holds a key only while that
        // flag is enabled.
        await features.UpdateFeaturesContainer();
        Assert.True(client.GetRequiredService<FeaturesStateContainer>().Features.ContainsKey("MultiTenancy"));

        // Disabling the flag again puts back the state the other tests expect.
        await features.Update(new FeatureEditModel { Id = multiTenancy.Id, Name = multiTenancy.Name, IsEnabled = false });
        await features.UpdateFeaturesContainer();
        Assert.False(client.GetRequiredService<FeaturesStateContainer>().Features.ContainsKey("MultiTenancy"));
    }

    [Fact]
    public async Task An_account_types_permissions_are_edited_and_read_back_by_name()
    {
        var accountTypes = server.Service<AccountTypeService>(ServerFactory.SystemAdmin);
        var guest = (await accountTypes.GetGrid(new AccountTypeGridFilterModel { SearchText = "guest", DataSourceRequest = Page })).CurrentPageData.Single();

        var model = await accountTypes.GetById(guest.Id);
        model.PermissionsAllowed = ["Permissions.Dog.View"];
        model.PermissionsDefaulted = ["Permissions.Dog.View"];
        var saved = await accountTypes.Update(model);

        Assert.Equal(["Permissions.Dog.View"], saved.Data.PermissionsAllowed);
        Assert.Equal(["Permissions.Dog.View"], (await accountTypes.GetByName("Guest")).PermissionsDefaulted);
        // Creating an empty account type is refused with a single error keyed on Name.
        Assert.Equal(["Name"], (await accountTypes.Create(new AccountTypeEditModel())).ModelStateErrors.Keys);
    }
}
