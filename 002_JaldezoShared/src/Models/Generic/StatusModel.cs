namespace Jaldezo.Shared.Models.Generic;

/// <summary>
/// Answer of api/Status/Status; no member is read.
/// </summary>
public class StatusModel
{
}
