using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Registration number of a dog with a registry.
/// </summary>
public class DogRegistration : IBaseEntity<string>
{
	// IBaseEntity
	public string Id       { get; set; }
	public bool   IsActive { get; set; }

	public string           DogId                   { get; set; }
	public string           RegistrationNumber      { get; set; }
	public string           RegistrationDescription { get; set; }
	public RegistrationType RegistrationType        { get; set; }
}
