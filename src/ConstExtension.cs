/*
 * Shared enums for the game: how a puzzle's lines may be changed, which sound or music plays,
 * arithmetic operators with a None fallback, and triangle line angles.
 */
using UnityEngine;


public enum ConditionType
{
	Add = 0,
	Remove = 1,
	Move = 2,
	None = 3
}

public enum SoundGame
{
	Button = 0,
	Remove_Match = 1,
	Add_Match = 2,
	Get_Hint = 3,
	Pass_Level = 4,
	Noti = 5,
	Lucky = 6
}

public enum MusicGame
{
	Music_1 = 0,
}

public enum ExpressionType
{
	Plus = 0, 
	Sub = 1, 
	Mul = 2,
	Div = 3,
	None = 4
}

public enum LineTriangleType
{
	LTT_None = 0,
	LTT_0 = 1,
	LTT_60 = 2,
	LTT_120 = 3
}

public static class GPGSIds
{
	public const string leaderboard_high_level = "YOUR_LEADERBOARD_ID";
}
