/// <summary>
/// Game states; joined, with value 0, is the only one.
/// </summary>
public enum MP_GAME_STATE
{
	joined
}
