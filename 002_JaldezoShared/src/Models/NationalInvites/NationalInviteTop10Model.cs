namespace Jaldezo.Shared.Models.NationalInvites;

/// <summary>
/// Row of the top-10 ranking of a division: a dog, its jump count, its high-score average and
/// whether it holds, or would get, a nationals invite.
/// </summary>
public class NationalInviteTop10Model
{
    public int Rank { get; set; }
    public string DogId { get; set; }
    public int JaldezoId { get; set; }
    public bool IsVeteran { get; set; }
    public string CallName { get; set; }
    public string? Breed { get; set; }
    public string? Owner { get; set; }
    public int Count { get; set; }
    public decimal? HighScoreAverage { get; set; }
    public bool HasNationalInvite { get; set; }
    public bool WillGetNationalInvite { get; set; }
}
