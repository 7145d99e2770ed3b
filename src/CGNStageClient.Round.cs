/*
 * Runs the client side of a kick-and-keep match, one turn at a time. Screen touches become push,
 * drag and release calls on the local player's team. The per-frame Update drives a stage status
 * machine and copies the shared m_Computing simulation onto the ball. Calls such as
 * SetFirstAndLastKickTeam, SetRoundAndIndex, StartRound, ComputeIsStarted, SetRoundResult and
 * ComputeIsEnded move the stage between statuses. Moving to the next turn takes two steps:
 * SetRoundAndIndex only records m_NextInfo, and CheckRoundProceeded later copies it into
 * m_CurrentInfo, re-initialises m_Computing and calls SelectKickOrDefence. Turn outcomes live in
 * m_aResults, indexed by round minus one and then by in-round index.
 */
using UnityEngine;
using System.Collections.Generic;
using TALDELOR;

public partial class CGNStageClient : CGNStageBase, System.IDisposable
{
    //////////////////////////////////////////////////////////////////
    // Screen Pushed
    public void ScreenPushed(Vector2 pos)
    {
        // Until SetFirstAndLastKickTeam assigns m_MyKeeper and its team, touches are dropped
        // before any push state is touched.
        if (m_MyKeeper == null || m_MyKeeper.m_Owner == null)
        {
            return;
        }

        // A touch during a screen transition or while the item panel is open is ignored, so it can
        // never start or extend a gesture.
        if (IsScreenChanging())
            return;

        if (m_ItemPanel.m_GameObject.activeInHierarchy)
            return;

        Vector3 vtapworldpos;
        // The touch must map to a world point through GetScreenWorldPos with 100f passed in; if
        // that fails, this frame changes nothing.
        if (!GetScreenWorldPos(out vtapworldpos, pos, 100f))
            return;

        // The finger sprite scale depends on the phase: 0.4 during kick setup and 0.16 while
        // defending. Any other team status drops the touch entirely.
        if (m_MyKeeper.m_Owner.m_Status == CGNTeam.EStatus.STATUS_SETUPKICK)
        {
            m_FingerPushSprite.m_LocalScale = Vector3.one * 0.4f;
        }
        else if (m_MyKeeper.m_Owner.IsDefenceSettable())
        {
            // Defence input counts only once the stage is in STATUS_COMPUTE, which
            // ComputeIsStarted sets.
            if (m_Status != EStatus.STATUS_COMPUTE)
                return;
            m_FingerPushSprite.m_LocalScale = Vector3.one * 0.16f;
        }
        else
        {
            return;
        }

        Vector3 vfingerscreenpos = pos;
        // In ScreenToWorldPoint the z value is the distance from the camera, so the finger sprite
        // sits 3 units in front of the main camera under the finger.
        vfingerscreenpos.z = 3f;
        m_FingerPushSprite.m_LocalPosition = m_Owner.m_MainCamera.ScreenToWorldPoint(vfingerscreenpos);
        
        // Stored so that Update can keep feeding SetPushTime and can auto-release at the last
        // finger position while the finger stays still and no drag events arrive.
        m_LastScreenPushedPos = pos;

        // KeeperScreenPushed
        if (!m_ScreenPushed)
        {
            // First contact of a gesture: validity starts false and is decided below.
            m_ValidPushedPosition = false;

            // 공격권일 때 먼저 터치하면 공 밑이어아만 유효하다.
            if (m_Computing.m_CurrentKicker == m_MyKeeper)
            {
                // A box of ±1.5 world units around the ball is projected to screen space. If the
                // touch misses it, the method returns with m_ScreenPushed still false, so the next
                // drag frame is tested again as a first touch. On a hit the flag is still left
                // false, so the kick gesture becomes valid only on a later ScreenPushed or
                // ScreenDragged call.
                float fball_offset_size = 1.5f;
                Vector3 vball_offset = new Vector3(fball_offset_size, fball_offset_size, fball_offset_size);

                Vector3 vballLTpos = m_Owner.m_MainCamera.WorldToScreenPoint(m_Ball.m_Resource.m_GameObject.transform.position - vball_offset);
                Vector3 vballRBpos = m_Owner.m_MainCamera.WorldToScreenPoint(m_Ball.m_Resource.m_GameObject.transform.position + vball_offset);

                // The two projected corners and the touch position go to CLHSUtilFuncs.IsContains;
                // a false result rejects the touch.
                if (CLHSUtilFuncs.IsContains((Vector2)vballLTpos, (Vector2)vballRBpos, pos) == false)
                    return;
            }
            else
            {
                // When the local keeper is not the current kicker, the first touch is valid
                // wherever it lands.
                m_ValidPushedPosition = true;
            }

            // The hold timer restarts here; Update adds frame time to it for as long as
            // m_ScreenPushed stays true.
            m_PushedTimer = 0;
            m_FirstScreenPushedPos = pos;

            if (m_MyKeeper.m_Owner.m_Status == CGNTeam.EStatus.STATUS_SETUPKICK)
            {
                // At first contact the drag vector is (0,0) and the timer is 0, so kick setup
                // starts from a zero push.
                m_MyKeeper.m_Owner.SetPushTime(pos - m_FirstScreenPushedPos, m_PushedTimer);
            }
        }
        else
        {
            m_ValidPushedPosition = true;

            // Holding past GetMaxPushTime forces a release. The return skips forwarding the push,
            // and ScreenUped has already cleared m_ScreenPushed.
            if (m_PushedTimer >= GetMaxPushTime())
            {
                ScreenUped(pos);
                return;
            }
        }

        // Each accepted touch frame, first or continued, passes the world point to the team.
        m_MyKeeper.m_Owner.ScreenPushed(vtapworldpos);

        // Set last, so the first-contact branch above runs once per gesture.
        m_ScreenPushed = true;
    }

