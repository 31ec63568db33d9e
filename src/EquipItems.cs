using UnityEngine;

/// <summary>
/// FF-like inventory system example.
/// Check out OnClickEquipItem for how to use the InvEquipment script's methods, for less error-checking code.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();
			// Random.Range excludes the int maximum, so quality falls in 0 to 11.
			const int qualityLevels = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem bs = InvDatabase.FindByID(id);

				if (bs != null)
				{
					InvGameItem item = new InvGameItem(id, bs);
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);
					item.itemLevel = NGUITools.RandomRange(bs.minItemLevel, bs.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		// One-shot setup: the component removes itself even when there are no IDs to equip.
		Destroy(this);
	}
}
