namespace Jaldezo.Shared.Entities.Base;

/// <summary>
/// Marks an entity keyed by T; nothing is read through it.
/// </summary>
public interface IBaseEntity<T>
{
}
