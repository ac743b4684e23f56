/*
 * Form model for editing a dog. DataAnnotations require call name, sex, breed and status, and
 * ToEntity copies the edited values onto a new Dog entity.
 */
using Jaldezo.Shared.Constants.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Dogs;

public class DogEditModel
{
    public string? Id { get; set; }
    [Required]
    [Display(Name = "Call Name")]
    public string? CallName { get; set; }
    public string? FullName { get; set; }    
    /// <summary>
    /// Non-nullable and not Required, so an unset date posts DateOnly's minimum value.
    /// </summary>
    public DateOnly Dob { get; set; }
    [Required]
    public string? Sex { get; set; }
    public string? DogNotes { get; set; }
    [Required]
    [Display(Name = "Breed")]
    public string? BreedId { get; set; }    
    /// <summary>
    /// DogStatus is a non-nullable enum, so Required is always met, and a form left untouched
    /// submits the enum's zero value.
    /// </summary>
    [Required]
    [Display(Name = "Handler")]
    public DogStatus DogStatus { get; set; }
    
    public int JaldezoId { get; set; }    
    public string? Class { get; set; }   
    
    /// <summary>
    /// JaldezoId and Class are not copied onto the entity, so edits to them are not carried over.
    /// </summary>
    public Dog ToEntity()
    {
        // Builds a new Dog instead of updating an existing one, so any Dog member not listed here
        // keeps that type's own initial value.
        var dog = new Dog
        {
            Id = Id,
            CallName = CallName,
            FullName = FullName,            
            Dob = Dob,
            Sex = Sex,
            DogNotes = DogNotes,          
            BreedId = BreedId,     
            DogStatus = DogStatus
        };

        return dog;
    }
}
