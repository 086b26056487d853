using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script makes it possible to equip random items with a simple OnClick notification.
/// It also makes it so the item "database" doesn't actually need to hold any items.
/// Can be quite useful. :)
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick()
	{
		if (equipment == null) return;
		// Picks only from the first database in the list.
		List<InvBaseItem> allItems = InvDatabase.list[0].items;
		// Returning here avoids Range(0, 0) giving index 0 into an empty list.
		if (allItems.Count == 0) return;

		int qualityCount = 12;
		int index = Random.Range(0, allItems.Count);
		InvBaseItem item = allItems[index];

		// The list index is used as the item ID.
		InvGameItem gm = new InvGameItem(index, item);
		gm.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
		gm.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
		equipment.Equip(gm);
	}
}