    /// <summary>
    /// Drags take exactly the same path as pushes, including the checks at max push time.
    /// </summary>
    public void ScreenDragged(Vector2 pos)
    {
        // ScreenPushed() 함수와 구분하는 이유는, 향후 pos 를 이용한 다른 기능이
        // 들어올 가능성이 조금이라도 있기 때문.

        ScreenPushed(pos);
    }

    /// <summary>
    /// Every path past the first guard clears m_ScreenPushed, so the next touch always begins a
    /// fresh gesture.
    /// </summary>
    public void ScreenUped(Vector2 pos)
    {
        if (!m_ScreenPushed)
            return;

        // A gesture that never became valid, such as a kick tap released with no further push or
        // drag call, is dropped without telling the team.
        if (!m_ValidPushedPosition)
        {
            m_ScreenPushed = false;
            return;
        }

        Vector3 vtapworldpos;
        if (!GetScreenWorldPos(out vtapworldpos, pos, 100f))
        {
            m_ScreenPushed = false;
            return;
        }

        // The team gets the release world point, the screen drag from the first touch and the hold
        // time. For example, a first touch at (100,200) released at (160,260) after 0.5 s gives
        // (60,60) and 0.5.
        m_MyKeeper.m_Owner.ScreenUped(vtapworldpos, pos - m_FirstScreenPushedPos, m_PushedTimer);

        m_ScreenPushed = false;
    }

    //////////////////////////////////////////////////////////////////
    // Computing Update
    protected void UpdateCompute()
    {
        // Steps the shared simulation, passing the negated fixed-point one. It then copies the
        // simulated ball's actual position and rotation onto the Unity transform, so the visible
        // ball follows the simulation every frame this runs.
        m_Computing.Update(-StrTALDELORFixedPoint.s_One);
        m_Ball.m_Resource.m_GameObject.transform.localPosition = m_Computing.m_Ball.m_ActualPosition;
        m_Ball.m_Resource.m_GameObject.transform.localRotation = m_Computing.m_BallRotation;
    }

    //////////////////////////////////////////////////////////////////
    // 공격권 or 수비권
    protected void SelectKickOrDefence()
    {
        // Resets the per-turn state before a kick/defence setup. The callers are the end of the
        // start countdown in Update and CheckRoundProceeded.
        m_ValidPushedPosition = false;

        // Allows both teams to send a defence packet again; KeeperReady sets this flag once the
        // keeper commits.
        m_FirstKickTeam.m_DefencePacketSent = false;
        m_LastKickTeam.m_DefencePacketSent = false;

        if (m_GoalPostAnimator != null)
        {
            m_GoalPostAnimator.SetBool("goal", false);
        }

        // 라운드가 규칙적으로 증가해야 어빌리티 체크하기 쉬움
        m_FirstKickTeam.m_Stat.m_BuffManager.RoundProceeded();
        m_LastKickTeam.m_Stat.m_BuffManager.RoundProceeded();

        CGNTeam team = m_MyKeeper.m_Owner;
        // Buffs have already ticked for both teams, so an early return here still keeps the buff
        // round count regular.
        if (team == null)
            return;

        // Rounds are numbered from 1 (SetFirstAndLastKickTeam starts at round 1, index 0);
        // anything lower skips setup.
        if (m_CurrentInfo.m_CurrentRound <= 0 ||
            m_CurrentInfo.m_InRoundIndex < 0)
        {
            return;
        }

        // Index 0 makes the first-kick team kick and the last-kick team defend; any other index
        // swaps them. This matches the argument order CheckRoundProceeded passes to
        // m_Computing.Init.
        if (m_CurrentInfo.m_InRoundIndex == 0)
        {
            m_FirstKickTeam.m_Status = CGNTeam.EStatus.STATUS_INTROKICK;
            m_LastKickTeam.m_Status = CGNTeam.EStatus.STATUS_INTRODEFENCE;
        }
        else
        {
            m_FirstKickTeam.m_Status = CGNTeam.EStatus.STATUS_INTRODEFENCE;
            m_LastKickTeam.m_Status = CGNTeam.EStatus.STATUS_INTROKICK;
        }

        // Both teams' status clocks restart, so their intro phases are timed from this call.
        m_FirstKickTeam.m_StatusTime = m_LastKickTeam.m_StatusTime = 0f;

        m_FirstKeeper.SetScale(m_FirstKeeper.m_Owner.m_Stat.m_Data.m_KeeperScale);
        m_LastKeeper.SetScale(m_LastKeeper.m_Owner.m_Stat.m_Data.m_KeeperScale);
        

        m_Status = EStatus.STATUS_SETUP;

        // Both keepers' objects are deactivated before m_Computing.UpdateKeeper3DObject places the
        // 3D keepers for their new roles.
        m_FirstKickTeam.m_Keeper.SetActiveGameObjects(false);
        m_LastKickTeam.m_Keeper.SetActiveGameObjects(false);

        m_Computing.UpdateKeeper3DObject();

        HideSettingUIs();

        // Resets the simulation clock and the replay start time, so timing and replay for this
        // turn count from setup.
        m_Computing.InitTime();
        m_Computing.InitReplayStartTime();


        //Sound Chaning
        CLHSSoundObject.PlaySound(ref m_FanSound, m_Owner.m_SoundManager, new CLHSIndexedString("sound/game/fan_intro_reaction"), CGNSaveData.s_MusicVolume, false, true);

        // Battle music pauses while the fan intro reaction plays.
        if (m_BattleMusic.IsPlaying())
            m_BattleMusic.Pause();

        m_Replaying = false;

        m_ScreenPushed = false;

        // Clears the kicker's power and target, so values from the previous turn are not carried
        // into this one.
        CGNTeam kicker = m_Computing.m_CurrentKicker.m_Owner;
        kicker.m_KickPower = StrTALDELORFixedPoint.s_Zero;
        kicker.m_KickTarget = StrTALDELORFixedVector2.zero; //auto

        m_FirstKickTeam.m_Stat.InitEmoticon();
        m_LastKickTeam.m_Stat.InitEmoticon();

        // Setup For Items' Clarify
        SetupNumItemsUI();
    }

