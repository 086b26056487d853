using UnityEngine;

/// <summary>
/// Slot that represents one piece of equipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	/// <summary>
	/// Chooses which equipped item this slot shows and replaces.
	/// </summary>
	public InvBaseItem.Slot slot;

	/// <summary>
	/// What's stored in this slot?
	/// </summary>

	protected override InvGameItem observedItem
	{ get { return equipment != null ? equipment.GetItem(slot) : null; } }

	/// <summary>
	/// Replace the item in this slot, returning the item that was replaced.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment, the item is handed back unchanged, so the caller keeps it.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
