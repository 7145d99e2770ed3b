/*
 * On start, resolves each listed item ID through InvDatabase and builds a game item with a random
 * quality and level for it. Each item is equipped on an InvEquipment component, which is added if
 * missing, and then this component removes itself so the work runs once.
 */
using UnityEngine;

/// <summary>
/// Convenience script that will equip the specified items to the InventorySystem's equipment slots on start.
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

			// Random.Range with int bounds excludes the upper bound, so the quality index is drawn
			// from 0 to 11.
			int rarity = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(id);

				if (bi != null)
				{
					InvGameItem item = new InvGameItem(id, bi);
					item.quality = (InvGameItem.Quality)Random.Range(0, rarity);
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		Destroy(this);
	}
}
