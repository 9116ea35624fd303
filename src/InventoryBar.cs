/*
 * Shows the user's inventory use as current size over maximum from the balance. The current count
 * is recoloured when above the maximum, and a two-segment bar shows reserve players and training
 * cards against the maximum. CreateFromPrefab instantiates a prefab, optionally parents it with a
 * reset local transform, and returns its InventoryBar, destroying the instance if it has none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryBar : MonoBehaviour
{
	public UILabel inventoryCurrent;
	public UILabel inventoryMax;

	public UISprite background;

	public UIMultiProgressBar multiBar;

	public Color overCapacityColor;

	public void Init(bool showBackground = true)
	{
		var balance = ApplicationSession.Instance.activeUser.balance;
		inventoryCurrent.text = balance.currentInventorySize.ToString();
		inventoryMax.text = balance.maxInventorySize.ToString();
		// A count equal to the maximum is not over capacity. The colour is only ever set here,
		// never restored.
		if (balance.currentInventorySize > balance.maxInventorySize)
		{
			inventoryCurrent.color = overCapacityColor;
		}

		var inventoryCount = RosterLogic.AllReservePlayers.ToList().Count;
		var trainingCardCount = ApplicationSession.Instance.trainingCards.Count;
		// The two segments are the reserve player count and the training card count, both measured
		// against maxInventorySize.
		multiBar.SetValues(new List<float>{ inventoryCount, trainingCardCount}, balance.maxInventorySize);
		background.gameObject.SetActive(showBackground);
	}

	public static InventoryBar CreateFromPrefab(GameObject prefab, GameObject parent = null)
	{
		if (prefab == null)
		{
			return null;
		}
		var obj = Instantiate(prefab) as GameObject;
		if (obj == null)
		{
			return null;
		}
		if (parent != null)
		{
			var t = obj.transform;
			// The local transform is reset and the parent's layer copied, so the bar sits at the
			// parent's origin on the same layer.
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			obj.layer = parent.layer;
		}
		var poolResourceInfo = obj.GetComponent<InventoryBar>();
		if (poolResourceInfo != null)
		{
			return poolResourceInfo;
		}
		// A prefab without an InventoryBar leaves no stray instance: it is destroyed and null is
		// returned.
		Destroy(obj);
		return null;
	}
}
