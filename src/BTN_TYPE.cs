/// <summary>
/// Button kinds; every button Scenes builds is set to callfunction.
/// </summary>
public enum BTN_TYPE
{
	loadlevel,
	callfunction,
	navigation
}
