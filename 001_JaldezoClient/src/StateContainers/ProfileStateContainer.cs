/*
 * Holds the current user's profile for sharing across components and raises OnChange on every
 * assignment.
 */
using Jaldezo.Shared.Models.Users;

namespace Jaldezo.Client.StateContainers
{
    public class ProfileStateContainer
    {
        private UserEditModel profile;

        public event Action OnChange;
        private void NotifyStateChanged() => OnChange?.Invoke();

        public UserEditModel Profile
        {
            // With no profile stored, each read builds a fresh "Guest User" placeholder, so edits
            // to it are not kept; assigning null brings the placeholder back.
            get => profile??
                new UserEditModel
                {
                    ProfilePictureUrl = "/images/user_placeholder.png",
                    FirstName = "Guest",
                    LastName = "User"
                };
            set
            {
                profile = value;
                NotifyStateChanged();
            }
        }
    }
}
