/*
 * Holds a shared feature flag dictionary and raises OnChange whenever it is replaced.
 */
namespace Jaldezo.Client.StateContainers
{
    public class FeaturesStateContainer
    {
        private Dictionary<string, bool> features;

        public event Action OnChange;
        private void NotifyStateChanged() => OnChange?.Invoke();

        public Dictionary<string, bool> Features
        {
            // When unset, each read returns a new empty dictionary, so entries added to it are
            // lost; only assigning Features stores data and notifies.
            get => features ?? new Dictionary<string, bool>();
            set
            {
                features = value;
                NotifyStateChanged();
            }
        }
    }
}
