/*
 * Draws an immediate-mode GUI button over the control's draw rect, using the skin's button style
 * when a default skin exists, and calls OnClicked with itself in the pass where the button reports
 * a click.
 */
using UnityEngine;

namespace TALDELOR
{

	public class CLHSUIButton : CLHSUICaption
	{
		public delegate void ClickCallback(CLHSUIBase obj);
		public ClickCallback OnClicked;

		public CLHSUIButton(CLHSUIGroup owner) : base(owner)
		{
            m_GUIStyle = (CLHSUIBase.s_DefaultSkin != null) ? CLHSUIBase.s_DefaultSkin.button : null;
		}

		public override void ProcessGUI()
		{
            bool clicked = (m_GUIStyle != null) ?
                GUI.Button(_DrawRect, m_Caption, m_GUIStyle) :
                GUI.Button(_DrawRect, m_Caption);

			if (clicked && OnClicked != null)	OnClicked(this);
		}
	}

}
