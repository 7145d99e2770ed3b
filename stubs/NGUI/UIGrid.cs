// Stand-in for NGUI's UIGrid (library not available here): lays out its active children in cells, line by line.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	// Horizontal fills rows left to right, Vertical fills columns top to bottom.
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool repositionNow;

	public void Start() { Reposition(); }

	public void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> cells = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) cells.Add(t);
		}
		if (sorted) cells.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int along = 0, line = 0;
		for (int i = 0; i < cells.Count; ++i)
		{
			float z = cells[i].localPosition.z;
			cells[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * along, 0f - cellHeight * line, z)
				: new Vector3(cellWidth * line, 0f - cellHeight * along, z);
			if (++along >= maxPerLine && maxPerLine > 0) { along = 0; ++line; }
		}
	}
}
