/*
 * Forwards potion discount, payment bonus, payment discount and equipment discount clicks to the
 * character UI singleton through an event queue. Handlers are queued while NGUI dispatches the
 * click and run when the queue is updated in FixedUpdate. Pausing or destroying the object clears
 * anything still pending, and a click is dropped when the character UI does not exist.
 */
using UnityEngine;
using TALDELOR;

public class GNCharView_DiscountEvent : MonoBehaviour {
	private CLHSEventFuncQueue m_Queue = new CLHSEventFuncQueue();
	// Use this for initialization
	public void Start () {
	}
    public void FixedUpdate()
    {
		m_Queue.Update();
    }
	public void OnApplicationPause(bool paused) {
		m_Queue.ClearQueue();
	}
	public void OnDestroy() {
		m_Queue.ClearQueue();
	}
    /// <summary>
    /// The 1, 3 and 10 variants queue separate handlers on the character UI rather than one handler
    /// with a count.
    /// </summary>
    public void OnPotionDiscount1Click()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.PotionDiscountPanel1Clicked);
        }
    }
    public void OnPotionDiscount3Click()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.PotionDiscountPanel3Clicked);
        }
    }
    public void OnPotionDiscount10Click()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.PotionDiscountPanel10Clicked);
        }
    }
    /// <summary>
    /// Close handlers take no argument; the panel is identified by which handler is queued.
    /// </summary>
    public void OnPotionDiscountCloseClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.PotionDiscountPanelCloseClicked);
        }
    }
    public void OnPaymentBonusPurchaseClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.PaymentBonusPurchaseClicked);
        }
    }
    public void OnPaymentBonusCloseClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.PaymentBonusPurchaseClosed);
        }
    }
    public void OnPaymentDiscountPurchaseClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.PaymentDiscountPurchaseClicked);
        }
    }
    public void OnPaymentDiscountCloseClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.PaymentDiscountPurchaseClosed);
        }
    }
    /// <summary>
    /// Returns at once when no NGUI button is current, as when called outside a click. Otherwise
    /// the button's game object is captured for the handler.
    /// </summary>
    public void OnEquipDiscountPreviousClick()
    {
        if (UIButton.current == null)
        {
            return;
        }
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.EquipDiscountPreviousClicked, (object)UIButton.current.gameObject);
        }
    }
    public void OnEquipDiscountNextClick()
    {
        if (UIButton.current == null)
        {
            return;
        }
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.EquipDiscountNextClicked, (object)UIButton.current.gameObject);
        }
    }
    /// <summary>
    /// Buy and close take no argument; only previous and next pass the clicked button.
    /// </summary>
    public void OnEquipDiscountBuyClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.EquipDiscountBuyClicked);
        }
    }
    public void OnEquipDiscountCloseClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.EquipDiscountCloseClicked);
        }
    }
}
