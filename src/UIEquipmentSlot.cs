using UnityEngine;

/// <summary>
/// Equipment slot logic, such as the icon and quality.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Is there an item in this slot?
	/// </summary>

	protected override InvGameItem observedItem
	{
		get
		{
			return (equipment != null) ? equipment.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Return the item that would end up in the slot after Drop() function gets called.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment the item comes back unchanged, so the drop leaves it in hand.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
