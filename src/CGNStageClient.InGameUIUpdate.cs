/*
 * Drives the client's in-match HUD for a two-team kick-and-keep contest played over rounds, with a
 * sudden-death phase after the regular rounds. UpdateInGameUI reads the stage status (m_Status)
 * and the local keeper's team status, then shows or hides panels, item buttons, score boards,
 * guide text, the kick arrow, the setup timer and the target views. The other methods are helpers
 * it relies on: the range-sprite fades, slide-in signs built from a "SpriteSignCommon" effect, the
 * screen-change transition with a director message, and the O/X round marks. While the
 * screen-change component's singleton is set, UpdateInGameUI hides most UI and returns early. Mark
 * sprites are created lazily and reused across calls.
 */
using UnityEngine;
using System;
using TALDELOR;

public partial class CGNStageClient : CGNStageBase, IDisposable
{
    /// <summary>
    /// Shows the range circle at the team's kick target, either fading in or fully opaque at once.
    /// </summary>
    public void ShowRangeSprite(bool fadein)
    {
		Vector3	target = m_MyKeeper.m_Owner.m_KickTarget;
		// Uses the same depth that the kick arrow's target uses in UpdateInGameUI.
		target.z = -0.1f;

		m_RangeSprite.Show();
		m_RangeSprite.m_LocalPosition = target;
		// The scale is a diameter: a visible kick range of 1.5 gives a 3 by 3 sprite.
		m_RangeSprite.m_LocalScale = new Vector3((float)m_MyKeeper.m_Owner.m_VisibleKickRange * 2.0f, (float)m_MyKeeper.m_Owner.m_VisibleKickRange * 2.0f, 1.0f);
		// Drops any colour component still attached, such as a running fade-out, so it cannot keep
		// changing alpha against this show.
		m_RangeSprite.ClearAllComponents();
        if (fadein)
        {
		    // The cast assumes the template's type creates a colour instance; the new component is
		    // tied to the owner's effect manager.
		    CLHSSpriteComponentTypeColor.CInstance	ci = (CLHSSpriteComponentTypeColor.CInstance)m_SpriteColorTemplate.m_Type.CreateInstance(m_Owner.m_EffectManager);
		    // A fade-in starts from fully transparent white; the component then raises alpha with
		    // velocity 3 for a lasting time of 0.5.
		    m_RangeSprite.m_Color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		    ci.m_LastingTime = 0.5f;
		    ci.m_ColorVelocity = new Color(0.0f, 0.0f, 0.0f, 3.0f);
		    ci.Start();
		    m_RangeSprite.AddComponent(ci);
        }
        else
        {
            m_RangeSprite.m_Color = Color.white;
        }
	}
	/// <summary>
	/// Starts a fade-out of the range circle. The two guards make repeated calls harmless, so
	/// callers can invoke this on consecutive frames without stacking fades.
	/// </summary>
	public void FadeOutRangeSprite()
	{
		CLHSSpriteComponentTypeColor.CInstance	pSpriteColor = (CLHSSpriteComponentTypeColor.CInstance)m_RangeSprite.GetComponent( "SpriteColor" );
		if ( ( pSpriteColor != null ) && ( pSpriteColor.m_ColorVelocity.a < 0.0f ) )
		{
			return;	// 現在アルファ変化中
		}
		if ( m_RangeSprite.m_Color.a <= 0.0f )
		{
			return;	// もう消えてます
		}

		// Resets to opaque so the fade-out always starts from full alpha, even if a fade-in was
		// only part done.
		m_RangeSprite.m_Color = Color.white;

		pSpriteColor = (CLHSSpriteComponentTypeColor.CInstance)m_SpriteColorTemplate.m_Type.CreateInstance(m_Owner.m_EffectManager);
		pSpriteColor.m_LastingTime = 0.5f;
		// A negative alpha velocity marks the component as a fade-out, which is what the first
		// guard checks for on later calls.
		pSpriteColor.m_ColorVelocity = new Color(0.0f, 0.0f, 0.0f, -3.0f);
		pSpriteColor.Start();
		m_RangeSprite.AddComponent(pSpriteColor);
	}
	public void HideRangeSprite()
	{
		// Only hides the sprite; attached components stay until the next ShowRangeSprite clears
		// them.
		m_RangeSprite.Hide();
	}

    /// <summary>
    /// Switches the HUD into defence setup: it hides the setting UIs and emoticons and shows the
    /// guide text.
    /// </summary>
    public void ShowDefenceSettingUI()
    {
        // The battle panel is not activated while a quit dialog is open.
        if (m_Owner.m_QuitDialog == null)
            m_BattlePanel.SetActive(true);
        HideSettingUIs();
        m_EmoticonPanel.m_GameObject.SetActive(false);

        m_GuideMessagePanel.m_GameObject.SetActive(true);
        // UpdateInGameUI later compares the label against these two exact strings to decide
        // whether the guide panel may stay visible.
        m_GuideMessageLabel.m_Component.text = (IsThereUsableItem()) ? m_GuideMessageLabel_UseItem : m_GuideMessageLabel_NoUsableItem;
        // The defence tutorial appears at most once per stage instance, and only in training with
        // the tutorial on; it also sets s_NoItemUse.
        if (s_TutorialEnabled && m_GameType == EGameType.GAME_TRAINING && !m_DefenceTutorialShown)
        {
            s_NoItemUse = true;
            m_DefenceTutorialPanel.m_GameObject.SetActive(true);
            m_DefenceTutorialShown = true;
        }
    }
    public void ShowScoreBoards()
    {
        // The first board always shows the first kick team and the last board the last kick team;
        // UpdateMarkSprites relies on this pairing.
        m_FirstScoreBoard.Show(m_FirstKickTeam);
        m_LastScoreBoard.Show(m_LastKickTeam);

        m_ScoreTextPanel.m_GameObject.SetActive(true);
    }
    public void HideScoreBoards()
    {
        m_FirstScoreBoard.Hide();
        m_LastScoreBoard.Hide();

        m_ScoreTextPanel.m_GameObject.SetActive(false);

        // Slots can be null because UpdateMarkSprites fills them only when a result exists.
        for (int i = 0; i < m_aMarkSprites.Length; ++i)
        {
            if (m_aMarkSprites[i] != null)
                m_aMarkSprites[i].Hide();
        }
    }

