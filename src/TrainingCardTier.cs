/// <summary>
/// Training card tiers; the number matches the tier, so a tier decodes from its name or number.
/// </summary>
public enum TrainingCardTier
{
	Tier1 = 1,
	Tier2 = 2,
	Tier3 = 3,
	Tier4 = 4,
	Tier5 = 5,
	Tier6 = 6,
	Tier7 = 7,
	Tier8 = 8,
	Tier9 = 9,
	Tier10 = 10,
	Tier11 = 11,
	Tier12 = 12,
	Tier13 = 13,
	Tier14 = 14,
}
