/// <summary>
/// Achievement and leaderboard IDs for Google Play Games. The trailing comment on each line is the
/// title players see. Look entries up by name, because their order carries no meaning.
/// </summary>
public static class GPGSIds {
	public const string achievement_step_up_to_the_plate = "ACHIEVEMENT_STEP_UP_TO_THE_PLATE_ID"; // 'Step Up To The Plate'
	public const string achievement_silence_the_crowd = "ACHIEVEMENT_SILENCE_THE_CROWD_ID"; // 'Silence The Crowd'
	public const string leaderboard_home_wins_vs_hard_cpu = "LEADERBOARD_HOME_WINS_VS_HARD_CPU_ID"; // 'Home Wins vs. Hard CPU'
	public const string leaderboard_home_wins_vs_medium_cpu = "LEADERBOARD_HOME_WINS_VS_MEDIUM_CPU_ID"; // 'Home Wins vs. Medium CPU'
	public const string leaderboard_visiting_wins_vs_hard_cpu = "LEADERBOARD_VISITING_WINS_VS_HARD_CPU_ID"; // 'Visiting Wins vs. Hard CPU'
	public const string leaderboard_ranked_multiplayer_wins = "LEADERBOARD_RANKED_MULTIPLAYER_WINS_ID"; // 'Ranked Multiplayer Wins'
	public const string achievement_take_the_mound = "ACHIEVEMENT_TAKE_THE_MOUND_ID"; // 'Take The Mound'
	public const string achievement_the_crowd_goes_wild = "ACHIEVEMENT_THE_CROWD_GOES_WILD_ID"; // 'The Crowd Goes Wild'
	public const string achievement_one_small_step = "ACHIEVEMENT_ONE_SMALL_STEP_ID"; // 'One Small Step...'
	public const string leaderboard_home_wins_vs_easy_cpu = "LEADERBOARD_HOME_WINS_VS_EASY_CPU_ID"; // 'Home Wins vs. Easy CPU'
	public const string leaderboard_visiting_wins_vs_medium_cpu = "LEADERBOARD_VISITING_WINS_VS_MEDIUM_CPU_ID"; // 'Visiting Wins vs. Medium CPU'
	public const string leaderboard_visiting_wins_vs_easy_cpu = "LEADERBOARD_VISITING_WINS_VS_EASY_CPU_ID"; // 'Visiting Wins vs. Easy CPU'
	public const string achievement_defend_your_house = "ACHIEVEMENT_DEFEND_YOUR_HOUSE_ID"; // 'Defend Your House!'
}
