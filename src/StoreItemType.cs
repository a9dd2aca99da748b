/// <summary>
/// Items the store sells; each StoreItem has one.
/// </summary>
public enum StoreItemType
{
	Rocket,
	Unlockable_MachineGun
}
