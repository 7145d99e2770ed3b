/*
 * Holds the handles of one purchase button for a countable service: the button itself plus its
 * value, ratio, purchase and event child widgets, which are looked up by name under the button's
 * object.
 */
using System;
using TALDELOR;
using UnityEngine;

public partial class CGNCharUI : IDisposable
{
    #region BuyCountableServiceButton
    class CBuyCountableServiceButton
    {
        public CLHSUIComponent<UIButton> m_Button;
        public CLHSUIComponent<UILabel> m_ValueLabel;
        public CLHSUIComponent<UILabel> m_RatioLabel;
        public CLHSUIComponent<UILabel> m_BuyLabel;
        public CLHSUIComponent<UISprite> m_EventSprite;

        /// <summary>
        /// Must run before any field is read; the four child lookups search under m_Button's
        /// object, so the button is created first.
        /// </summary>
        public void Set(GameObject gobj, string name)
        {
            m_Button = CLHSUIComponent<UIButton>.CreateUIComponent(gobj, name);
            m_ValueLabel = CLHSUIComponent<UILabel>.CreateUIComponent
                (m_Button.m_GameObject, "Value");
            m_RatioLabel = CLHSUIComponent<UILabel>.CreateUIComponent
                (m_Button.m_GameObject, "RatioLabel");
            m_BuyLabel = CLHSUIComponent<UILabel>.CreateUIComponent
                (m_Button.m_GameObject, "PurchaseLabel");
            m_EventSprite = CLHSUIComponent<UISprite>.CreateUIComponent
                (m_Button.m_GameObject, "Event_sprite");
        }
    }
    #endregion
}
