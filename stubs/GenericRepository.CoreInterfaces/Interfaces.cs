// Stand-in for GenericRepository.CoreInterfaces (not served by any registry here): marker interfaces the entities implement.
namespace GenericRepository.CoreInterfaces;

public interface ISaveable<TKey>
{
}

public interface ISaveableCreate
{
}

public interface ISaveableUserCreateTracking<TKey>
{
}
