/// <summary>
/// Two team values; Scenes gives spawn points 0 and 1 these by index.
/// </summary>
public enum BG_TEAM_NAMES
{
	TEAM_A,
	TEAM_B
}
