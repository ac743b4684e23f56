/*
 * Holds a user's editable profile, contact and moderation fields with length and required rules,
 * and converts them into an ApplicationUser with the identity user name and normalized values
 * filled in. Name and AddressString are read-only and skipped by JSON serialization, so they are
 * rebuilt from their parts wherever the model is used.
 */
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Attributes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Users;

public class UserEditModel
{
    public string? Id { get; set; }
    
    /// <summary>
    /// Starts as null despite the non-nullable type, so the caller must set it; ToEntity copies it
    /// unchanged.
    /// </summary>
    public string TenantId { get; set; } = null!;
    
    public bool IsActive { get; set; } = true;
    
    public DateTime? DateLastLoggedInUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }

    [EmailAddressAndEmptyString]
    [StringLength(256)]
    public string? Email { get; set; }

    [Required]
    [Display(Name = "First Name")]
    [StringLength(100)]
    public string FirstName { get; set; } = null!;
    
    [Required]
    [Display(Name = "Last Name")]
    [StringLength(100)]
    public string LastName { get; set; } = null!;

    [StringLength(200)] 
    public string? Address { get; set; }
    [StringLength(200)] 
    public string? Address2 { get; set; }
    
    [StringLength(100)] 
    public string? City { get; set; }
    [StringLength(30)] 
    public string? State { get; set; }
    
    public Country? Country { get; set; }
    
    [StringLength(20)] 
    public string? Zip { get; set; }


    [Display(Name = "Phone Number")]
    [StringLength(50)]
    public string? PhoneNumber { get; set; }

    public DateTime? DateBirthdayLocal { get; set; }

    public string? ProfilePictureUrl { get; set; }
    public string? OriginalProfilePictureFileName { get; set; }
    
    public bool Suspended { get; set; }
    
    public bool Banned { get; set; }
    [StringLength(500)]
    public string? BanReason { get; set; }

    public bool NoPreReg { get; set; }
    public int? NoShowCount { get; set; }
    
    [StringLength(500)]
    public string? UserNotes { get; set; }


    [JsonIgnore]
    public string? Name
    {
        // Null parts become empty strings in the concatenation, so a missing last name gives the
        // first name followed by a trailing space.
        get { return FirstName + " " + LastName; }
    }

    [JsonIgnore]
    public string AddressString
    {
        get
        {
            // Address2 is left out when null or empty so no extra space appears; the result then
            // reads "Address City, State Zip".
            if (!string.IsNullOrEmpty(Address2))
            {
                return Address + " " + Address2 + " " + City + ", " + State + " " + Zip;
            }
            else
            {
                return Address + " " + City + ", " + State + " " + Zip;
            }
        }
    }

    public string? ProfilePictureId { get; set; }
    
    [Required(ErrorMessage = "Account Type is required")]
    [Display(Name = "Account Type")]
    public string? AccountType { get; set; }
    
    /// <summary>
    /// Starts empty rather than null; neither this list nor AccountType is copied by ToEntity.
    /// </summary>
    public List<string> Permissions { get; set; } = new List<string>();
    
    /// <summary>
    /// Builds a new ApplicationUser from the form; ProfilePictureUrl,
    /// OriginalProfilePictureFileName, NoShowCount, AccountType and Permissions are not carried
    /// over.
    /// </summary>
    public ApplicationUser ToEntity()
    {

        var fullName = FirstName + " " + LastName;
        
        // UserName falls back to PhoneNumber when Email is null or empty. Only the email form is
        // upper-cased for NormalizedUserName, so a phone-based user name is stored the same in
        // both fields. NormalizedEmail is Email upper-cased and stays null when Email is null.
        return new ApplicationUser
        {
            
            Id = Id,
            IsActive = IsActive,
            TenantId = TenantId,
            
            DateLastLoggedInUtc = DateLastLoggedInUtc,
            DateDeletedUtc = DateDeletedUtc,

            Email = Email,

            FirstName = FirstName,
            LastName = LastName,
            Address = Address,
            Address2 = Address2,
            City = City,
            State = State,
            Country = Country,
            Zip = Zip,

            PhoneNumber = PhoneNumber,

            DateBirthdayLocal = DateBirthdayLocal,
            
            ProfilePictureId = ProfilePictureId,

            Name = fullName,
            UserName = string.IsNullOrEmpty(Email) ? PhoneNumber : Email,
            NormalizedUserName = string.IsNullOrEmpty(Email) ? PhoneNumber : Email.ToUpper(),
            NormalizedEmail = Email?.ToUpper(),
            
            Banned = Banned,
            BanReason = BanReason,
            
            NoPreReg = NoPreReg,
            UserNotes = UserNotes,

            Suspended = Suspended,
        };

    }

}
