using UnityEngine;

/// <summary>
/// Give a few items to the equipment when the script is enabled.
/// If you don't need to do this again, just delete the script.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// The items to automatically add on start.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Add all of the items to the equipment on start.
	/// </summary>

	void Start()
	{
		// A null or empty list skips straight to removing this script.
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment equip = GetComponent<InvEquipment>();
			// Adds an equipment component if none exists, so the items always have somewhere to
			// go.
			if (equip == null) equip = gameObject.AddComponent<InvEquipment>();

			int count = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem item = InvDatabase.FindByID(itemID);

				if (item != null)
				{
					InvGameItem gm = new InvGameItem(itemID, item);
					// The int overload excludes 12, so quality ranges from 0 to 11.
					gm.quality = (InvGameItem.Quality)Random.Range(0, count);
					gm.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
					equip.Equip(gm);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}

		// This script is no longer needed -- it's now just cluttering up the game object.
		Destroy(this);
	}
}
