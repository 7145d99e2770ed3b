/*
 * Routes NGUI widget callbacks from the character screen to whatever object
 * CGNCharUI.s_Singleton.m_Value holds at the moment of the event. Most handlers do not call that
 * object directly. Instead they wrap the target method in a delegate, sometimes with one argument
 * read from the current NGUI button, toggle or input, and add it to m_Queue, whose Update is
 * called only from FixedUpdate. A smaller group of handlers calls the target at once, inside the
 * widget callback. Every handler that uses the singleton checks m_Value for null first and drops
 * the event if it is null, and OnApplicationPause and OnDestroy empty the queue so that pending
 * entries are discarded.
 */
using UnityEngine;
using TALDELOR;

/// <summary>
/// Holds no state besides m_Queue. Each handler is public, and all but OnDrag take no parameters.
/// OnDrag(Vector2 delta) matches the signature NGUI uses when it sends drag events to a component.
/// </summary>
public class GNCharViewNGUIEvent : MonoBehaviour
{
	/// <summary>
	/// Each Add stores a delegate already bound to the m_Value instance that existed at click time,
	/// plus its argument if there is one. If m_Value is replaced before the entry runs, the entry
	/// still targets the old instance. Entries exist only in this component's queue, so clearing or
	/// destroying the component loses them.
	/// </summary>
	TALDELOR.CLHSEventFuncQueue m_Queue = new TALDELOR.CLHSEventFuncQueue();
	
	/// <summary>
	/// Nothing to set up here, because the field initializer creates m_Queue before Start runs.
	/// </summary>
	public void Start()
	{
	}
	
	/// <summary>
	/// This is the only place the queue advances, so queued targets run on the physics tick rather
	/// than inside the NGUI event. While Time.timeScale is 0, Unity does not call FixedUpdate, and
	/// entries wait until time resumes.
	/// </summary>
	public void FixedUpdate()
	{
		m_Queue.Update();
	}
	
	//
	// force clear queue
	//
	public void OnApplicationPause(bool paused)
	{
		// The paused flag is not checked, so the queue is emptied on both pause and resume.
		// Anything clicked just before the app lost focus never reaches the character UI.
		m_Queue.ClearQueue();
	}
	
	//
	// force clear queue
	//
	public void OnDestroy()
	{
		// Pending entries are dropped rather than run, because this component will call no further
		// FixedUpdate to advance them.
		m_Queue.ClearQueue();
	}

