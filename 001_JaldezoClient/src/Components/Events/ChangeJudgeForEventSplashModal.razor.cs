namespace Jaldezo.Client.Components.Events;

public partial class ChangeJudgeForEventSplashModal
{
}
