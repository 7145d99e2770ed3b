// Stand-in for NGUI's progress bar, slider and scroll bar (library not available here): a 0..1 value with onChange; dragging moves it.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer, IViewEvent
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float m_Value = 1f;

	public float value
	{
		get { return m_Value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == m_Value) return;
			m_Value = v;
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange, this); }
			finally { current = prev; }
		}
	}

	// The drag moves the value by the drag's share of the bar's widget length (a tall bar runs top to bottom).
	public void OnDrag(Vector2 delta)
	{
		if (!enabled) return;
		UIWidget w = GetComponentInChildren<UIWidget>();
		bool vertical = w != null && w.height > w.width;
		float length = w == null ? 100f : Mathf.Max(1, vertical ? w.height : w.width);
		value = m_Value + (vertical ? -delta.y : delta.x) / length;
	}

	public void WireViewEvent(string target, string method) { onChange.Add(EventDelegate.FromView(target, method)); }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar
{
	[SerializeField] float m_BarSize = 1f;
	public float barSize { get { return m_BarSize; } set { m_BarSize = Mathf.Clamp01(value); } }
}
