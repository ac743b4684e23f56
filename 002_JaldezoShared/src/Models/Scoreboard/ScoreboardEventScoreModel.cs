/*
 * Holds one dog's line on an event scoreboard: identity, breed and owner, division and class, miss
 * details, recent and season averages, two scores and a top score, and whether the dog has a
 * national invite. Rank is nullable, so a line can exist without a placing.
 */
using Jaldezo.Shared.Constants.Enums;
using System;

namespace Jaldezo.Shared.Models.Scoreboard
{
    public class ScoreboardEventScoreModel
    {
        public string Id { get; set; }
        public int? Rank { get; set; }
        public int JaldezoId { get; set; }
        public string CallName { get; set; }
        public DateOnly Dob { get; set; }
        public string? Breed { get; set; }
        public string? BreedId { get; set; }
        public string? Owner { get; set; }
        public string? DogId { get; set; }
        public string Division { get; set; }
        public string Class { get; set; }
        public int? Missses { get; set; }
        public decimal? FirstMiss { get; set; }
        public decimal? RecentAverage { get; set; }
        public decimal? SeasonAverage { get; set; }
        public decimal? Score1 { get; set; }
        public decimal? Score2 { get; set; }
        public decimal? TopScore { get; set; }
        public bool HasNationalInvite { get; set; }
    }
}
