/*
 * Top level of the title progress view for one splash type, holding its division groups.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.DogTitles
{
    public class TitleProgressViewModel
    {
        public SplashType SplashType { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public List<TitleProgressDivisionModel> Divisions { get; set; }
    }
}
