/*
 * Tests the NGUI inventory example scripts against one item database built in the constructor: a
 * Sword and a Cap with level ranges, and an Axe with none. xUnit creates a new class instance for
 * each test, so every test gets a fresh database. Each test builds its objects between BeginScene
 * and EndScene, then clicks or steps a frame and checks the equipment, storage and attachment
 * points.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>NGUI's inventory example as the project's scripts drive it: a database, a hero's equipment, storage and their slots.</summary>
public class InventoryTests : GameTest
{
	readonly InvDatabase database;

	public InventoryTests()
	{
		EngineHost.BeginScene();
		database = new GameObject("Items", typeof(InvDatabase)).GetComponent<InvDatabase>();
		database.items.Add(new InvBaseItem { name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 5, maxItemLevel = 10 });
		database.items.Add(new InvBaseItem { name = "Cap", slot = InvBaseItem.Slot.Head, minItemLevel = 1, maxItemLevel = 3 });
		database.items.Add(new InvBaseItem { name = "Axe", slot = InvBaseItem.Slot.Weapon });
		EngineHost.EndScene();
	}

	/// <summary>
	/// Wraps a database entry as a game item; the id is its index in the database list.
	/// </summary>
	InvGameItem Item(int id) { return new InvGameItem(id, database.items[id]); }

	[Fact]
	public void EquipItemsPutsOnItsListedItemsWithRandomQualityAndLevelThenLeaves()
	{
		EngineHost.BeginScene();
		GameObject hero = new GameObject("Hero", typeof(EquipItems));
		// Id 99 has no entry, so only the Sword and Cap end up worn.
		hero.GetComponent<EquipItems>().itemIDs = new[] { 0, 1, 99 };
		EngineHost.EndScene();
		EngineHost.Step();
		InvEquipment worn = hero.GetComponent<InvEquipment>();
		InvGameItem sword = worn.GetItem(InvBaseItem.Slot.Weapon), cap = worn.GetItem(InvBaseItem.Slot.Head);
		Assert.Equal(("Sword", "Cap"), (sword.baseItem.name, cap.baseItem.name));
		Assert.InRange(sword.itemLevel, 5, 10);
		Assert.InRange(cap.itemLevel, 1, 3);
		Assert.True(Enum.IsDefined(sword.quality) && Enum.IsDefined(cap.quality));
		// EquipItems is gone from the hero after its first frame.
		Assert.Null(hero.GetComponent<EquipItems>());
	}

	[Fact]
	public void EquipRandomItemPutsOnARandomItemOfTheFirstDatabaseOnClick()
	{
		EngineHost.BeginScene();
		InvEquipment worn = new GameObject("Hero", typeof(InvEquipment)).GetComponent<InvEquipment>();
		GameObject button = new GameObject("Random", typeof(EquipRandomItem));
		button.GetComponent<EquipRandomItem>().equipment = worn;
		EngineHost.EndScene();
		UICamera.Click(button);
		// The database holds only weapons and a head item, so the random item lands in one of
		// these two slots.
		InvGameItem item = worn.GetItem(InvBaseItem.Slot.Weapon) ?? worn.GetItem(InvBaseItem.Slot.Head);
		// The item's id indexes the database list, checked against its base item.
		Assert.Same(database.items[item.baseItemID], item.baseItem);
		Assert.InRange(item.itemLevel, item.baseItem.minItemLevel, item.baseItem.maxItemLevel);
	}

	[Fact]
	public void SlotsPickUpDropAndSwapItemsOnClick()
	{
		EngineHost.BeginScene();
		InvEquipment worn = new GameObject("Hero", typeof(InvEquipment)).GetComponent<InvEquipment>();
		UIItemStorage bag = new GameObject("Bag", typeof(UIItemStorage)).GetComponent<UIItemStorage>();
		UIEquipmentSlot weapon = new GameObject("WeaponSlot", typeof(UIEquipmentSlot)).GetComponent<UIEquipmentSlot>();
		weapon.equipment = worn;
		weapon.slot = InvBaseItem.Slot.Weapon;
		UIStorageSlot[] cells = Enumerable.Range(0, 3).Select(i => {
			UIStorageSlot s = new GameObject("Cell" + i, typeof(UIStorageSlot)).GetComponent<UIStorageSlot>();
			s.storage = bag;
			s.slot = i;
			return s;
		}).ToArray();
		EngineHost.EndScene();
		InvGameItem sword = Item(0), cap = Item(1), axe = Item(2);
		// Fills the three cells with the sword, axe and cap.
		bag.Replace(0, sword);
		bag.Replace(1, axe);
		bag.Replace(2, cap);

		// Clicking a cell picks up its item and clicking the slot puts it on, which empties the
		// cell.
		UICamera.Click(cells[0].gameObject);
		UICamera.Click(weapon.gameObject);
		Assert.Null(bag.GetItem(0));
		Assert.Same(sword, worn.GetItem(InvBaseItem.Slot.Weapon));

		// The axe swaps with the sword, which then goes where the axe was.
		UICamera.Click(cells[1].gameObject);
		UICamera.Click(weapon.gameObject);
		// After the swap the sword is in hand, and clicking the axe's old cell drops it there.
		UICamera.Click(cells[1].gameObject);
		Assert.Same(axe, worn.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Same(sword, bag.GetItem(1));

		// A cap is no weapon: it stays in hand until a cell takes it.
		UICamera.Click(cells[2].gameObject);
		// The weapon slot refuses the cap, so the cap stays in hand until an empty cell takes it.
		UICamera.Click(weapon.gameObject);
		Assert.Same(axe, worn.GetItem(InvBaseItem.Slot.Weapon));
		UICamera.Click(cells[0].gameObject);
		Assert.Same(cap, bag.GetItem(0));
		Assert.Null(bag.GetItem(2));
	}

	[Fact]
	public void AnAttachmentPointHoldsOneCopyOfTheItemsPrefabAtItsOrigin()
	{
		EngineHost.BeginScene();
		GameObject capModel = new GameObject("CapModel");
		capModel.transform.localPosition = new Vector3(9, 9, 9);
		// The prefab sits at (9, 9, 9), but the copy is placed at the attachment point's position.
		database.items[1].model = capModel;
		GameObject hero = new GameObject("Hero", typeof(EquipItems));
		hero.GetComponent<EquipItems>().itemIDs = new[] { 1 };
		InvAttachmentPoint head = new GameObject("Head", typeof(InvAttachmentPoint)).GetComponent<InvAttachmentPoint>();
		InvAttachmentPoint hand = new GameObject("Hand", typeof(InvAttachmentPoint)).GetComponent<InvAttachmentPoint>();
		head.slot = InvBaseItem.Slot.Head;
		hand.slot = InvBaseItem.Slot.Weapon;
		head.transform.parent = hand.transform.parent = hero.transform;
		head.transform.position = new Vector3(3, 4, 0);
		UIEquipmentSlot headSlot = new GameObject("HeadSlot", typeof(UIEquipmentSlot)).GetComponent<UIEquipmentSlot>();
		headSlot.slot = InvBaseItem.Slot.Head;
		EngineHost.EndScene();
		EngineHost.Step();

		Transform held = Assert.Single(head.transform.Cast<Transform>());
		Assert.Equal("CapModel(Clone)", held.name);
		Assert.Equal(new Vector3(3, 4, 0), held.position);
		Assert.Equal(0, hand.transform.childCount);

		// The slot's click takes the cap off, and the copy goes with it.
		headSlot.equipment = hero.GetComponent<InvEquipment>();
		UICamera.Click(headSlot.gameObject);
		EngineHost.Step();
		// A destroyed Unity object compares as false, so this checks that the copy was removed.
		Assert.False(held);
		Assert.Equal(0, head.transform.childCount);
	}
}
