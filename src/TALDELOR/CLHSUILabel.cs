/*
 * Draws a read-only text caption in the draw rect, using the skin's label style when a default
 * skin is loaded.
 */
using UnityEngine;

namespace TALDELOR
{

	public class CLHSUILabel : CLHSUICaption
	{
		public CLHSUILabel(CLHSUIGroup owner) : base(owner)
		{
            m_GUIStyle = (CLHSUIBase.s_DefaultSkin != null) ? CLHSUIBase.s_DefaultSkin.label : null;
		}

		public override void ProcessGUI()
		{
            if (m_GUIStyle != null)
                GUI.Label(_DrawRect, m_Caption, m_GUIStyle);
            else
				GUI.Label(_DrawRect, m_Caption);
		}
	}

}
