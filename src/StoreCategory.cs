/// <summary>
/// Store categories numbered 0 to 7, where None (0) is the default value.
/// </summary>
public enum StoreCategory
{
	None,
	Players,
	Training,
	Boosts,
	Misc,
	Bundles,
	Packs,
	VIP
}
