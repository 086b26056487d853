// Stand-in for NGUI's inventory example classes: an item database, game items, the equipment that
// holds one item a slot, and a slot widget that shows and swaps its item.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Boots, Trinket }

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public string iconName = string.Empty;
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	public int id { get; private set; }
	public InvBaseItem baseItem { get; private set; }

	public InvGameItem(int id, InvBaseItem item) { this.id = id; baseItem = item; }

	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }
}

/// <summary>Item ids are the database id times 65536 plus the item's id16.</summary>
public class InvDatabase : MonoBehaviour
{
	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return FindObjectsOfType(typeof(InvDatabase)).Cast<InvDatabase>().ToArray(); } }

	public static InvBaseItem FindByID(int id32)
	{
		InvDatabase db = list.FirstOrDefault(d => d.databaseID == (id32 >> 16));
		return db == null ? null : db.items.FirstOrDefault(i => i.id16 == (id32 & 0xFFFF));
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	public InvGameItem[] equippedItems { get { return mItems; } }

	/// <summary>Puts the item in the slot and hands back what was there; an item for another slot is refused and handed back.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || (item != null && item.baseItem.slot != slot)) return item;
		InvGameItem previous = mItems[(int)slot];
		mItems[(int)slot] = item;
		return previous;
	}

	public InvGameItem Equip(InvGameItem item) { return item == null ? null : Replace(item.baseItem.slot, item); }

	public InvGameItem GetItem(InvBaseItem.Slot slot) { return mItems[(int)slot]; }
}

/// <summary>Shows the observed item; a click swaps it with the item in hand.</summary>
public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;
	static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	public static InvGameItem draggedItem { get { return mDraggedItem; } set { mDraggedItem = value; } }

	void OnClick() { mDraggedItem = Replace(mDraggedItem); }

	void Update()
	{
		InvGameItem item = observedItem;
		if (label != null) label.text = item != null ? item.name : string.Empty;
		if (icon != null) icon.spriteName = item != null ? item.baseItem.iconName : string.Empty;
	}
}
