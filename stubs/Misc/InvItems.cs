// Stand-in for NGUI's example inventory (InvBaseItem, InvDatabase, InvEquipment, InvGameItem; not available here): the members EquipItems calls.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public int id;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

// Item templates; FindByID searches every live database.
public class InvDatabase : MonoBehaviour
{
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvBaseItem FindByID(int id)
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(InvDatabase)))
			foreach (InvBaseItem item in ((InvDatabase)o).items)
				if (item != null && item.id == id) return item;
		return null;
	}
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Sturdy = 4 }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	public int baseItemID;
	public InvBaseItem baseItem;

	public InvGameItem(int id, InvBaseItem bi) { baseItemID = id; baseItem = bi; }
}

// Equipped items, one per base item; Equip returns the item it replaced.
public class InvEquipment : MonoBehaviour
{
	public List<InvGameItem> equippedItems = new List<InvGameItem>();

	public InvGameItem Equip(InvGameItem item)
	{
		for (int i = 0; i < equippedItems.Count; ++i)
		{
			if (equippedItems[i].baseItemID != item.baseItemID) continue;
			InvGameItem prev = equippedItems[i];
			equippedItems[i] = item;
			return prev;
		}
		equippedItems.Add(item);
		return null;
	}
}
