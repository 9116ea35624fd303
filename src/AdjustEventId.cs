/*
 * Names analytics events by fixed integer ids, with None as zero.
 */
using UnityEngine;

public enum AdjustEventId
{
	None = 0,

	BundlePurchase = 1,
	CreditPurchase = 2,
	Registration = 3,
	SwingTrainingComplete = 4,
	Level5 = 5,
}