    /// <summary>
    /// Returns a point 3 units further along z and 0.2 above the UI camera's local position; a
    /// camera at (0, 0, -10) gives (0, 0.2, -7).
    /// </summary>
    private Vector3 GetSignTargetPos()
    {
        Vector3 _targetposition = m_UICamera.transform.localPosition;
        _targetposition.z += 3.0f;
        _targetposition.y += 0.2f;
        return _targetposition;
    }
    /// <summary>
    /// Slides in a goal or no-goal sign. The sprite starts at x -3, and the sign component is given
    /// the target at the camera's x and an end at x +3.
    /// </summary>
    private void ShowGoalOrNogoalSign()
    {
        Vector3 _targetposition = GetSignTargetPos();
        Vector3 _startposition = _targetposition;
        _startposition.x = -3.0f;
        Vector3 _endposition = _targetposition;
        _endposition.x = 3.0f;

        CLHSSpriteComponentTypeSign.CInstance _signtype = (CLHSSpriteComponentTypeSign.CInstance)CLHSEffectBase.CreateEffect("SpriteSignCommon", m_Owner.m_EffectManager);
        _signtype.m_TargetPosition = _targetposition;
        _signtype.m_EndPosition = _endposition;
        // Both speeds are 10 and the sign time is 2; the same values are used for the game-over
        // and sudden-death signs.
        _signtype.m_Speed1 = _signtype.m_Speed2 = 10.0f;
        _signtype.m_SignTime = 2.0f;
        _signtype.Start();

        // Exactly one of the two signs receives the component, chosen by the computing status of
        // the kick just played.
        if (CGNComputing.IsStatusGoal(m_Computing.m_Status))
        {
            m_GoalSign.Show();
            // Resetting the playing time and resuming restarts the sign's animation from its first
            // frame on every call.
            m_GoalSign.m_PlayingTime = 0.0f;
            m_GoalSign.Resume();
            m_GoalSign.m_LocalPosition = _startposition;
            m_GoalSign.AddComponent(_signtype);
        }
        else
        {
            m_NoGoalSign.Show();
            m_NoGoalSign.m_PlayingTime = 0.0f;
            m_NoGoalSign.Resume();
            m_NoGoalSign.m_LocalPosition = _startposition;
            m_NoGoalSign.AddComponent(_signtype);
        }
    }

