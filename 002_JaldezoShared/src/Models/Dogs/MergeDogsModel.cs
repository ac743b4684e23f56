/*
 * Two Jaldezo ids for a dog merge, typed as nullable ints so that Required rejects blank input.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.Dogs
{
    public class MergeDogsModel
    {
        [Required]
        public int? JaldezoIdToKeep { get; set; }
        [Required]
        public int? JaldezoIdToRemove { get; set; }
    }
}
