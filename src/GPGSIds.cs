/// <summary>
/// Holds the top-scores leaderboard identifier as a compile-time string constant.
/// </summary>
public static class GPGSIds {
    public const string leaderboard_top_scores = "YOUR_LEADERBOARD_ID";
}
