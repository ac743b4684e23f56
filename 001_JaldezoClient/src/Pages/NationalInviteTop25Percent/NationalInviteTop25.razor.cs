namespace Jaldezo.Client.Pages.NationalInviteTop25Percent
{
    public partial class NationalInviteTop25
    {
    }
}
