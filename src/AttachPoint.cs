/// <summary>
/// Names four attach points: three weapon slots and a weapon base.
/// </summary>
public enum AttachPoint
{
	Weapon,
	Weapon2,
	Weapon3,
	WeaponBase
}
