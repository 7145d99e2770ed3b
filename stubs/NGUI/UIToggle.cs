// Stand-in for NGUI's UIToggle (library not available here): on/off state, radio groups, onChange delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer, IViewEvent
{
	public static UIToggle current;

	// Toggles sharing a non-zero group act as radio buttons.
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool m_Value;

	public bool value { get { return m_Value; } set { Set(value); } }

	// A click turns the toggle on; it turns off only if it is not in a group.
	public void OnClick()
	{
		if (!enabled) return;
		if (!m_Value) Set(true);
		else if (group == 0) Set(false);
	}

	void Set(bool state)
	{
		if (m_Value == state) return;
		if (state && group != 0)
		{
			Object[] all = Object.FindObjectsOfType(typeof(UIToggle));
			for (int i = 0; i < all.Length; ++i)
			{
				UIToggle other = all[i] as UIToggle;
				if (other != null && other != this && other.group == group && other.m_Value && other.gameObject.activeInHierarchy) other.Set(false);
			}
		}
		m_Value = state;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange, this); }
		finally { current = prev; }
	}

	public void WireViewEvent(string target, string method) { onChange.Add(EventDelegate.FromView(target, method)); }
}
