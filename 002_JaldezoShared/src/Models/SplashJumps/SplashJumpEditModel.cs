/*
 * Holds one splash jump as edited, with the dog, event, event splash and dog splash ids all marked
 * required, plus optional jump, dash, grab and miss measurements and a Vw flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.SplashJumps
{
    public class SplashJumpEditModel
    {
        public string? Id { get; set; }

        public bool IsActive { get; set; }

        [Required]
        public string DogId { get; set; }

        [Required]
        public string EventId { get; set; }

        [Required]
        public string EventSplashId { get; set; }

        [Required]
        public string DogSplashId { get; set; }

        /// <summary>
        /// Every measurement is nullable, so a record can leave unused measurements unset; only the
        /// four ids above carry Required.
        /// </summary>
        public int? JumpNumber { get; set; }

        public decimal? JumpScore { get; set; }

        public int? JumpIn { get; set; }

        public int? JumpFt { get; set; }

        public int? JumpRank { get; set; }

        public decimal? DashSeconds { get; set; }

        public int? FirstGrab { get; set; }

        public int? HighestGrab { get; set; }

        public int? FirstMiss { get; set; }

        public int? TotalMisses { get; set; }

        public int? TotalGrabs { get; set; }

        public bool Vw { get; set; }

        //OLD CODE USE ONLY

        public int OLD_JumpId { get; set; }

        /// <summary>
        /// The legacy ids are nullable except OLD_JumpId, which is a plain int and defaults to 0.
        /// </summary>
        public int? OLD_EventId { get; set; }

        public int? OLD_EventSplashId { get; set; }

        public int? OLD_DogSplashId { get; set; }

        public int? OLD_JaldezoId { get; set; }
    }
}
