/*
 * Totals for one event summary: participant counts, splash counts by registration route with their
 * paid subsets, score progress, no-shows, missed splashes, and fee and price figures. Each value
 * is set on its own, and nothing here derives one total from another.
 */
namespace Jaldezo.Shared.Models.Events
{
    public class EventSummariesModel
    {
        public int PreRegParticipants { get; set; }
        public int PreRegParticipantsWhoShowedUp { get; set; }
        public int WalkInParticipants { get; set; }
        public int NewNADDogs { get; set; }
        public int TotalParticipantsThatAttended { get; set; }
        public int TitlesEarned { get; set; }

        public int PreRegSplashes { get; set; }
        public int PaidPreRegSplashes { get; set; }

        public int QuickRegSplashes { get; set; }
        public int PaidQuickRegSplashes { get; set; }

        public int TotalRegisteredSplashes { get; set; }
        public int TotalPaidSplashes { get; set; }
        public int ScoresEntered { get; set; }
        public int ScoresRemainingToEnter { get; set; }

        public int NoShows { get; set; }

        public int MissedSplashes { get; set; }
        
        /// <summary>
        /// Money figures are decimal and counts are int, and all of them start at 0.
        /// </summary>
        public decimal LateFee { get; set; } 
        public decimal JaldezoDailyFee { get; set; }
        public decimal DockDailyFee { get; set; }
        public decimal EventDailyFee { get; set; }
        public decimal EventSplashFee { get; set; }
        public decimal JaldezoRegistrationPrice { get; set; }
        public decimal CreditCardSurcharge { get; set; }
        public decimal PublicEventPercent { get; set; }
    }
}
