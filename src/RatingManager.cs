/// <summary>
/// Lets RatingAndroid.Show run at most once, since TryShowing checks and sets a static flag first;
/// every later call returns false without showing anything.
/// </summary>
public static class RatingManager
{
    private static bool hasRatedThisSession;
    private static bool isAmazon;
    private static string shopType = "AND";

    public static void Init()
    {
        InitPlugin();
    }

    public static bool TryShowing()
    {
        if (!hasRatedThisSession)
        {
            // The flag is set before Show runs, so a Show call that returns false still counts,
            // and it is never retried.
            hasRatedThisSession = true;
            return Show();
        }

        return false;
    }

    private static void InitPlugin()
    {
    }

    private static bool Show()
    {
        return RatingAndroid.Show(shopType, string.Empty);
    }
}
