// Stand-in for NGUI's UIInput (library not available here): a text value shown on its label; Submit runs onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : UIWidgetContainer, IViewEvent
{
	public static UIInput current;

	public UILabel label;
	public string savedAs;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string m_Value = "";
	[SerializeField] string m_DefaultText;

	// The label shows the value, or its own first text while the value is empty.
	public string value
	{
		get { return m_Value; }
		set
		{
			m_Value = value ?? "";
			if (label == null) label = GetComponentInChildren<UILabel>();
			if (label == null) return;
			if (m_DefaultText == null) m_DefaultText = label.text;
			label.text = m_Value.Length > 0 ? m_Value : m_DefaultText;
		}
	}

	public void Submit()
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(onSubmit, this); }
		finally { current = prev; }
	}

	public void WireViewEvent(string target, string method) { onSubmit.Add(EventDelegate.FromView(target, method)); }
}
