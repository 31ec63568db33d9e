using UnityEngine;

/// <summary>
/// Item storage slot, such as the icon and quality.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	/// <summary>
	/// Is there an item in this slot?
	/// </summary>

	protected override InvGameItem observedItem
	{
		get
		{
			return (storage != null) ? storage.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Return the item that would end up in the slot after Drop() function gets called.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no storage the item comes back unchanged, so the drop leaves it in hand.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