    /// <summary>
    /// Starts the screen-change transition and, in result status, chooses a director message that
    /// tells the player what the next kick can decide.
    /// </summary>
    public void ShowScreenChangeEffect(float pretime, float delaytime, float posttime, bool nomsg = false)
    {
        // When a transition is already running, only its delay is replaced; the message is not
        // recomputed and no second sprite is made.
        if (IsScreenChanging())
        {
            CLHSSpriteComponentTypeScreenChange.CInstance.s_Singleton.m_Value.m_DelayTime = delaytime;
            return;
        }

        string _id = null;
        if (!nomsg && m_Status == EStatus.STATUS_RESULT)
        {
            // Regular-round branch: any kick before the first team's kick of the final regular
            // round (round m_MinRounds, index 0).
            if (m_CurrentInfo.m_CurrentRound < m_MinRounds || (m_CurrentInfo.m_CurrentRound == m_MinRounds && m_CurrentInfo.m_InRoundIndex == 0))
            {
                ETotalResult _result = ETotalResult.NONE;
                // If the current scores already settle the match, the method returns here, before
                // the transition sprite is made, so no screen change happens at all.
                if (CheckWinOrLoseInMinRound(ref _result, m_CurrentInfo, m_TotalFirstScore.m_TotalScore, m_TotalLastScore.m_TotalScore))
                {
                    return;
                }
                else
                {
                    // Moves _tmp to the next kick: index 0 becomes 1 in the same round, and index
                    // 1 becomes index 0 of the next round, so round 3 index 1 becomes round 4
                    // index 0.
                    StrGameProgressInfo _tmp = m_CurrentInfo;
                    if (_tmp.m_InRoundIndex == 0)
                        _tmp.m_InRoundIndex = 1;
                    else
                    {
                        _tmp.m_CurrentRound += 1;
                        _tmp.m_InRoundIndex = 0;
                    }
                    // Scores are unchanged at the next position: if that already decides the
                    // match, a block of the next kick settles it, so the winner's keeper gets the
                    // win message.
                    if (CheckWinOrLoseInMinRound(ref _result, _tmp, m_TotalFirstScore.m_TotalScore, m_TotalLastScore.m_TotalScore))
                    {
                        if ((_result == ETotalResult.FIRSTWIN && m_MyKeeper == m_FirstKeeper) ||
                            (_result == ETotalResult.LASTWIN && m_MyKeeper == m_LastKeeper))
                            _id = "director_oneblock_win";
                        else if ((_result == ETotalResult.FIRSTWIN && m_MyKeeper == m_LastKeeper) ||
                            (_result == ETotalResult.LASTWIN && m_MyKeeper == m_FirstKeeper))
                            _id = "director_oneblock_lose";
                    }
                    // Index 0 means the first team kicks next, so one extra first-team goal is
                    // tested. A decisive result here replaces any block message chosen just above.
                    if (_tmp.m_InRoundIndex == 0)
                    {
                        if (CheckWinOrLoseInMinRound(ref _result, _tmp, m_TotalFirstScore.m_TotalScore + 1, m_TotalLastScore.m_TotalScore))
                        {
                            if ((_result == ETotalResult.FIRSTWIN && m_MyKeeper == m_FirstKeeper))
                                _id = "director_onegoal_win";
                            else if ((_result == ETotalResult.FIRSTWIN && m_MyKeeper == m_LastKeeper))
                                _id = "director_onegoal_lose";
                        }
                    }
                    else
                    {
                        // Index 1 means the last team kicks next, so one extra last-team goal is
                        // tested.
                        if (CheckWinOrLoseInMinRound(ref _result, _tmp, m_TotalFirstScore.m_TotalScore, m_TotalLastScore.m_TotalScore + 1))
                        {
                            if ((_result == ETotalResult.LASTWIN && m_MyKeeper == m_FirstKeeper))
                                _id = "director_onegoal_lose";
                            else if ((_result == ETotalResult.LASTWIN && m_MyKeeper == m_LastKeeper))
                                _id = "director_onegoal_win";
                        }
                    }
                }
            }
            else
            {
                // Sudden death: a message is chosen only after the first team's kick of a round
                // (index 0); after the last team's kick, _id stays null.
                if (m_CurrentInfo.m_InRoundIndex == 0)
                {
                    // Rounds are 1-based here: round 6 reads m_aResults[5], and slot 0 holds the
                    // first team's kick. If the first team scored, the first keeper needs a block;
                    // if not, the last team needs one goal.
                    if (CGNComputing.IsStatusGoal(m_aResults[m_CurrentInfo.m_CurrentRound - 1][0].m_ServerResult1))
                    {
                        if (m_MyKeeper == m_FirstKeeper)
                            _id = "director_oneblock_win";
                        else if (m_MyKeeper == m_LastKeeper)
                            _id = "director_oneblock_lose";
                    }
                    else
                    {
                        if (m_MyKeeper == m_FirstKeeper)
                            _id = "director_onegoal_lose";
                        else if (m_MyKeeper == m_LastKeeper)
                            _id = "director_onegoal_win";
                    }
                }
            }
        }

        // An empty label tells UpdateInGameUI not to show the director panel during the
        // transition.
        if (_id != null)
            m_DirectorLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(_id);
        else
            m_DirectorLabel.m_Component.text = string.Empty;

        // The new sprite is paused, and the ScreenChange component drives the fade on the main
        // camera using the three given times.
        CLHSSprite _sprite = m_Owner.m_SpriteManager.CreateSprite();
        _sprite.SetTemplate("ScreenChange");
        _sprite.Pause();
	    // IsScreenChanging reads this component type's s_Singleton.m_Value.
	    CLHSSpriteComponentTypeScreenChange.CInstance _type = (CLHSSpriteComponentTypeScreenChange.CInstance)CLHSEffectBase.CreateEffect("SpriteScreenChangeCommon", m_Owner.m_EffectManager);
	    _type.m_Camera = m_Owner.m_MainCamera;
	    _type.m_FadeInTime = pretime;
	    _type.m_DelayTime = delaytime;
	    _type.m_FadeOutTime = posttime;
	    _type.Start();
	    _sprite.AddComponent(_type);

        if (m_LightDummies != null)
        {
            m_LightDummies.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the sprite to store back into the caller's slot; it may be newly created, reused or
    /// still null. Goals get the O template and misses get the X template. A null result or
    /// STATUS_NONE (no kick yet) only hides the sprite.
    /// </summary>
    private CLHSSprite SetupResultSprite(CLHSSprite spr, CRoundResult result, float x, float y, float width, float height)
    {
        // Once the total result panel is shown, the marks stay hidden.
        if (m_TotalResultPanel.activeInHierarchy)
        {
            if (spr != null)
                spr.Hide();
            return spr;
        }
        if (result == null || result.m_ServerResult1 == CGNComputing.EStatus.STATUS_NONE)
        {
            if (spr != null)
                spr.Hide();
        }
        else if (CGNComputing.IsStatusGoal(result.m_ServerResult1))
        {
            // If the template already matches, the sprite is shown and resumed as it is, so its
            // animation is not reset.
            if (spr != null && spr.m_Template == m_MarkOTemplate)
            {
                spr.Show();
                spr.Resume();
                return spr;
            }
            if (spr != null)
            {
                // Swapping the template of an existing sprite keeps its earlier position and
                // scale; the x, y, width and height arguments are used only when a sprite is
                // created.
                spr.SetTemplate(m_MarkOTemplate);
                spr.Show();
                spr.Resume();
            }
            else
            {
                spr = m_Owner.m_SpriteManager.CreateSprite();
                spr.SetTemplate(m_MarkOTemplate);
                spr.m_ParentTransform = m_SpriteUIMasterObject.transform;
                // The mark sits 0.1 nearer on z than the first score board's sprite, under the
                // same UI parent.
                spr.m_LocalPosition = new Vector3(x, y, m_FirstScoreBoard.m_Sprite.m_LocalPosition.z - 0.1f);
                spr.m_LocalScale = new Vector3(width, height, 1);
                // The mark holds its last animation frame instead of looping.
                spr.m_PauseAtEnd = true;
            }
        }
        else
        {
            if (spr != null && spr.m_Template == m_MarkXTemplate)
            {
                spr.Show();
                spr.Resume();
                return spr;
            }
            if (spr != null)
            {
                spr.SetTemplate(m_MarkXTemplate);
                spr.Show();
                spr.Resume();
            }
            else
            {
                spr = m_Owner.m_SpriteManager.CreateSprite();
                spr.SetTemplate(m_MarkXTemplate);
                spr.m_ParentTransform = m_SpriteUIMasterObject.transform;
                spr.m_LocalPosition = new Vector3(x, y, m_FirstScoreBoard.m_Sprite.m_LocalPosition.z - 0.1f);
                spr.m_LocalScale = new Vector3(width, height, 1);
                spr.m_PauseAtEnd = true;
            }
        }
        return spr;
    }

    public bool IsScreenChanging()
    {
        return (CLHSSpriteComponentTypeScreenChange.CInstance.s_Singleton.m_Value != null);
    }

    /// <summary>
    /// Shows, places and enables one item button. The ref index counts only buttons that are shown,
    /// so hidden buttons leave no gap in the row.
    /// </summary>
    private void CheckItemButton(CLHSUIComponent<UIButton> button, short itemid, ref int itembuttonindex)
    {
        bool _enabled = false;
        if (m_MyKeeper == null)
        {
            button.m_GameObject.SetActive(false);
            return;
        }
        CGNTeam _team = m_MyKeeper.m_Owner;
        if (_team == null)
        {
            button.m_GameObject.SetActive(false);
            return;
        }
        // Any failed check (no keeper, no team, items not usable, unknown item id) hides the
        // button and leaves the index unchanged.
        if (!_team.IsItemUsable())
        {
            button.m_GameObject.SetActive(false);
            return;
        }
        CGNShopItem _item = CGNShopItemManager.s_Singleton.m_Value.GetShopItem(itemid);
        if (_item == null)
        {
            button.m_GameObject.SetActive(false);
            return;
        }
        bool _kicking = (_team.m_Status == CGNTeam.EStatus.STATUS_SETUPKICK);

        // Items are split by phase: an item shows only if its usable-in-kick flag equals whether
        // the team is setting up a kick.
        if (_item.m_UsableInKick == _kicking)
        {
            _enabled = true;

            // Buttons are laid out 100 apart starting at -50: the first shown at -50, the second
            // at 50, the third at 150.
            button.m_GameObject.transform.localPosition = new Vector3(-50 + itembuttonindex * 100, 0, -1);

            itembuttonindex += 1;
        }
        button.m_GameObject.SetActive(_enabled);
        // Shown and clickable are separate: isEnabled comes from CheckItemUsable and is computed
        // even for a hidden button.
        bool _usable = (CheckItemUsable(m_MyKeeper.m_Owner.m_Stat, itemid, _kicking) == CGNPacket.EReturnCode.RET_OK);
        // In multiplayer, once used items reach the free allowance, a one-time stock is needed.
        // With 2 free, 0 extra and 2 used, a stock of 0 disables the button. Ids start at 30000,
        // so that offset indexes the stock.
        if (_usable && IsMultiPlay() && _team.m_Stat.m_UsedItems.Count >= m_GameSetting.m_NumFreeItems + _team.m_Stat.m_AddFreeOneItemUses && CGNGame.s_Singleton.m_Value.m_SaveData.m_aOneTimeItems[itemid - 30000] <= 0)
            _usable = false;
        button.m_Component.isEnabled = _usable;
    }

    /// <summary>
    /// Forwards to CLHSNGUIFuncs with this stage's UI root, UI camera and main camera; xonly is
    /// passed inverted as the last argument.
    /// </summary>
    private void SetUIPositionFromWorldPosition( GameObject gobj, Vector3 worldpos, bool xonly )
    {
        CLHSNGUIFuncs.SetUIPositionFromWorldPosition( m_UIRoot, m_UICamera, m_Owner.m_MainCamera.gameObject, gobj, worldpos, true, !xonly );
    }

    /// <summary>
    /// Sets the HUD from the current status on each call and ends with CheckEmoticonUI, unless an
    /// early return comes first.
    /// </summary>
    public void UpdateInGameUI()
    {
        if (m_MyKeeper == null)
            return;
        CGNTeam _team = m_MyKeeper.m_Owner;
        if (_team == null)
            return;

        // The ball colour goes back to opaque white at the start of each call; the kick-setup
        // branch lowers alpha to 0.3 again only while the screen is pushed.
        m_Ball.m_aRenderers[0].material.color = Color.white;    // 持続タイプの影をすぐに消す

        // During a transition only the score numbers and buffs stay current. Every other panel is
        // hidden, and the early return also skips CheckEmoticonUI.
        if (IsScreenChanging())
        {
            HideSettingUIs();
            m_ItemPanel.m_GameObject.SetActive(false);
            m_FirstScoreBoard.m_ScoreLabel.SetScore(m_TotalFirstScore);
            m_FirstScoreBoard.UpdateBuffSprites(m_FirstKickTeam.m_Stat.m_BuffManager);
            m_LastScoreBoard.m_ScoreLabel.SetScore(m_TotalLastScore);
            m_LastScoreBoard.UpdateBuffSprites(m_LastKickTeam.m_Stat.m_BuffManager);
            CLHSSpriteComponentTypeScreenChange.CInstance ci = CLHSSpriteComponentTypeScreenChange.CInstance.s_Singleton.m_Value;
            if (!string.IsNullOrEmpty(m_DirectorLabel.m_Component.text))
            {
                // The director panel is visible only in phase 1 of the screen-change component.
                bool _enabled = (ci.m_Phase == 1);
                // This gives 1 to 3: Random.value times 2.9 truncates to 0, 1 or 2. A value of 0.7
                // gives 2.03, which becomes 2, then 3, so "Coach_03" is used with width
                // _aCoachWidths[2].
                int num = (int)(UnityEngine.Random.value * 2.9f) + 1;
                // The coach image is chosen only when the panel turns on, so it does not change on
                // each call while the panel is visible.
                if (_enabled && !m_ScreenChangePanel.m_GameObject.activeInHierarchy)
                {
                    m_DirectorSprite.m_Component.spriteName = string.Format("Coach_0{0}", num);
                    m_DirectorSprite.m_Component.width = _aCoachWidths[num - 1];
                }
                m_ScreenChangePanel.m_GameObject.SetActive(_enabled);
            }
            m_LeftPanel.m_GameObject.SetActive(false);
            m_KickerTargetView.SetActive(false);
            m_KeeperTargetView.SetActive(false);
            m_ReplayMessagePanel.m_GameObject.SetActive(false);
            m_EmoticonPanel.m_GameObject.SetActive(false);
            return;
        }
        else
        {
            m_ScreenChangePanel.m_GameObject.SetActive(false);
        }
        // Total result: after 2 seconds in this status, the game-over sign slides in once, unless
        // the total result panel is already up.
        if (m_Status == EStatus.STATUS_TOTALRESULT)
        {
            if (m_StatusTime > 2.0f && !m_GameOverSign.m_Visible && !m_TotalResultPanel.activeInHierarchy)
            {
                Vector3 _targetposition = GetSignTargetPos();
                Vector3 _startposition = _targetposition;
                _startposition.x = -3.0f;
                Vector3 _endposition = _targetposition;
                _endposition.x = 3.0f;

                CLHSSpriteComponentTypeSign.CInstance _signtype = (CLHSSpriteComponentTypeSign.CInstance)CLHSEffectBase.CreateEffect("SpriteSignCommon", m_Owner.m_EffectManager);
                _signtype.m_TargetPosition = _targetposition;
                _signtype.m_EndPosition = _endposition;
                _signtype.m_Speed1 = _signtype.m_Speed2 = 10.0f;
                _signtype.m_SignTime = 2.0f;
                _signtype.Start();

                m_GameOverSign.Show();
                m_GameOverSign.m_PlayingTime = 0.0f;
                m_GameOverSign.Resume();
                m_GameOverSign.m_LocalPosition = _startposition;
                m_GameOverSign.AddComponent(_signtype);
            }
            // Until the total result panel appears, the score boards and marks stay on screen.
            if (!m_TotalResultPanel.activeInHierarchy)
            {
                ShowScoreBoards();
                UpdateMarkSprites();
                // The last kick's result and the total result come in one frame, so the numbers are set here too.
                m_FirstScoreBoard.m_ScoreLabel.SetScore(m_TotalFirstScore);
                m_LastScoreBoard.m_ScoreLabel.SetScore(m_TotalLastScore);
            }
            // Hidden for the last kick's replay; Back and Restart look for it on the total result.
            if (m_Owner.m_QuitDialog == null)
                m_Owner.m_OptionPanel.m_GameObject.SetActive(true);
            m_KickerTargetView.SetActive(false);
            m_KeeperTargetView.SetActive(false);
            m_ReplayMessagePanel.m_GameObject.SetActive(false);
            return;
        }
        else if (m_Status == EStatus.STATUS_NONE || m_Status == EStatus.STATUS_START)
        {
            m_ItemPanel.m_GameObject.SetActive(false);
            m_GuideMessagePanel.m_GameObject.SetActive(false);
            m_LeftPanel.m_GameObject.SetActive(false);
            HideSettingUIs();
            HideScoreBoards();
            m_KickerTargetView.SetActive(false);
            m_KeeperTargetView.SetActive(false);
            m_ReplayMessagePanel.m_GameObject.SetActive(false);
            return;
        }
        else
        {
            m_ItemPanel.m_GameObject.SetActive(true);
            // The item panel's final visibility depends only on whether the team can use items.
            if (_team.IsItemUsable())
                m_ItemPanel.m_GameObject.SetActive(true);
            else
                m_ItemPanel.m_GameObject.SetActive(false);
            // Shared across all buttons so that CheckItemButton lays out only the visible ones.
            int _itembuttonindex = 0;
            for (int i = 0; i < m_aItemButtons.Length; i++)
            {
                // Button i stands for item id 30000 + i, and its count label is paired with
                // m_aOneTimeItems[i].
                CheckItemButton(m_aItemButtons[i], (short)(30000 + i), ref _itembuttonindex);
                // The label must always hold an integer, since int.Parse throws on any other text.
                // It is rewritten only when the stock changes.
                if (int.Parse(m_aItemNumLabels[i].text) != (int)CGNGame.s_Singleton.m_Value.m_SaveData.m_aOneTimeItems[i]) {
                    m_aItemNumLabels[i].text = CGNGame.s_Singleton.m_Value.m_SaveData.m_aOneTimeItems[i].ToString();
                }

                // The tutorial finger sits over each enabled button at 1/7 scale. It is offset by
                // about 0.036 in x, mirrored when the camera's yaw exceeds 90 degrees, and by
                // about 0.029 in y.
                if (s_TutorialEnabled && m_ItemPanel.m_GameObject.activeInHierarchy && m_aItemButtons[i].m_Component.isEnabled)
                {
                    Vector3 pos = m_aItemButtons[i].m_GameObject.transform.position;
                    CLHSSprite spr = m_aTutorialItemFingerSprites[i];
                    spr.Show();
                    spr.m_LocalScale = Vector3.one / 7.0f;
                    if (m_Owner.m_MainCamera.transform.rotation.eulerAngles.y > 90.0f)
                        pos.x += spr.m_LocalScale.x * 0.25f;
                    else
                        pos.x -= spr.m_LocalScale.x * 0.25f;
                    pos.y += spr.m_LocalScale.y * 0.2f;
                    spr.m_LocalPosition = pos;
                }
                else
                {
                    m_aTutorialItemFingerSprites[i].Hide();
                }
            }

            // The guide panel logic is later overridden for the kicker outside SETUP (see further
            // down).
            if (s_TutorialEnabled)
            {
                // With the tutorial, the guide shows in setup phases or whenever defence can be
                // set.
                m_GuideMessagePanel.m_GameObject.SetActive(((m_Status == EStatus.STATUS_SETUP || m_Status == EStatus.STATUS_BEFORE_COMPUTE) || m_MyKeeper.m_Owner.IsDefenceSettable()));
                if (!m_ItemPanel.m_GameObject.activeInHierarchy)
                {
                    // When the item panel is hidden, the kicker gets the kick guide; others keep
                    // the panel only in setup phases and only while it does not show one of the
                    // two item texts.
                    if (m_MyKeeper == m_Computing.m_CurrentKicker)
                        m_GuideMessageLabel.m_Component.text = m_GuideMessageLabel_KickGuide;
                    else
                        m_GuideMessagePanel.m_GameObject.SetActive((m_Status == EStatus.STATUS_SETUP || m_Status == EStatus.STATUS_BEFORE_COMPUTE) && m_GuideMessageLabel.m_Component.text != m_GuideMessageLabel_UseItem && m_GuideMessageLabel.m_Component.text != m_GuideMessageLabel_NoUsableItem);
                }
            }
            else
            {
                if (!m_ItemPanel.m_GameObject.activeInHierarchy)
                    m_GuideMessagePanel.m_GameObject.SetActive((m_Status == EStatus.STATUS_SETUP || m_Status == EStatus.STATUS_BEFORE_COMPUTE) && m_GuideMessageLabel.m_Component.text != m_GuideMessageLabel_UseItem && m_GuideMessageLabel.m_Component.text != m_GuideMessageLabel_NoUsableItem);
                else
                    m_GuideMessagePanel.m_GameObject.SetActive(true);
            }

            // The replay banner shows only while a replay is playing and m_LastReplaying is false.
            if (m_Replaying && !m_LastReplaying && m_Computing.m_Status == CGNComputing.EStatus.STATUS_PLAYING)
                m_ReplayMessagePanel.m_GameObject.SetActive(true);
            else
                m_ReplayMessagePanel.m_GameObject.SetActive(false);

            // While the kick is computed, the option panel and score boards are hidden; otherwise
            // both return, and the option panel only if no quit dialog is open.
            if (m_Status == EStatus.STATUS_COMPUTE)
            {
                m_Owner.m_OptionPanel.m_GameObject.SetActive(false);
                HideScoreBoards();
            }
            else
            {
                if (m_Owner.m_QuitDialog == null)
                    m_Owner.m_OptionPanel.m_GameObject.SetActive(true);
                ShowScoreBoards();
            }

            if (_team.m_Status == CGNTeam.EStatus.STATUS_SETUPKICK)
            {
                // A push at a valid spot makes the ball 30% opaque and aims the arrow from the
                // ball's start position toward the kick target.
                if (m_ScreenPushed && m_ValidPushedPosition)
                {
                    Color _tmp = m_Ball.m_aRenderers[0].material.color;
                    _tmp.a = 0.3f;
                    m_Ball.m_aRenderers[0].material.color = _tmp;
                    Vector3 _from = CGNComputing.s_BallStartPosition;
                    Vector3 _to = m_MyKeeper.m_Owner.m_KickTarget;
                    _to.z = -0.1f;
					m_KickArrow.m_Resource.m_GameObject.SetActive(true);
					m_KickArrow.m_Resource.m_GameObject.transform.position = _from;
					m_KickArrow.m_Resource.m_GameObject.transform.rotation = Quaternion.LookRotation(_to - _from, Vector3.up);
					m_KickArrow.m_Resource.m_GameObject.transform.localScale = new Vector3( 1.0f, 1.0f, 13.0f * (float)_team.m_KickPower + 1.0f );
					// The arrow's final length is set here: the exact distance to the target with
					// the regulator buff, or a fixed 6 without it.
					if ( _team.m_Stat.m_BuffManager.GetBuff( CGNBuffBase.EType.BUFF_REGULATOR ).IsEnabled() )
					{
            			m_KickArrow.m_Resource.m_GameObject.transform.localScale = new Vector3(1.0f, 1.0f, (_to - _from).magnitude);
					}
					else
					{
            			m_KickArrow.m_Resource.m_GameObject.transform.localScale = new Vector3(1.0f, 1.0f, 6.0f);
					}
                }
                else
                {
                    // Not pushed: the range circle and defence arrow are hidden, though the
                    // regulator check below can show the circle again in the same call.
                    m_RangeSprite.Hide();
                    m_DefenceArrow.Hide();
                }
				// ShowRangeSprite clears the circle's components on every call, so any fade on it
				// is cancelled while this condition holds.
				if ( m_ValidPushedPosition && _team.m_Stat.m_BuffManager.GetBuff( CGNBuffBase.EType.BUFF_REGULATOR ).IsEnabled() )
				{
					ShowRangeSprite( false );
				}
            }
            else if (_team.IsDefenceSettable() && m_Status == EStatus.STATUS_COMPUTE && m_ScreenPushed)
            {
                m_DefenceHandSprite.Show();
                // The hand circle's radius is the current keeper's arm length plus hand radius. An
                // arm of 1.2 plus a hand of 0.3 gives a 3 by 3 sprite at the defence target.
                float w = (float)m_Computing.m_CurrentKeeper.m_Owner.m_BodyTemplate.m_ArmLength + (float)m_Computing.m_CurrentKeeper.m_Owner.m_GlovesTemplate.m_HandRad;
                m_DefenceHandSprite.SetLocalScale(w * 2, w * 2);
                m_DefenceHandSprite.m_LocalPosition = _team.m_DefenceTarget;
            }
            else
            {
                m_DefenceArrow.Hide();
                m_DefenceHandSprite.Hide();
            }

            // Target views show only before the screen is pushed: the kicker view while setting up
            // a kick with the item panel hidden, and the keeper view during compute when defence
            // can be set.
            m_KickerTargetView.SetActive(!m_ScreenPushed && _team.m_Status == CGNTeam.EStatus.STATUS_SETUPKICK && !m_ItemPanel.m_GameObject.activeInHierarchy);
            m_KeeperTargetView.SetActive(!m_ScreenPushed && _team.IsDefenceSettable() && m_Status == EStatus.STATUS_COMPUTE);

            if (m_KickerTargetView.activeInHierarchy)
            {
                SetUIPositionFromWorldPosition(m_KickerTargetView, m_Ball.m_Resource.m_GameObject.transform.position, false );
            }

            if (m_KeeperTargetView.activeInHierarchy)
            {
                Vector3 pos = m_MyKeeper.m_BodyGameObject.transform.position;
                // The keeper view is pinned at half the keeper's height above its body position.
                pos.y = m_MyKeeper.GetHeight() * 0.5f;
                SetUIPositionFromWorldPosition(m_KeeperTargetView, pos, false);
            }

            // This runs after the guide logic above, so it always wins for the kicker.
            if (m_Status != EStatus.STATUS_SETUP && m_MyKeeper == m_Computing.m_CurrentKicker)
            {
                m_GuideMessagePanel.m_GameObject.SetActive(false);
            }

            if (m_FingerPushSprite != null)
            {
                if (m_ScreenPushed)
                    m_FingerPushSprite.Show();
                else
                    m_FingerPushSprite.Hide();
            }

            if (m_MyKeeper == m_Computing.m_CurrentKicker && !IsScreenChanging())
            {
                m_LeftPanel.m_GameObject.SetActive(true);
                // A kick power below -1 is shown as a lob, using the lobbing gauge instead of the
                // power fill.
                if ((float)_team.m_KickPower < -1)
                {
                    m_KickPowerGuagePanel.m_GameObject.SetActive(false);
                    m_LobbingGuage.m_GameObject.SetActive(true);
                    m_KickPowerCommentLabel.m_Component.text = m_KickPowerComment_LobbingString;
                }
                else
                {
                    m_KickPowerGuagePanel.m_GameObject.SetActive(true);
                    m_LobbingGuage.m_GameObject.SetActive(false);
                    m_KickPowerCommentLabel.m_Component.text = m_KickPowerComment_KickStringString;
                    m_KickPowerGuage.m_Component.fillAmount = (float)_team.m_KickPower;
                }
            }
            else
            {
                m_LeftPanel.m_GameObject.SetActive(false);
            }

            if (_team.m_Status == CGNTeam.EStatus.STATUS_SETUPKICK)
            {
                // With setup time 10, delay 1 and team time 6, the gauge is 1 - 5/10 = 0.5. It is
                // floored at 0, and it exceeds 1 before the delay has passed. A setup time of 0 or
                // less leaves the timer as it is.
                if (s_SetupTime > 0.0f)
                {
                    float _gage = 1.0f - (_team.m_StatusTime - s_SetupKickDelayTime) / s_SetupTime;
                    if (_gage < 0.0f)
                        _gage = 0.0f;
                    m_TimerSprite.m_Component.fillAmount = _gage;
                    bool _enabled = true;
                    // Past 75% of setup time the timer blinks with period 0.25, and past 50% with
                    // period 0.5; each half-period is on.
                    if (_team.m_StatusTime - s_SetupKickDelayTime > s_SetupTime * 0.75f)
                    {
                        _enabled = ((_team.m_StatusTime % 0.25f) > 0.125f);
                    }
                    else if (_team.m_StatusTime - s_SetupKickDelayTime > s_SetupTime / 2)
                    {
                        _enabled = ((_team.m_StatusTime % 0.5f) > 0.25f);
                    }
                    m_TimerSprite.m_GameObject.SetActive(_enabled);
                    m_TimerBG.m_GameObject.SetActive(_enabled);
                    // The sound starts once after the halfway point, and the IsPlaying check
                    // prevents a restart.
                    if ((_team.m_StatusTime - s_SetupKickDelayTime) / s_SetupTime > 0.5f && !m_TimerSound.IsPlaying())
                    {
                        m_TimerSound.Play();
                    }
                }
            }
            else
            {
                // Pause rather than stop, outside kick setup.
                m_TimerSound.Pause();
                m_TimerSprite.m_GameObject.SetActive(false);
                m_TimerBG.m_GameObject.SetActive(false);
            }
            // The sudden-death sign shows 3 seconds into the result of the final regular round's
            // last kick (index 1), only when totals are tied, and once while it stays visible.
            if (m_Status == EStatus.STATUS_RESULT && m_StatusTime > 3.0f && !m_SuddenDeathSign.m_Visible && m_TotalFirstScore.m_TotalScore == m_TotalLastScore.m_TotalScore && m_CurrentInfo.m_CurrentRound == m_MinRounds && m_CurrentInfo.m_InRoundIndex == 1)
            {
                Vector3 _targetposition = GetSignTargetPos();
                Vector3 _startposition = _targetposition;
                _startposition.x = -3.0f;
                Vector3 _endposition = _targetposition;
                _endposition.x = 3.0f;

                CLHSSpriteComponentTypeSign.CInstance _signtype = (CLHSSpriteComponentTypeSign.CInstance)CLHSEffectBase.CreateEffect("SpriteSignCommon", m_Owner.m_EffectManager);
                _signtype.m_TargetPosition = _targetposition;
                _signtype.m_EndPosition = _endposition;
                _signtype.m_Speed1 = _signtype.m_Speed2 = 10.0f;
                _signtype.m_SignTime = 2.0f;
                _signtype.Start();

                m_SuddenDeathSign.Show();
                m_SuddenDeathSign.m_PlayingTime = 0.0f;
                m_SuddenDeathSign.Resume();
                m_SuddenDeathSign.m_LocalPosition = _startposition;
                m_SuddenDeathSign.AddComponent(_signtype);
            }
            // Only while the score text panel is active: the current kicker's board is highlighted
            // and marks, scores and buffs are refreshed. The team null checks guard the buff
            // updates.
            if (m_ScoreTextPanel.m_GameObject.activeSelf)
            {
                if (m_Computing.m_CurrentKicker == m_FirstKeeper)
                {
                    m_FirstScoreBoard.m_SelectedSprite.Show();
                    m_LastScoreBoard.m_SelectedSprite.Hide();
                }
                else
                {
                    m_FirstScoreBoard.m_SelectedSprite.Hide();
                    m_LastScoreBoard.m_SelectedSprite.Show();
                }
                UpdateMarkSprites();

                m_FirstScoreBoard.m_ScoreLabel.SetScore(m_TotalFirstScore);
                if (m_FirstKickTeam != null)
                    m_FirstScoreBoard.UpdateBuffSprites(m_FirstKickTeam.m_Stat.m_BuffManager);
                m_LastScoreBoard.m_ScoreLabel.SetScore(m_TotalLastScore);
                if (m_LastKickTeam != null)
                    m_LastScoreBoard.UpdateBuffSprites(m_LastKickTeam.m_Stat.m_BuffManager);
            }
        } // end if not TOTALRESULT, NONE or START state
        CheckEmoticonUI();
    }
    /// <summary>
    /// Places the O/X marks for every round. Slot 2i holds the first team and slot 2i+1 the last
    /// team, so m_aMarkSprites needs at least 2 * m_MaxRounds entries.
    /// </summary>
    private void UpdateMarkSprites()
    {

        // Marks are 24 px on a board of c_ScoreBoardSpriteSize.x px, scaled like the board. A size
        // of 240 at scale 1.2 gives 0.12, and marks are square.
        float _width  = 24.0f / c_ScoreBoardSpriteSize.x * m_FirstScoreBoard.m_Sprite.m_LocalScale.x;
        float _height = _width;

        for (int i = 0; i < m_MaxRounds; i++)
        {
            if (i >= m_MaxRounds) break;
            // マークの設定
            Vector3 _first_position, _last_position;
            CRoundResult _firstresult, _lastresult;
            // In regular rounds, round i uses board slot i. In sudden death, slots restart at 0,
            // so with 5 regular rounds round index 5 uses slot 0. Earlier rounds get null results
            // and are hidden, so their negative slot positions are never used.
            if (m_CurrentInfo.m_CurrentRound <= m_MinRounds)
            {
                _first_position = m_FirstScoreBoard.GetMarkPosition(i, m_UICamera.transform.localPosition);
                _last_position = m_LastScoreBoard.GetMarkPosition(i, m_UICamera.transform.localPosition);
                _firstresult = m_aResults[i][0];
                _lastresult = m_aResults[i][1];
            }
            else
            {
                _first_position = m_FirstScoreBoard.GetMarkPosition(i - m_MinRounds, m_UICamera.transform.localPosition);
                _last_position = m_LastScoreBoard.GetMarkPosition(i - m_MinRounds, m_UICamera.transform.localPosition);
                _firstresult = i >= m_MinRounds ? m_aResults[i][0] : null;
                _lastresult = i >= m_MinRounds ? m_aResults[i][1] : null;
            }

            m_aMarkSprites[i * 2] = SetupResultSprite(m_aMarkSprites[i * 2], _firstresult,_first_position.x, _first_position.y, _width, _height);
            m_aMarkSprites[i * 2+1] = SetupResultSprite(m_aMarkSprites[i * 2+1], _lastresult, _last_position.x, _last_position.y, _width, _height);
        }
    }
}
