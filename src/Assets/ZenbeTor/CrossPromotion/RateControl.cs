/// <summary>
/// Opens the "crosspromotion" scene through the loading screen.
/// </summary>
public static class RateControl
{
    public static void ShowMoreGames()
    {
        LoadingScreen.LoadLevel("crosspromotion");
    }
}