    /// <summary>
    /// While teams are being set up, every active player's keeper is ticked through the network
    /// player manager singleton, skipping null teams or keepers. The loop reads GetNumActivePlayers
    /// again on each pass.
    /// </summary>
    private void UpateAllPlayerKeepersWhenTeamSetting()
    {
        CGNTeamManagerBase team_manager = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

        for (int i = 0; i < team_manager.GetNumActivePlayers(); i++)
        {
            CGNTeam team = (CGNTeam)team_manager.GetActivePlayerWithIndex(i);
            if (team != null && team.m_Keeper != null)
            {
                team.m_Keeper.Update();
            }
        }
    }

    public void Update()
    {
        // GameGoldExtracted sets a 3 s timer. In the last second the alpha equals the time left,
        // so 0.4 s left gives alpha 0.4; below zero the panel hides.
        if (m_GameGoldMsgPanel.m_GameObject.activeInHierarchy)
        {
            m_GameGoldMsgTime -= CLHSTime.s_DeltaTime;
            if (m_GameGoldMsgTime < 0)
            {
                m_GameGoldMsgPanel.m_GameObject.SetActive(false);
            }
            else if (m_GameGoldMsgTime < 1f)
            {
                m_GameGoldMsgPanel.m_Component.alpha = m_GameGoldMsgTime;
            }
        }

        if (IsScreenChanging() == false && m_LightDummies != null)
        {
            m_LightDummies.SetActive(true);
        }

        // An open tutorial panel or a purchase in progress freezes everything below, including the
        // hold timer and the simulation step.
        if (m_KickTutorialPanel.m_GameObject.activeInHierarchy ||
            m_DefenceTutorialPanel.m_GameObject.activeInHierarchy)
        {
            return;
        }

        if (m_InPurchase)
        {
            return;
        }

        // On a turn result, the player is happy on a goal if they kicked, and on a no-goal if they
        // kept. On the total result, the player is happy if their team is the winner. Every other
        // case, a draw included, stays false.
        bool ishappy = false;

        if (m_Status == EStatus.STATUS_RESULT)
        {
            if (CGNComputing.IsStatusGoal(m_Computing.m_Status))
            {
                ishappy = (m_MyKeeper == m_Computing.m_CurrentKicker);
            }
            else
            {
                ishappy = (m_MyKeeper == m_Computing.m_CurrentKeeper);
            }
        }
        else if (m_Status == EStatus.STATUS_TOTALRESULT)
        {
            if (m_TotalResult == ETotalResult.FIRSTWIN)
            {
                ishappy = (m_MyKeeper.m_Owner == m_FirstKickTeam);
            }
            else if (m_TotalResult == ETotalResult.LASTWIN)
            {
                ishappy = (m_MyKeeper.m_Owner == m_LastKickTeam);
            }
        }

        // The crowd is not updated while the ball is in flight.
        if (m_Status != EStatus.STATUS_COMPUTE)
        {
            m_CrowdControl.Update(ishappy);
        }

        m_Addon.Update();

        switch (m_Status)
        {
            case EStatus.STATUS_BEFORE_START:
                {
                    m_StatusTime += CLHSTime.s_DeltaTime;

                    // Only the random game type and the three league types can fall back to the
                    // boss match.
                    bool is_normal_ranking_game =
                        (m_GameType == EGameType.GAME_RANDOM) ||
                        (m_GameType == EGameType.GAME_LEAGUE1) ||
                        (m_GameType == EGameType.GAME_LEAGUE2) ||
                        (m_GameType == EGameType.GAME_LEAGUE3);

                    // After 10 s, scaled by s_TimeFactor, still before the start, PACKET_MOBPLAY
                    // is sent once with an empty payload. m_BossPlayPacketSent keeps it to one
                    // send, and the return skips this frame's UI updates.
                    if (!CGNDummyClient.s_NoBoss && !m_BossPlayPacketSent && is_normal_ranking_game && 
                        m_StatusTime > 10f * CLHSTime.s_TimeFactor)//10초면 BOSS 에 접속한다
                    {
                        Dictionary<byte, object> __receipt_data__ = new Dictionary<byte, object>();
                        CLHSNetworkPlayerManagerBase.SendPacket(m_Addon.GetMyTeam(), (byte)CGNPacket.EC2SPacket.PACKET_MOBPLAY, __receipt_data__);
                        m_BossPlayPacketSent = true;
                        return;
                    }
                    
                    UpdateInGameUI();
                    UpdateOutGameUI();
                    UpateAllPlayerKeepersWhenTeamSetting();
                }
                break;

            default:
                {
                    // Until both kick teams are assigned, nothing in the default branch runs.
                    if (m_FirstKickTeam == null ||
                        m_LastKickTeam == null)
                        return;

                    if (m_Status == EStatus.STATUS_TOTALRESULT)
                    {
                        // In tough total-result mode only the teams, keepers, out-game UI and
                        // camera update; push handling and the simulation step are skipped.
                        if (m_ToughTotalResultMode)
                        {
                            HideSettingUIs();
                            m_ItemPanel.m_GameObject.SetActive(false);
                            m_FirstKickTeam.Update();
                            m_LastKickTeam.Update();
                            m_Computing.UpdateKeeper3DObject();

                            UpdateOutGameUI();

                            UpdateCamera();
                            return;
                        }
                    }
                    
                    if (m_ScreenPushed)
                    {
                        // The hold time keeps growing while the finger rests without drag events.
                        // Kick setup gets the last drag vector each frame, and the max push time
                        // forces a release just as in ScreenPushed.
                        m_PushedTimer += CLHSTime.s_DeltaTime;

                        if (m_MyKeeper.m_Owner.m_Status == CGNTeam.EStatus.STATUS_SETUPKICK)
                        {
                            m_MyKeeper.m_Owner.SetPushTime(m_LastScreenPushedPos - m_FirstScreenPushedPos, m_PushedTimer);
                        }

                        if (m_PushedTimer >= GetMaxPushTime())
                            ScreenUped(m_LastScreenPushedPos);
                    }

                    if (m_Status == EStatus.STATUS_START)
                    {
                        m_StatusTime += CLHSTime.s_DeltaTime;

                        UpdateInGameUI();
                        UpdateOutGameUI();

                        // The countdown lasts 9 s in multiplay and 1 s otherwise. Every frame in
                        // its last second (for example 8 to 9 s in multiplay), the waiting UI
                        // hides and the screen-change effect is shown. At the end, m_Computing
                        // starts with the first-kick team kicking, and SelectKickOrDefence sets
                        // STATUS_SETUP, so this completes only once.
                        float t_total = IsMultiPlay() ? 9 : 1;
                        if (m_StatusTime < t_total)
                        {
                            if (m_StatusTime + 1f >= t_total)
                            {
                                HideWaitingUI();
                                m_RematchingPanel.SetActive(false);

                                m_FirstKeeper.SetActiveVisualOnly(false);
                                m_LastKeeper.SetActiveVisualOnly(false);

                                ShowScreenChangeEffect(0.3f, 1f, 0.3f);
                            }

                            UpateAllPlayerKeepersWhenTeamSetting();
                            break;
                        }

                        m_Computing.Init(m_FirstKickTeam, m_LastKickTeam, false);
                        SelectKickOrDefence();

                        break;
                    }
                    else
                    {
                        // Any status other than start keeps the waiting and rematch UI hidden.
                        HideWaitingUI();
                        m_RematchingPanel.SetActive(false);
                    }

                    if (m_Status == EStatus.STATUS_RESULT)
                    {
                        m_StatusTime += CLHSTime.s_DeltaTime;

                        // The result timeline: after 4.5 s the screen-change effect is called with
                        // -1, and after 4.8 s the cheer and fail panels hide. After 5 s, or 6 s
                        // when the director label has text, CheckRoundProceeded is polled every
                        // frame until SetRoundAndIndex has supplied a different next round.
                        if (m_StatusTime > 4.5f)
                        {
                            ShowScreenChangeEffect(0.3f, -1f, 0.3f);
                        }
                        if (m_StatusTime > 4.8f)
                        {
                            m_CheerUpPanel.SetActive(false);
                            m_FailPanel.SetActive(false);
                        }

                        float target = string.IsNullOrEmpty(m_DirectorLabel.m_Component.text) ? 5f : 6f;
                        if (m_StatusTime > target)
                        {
                            CheckRoundProceeded();
                        }
                    }
                    else if (m_Status == EStatus.STATUS_COMPUTE)
                    {
                        m_StatusTime += CLHSTime.s_DeltaTime;
                    }

                    // The simulation steps in every default-branch status that reaches here:
                    // setup, compute, result and non-tough total result.
                    UpdateCompute();

                    m_FirstKickTeam.Update();
                    m_LastKickTeam.Update();

                    if (m_BallPowerupEffect != null && m_Computing.m_CurrentKicker != null)
                    {
                        // The kick-boost effect shows only while the ball is in flight and the
                        // current kicker's BUFF_KICKBOOST is enabled; otherwise it is hidden.
                        bool playing =
                            m_Computing.m_CurrentKicker.m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_KICKBOOST).IsEnabled()
                            && m_Status == EStatus.STATUS_COMPUTE;

                        if (playing)
                        {
                            m_BallPowerupEffect.Show();
                            m_BallPowerupEffect.Resume();
                        }
                        else
                        {
                            m_BallPowerupEffect.Hide();
                        }
                    }

                    if (m_BallAccuracyEffect != null && m_Computing.m_CurrentKicker != null)
                    {
                        // The same rule applies to the accuracy effect, driven by BUFF_REGULATOR.
                        bool playing =
                            m_Computing.m_CurrentKicker.m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_REGULATOR).IsEnabled()
                            && m_Status == EStatus.STATUS_COMPUTE;

                        if (playing)
                        {
                            m_BallAccuracyEffect.Show();
                            m_BallAccuracyEffect.Resume();
                        }
                        else
                        {
                            m_BallAccuracyEffect.Hide();
                        }
                    }

                    if (m_BallParticleEmitter != null)
                    {
                        // Ball particles emit only during STATUS_COMPUTE.
                        if (m_Status == EStatus.STATUS_COMPUTE)
                        {
                            m_BallParticleEmitter.emit = true;
                        }
                        else
                        {
                            m_BallParticleEmitter.emit = false;
                        }
                    }

                    m_Computing.UpdateKeeper3DObject();

                    UpdateCamera();
                    UpdateInGameUI();
                    UpdateOutGameUI();

                    // Once battle music is not playing outside the total result, the fan loop
                    // resumes, unless the success or fail music from SetRoundResult is still
                    // playing.
                    if (m_BattleMusic != null &&
                        !m_BattleMusic.IsPlaying() &&
                        m_Status != EStatus.STATUS_TOTALRESULT)

                    {
                        bool doplay = true;
                        if (m_SuccessMusic != null && m_SuccessMusic.IsPlaying())
                        {
                            doplay = false;
                        }
                        if (m_FailMusic != null && m_FailMusic.IsPlaying())
                        {
                            doplay = false;
                        }

                        if (doplay)
                            m_FanLoopSound.Resume();
                    }
                }
                break;
        }
    }

    public void LateUpdate()
    {
        if (m_Ball == null || m_MyKeeper == null || m_MyKeeper.m_Owner == null)
            return;

        if (m_Computing != null && m_Computing.m_CurrentKeeper != null)
        {
            // While the keeper holds the ball, its ball node position overrides the position
            // UpdateCompute wrote this frame, because LateUpdate runs after Update.
            if (m_Computing.m_CurrentKeeper.m_BallGrapped) // 골키퍼가 공을 잡고 있는 상황
            {
                m_Ball.m_Resource.m_GameObject.transform.localPosition
                    = m_Computing.m_CurrentKeeper.m_BallNode.transform.position;
            }
        }

        // While the current keeper has BUFF_HAWKEYE enabled, the ball is drawn at double its base
        // scale except on result screens; otherwise the base scale is restored every frame.
        if (m_Status != EStatus.STATUS_RESULT &&
            m_Status != EStatus.STATUS_TOTALRESULT &&
            m_Computing.m_CurrentKeeper.m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_HAWKEYE).IsEnabled())
        {
            m_Ball.m_Resource.m_GameObject.transform.localScale = m_BallScale * 2f;
        }
        else
        {
            m_Ball.m_Resource.m_GameObject.transform.localScale = m_BallScale;
        }

        // The shadow hides while the keeper holds the ball; otherwise it follows the ball's world
        // position.
        if (m_BallShadow != null)
        {
            if (m_Computing != null && m_Computing.m_CurrentKeeper != null &&
                m_Computing.m_CurrentKeeper.m_BallGrapped) // 골키퍼가 공을 잡고 있는 상황
            {
                m_BallShadow.Hide();
            }
            else
            {
                m_BallShadow.Show();
                m_BallShadow.SetPosition(m_Ball.m_Resource.m_GameObject.transform.position);
            }
        }

    }

    //////////////////////////////////////////////////////////////////
    // Rendering 
    public void CustomRender()
    {
    }

    public void DrawGUI()
    {
    }

    //////////////////////////////////////////////////////////////////
    // Setup Kick
    public virtual void KickStart(CGNTeam team)
    {
        // Only a team in kick setup may start a kick. It then moves to kick standby, and m_Addon
        // carries the request on.
        if (team.m_Status != CGNTeam.EStatus.STATUS_SETUPKICK)
        {
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "This is not setupkick mode.");
            return;
        }

        HideSettingUIs();

        team.m_Status = CGNTeam.EStatus.STATUS_KICKSTANDBY;
        m_Addon.KickStart(team);
    }

    //////////////////////////////////////////////////////////////////
    // Setup Defence
    public virtual void KeeperReady(CGNTeam team)
    {
        // A team must be able to set its defence. m_DefencePacketSent stays true until the next
        // SelectKickOrDefence clears it.
        if (!team.IsDefenceSettable())
        {
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "This is not setup defence mode.");
            return;
        }

        team.m_DefencePacketSent = true;
        HideSettingUIs();
        m_Addon.KeeperReady(team);
    }

    //////////////////////////////////////////////////////////////////
    public void ComputeIsStarted()
    {
        // The stage and both teams enter compute together. The hold timer resets, so a defence
        // push counts from the moment the ball starts.
        m_Status = EStatus.STATUS_COMPUTE;
        m_StatusTime = 0;

        m_FirstKickTeam.m_Status = CGNTeam.EStatus.STATUS_COMPUTE;
        m_LastKickTeam.m_Status = CGNTeam.EStatus.STATUS_COMPUTE;

        m_Computing.Start();

        m_PushedTimer = 0;
        HideRangeSprite();
    }

    //////////////////////////////////////////////////////////////////
    public void ComputeIsEnded(CGNComputing.EStatus status)
    {
        // At the end of the last replay, the stored m_ServerResult1 for the current turn is
        // re-applied through SetRoundResult, and the match goes straight to the total result.
        if (m_LastReplaying)
        {
            CGNStageBase.CRoundResult roundresult = m_aResults[m_CurrentInfo.m_CurrentRound - 1][m_CurrentInfo.m_InRoundIndex];
            SetRoundResult(m_CurrentInfo.m_CurrentRound, m_CurrentInfo.m_InRoundIndex, roundresult.m_ServerResult1);

            m_LastReplaying = false;
            StartTotalResult();
            return;
        }

        // After the total result has started, later compute endings are ignored.
        if (m_Status == EStatus.STATUS_TOTALRESULT)
            return;

        // The simulation waits for the turn result, and both teams are told how the compute ended.
        m_Computing.m_Status = CGNComputing.EStatus.STATUS_RESULTWAITING;

        m_FirstKickTeam.ComputeIsEnded(status);

        if (!m_LastReplaying)
            m_LastKickTeam.ComputeIsEnded(status);
    }

    public void GameGoldExtracted(int emblem, int gold)
    {
        // Nothing happens unless at least one amount is positive.
        if (emblem <= 0 && gold <= 0)
            return;

        CGNSaveData save_data = CGNGame.s_Singleton.m_Value.m_SaveData;

        // 갱신할 필요 없으니 당연히 동기화 안이루어짐
        save_data.m_Emblem -= emblem;
        // The amounts come off the local save data only.
        save_data.m_Gold -= gold;

        m_GameGoldMsgPanel.m_GameObject.SetActive(true);
        m_GameGoldMsgPanel.m_Component.alpha = 1f;
        string gameGoldMsgText;
        // Emblems win over gold when both are positive. The literal "100" in the out string is
        // replaced by the amount, so 5 emblems turn "100" into "5".
        if (emblem > 0)
        {
            gameGoldMsgText = CLHSOutStringManager.s_Singleton.GetOutString("gameemblemextracted");
            gameGoldMsgText = gameGoldMsgText.Replace("100", emblem.ToString());
        }
        else
        {
            gameGoldMsgText = CLHSOutStringManager.s_Singleton.GetOutString("gamegoldextracted");
            gameGoldMsgText = gameGoldMsgText.Replace("100", gold.ToString());
        }
        m_GameGoldMsgLabel.m_Component.text = gameGoldMsgText;
        // Starts the 3 s timer that Update uses to fade out and hide the message.
        m_GameGoldMsgTime = 3f;
    }
    public void SetFirstAndLastKickTeam(long firstuser, long lastuser)
    {
        // Per-match flags are cleared before the teams are looked up, so they reset even when
        // setup aborts.
        s_NoItemUse = false;

        m_GameResultProcessed = false;
        m_LastReplaying = false;
        m_IsAbandoning = false;
        m_RematchDisabledByLogic = false;

        m_FirstKickTeam = m_Addon.GetTeam(firstuser);
        // If either user id does not resolve to a team, the saved connection info is cleared, the
        // client disconnects and returns to the character view, and none of the setup below runs.
        if (m_FirstKickTeam == null)
        {
            CLHSNetworkPlayerManagerBase.ResetLastConnectedInfos();
            CLHSNetworkPlayerManagerBase.Disconnect();
            m_Owner.ReturnToCharView(true);
            return;
        }

        m_LastKickTeam = m_Addon.GetTeam(lastuser);
        if (m_LastKickTeam == null)
        {
            CLHSNetworkPlayerManagerBase.ResetLastConnectedInfos();
            CLHSNetworkPlayerManagerBase.Disconnect();
            m_Owner.ReturnToCharView(true);
            return;
        }

        DestroyMarkSprites();

        m_Status = EStatus.STATUS_START;
        m_StatusTime = 0;
        m_CheerUpPanel.SetActive(false);
        m_FailPanel.SetActive(false);

        m_Ball.m_Resource.m_GameObject.SetActive(true);

        m_FirstKickTeam.m_Status = CGNTeam.EStatus.STATUS_NONE;
        m_LastKickTeam.m_Status = CGNTeam.EStatus.STATUS_NONE;

        // The match starts at round 1, index 0. m_NextInfo starts equal, so CheckRoundProceeded
        // does nothing until SetRoundAndIndex sends a different turn.
        m_CurrentInfo.m_CurrentRound = 1;
        m_CurrentInfo.m_InRoundIndex = 0;
        m_NextInfo = m_CurrentInfo;

        // m_Computing is set up with the teams before the camera is initialised and the keepers
        // are cached.
        m_Computing.Setup(m_FirstKickTeam, m_LastKickTeam);

        InitCamera();

        m_MyKeeper = m_Addon.GetMyTeam().m_Keeper;
        m_FirstKeeper = m_FirstKickTeam.m_Keeper;
        m_LastKeeper = m_LastKickTeam.m_Keeper;

        m_MyKeeper.m_Owner.m_ControlEnabled = true;

        SetupTeamIcons();

        // The enemy is whichever of the two keepers is not the local one.
        CGNKeeper enemykeeper = (m_MyKeeper == m_FirstKeeper) ? m_LastKeeper : m_FirstKeeper;
        m_EnemyWaitingChar.SetTeam(enemykeeper.m_Owner);

        // setup auto
        float skipspeed;
        Vector2 skipvector;
        // A random kick is prepared for the first-kick team; only its vector becomes the kick
        // target, and the speed is discarded.
        m_FirstKeeper.m_Owner.SetupRandomKick(out skipspeed, out skipvector);
        m_FirstKeeper.m_Owner.m_KickTarget = new StrTALDELORFixedVector2(skipvector);

        // Logs the match settings as a normal message.
        CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL,
            string.Format("Game Setting: GD {0}, PT {1}, WR {2}, LR {3}, FI {4}, MI {5}, EB {6}, BI {7}, GE {8} GG {9}",
            m_GameSetting.m_GoldFactor,
            m_GameSetting.m_EXPFactor,
            m_GameSetting.m_WinRankFactor,
            m_GameSetting.m_LoseRankFactor,
            m_GameSetting.m_NumFreeItems,
            m_GameSetting.m_NumMaxItems,
            m_GameSetting.m_EmblemBonus,
            m_GameSetting.m_BossIndex,
            m_GameSetting.m_GameEmblem,
            m_GameSetting.m_GameGold
            ));

        CGNTeam team = m_MyKeeper.m_Owner;
        if (team != null)
        {
            // Fills the guide labels: the literal "1" or "3" becomes the setting plus the team's
            // extra uses. For example, 3 max items plus 1 extra becomes "4".
            m_GuideMessageLabel_FreeItem =
                m_GuideMessageLabel_FreeItem.Replace("1",
                (m_GameSetting.m_NumFreeItems + team.m_Stat.m_AddFreeOneItemUses).ToString());

            m_GuideMessageLabel_MaxItemReached =
                m_GuideMessageLabel_MaxItemReached.Replace("3",
                (m_GameSetting.m_NumMaxItems + team.m_Stat.m_AddMaxOneItemUses).ToString());

            m_GuideMessageLabel_NoUsableItem =
                m_GuideMessageLabel_NoUsableItem.Replace("3",
                (m_GameSetting.m_NumMaxItems + team.m_Stat.m_AddMaxOneItemUses).ToString());
        }

        // Setup For Items' Clarify
        SetupNumItemsUI();

        // The matching VS sound plays only while the waiting panel is visible.
        if (m_WaitingPanel.activeInHierarchy)
        {
            CLHSSoundObject snd = null;
            CLHSSoundObject.PlaySound(ref snd, m_Owner.m_SoundManager, new CLHSIndexedString("sound/game/matching_VS"), CGNSaveData.s_EffectVolume, false, false);
        }

        UpdateOutGameUI();
    }

    public void BackupAndResetLastConnectedInfos()
    {
        // Backs up the connection only when a room name exists; the reset afterwards happens in
        // every case.
        if (!string.IsNullOrEmpty(CLHSNetworkPlayerManagerBase.s_LastConnectedRoomName))
        {
            m_BackupedMasterServerIP = CLHSNetworkPlayerManagerBase.s_LastConnectedMasterServerIP;
            m_BackupedGameServerIPPort = CLHSNetworkPlayerManagerBase.s_LastConnectedGameServerIPPort;
            m_BackupedRoomName = CLHSNetworkPlayerManagerBase.s_LastConnectedRoomName;
        }

        CLHSNetworkPlayerManagerBase.ResetLastConnectedInfos();
    }
    /// <summary>
    /// Records the next turn only; CheckRoundProceeded applies it later.
    /// </summary>
    public void SetRoundAndIndex(int round, int inroundindex)
    {
        m_NextInfo.m_CurrentRound = round;
        m_NextInfo.m_InRoundIndex = inroundindex;
    }

    public void SetRoundResult(int round, int inroundindex, CGNComputing.EStatus computestatus)
    {
        if (m_FirstKickTeam == null ||
            m_LastKickTeam == null)
            return;

        // Both server results are stored at [round - 1][index], so round 2, index 1 is
        // m_aResults[1][1].
        CGNStageBase.CRoundResult roundresult = m_aResults[round - 1][inroundindex];
        roundresult.m_ServerResult1 = roundresult.m_ServerResult2 = computestatus;

        // A result for a turn other than the current one is only recorded. The result screen,
        // music and scoring run only for the current turn.
        if (m_CurrentInfo.m_CurrentRound == round &&
            m_CurrentInfo.m_InRoundIndex == inroundindex)
        {
            m_Status = EStatus.STATUS_RESULT;
            m_StatusTime = 0;

            m_FirstKickTeam.RoundIsEnded();
            m_LastKickTeam.RoundIsEnded();

            m_Computing.m_Status = computestatus;
            m_Computing.m_Snapshot.Append(m_Computing.m_OneRoundSnapshot.ToString());

            if (m_BattleMusic != null)
            {
                if (m_BattleMusic.IsPlaying())
                {
                    m_BattleMusic.Pause();
                    m_FanLoopSound.Pause();
                }

                // Uses the same happiness rule as Update to choose the goal or no-goal music,
                // crowd sound and panel.
                bool ishappy = false;
                if (CGNComputing.IsStatusGoal(m_Computing.m_Status))
                {
                    ishappy = (m_MyKeeper == m_Computing.m_CurrentKicker);
                }
                else
                {
                    ishappy = (m_MyKeeper == m_Computing.m_CurrentKeeper);
                }

                if (ishappy)
                {
                    CLHSSoundObject.PlaySound(ref m_SuccessMusic, m_Owner.m_SoundManager, new CLHSIndexedString("sound/bgm/bgm_playing_goal_in"), CGNSaveData.s_MusicVolume, false, true, 2.5f);
                    CLHSSoundObject.PlaySound(ref m_FanSound, m_Owner.m_SoundManager, new CLHSIndexedString("sound/game/fan_Goal_in_reaction"), CGNSaveData.s_MusicVolume, false, true);

                    m_CheerUpPanel.SetActive(true);
                }
                else
                {
                    CLHSSoundObject.PlaySound(ref m_FailMusic, m_Owner.m_SoundManager, new CLHSIndexedString("sound/bgm/bgm_playing_no_goal"), CGNSaveData.s_MusicVolume, false, true, 2.5f);
                    CLHSSoundObject.PlaySound(ref m_FanSound, m_Owner.m_SoundManager, new CLHSIndexedString("sound/game/fan_no_Goal_reaction"), CGNSaveData.s_MusicVolume, false, true);

                    m_FailPanel.SetActive(true);
                }
            }

            ShowGoalOrNogoalSign();

            // The score is not computed again during the last replay.
            if (!m_LastReplaying)
            {
                ComputeScore();
            }
        }
    }

    private bool CheckRoundProceeded()
    {
        // Advances only when the server's next turn differs from the current one. An existing
        // screen change has its delay stretched to its phase time plus 1 s; otherwise a new effect
        // starts.
        if (!m_CurrentInfo.IsSame(ref m_NextInfo))
        {
            CLHSSpriteComponentTypeScreenChange.CInstance screenchange = CLHSSpriteComponentTypeScreenChange.CInstance.s_Singleton.m_Value;
            if (screenchange != null)
            {
                screenchange.m_DelayTime = screenchange.m_PhaseTime + 1f;
            }
            else
            {
                ShowScreenChangeEffect(0, 0.5f, 0.1f, true);
            }
                

            m_CurrentInfo = m_NextInfo;

            // For index 0 the first-kick team is passed first, and for any other index the
            // last-kick team is, matching the roles SelectKickOrDefence assigns.
            if (m_CurrentInfo.m_InRoundIndex == 0)
            {
                m_Computing.Init(m_FirstKickTeam, m_LastKickTeam, false);
            }
            else
            {
                m_Computing.Init(m_LastKickTeam, m_FirstKickTeam, false);
            }

            SelectKickOrDefence();

            return true;
        }

        return false;
    }

    //////////////////////////////////////////////////////////////////
    public void PlayWhistleSound()
    {
        // The whistle plays at 70% of effect volume. A new kick-off effect is instantiated from
        // the template on each call.
        CLHSSoundObject snd = null;
        CLHSSoundObject.PlaySound(
            ref snd, m_Owner.m_SoundManager, 
            new CLHSIndexedString("sound/game/whistle_start"), CGNSaveData.s_EffectVolume * 0.7f);

        GameObject whistlekickoffpanel = (GameObject)GameObject.Instantiate(m_KickOffEffectTemplate);
        whistlekickoffpanel.SetActive(true);
    }

    public void StartRound(StrTALDELORFixedVector3 ballVelocity, StrTALDELORFixedPoint nonbuffkickspeed, StrTALDELORFixedPoint kickpower)
    {
        if (m_FirstKickTeam == null ||
            m_LastKickTeam == null)
            return;

        // CheckRoundProceeded runs first, so m_CurrentInfo points at the turn the server started
        // before its result slot is indexed below.
        s_NoItemUse = false;

        CheckRoundProceeded();

        // Hide UIs if setting by myself. m_Computing is already initialized
        if (m_Computing.m_CurrentKicker == m_MyKeeper)
        {
            HideSettingUIs();
        }

        // Server Result
        CGNStageBase.CRoundResult roundresult = m_aResults[m_CurrentInfo.m_CurrentRound - 1][m_CurrentInfo.m_InRoundIndex];

        // The server's kick velocity and unbuffed speed are stored in the result and copied into
        // the simulation, so the client flies the server's kick.
        roundresult.m_StartKickVelocity = ballVelocity;

        roundresult.m_NonBuffKickSpeed = nonbuffkickspeed;

        m_Computing.m_Ball.m_Velocity = roundresult.m_StartKickVelocity;

        m_Computing.m_NonBuffKickSpeed = roundresult.m_NonBuffKickSpeed;
        // Server Result Ends

        m_Status = EStatus.STATUS_BEFORE_COMPUTE;

        m_FirstKickTeam.RoundIsStarted();
        m_LastKickTeam.RoundIsStarted();

        m_Computing.m_CurrentKicker.StartKicker();

        // Only the defending local player hears the whistle and sees the kick-off effect.
        if (m_Computing.m_CurrentKeeper == m_MyKeeper)
        {
            PlayWhistleSound();
        }

        // Kick power is kept as a float in the turn result and as fixed point on the kicking team.
        roundresult.m_KickPower = (float)kickpower;

        m_Computing.m_CurrentKicker.m_Owner.m_KickPower = kickpower;

        m_KickPowerCommentPanel.m_GameObject.SetActive(false);
    }
}
