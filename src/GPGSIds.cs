/*
 * Holds the Play Games achievement and leaderboard ID strings as compile-time constants;
 * GooglePlayScript uses leaderboard_high_scores as the board it reports scores to and reads ranks
 * from.
 */
using System.Runtime.CompilerServices;

public static class GPGSIds
{
    public const string achievement_achievement2 = "ACHIEVEMENT_2_ID_PLACEHOLDER";
    public const string achievement_achievement3 = "ACHIEVEMENT_3_ID_PLACEHOLDER";
    public const string achievement_achievement4 = "ACHIEVEMENT_4_ID_PLACEHOLDER";
    public const string achievement_achievement5 = "ACHIEVEMENT_5_ID_PLACEHOLDER";
    public const string leaderboard_high_scores = "LEADERBOARD_HIGH_SCORES_ID_PLACEHOLDER";
    public const string achievement_achievement1 = "ACHIEVEMENT_1_ID_PLACEHOLDER";
}