	/// <summary>
	/// Most handlers below follow this pattern: confirm that a character UI exists, then enqueue
	/// one of its methods with no argument. A click that arrives while m_Value is null is discarded
	/// outright. It is not held and replayed once the UI appears.
	/// </summary>
	public void OnPowerPlusClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.PowerUpClicked) );
		}
	}

    /// <summary>
    /// Agility uses the same queued pattern as power. Each press is a separate entry, so two quick
    /// presses give two AgilityUpClicked calls, not one.
    /// </summary>
    public void OnAgilityPlusClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.AgilityUpClicked));
        }
    }

    /// <summary>
    /// OK and Cancel of the upgrade panel are independent entries. If both are pressed before the
    /// next FixedUpdate, both are enqueued and neither cancels the other.
    /// </summary>
    public void OnUpgradeOKClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.OKClicked) );
		}
	}

	public void OnUpgradeCancelClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.CancelClicked) );
		}
	}

	/// <summary>
	/// Forwards to OutClicked through the queue, with the same null guard as the buttons above.
	/// </summary>
	public void OnOutClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.OutClicked) );
		}
	}

    /// <summary>
    /// Forwards to SkillLotteryClicked. This handler is the only link between the lottery control
    /// and that method.
    /// </summary>
    public void OnLotteryClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.SkillLotteryClicked));
        }
    }


    /// <summary>
    /// Template for toggle handlers: NGUI raises the change callback both when a toggle is switched
    /// off and when it is switched on. Returning on a false value forwards only the toggle that
    /// became active. For example, in a tab group moving from hair to head, the hair callback sees
    /// false and is ignored, while the head callback sees true and enqueues HeadTemplateActivated.
    /// </summary>
    public void OnBodyTemplateActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		// The null check comes after the toggle check, so a toggle switching off returns early
		// without touching the singleton.
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.BodyTemplateActivated) );
		}
	}
	
	/// <summary>
	/// The hair, head, gloves and shoes handlers are copies of the body handler, each pointing at
	/// its own target. Adding a new part means adding another handler like these.
	/// </summary>
	public void OnHairTemplateActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.HairTemplateActivated) );
		}
	}
	
	public void OnHeadTemplateActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.HeadTemplateActivated) );
		}
	}
	
	public void OnGlovesTemplateActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.GlovesTemplateActivated) );
		}
	}
	
	public void OnShoesTemplateActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.ShoesTemplateActivated) );
		}
	}

	/// <summary>
	/// Left and right share one target. The bool argument tells LeftOrRightClicked which arrow was
	/// pressed: false here, true in OnRightClick.
	/// </summary>
	public void OnLeftClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.BoolFunction(CGNCharUI.s_Singleton.m_Value.LeftOrRightClicked), false );
		}
	}
	
	/// <summary>
	/// Both arrows can be pressed within one physics step, for example left then right. That
	/// enqueues LeftOrRightClicked(false) and then LeftOrRightClicked(true) as two entries.
	/// </summary>
	public void OnRightClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.BoolFunction(CGNCharUI.s_Singleton.m_Value.LeftOrRightClicked), true );
		}
	}
	
	/// <summary>
	/// Forwards to ShowMyProfileUI rather than to a method named for a click, but still goes
	/// through the queue.
	/// </summary>
	public void OnProfileClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.ShowMyProfileUI) );
		}
	}
	
	/// <summary>
	/// The equip, upgrade, store, special and card tabs all keep the toggle-on-only rule. Only the
	/// tab being turned on is forwarded.
	/// </summary>
	public void OnEquipActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}
		
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.EquipActivated) );
		}
	}
	
	public void OnUpgradeActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}
		
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.UpgradeActivated) );
		}
	}
	
	public void OnStoreActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}
		
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.StoreActivated) );
		}
	}
	
	public void OnSpecialActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}
		
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.SpecialActivated) );
		}
	}
	
	/// <summary>
	/// The card tab forwards to SkillSystemActivated.
	/// </summary>
	public void OnCardSystemActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}
		
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.SkillSystemActivated) );
		}
	}

	/// <summary>
	/// From here down to the settings button, the plain buttons all use the parameterless queued
	/// pattern. Each one forwards only to the target named in its Add.
	/// </summary>
	public void OnMyInfoClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.MyInfoClicked) );
		}
	}

	public void OnFacebookClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.FacebookClicked) );
		}
	}

	public void OnAchievementClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.AchievementClicked) );
		}
	}

	public void OnPurchaseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.PurchaseClicked) );
		}
	}

	public void OnCharGoldClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.CharGoldClicked) );
		}
	}

	public void OnCouponClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.CouponClicked) );
		}
	}

	public void OnNoticeClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.NoticeClicked) );
		}
	}

	public void OnMailClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.MailClicked) );
		}
	}

    public void OnLikeClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.LikeClicked));
        }
    }

    /// <summary>
    /// Does not use the queue or the character UI, so it works even when m_Value is null.
    /// </summary>
    public void OnQueryClick()
    {
        // In the ED_CHINA edition the click does nothing at all.
        if (CGNCommon.s_Edition == CGNCommon.EEdition.ED_CHINA)
            return;

        // The destination is a fixed literal. Changing where this button leads means editing this
        // string.
        string url = "https://social.example/gamestudio?ref=hl";
        // Application.OpenURL runs immediately, inside the widget callback, not on the next
        // physics tick.
        Application.OpenURL(url);
    }

    public void OnPointClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.PointClicked) );
		}
	}

	/// <summary>
	/// Empty: clicks on any control bound here have no effect.
	/// </summary>
	public void OnAdClick()
	{
	}

	public void OnSettingClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.SettingClicked) );
		}
	}

	public void OnBettingClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.BettingClicked) );
		}
	}
	
	/// <summary>
	/// The two login buttons are queued like the other plain buttons. If m_Value is null when they
	/// are pressed, neither click is kept.
	/// </summary>
	public void OnFacebookLoginClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.FacebookLoginClicked) );
		}
	}
	
	public void OnNoLoginClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.NoLoginClicked) );
		}
	}
	
	/// <summary>
	/// This handler has no UIToggle.current.value check, unlike most Activate handlers. If it is
	/// bound to a toggle, both turning on and turning off enqueue PrivacyOrTOAActivated.
	/// </summary>
	public void OnPrivacyOrTOAActivate()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.PrivacyOrTOAActivated) );
		}
	}
	
	public void OnPolicyConfirmClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.PolicyConfirmClicked) );
		}
	}
	
	public void OnWebCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.WebCloseClicked) );
		}
	}

	/// <summary>
	/// Drag events arrive with the movement since the last event, and each one becomes its own
	/// queue entry.
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		// Drags are ignored while CLHSNGUIModalWindowBase.s_CurrentModalWindow is set, so dragging
		// over a dialog never reaches MyCharDraged.
		if( CLHSNGUIModalWindowBase.s_CurrentModalWindow != null )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// Deltas are not merged. Two drag events of (3,0) and (5,0) within one physics step
			// enqueue two entries, (3,0) and (5,0), not a single entry of (8,0).
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.Vector2Function(CGNCharUI.s_Singleton.m_Value.MyCharDraged), delta );
		}
	}

	/// <summary>
	/// This is the first queued handler that needs the pressed widget.
	/// </summary>
	public void OnBuyClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// UIButton.current only refers to the pressed button while NGUI is dispatching the
			// click. Its gameObject is therefore read now and stored with the entry, so BuyClicked
			// still receives the right object when it runs later.
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.ObjectFunction(CGNCharUI.s_Singleton.m_Value.BuyClicked), UIButton.current.gameObject );
		}
	}

    public void OnRevertClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.RevertClicked));
        }
    }

    /// <summary>
    /// The 7D, 30D and Inf purchases each have their own parameterless target. The special
    /// purchases further down instead share one method and pass a count.
    /// </summary>
    public void OnBuy7DClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.Buy7DClicked) );
		}
	}

	public void OnBuy30DClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.Buy30DClicked) );
		}
	}

	public void OnBuyInfClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.BuyInfClicked) );
		}
	}
	
	/// <summary>
	/// Cancelling the buy options forwards to BuyItemOptionCancelClicked.
	/// </summary>
	public void OnCancelBuyClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.BuyItemOptionCancelClicked) );
		}
	}
	
	/// <summary>
	/// Potion toggles call PotionActivated directly instead of enqueuing, so the selection is
	/// applied before this callback returns.
	/// </summary>
	public void OnkickboosterActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// Each potion handler passes a different CGNShopItem.EOneTime value to the same
			// method. Adding a potion means adding a handler with a new value.
			CGNCharUI.s_Singleton.m_Value.PotionActivated( CGNShopItem.EOneTime.POTION_KICKBOOSTER );
		}
	}
	
	public void OnhawkeyeActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.PotionActivated( CGNShopItem.EOneTime.POTION_HAWKEYE );
		}
	}
	
	public void OnregulatorActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.PotionActivated( CGNShopItem.EOneTime.POTION_REGULATOR );
		}
	}
	
	public void OnmagichandActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.PotionActivated( CGNShopItem.EOneTime.POTION_MAGICHAND );
		}
	}

	/// <summary>
	/// Service toggles use the same direct pattern through ServiceActivated with a
	/// CGNShopService.EService value. Like the potions, they skip the queue, so ClearQueue never
	/// drops them.
	/// </summary>
	public void Onexp_boosterActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}
		
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.ServiceActivated( CGNShopService.EService.SERVICE_EXPBOOSTER );
		}
	}

	public void Onrank_boosterActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}
		
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.ServiceActivated( CGNShopService.EService.SERVICE_RANKBOOSTER );
		}
	}

	public void Onhot7Activate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.ServiceActivated( CGNShopService.EService.SERVICE_HOT7 );
		}
	}

	public void Onchange_backnumberActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.ServiceActivated( CGNShopService.EService.SERVICE_CHANGEBACKNUMBER );
		}
	}
	
	/// <summary>
	/// BuySpecialClicked is the shared target for three buttons, which differ only in the int they
	/// pass.
	/// </summary>
	public void OnBuy1SpecialClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// The count is a constant per handler: 1 here, 3 and 10 in the next two. For example,
			// pressing the 10 button enqueues BuySpecialClicked(10).
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BuySpecialClicked), 1 );
		}
	}
	
	public void OnBuy3SpecialClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BuySpecialClicked), 3 );
		}
	}
	
	public void OnBuy10SpecialClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BuySpecialClicked), 10 );
		}
	}
	
	/// <summary>
	/// BuyCountableServiceClicked receives 1, 2 or 3 from these three handlers. The value is fixed
	/// in each handler and not read from any widget.
	/// </summary>
	public void OnBuyCountableService1Click()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BuyCountableServiceClicked), 1 );
		}
	}
	
	public void OnBuyCountableService2Click()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BuyCountableServiceClicked), 2 );
		}
	}
	
	public void OnBuyCountableService3Click()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BuyCountableServiceClicked), 3 );
		}
	}
	
	/// <summary>
	/// The gender toggles keep the on-only check but then call their targets directly rather than
	/// through the queue.
	/// </summary>
	public void OnMaleActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// Because this call is direct, MaleActivated runs even while the queue still holds
			// entries from earlier clicks, and before those entries run.
			CGNCharUI.s_Singleton.m_Value.MaleActivated();
		}
	}
	
	public void OnFemaleActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.FemaleActivated();
		}
	}
	
	/// <summary>
	/// Back-number steppers: the int is a sign, +1 for up and -1 for down, and the tens and ones
	/// have separate targets.
	/// </summary>
	public void On10UpClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BackNumber10Clicked), 1 );
		}
	}
	
	public void On10DownClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// For example, pressing tens-down and then ones-up enqueues BackNumber10Clicked(-1)
			// followed by BackNumber1Clicked(1).
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BackNumber10Clicked), -1 );
		}
	}
	
	public void On1UpClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BackNumber1Clicked), 1 );
		}
	}
	
	public void On1DownClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.IntFunction(CGNCharUI.s_Singleton.m_Value.BackNumber1Clicked), -1 );
		}
	}
	
	/// <summary>
	/// Confirm and cancel of the initial setting panel are both queued and parameterless.
	/// </summary>
	public void OnInitSettingConfirmClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.InitSettingConfirmClicked) );
		}
	}
	
	public void OnInitSettingCancelClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.InitSettingCancelClicked) );
		}
	}
	
	/// <summary>
	/// Forwards to AchievementOutClicked through the queue.
	/// </summary>
	public void OnAchievementOutClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.AchievementOutClicked) );
		}
	}
	
	/// <summary>
	/// Called directly, so UIButton.current is read while the click is still being dispatched.
	/// </summary>
	public void OnAchievementAwardClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// The target receives the gameObject of the award button that was pressed, so one
			// handler can serve many rows.
			CGNCharUI.s_Singleton.m_Value.AchievementAwardClicked( UIButton.current.gameObject );
		}
	}
	
	public void OnFriendOutClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.FriendUIOutClicked) );
		}
	}
	
	public void OnGiftClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.GiftClicked) );
		}
	}
	
	/// <summary>
	/// This handler passes the UIButton component itself rather than its gameObject, unlike
	/// OnBuyClick.
	/// </summary>
	public void OnInviteClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// As a result, InviteClicked receives the button component as its object argument,
			// captured at click time.
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.ObjectFunction(CGNCharUI.s_Singleton.m_Value.InviteClicked), UIButton.current );
		}
	}
	
	public void OnPlayClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.FriendPlayClicked) );
		}
	}
	
	public void OnFriendsPreviousClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.FriendPreviousClicked) );
		}
	}
	
	public void OnFriendsNextClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.FriendNextClicked) );
		}
	}
	
	public void OnMultiInviteClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.MultiInviteClicked) );
		}
	}

	public void OnMultiInviteCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.MultiInviteCloseClicked) );
		}
	}

	public void OnReversingFriendCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.ReversingFriendCloseClicked) );
		}
	}
	
	/// <summary>
	/// Emblem buying is direct and passes the pressed button's gameObject, while the billing close
	/// buttons below are queued.
	/// </summary>
	public void OnEmblemBuyClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.EmblemBuyClicked( UIButton.current.gameObject );
		}
	}
	
	public void OnBillingCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.BillingCloseClicked) );
		}
	}
	
	/// <summary>
	/// The emblem grant close button forwards to BillingResultCloseClicked.
	/// </summary>
	public void OnEmblemGrantCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.BillingResultCloseClicked) );
		}
	}
	
	/// <summary>
	/// Opening gold exchange is a direct call with the pressed button's gameObject. Closing it,
	/// like closing gold charge, goes through the queue.
	/// </summary>
	public void OnGoldExchangeClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.GoldExchangeClicked(UIButton.current.gameObject);
		}
	}

	/// <summary>
	/// Because of this mix, a close entry waits for the next FixedUpdate while the direct open call
	/// has already run.
	/// </summary>
	public void OnGoldExchangeCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.GoldExchangeCloseClicked) );
		}
	}
	
	public void OnGoldChargeClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.GoldChargeClicked(UIButton.current.gameObject);
		}
	}

	public void OnGoldChargeCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.GoldChargeCloseClicked) );
		}
	}

	public void OnVIPClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.VIPClicked) );
		}
	}
	
	/// <summary>
	/// The typed text is read at submit time.
	/// </summary>
	public void OnCouponSubmit()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// UIInput.current.value is captured into the entry as a string, and strings are
			// immutable. Edits made after submitting do not change what CouponSubmit receives.
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.StringFunction(CGNCharUI.s_Singleton.m_Value.CouponSubmit), UIInput.current.value );
		}
	}
	
	public void OnCouponSendClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.SendCouponClicked) );
		}
	}
	
	public void OnCouponCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.CouponUICloseClicked) );
		}
	}
	
	public void OnNoticeCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.NoticeUICloseClicked) );
		}
	}
	
	/// <summary>
	/// Notice paging is direct and passes the pressed button's gameObject, so each previous or next
	/// step happens inside this callback.
	/// </summary>
	public void OnNoticePreviousClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.NoticePreviousClicked( UIButton.current.gameObject );
		}
	}
	
	public void OnNoticeNextClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.NoticeNextClicked( UIButton.current.gameObject );
		}
	}
	
	public void OnRewardCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.RewardCloseClicked) );
		}
	}
	
	/// <summary>
	/// Mail paging uses the same direct pattern through MailPreviousClicked and MailNextClicked.
	/// </summary>
	public void OnMessagePreviousClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.MailPreviousClicked( UIButton.current.gameObject );
		}
	}
	
	public void OnMessageNextClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.MailNextClicked( UIButton.current.gameObject );
		}
	}

	/// <summary>
	/// Confirming mail is queued but still captures the pressed button's gameObject at click time.
	/// </summary>
	public void OnMessageConfirmClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.ObjectFunction(CGNCharUI.s_Singleton.m_Value.MailConfirmClicked), UIButton.current.gameObject );
		}
	}

	public void OnMessageCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.MailCloseClicked) );
		}
	}

	/// <summary>
	/// No slider position is passed. Several slider changes within one physics step enqueue several
	/// identical EffectVolumeChanged entries.
	/// </summary>
	public void OnEffectVolumeSliderChange()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.EffectVolumeChanged) );
		}
	}
	
	public void OnMusicVolumeSliderChange()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.MusicVolumeChanged) );
		}
	}
	
	/// <summary>
	/// The block-message, logout, agree and settings buttons below use the plain queued pattern.
	/// </summary>
	public void OnBlockMsgClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.BlockMsgClicked) );
		}
	}
	
	public void OnLogoutClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.LogoutClicked) );
		}
	}

	public void OnInfoAgreeClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.InfoAgreeClicked) );
		}
	}

	public void OnSettingAskClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.SettingAskClicked) );
		}
	}

	public void OnSettingCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.SettingCloseClicked) );
		}
	}
	
	/// <summary>
	/// The nickname text is captured when it is submitted, the same way the coupon text is.
	/// </summary>
	public void OnCustomNNSubmit()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.StringFunction(CGNCharUI.s_Singleton.m_Value.CustomNNSubmitted), UIInput.current.value );
		}
	}
	
	public void OnRidiculeSubmit()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.StringFunction(CGNCharUI.s_Singleton.m_Value.RidiculeInputSubmitted), UIInput.current.value );
		}
	}
	
	/// <summary>
	/// Standing tabs pass the UIToggle that was turned on. It is read now because UIToggle.current
	/// moves on to each newly dispatched toggle.
	/// </summary>
	public void OnStandingActivate()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.ObjectFunction(CGNCharUI.s_Singleton.m_Value.StandingActivated), UIToggle.current );
		}
	}
	
	/// <summary>
	/// Portrait buttons call PortraitButtonClicked directly with the UIButton component, while the
	/// detail button below is queued.
	/// </summary>
	public void OnPortraitClicked()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			CGNCharUI.s_Singleton.m_Value.PortraitButtonClicked( UIButton.current );
		}
	}
	
	public void OnPortraitDetailClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.PortraitDetailButtonClicked) );
		}
	}
	
	public void OnProfileConfirmClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.ProfileConfirmClicked) );
		}
	}

	public void OnProfileCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.ProfileCloseClicked) );
		}
	}

	/// <summary>
	/// The ranking button forwards to ShowWorldRakingUI. The league toggles below pass their own
	/// UIToggle, as the standing tabs do.
	/// </summary>
	public void OnRankingClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.ShowWorldRakingUI) );
		}
	}
	
	public void OnWorldRankingLeagueActivated()
	{
		if( !UIToggle.current.value )
		{
			return;
		}

		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			// Only the league toggle that became active is captured and enqueued. The one
			// switching off returns at the check above.
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.ObjectFunction(CGNCharUI.s_Singleton.m_Value.WorldRankingLeagueActivated), UIToggle.current );
		}
	}
	
	public void OnWorldRankingCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.WorldRakingUICloseClicked) );
		}
	}
	
	public void OnRankingPreviousClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.RankingPreviousClicked) );
		}
	}
	
	public void OnRankingNextClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.RankingNextClicked) );
		}
	}
	
	/// <summary>
	/// The ask form's submit handlers carry no text, unlike the coupon, nickname and VC submits.
	/// Their targets receive only the notification.
	/// </summary>
	public void OnAskTitleSubmit()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.AskTitleSubmitted) );
		}
	}
	
	public void OnAskEMailSubmit()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.AskEMailSubmitted) );
		}
	}
	
	public void OnAskContentSubmit()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.AskContentSubmitted) );
		}
	}
	
	/// <summary>
	/// This handler has no UIToggle.current.value check. If it is bound to a toggle, both on and
	/// off changes enqueue AskAgreeActivated.
	/// </summary>
	public void OnAskAgreeActivate()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.AskAgreeActivated) );
		}
	}

	public void OnAskSendClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.AskSendClicked) );
		}
	}

	public void OnAskCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.AskCloseClicked) );
		}
	}

	/// <summary>
	/// Closing serial login forwards to SerialLoginCloseClicked through the queue.
	/// </summary>
	public void OnSerialLoginCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.SerialLoginCloseClicked) );
		}
	}
	
	/// <summary>
	/// VC submit follows the coupon flow. The typed text is captured into the entry, and the send
	/// and close buttons below are separate parameterless entries.
	/// </summary>
	public void OnSaudiVCSubmit()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.StringFunction(CGNCharUI.s_Singleton.m_Value.VCSubmit), UIInput.current.value );
		}
	}
	
	public void OnSaudiVCSendClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.SendVCClicked) );
		}
	}

	/// <summary>
	/// Closing the VC panel forwards to VCUICloseClicked. Like every queued entry, it is lost if
	/// the queue is cleared before the next FixedUpdate.
	/// </summary>
	public void OnSaudiVCCloseClick()
	{
		if( CGNCharUI.s_Singleton.m_Value != null )
		{
			m_Queue.Add( new TALDELOR.CLHSEventFuncQueue.VoidFunction(CGNCharUI.s_Singleton.m_Value.VCUICloseClicked) );
		}
	}
}
