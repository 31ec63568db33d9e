// Stand-in for NGUI's example inventory (InvDatabase, InvBaseItem, InvGameItem, InvEquipment,
// UIItemStorage, UIItemSlot), written from what the project's inventory scripts call. A database
// is a component listing base items; an item's ID is its index in its database, plus 65536 for
// each database before it in InvDatabase.list. Equipment holds one item per slot and refuses an
// item made for another slot; when a slot's item changes, each InvAttachmentPoint for that slot
// under the equipment shows the new item's model, or nothing (the point is a src/ script, so it is
// found by its type name and called by reflection). Storage holds items by index. A slot answers a
// click: with an item in hand it drops it there and takes what was there into the hand; with an
// empty hand it picks up the slot's item.
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>The active databases, in scene order.</summary>
	public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

	/// <summary>The base item with that ID, or null.</summary>
	public static InvBaseItem FindByID(int id)
	{
		InvDatabase[] all = list;
		int db = id >> 16, index = id & 0xFFFF;
		return id >= 0 && db < all.Length && index < all[db].items.Count ? all[db].items[index] : null;
	}
}

[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Head, Body, Hands, Feet, Weapon, Shield }

	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	/// <summary>The model shown at the character's attachment points while the item is worn.</summary>
	public GameObject model;
}

[Serializable]
public class InvGameItem
{
	/// <summary>Twelve grades, worst first.</summary>
	public enum Quality { Poor, Low, Plain, Fair, Good, Fine, Great, Rare, Superb, Heroic, Mythic, Unique }

	public Quality quality = Quality.Plain;
	public int itemLevel = 1;
	int mBaseItemID;
	InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem bs)
	{
		mBaseItemID = id;
		mBaseItem = bs;
	}

	public int baseItemID { get { return mBaseItemID; } }
	public InvBaseItem baseItem { get { return mBaseItem; } }
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	/// <summary>Puts the item on in its own slot; returns what it replaced (the item itself when it has no slot).</summary>
	public InvGameItem Equip(InvGameItem item)
	{
		return item == null ? null : Replace(item.baseItem.slot, item);
	}

	/// <summary>Puts the item, or nothing, in the slot and returns what was there; an item for another slot is returned untouched.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || (item != null && item.baseItem.slot != slot)) return item;
		InvGameItem previous = mItems[(int)slot];
		mItems[(int)slot] = item;
		foreach (MonoBehaviour point in GetComponentsInChildren<MonoBehaviour>())
		{
			Type type = point.GetType();
			if (type.Name == "InvAttachmentPoint" && (InvBaseItem.Slot)type.GetField("slot").GetValue(point) == slot)
				type.GetMethod("Attach").Invoke(point, new object[] { item != null ? item.baseItem.model : null });
		}
		return previous;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot) { return mItems[(int)slot]; }
}

public class UIItemStorage : MonoBehaviour
{
	List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot) { return slot < mItems.Count ? mItems[slot] : null; }

	/// <summary>Puts the item, or nothing, at that index and returns what was there.</summary>
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem previous = mItems[slot];
		mItems[slot] = item;
		return previous;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	/// <summary>The item in the player's hand, picked up from a slot.</summary>
	static InvGameItem mDraggedItem = null;

	/// <summary>The item the slot shows.</summary>
	protected abstract InvGameItem observedItem { get; }

	/// <summary>Puts the item, or nothing, in the slot; returns the item that goes to the hand.</summary>
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		if (mDraggedItem != null) mDraggedItem = Replace(mDraggedItem);
		else if (observedItem != null) mDraggedItem = Replace(null);
	}
}
