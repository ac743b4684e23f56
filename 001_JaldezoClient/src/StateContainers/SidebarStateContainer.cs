/*
 * Holds no data; any holder can call NotifyStateChanged to raise OnChange for every subscriber.
 */
namespace Jaldezo.Client.StateContainers
{
    public class SidebarStateContainer
    {
        public event Action OnChange;
        public void NotifyStateChanged() => OnChange?.Invoke();
    }
}
