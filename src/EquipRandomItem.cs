using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Example script showing how to use the InvEquipment class.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Draws only from the first database; the list index becomes the item ID.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		const int qualityLevels = 12;

		// Randomize the item
		int id = Random.Range(0, items.Count);
		InvBaseItem bs = items[id];

		// Create a new item
		InvGameItem item = new InvGameItem(id, bs);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);
		item.itemLevel = NGUITools.RandomRange(bs.minItemLevel, bs.maxItemLevel);

		// Equip the item
		equipment.Equip(item);
	}
}
