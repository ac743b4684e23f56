/*
 * Holds one shared string and raises OnChange on each assignment.
 */
namespace Jaldezo.Client.StateContainers
{
    public class StateContainer
    {
        private string savedString;

        public string Property
        {
            // Reads never return null: an unset or null value reads as an empty string.
            get => savedString ?? string.Empty;
            set
            {
                savedString = value;
                NotifyStateChanged();
            }
        }

        public event Action OnChange;
        private void NotifyStateChanged() => OnChange?.Invoke();
    }
}
