/// <summary>
/// An enum with no values, so only its default 0 exists.
/// </summary>
public enum SpawnType
{
}
