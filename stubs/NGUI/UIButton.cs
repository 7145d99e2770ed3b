// Stand-in for NGUI's button family (library not available here): a click runs the button's onClick delegates when it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	// A disabled button ignores clicks.
	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }
}

public class UIButton : UIButtonColor, IViewEvent
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] string m_NormalSprite;
	// Stands for the button's collider, kept apart from `enabled` (which the modal window switches off and back).
	[SerializeField] bool m_Clickable = true;

	public override bool isEnabled { get { return enabled && m_Clickable; } set { m_Clickable = value; } }

	// The idle sprite; setting it shows it on the button's sprite.
	public string normalSprite
	{
		get { return m_NormalSprite; }
		set
		{
			m_NormalSprite = value;
			UISprite sprite = GetComponentInChildren<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		try { EventDelegate.Execute(onClick, this); }
		finally { current = prev; }
	}

	public void WireViewEvent(string target, string method) { onClick.Add(EventDelegate.FromView(target, method)); }
}

public class UIButtonScale : MonoBehaviour { }
public class UIButtonOffset : MonoBehaviour { }
public class UIPlaySound : MonoBehaviour { }
