/// <summary>
/// Six projectile kinds, valued 0 to 5 in this order.
/// </summary>
public enum REMOTE_PROJECTILE_TYPE
{
	rpg,
	grenade,
	laser,
	flamer,
	slimer,
	megabusterlaser
}
