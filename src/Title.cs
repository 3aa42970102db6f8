/// <summary>
/// Title screen. Its buttons call GameController, SignInPanel, OnlineReward and Redeem.
/// </summary>
public class Title : UISingleton<Title>
{
}
