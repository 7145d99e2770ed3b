/*
 * Wraps a derived stat display made of a panel, an icon button and a fill bar, and forwards
 * presses on any of the three to the owning CGNCharUI. Setup binds each widget by the given name
 * plus a suffix and attaches a press listener to it; SetBar changes only the bar's fill amount.
 */
using System;
using TALDELOR;
using UnityEngine;

public partial class CGNCharUI : IDisposable
{
    #region DerivedStat
    public class CDerivedStatUI
    {
        CGNCharUI m_Owner;

        public CLHSUIComponent<UIPanel> m_Panel;
        public CLHSUIComponent<UIButton> m_IconButton;
        public CLHSUIComponent<UISprite> m_Bar;

        public CDerivedStatUI(CGNCharUI owner)
        {
            m_Owner = owner;
        }

        void AddEventListener(GameObject gobj)
        {
            UIEventListener el = gobj.AddComponent<UIEventListener>();
            el.onPress = OnPress;
        }

        public void Setup(GameObject gobj, string uiname)
        {
            m_Panel = CLHSUIComponent<UIPanel>.CreateUIComponent(gobj, uiname + "Panel");
            AddEventListener(m_Panel.m_GameObject);
            m_IconButton = CLHSUIComponent<UIButton>.CreateUIComponent(gobj, uiname + "Button");
            AddEventListener(m_IconButton.m_GameObject);
            m_Bar = CLHSUIComponent<UISprite>.CreateUIComponent(gobj, uiname + "Bar");
            AddEventListener(m_Bar.m_GameObject);
        }

        public void SetBar(float val)
        {
            m_Bar.m_Component.fillAmount = val;
        }

        /// <summary>
        /// Presses are ignored while a modal window is open; otherwise only the press-down edge
        /// (state true) notifies the owner, so the release does not report a second press.
        /// </summary>
        void OnPress(GameObject go, bool state)
        {
            if (CLHSNGUIModalWindowBase.s_CurrentModalWindow != null)
            {
                return;
            }

            if (state)
            {
                m_Owner.DerivedStatPressed(this);
            }
        }
    }
    #endregion
}
