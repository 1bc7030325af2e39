/// <summary>
/// Story progress stages, listed in order from StartTalk through BossDefeated.
/// </summary>
public enum LoreState
{
    StartTalk,
    FirstLoose,
    SecondLevel,
    ThirdLevel,
    FourLevel,
    BossDefeated
}
