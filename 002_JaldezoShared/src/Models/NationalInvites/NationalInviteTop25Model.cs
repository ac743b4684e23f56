namespace Jaldezo.Shared.Models.NationalInvites;

/// <summary>
/// Row of the top-25% ranking of a division, with the dog's invite state. Missses keeps the
/// spelling of ScoreboardEventScoreModel.
/// </summary>
public class NationalInviteTop25Model
{
    public int Rank { get; set; }
    public string DogId { get; set; }
    public int JaldezoId { get; set; }
    public string CallName { get; set; }
    public DateOnly Dob { get; set; }
    public string? Breed { get; set; }
    public string? Owner { get; set; }
    public string Division { get; set; }
    public int? Missses { get; set; }
    public decimal? FirstMiss { get; set; }
    public decimal? RecentAverage { get; set; }
    public decimal? SeasonAverage { get; set; }
    public decimal? Score1 { get; set; }
    public decimal? Score2 { get; set; }
    public decimal? TopScore { get; set; }
    public bool HasNationalInvite { get; set; }
    public bool InvitedByTop25 { get; set; }
    public bool CreateInvite { get; set; }
}
