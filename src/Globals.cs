/// <summary>
/// Static fields read across the game that hold fixed counts, player limits and float intervals;
/// they are mutable statics, so any code can change them at runtime.
/// </summary>
public class Globals
{
	// Invariables
	public static int DNA_COUNT = 3;
	public static int PIN_LENGTH = 4;

	// Configurables
	public static int MIN_PLAYERS = 5;
	public static int MAX_PLAYERS = 9;
	public static int FREE_MAX_PLAYERS = 7;
	public static float EVENT_DESC_TIME = 60;
	public static float EVENT_TIME = 60;
	public static float VOTE_START_TIME = 120;
	public static float VOTE_GUARD_TIME = 30;
	public static float MAX_HIDDEN_FRACTION = 0.33f;
	public static float REVIEW_GAME_INTERVAL = 4f;

	public static float BUY_GAME_INTERVAL = 3f;
}
