/*
 * Drives the client's end-of-match screens: the pre-match waiting screen, the ridicule panel, the
 * result animation with medals and keeper poses, and the final tally of EXP, gold and rank points.
 * UpdateOutGameUI runs every frame and, by m_Status, either animates the waiting screen or steps
 * through the result sequence. In that sequence SetupTotalResult (pose, medals, music) runs first.
 * The ridicule exchange and the streak banner can then hold the screen. ShowTotalResultUI arms the
 * count-up views, and each later frame advances them with m_TotalResultTime and m_EXPTime.
 * CStageAddon is the interface the stage uses to reach teams and send network messages;
 * CScoreLabel holds the three labels that show one team's score.
 */
using UnityEngine;
using TALDELOR;
using System;

// 게임의 클라이언트 스테이지 객체 입니다.
public partial class CGNStageClient : CGNStageBase, IDisposable
{

	//----------------------------------------------------------------------------------
	//종합스코어를 보여줘야하는 타이밍에 사용된다.
    private void ShowTotalResultUI()
    {		
        // The stage resets camera, computing, effects and ball here before the result panel comes
        // up, so no leftover gameplay state shows behind it.
        m_Owner.m_MainCamera.fieldOfView = 35;

		m_Computing.Stop();
        
        SetCameraRotation(Quaternion.identity);
		ClearAllBuffAndEffects();

		m_Ball.m_Resource.m_GameObject.SetActive(false);

        m_BattlePanel.SetActive(false);
		
		HideScoreBoards();

        // Restarting this clock at 0 matters: every count-up view's Update and the ridicule
        // slide-in read m_TotalResultTime. Setting it non-negative also keeps UpdateOutGameUI from
        // calling this method again until the clock is made negative once more.
        m_TotalResultTime = 0f;

		m_TotalResultPanel.SetActive(true);
		m_RematchingPanel.SetActive(false);
		m_LevelUpPanel.m_GameObject.SetActive(false);
		m_AchievementPanel.m_GameObject.SetActive(false);
		
		SetupCameraForTotalResult();
        // Restarts the three-frame sequence in UpdateOutGameUI. The next frame reactivates the
        // keepers and calls SetupTotalResult, and the frame after the one that follows shows their
        // visuals and the title label. That is why both are hidden just below.
        m_UpdateCount = 3;
		
		m_FirstKeeper.SetActiveGameObjects(false);
		m_LastKeeper.SetActiveGameObjects(false);
		m_ResultTitleLabel.m_GameObject.SetActive(false);		
		m_FirstKeeper.SetActive( false );
		m_LastKeeper.SetActive( false );
		
		// Each music object may never have been created in this match, so each is null-checked
		// before pausing.
		if(m_BattleMusic != null) m_BattleMusic.Pause();
		if(m_SuccessMusic != null) m_SuccessMusic.Pause();
		if(m_FailMusic != null) m_FailMusic.Pause();
		if(m_FanLoopSound != null) m_FanLoopSound.Pause();
		
		StrScore myScore;
		// Every reward row below reads from the local player's score, whichever of the two keepers
		// that player controls.
		if(m_FirstKeeper == m_MyKeeper) myScore = m_TotalFirstScore;
		else myScore = m_TotalLastScore;
		
		// for standings		
		CGNSaveData save_data = CGNGame.s_Singleton.m_Value.m_SaveData;
		// The standing gives the current win streak, shown as the count on the win-bonus row.
		CGNSaveData.CStanding standing = save_data.GetStanding(m_GameType);
		CGNGameSetting.CGNLeagueSetting setting = CGNGameSetting.GetLeagueSetting(m_GameType);
		
		// The first arguments rise from 0 to 3.0 in 0.5 steps. Each view is later fed
		// m_TotalResultTime, so the rows are set up in that order, half a second apart.
		m_TotalEXP.Setup( 0f, 0, myScore.m_TotalEXP );
		m_TouchGoalGold.Setup( 0.5f, myScore.m_NumTouchGoals, myScore.m_TouchGoalGold );
		m_KeeperGrapGold.Setup( 1.0f, myScore.m_NumCatches, myScore.m_CatchGold );
		m_WinBonusGold.Setup( 1.5f, standing.m_NumSerialWins, myScore.m_BonusGold );
		m_GameGoldView.Setup( 2.0f, 0, myScore.m_GameGold );
		// The total-gold row shows the stored total plus this match's game gold.
		m_TotalGold.Setup( 2.5f, 0, myScore.m_TotalGold + myScore.m_GameGold );
		// Event leagues show event points in the rank row; other leagues show ranking points.
		m_RankPoint.Setup( 3.0f, 0, IsEventLeague() ? myScore.m_EventPoint : myScore.m_RankingPoint );

		// The emblem bonus panel appears only for a positive emblem total; zero or negative hides
		// it.
		if(myScore.m_TotalEmblem > 0)
		{
			m_EmblemBonusPanel.m_GameObject.SetActive(true);
			m_EmblemBonusLabel.m_Component.text = myScore.m_TotalEmblem.ToString();
		}
		else
		{
			m_EmblemBonusPanel.m_GameObject.SetActive(false);	
		}
		
        // 치욕골 전용 게임오버 화면이 나와야하는 타입인지 체크한다. 치욕골 특수 처리.
        m_ToughTotalResultMode = false;
		
		// 치욕골 특수처리인데, 이후에 system process packet이 날라온 경우와 싱크가 맞춰지지 않아서 더티코드 처리를 한다.
		// 조용히 처리하고 지나갈 수준이 못되는 듯...
		if(m_RidiculeShowPanel.m_GameObject.activeInHierarchy)
		{
			// 치욕골은 상황에 관계없이 게임 결과 화면이 나오기 전에 치욕 패널이 나와야하고 과정이 어떻든, 규칙이 어떻든 치욕흥망 사운드는 반드시 출력되어야 합니다.
			
			// 원래 승패 사운드 일부를 그대로 가져온다.
			// 추후 이부분만 분리되어 들어갈 가능성이 있기 때문에
			string sound_path = "sound/game/ridicule/ridicule02";
			
			// The ridicule panel is already active only if SetRidicule accepted a non-empty
			// message. The sound is started with a throwaway handle, at effect volume.
			CLHSSoundObject sound = null;
			CLHSSoundObject.PlaySound( ref sound,
				m_Owner.m_SoundManager, (CLHSIndexedString)sound_path, CGNSaveData.s_EffectVolume, false, false, 0, 0);
        }

		// Rematch is offered only in multiplayer matches outside event leagues, but the button
		// state below is set up either way.
		m_RematchPanel.m_GameObject.SetActive(IsMultiPlay() && !IsEventLeague());

		bool maxRematch = false;
		// A shortfall in emblems or gold disables rematch. When both are short, the emblem message
		// wins. The opponent is then told by sending -1 for the local team.
		if((CGNGame.s_Singleton.m_Value.m_SaveData.m_Emblem < m_RematchEmblem) || 
			(CGNGame.s_Singleton.m_Value.m_SaveData.m_Gold < m_RematchGold))
		{
			m_RematchDisabledByLogic = true;
			m_RematchButton.m_Component.isEnabled = false;
			if(CGNGame.s_Singleton.m_Value.m_SaveData.m_Emblem < m_RematchEmblem)
			{
				m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"rematch_noemblem");
			}
			else
			{
				m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"rematch_nogold");
			}
			// 이 불능 사유는 대결이 진행중일 수 없기때문에 상대가 당연히 알고 있다.			
			SendRematch(m_MyKeeper.m_Owner, -1);
		}	
		else if((setting.m_MaxRematch != 0) && (m_RematchCount >= setting.m_MaxRematch))
		{
			// m_MaxRematch of 0 means no cap. With a cap of 3, a fourth request is blocked once
			// m_RematchCount reaches 3. The cost icon and label are then hidden, because no
			// rematch can be bought.
			maxRematch = true;
			m_RematchDisabledByLogic = true;
			m_RematchButton.m_Component.isEnabled = false;
			m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"rematch_maxrematch");
			// 이 불능 사유는 대결이 진행중일 수 없기때문에 상대가 당연히 알고 있다.
		}
		else
		{
			// Every cost check passed, so the button is enabled. m_RematchDisabledByLogic is
			// cleared so other code can tell a logic block apart from a merely disabled button.
			m_RematchDisabledByLogic = false;
			m_RematchButton.m_Component.isEnabled = true;
			m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"rematch_request");
		}
		
		m_RematchRequestGroup.SetActive(true);
		if(maxRematch)
		{
			m_RematchGoldSprite.m_GameObject.SetActive(false);
			m_RematchGoldLabel.m_GameObject.SetActive(false);
		}
		else
		{		
			m_RematchGoldSprite.m_GameObject.SetActive(true);
			m_RematchGoldLabel.m_GameObject.SetActive(true);
			// The cost shows emblems when an emblem price is set, and gold otherwise.
			if(m_RematchEmblem > 0)
			{
				m_RematchGoldSprite.m_Component.spriteName = "emblem";
				m_RematchGoldLabel.m_Component.text = m_RematchEmblem.ToString();				
			}
			else
			{
				m_RematchGoldSprite.m_Component.spriteName = "icon_money";
				m_RematchGoldLabel.m_Component.text = m_RematchGold.ToString();
			}
		}
	}

	private void HideTotalResultUI()
	{
		m_TotalResultPanel.SetActive(false);
	}

	//----------------------------------------------------------------------------------
	//결전가능 UI
	public void ShowWaitingUI()
	{
		// UpdateOutGameUI calls SetTeam on a waiting character only while its subgroup is
		// inactive. Hiding both here makes the next updates fill them in again.
		m_WaitingPanel.SetActive(true);
		m_MyWaitingChar.m_SubGroup.SetActive(false);
		m_EnemyWaitingChar.m_SubGroup.SetActive(false);
	}
    public void HideWaitingUI()
    {
		m_WaitingPanel.SetActive(false);
    }

	//----------------------------------------------------------------------------------
	//종합결과 관련 UI SETUP
	private void SetupTotalResultKeeper( CGNKeeper keeper, int param )
	{
		// Physics, animation and scale are reset so the keeper poses from a clean state, whatever
		// it was doing when the match ended.
		keeper.InitPhysics();
		keeper.InitAnimation();
		keeper.SetScale(StrTALDELORFixedPoint.s_One);
		
		// Single play and friend matches always use type 0. Otherwise the streak length minus one
		// is used, capped at 2. Five wins in a row give 2, a single win gives 0, and no streak
		// gives 0.
		float win_lose_type = 0;

		if(IsMultiPlay() == false || m_GameType == EGameType.GAME_FRIENDMATCH)
		{
			win_lose_type = 0;
		}
		else
		{
			CGNSaveData save_data = CGNGame.s_Singleton.m_Value.m_SaveData;
			CGNSaveData.CStanding standing = save_data.GetStanding(m_GameType);

			if( standing.m_NumSerialWins > 0 )
			{
				win_lose_type = standing.m_NumSerialWins - 1;
			}
			else if( standing.m_NumSerialLoses > 0 )
			{
				win_lose_type = standing.m_NumSerialLoses - 1;
			}

			if( win_lose_type > 2 )
			{
				win_lose_type = 2;
			}
		}		                
		     
		// The param is the per-keeper result code set by SetupTotalResult: 0 none, 1 draw, 2
		// loser, 3 winner.
		keeper.m_Animator.SetInteger(keeper.m_AnimParamID_TotalResult, param);
		keeper.m_Animator.SetFloat(keeper.m_AnimParamID_WinLoseType, win_lose_type);
		keeper.UpdateKeeper3DObject();
	}
	
	//----------------------------------------------------------------------------------
	//종합결과 설정
	private void SetupTotalResult()
	{
		int _stage = 0;
		string _msg = String.Empty;
		string _spr = String.Empty;
		// The result is mapped twice. _stage sees it from the local player's side (3 won, 2 lost,
		// 1 draw, 0 none) and picks music, medals and the win effect. The two keeper params see it
		// from the match's side and pick each keeper's pose.
		switch (m_TotalResult)
		{
			case ETotalResult.NONE:
				_stage = 0;
				m_LastTotalResultParam = 0;
				m_FirstTotalResultParam = 0;
				break;
			case ETotalResult.DRAW:
				_stage = 1;
				m_LastTotalResultParam = 1;
				m_FirstTotalResultParam = 1;
				_msg = "draw";
				_spr = "Result_Draw_01";
				break;
			case ETotalResult.FIRSTWIN:
				if (m_FirstKeeper == m_MyKeeper)
				{
					// When the opponent's total score is negative, the win message uses a
					// different text key. CScoreLabel.SetScore also blanks negative totals.
					if(m_TotalLastScore.m_TotalScore >= 0) _msg = "win";
					else _msg = "abandonwin";
					_spr = "Result_Win_01";
					_stage = 3;
				}
				else
				{
					_msg = "lose";
					_spr = "Result_Lose_01";
					_stage = 2;
				}
				m_FirstTotalResultParam = 3;
				m_LastTotalResultParam = 2;
				break;
			case ETotalResult.LASTWIN:
				if (m_LastKeeper == m_MyKeeper)
				{
					if(m_TotalFirstScore.m_TotalScore >= 0) _msg = "win";
					else _msg = "abandonwin";
					_spr = "Result_Win_01";
					_stage = 3;
				}
				else
				{
					_msg = "lose";
					_spr = "Result_Lose_01";
					_stage = 2;
				}
				m_FirstTotalResultParam = 2;
				m_LastTotalResultParam = 3;
				break;
			default:
				_stage = 0;
				m_LastTotalResultParam = 0;
				m_FirstTotalResultParam = 0;
				break;
		}

		CLHSIndexedString _path1 = null;
		CLHSIndexedString _path2 = null;

		// Stages 2 and 3 both use a win medal on the first stage and a lose medal on the second.
		// Draw and none use two lose medals.
		switch(_stage )
		{
		case 1:
			CLHSSoundObject.PlaySound( ref m_DrawMusic, m_Owner.m_SoundManager,
				(CLHSIndexedString)"sound/bgm/bgm_result_draw_lose", CGNSaveData.s_MusicVolume , false, true, 0, 0);
			_path1 = (CLHSIndexedString)"MESH/medal_stage_lose";
			_path2 = (CLHSIndexedString)"MESH/medal_stage_lose";
			break;
		case 2:
			CLHSSoundObject.PlaySound( ref m_LoseMusic, m_Owner.m_SoundManager,
				(CLHSIndexedString)"sound/bgm/bgm_result_draw_lose", CGNSaveData.s_MusicVolume , false, true, 0, 0);
			_path1 = (CLHSIndexedString)"MESH/medal_stage_win";
			_path2 = (CLHSIndexedString)"MESH/medal_stage_lose";
			break;
		case 3:
			CLHSSoundObject.PlaySound( ref m_WinMusic, m_Owner.m_SoundManager,
				(CLHSIndexedString)"sound/bgm/bgm_result_win", CGNSaveData.s_MusicVolume , false, true, 0, 0);
			_path1 = (CLHSIndexedString)"MESH/medal_stage_win";
			_path2 = (CLHSIndexedString)"MESH/medal_stage_lose";
			break;

		default:
			_path1 = (CLHSIndexedString)"MESH/medal_stage_lose";
			_path2 = (CLHSIndexedString)"MESH/medal_stage_lose";
			break;
		}

        
        
        // This method runs again every time the update-count sequence restarts, so the previous
        // medal objects are reset before new ones replace them.
        if(m_MedalStage1 != null) m_MedalStage1.Reset();
        m_MedalStage1 = m_Owner.m_3DObjectManager.Create3DObject();
        m_MedalStage1.SetTemplate(CLHS3DObjectTemplate.GetOrLoadObject(_path1));
        m_MedalStage1.m_Resource.m_GameObject.SetActive(false);

        if(m_MedalStage2 != null) m_MedalStage2.Reset();
        m_MedalStage2 = m_Owner.m_3DObjectManager.Create3DObject();
        m_MedalStage2.SetTemplate(CLHS3DObjectTemplate.GetOrLoadObject(_path2));
        m_MedalStage2.m_Resource.m_GameObject.SetActive(false);

        // The medals stand 0.7 units apart on x at the same height and depth. The keepers are
        // placed by SetupKeeperPosAndRot right after.
        m_MedalStage1.m_Resource.m_GameObject.transform.localPosition = new Vector3(0,-0.6f,-60);
        m_MedalStage1.m_Resource.m_GameObject.SetActive(true);
        m_MedalStage2.m_Resource.m_GameObject.transform.localPosition = new Vector3(0.7f,-0.6f,-60);
        m_MedalStage2.m_Resource.m_GameObject.SetActive(true);

		m_ResultTitleLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)_msg);
		m_ResultTitleSprite.m_Component.spriteName = _spr;
		
     	// Animation parameters are set before the keeper positions. Both keepers are handled
     	// alike, with the param picking winner, loser or draw pose.
     	SetupTotalResultKeeper( m_FirstKeeper, m_FirstTotalResultParam );
		SetupTotalResultKeeper( m_LastKeeper, m_LastTotalResultParam );
		SetupKeeperPosAndRot(m_FirstKeeper, m_FirstTotalResultParam);
		SetupKeeperPosAndRot(m_LastKeeper, m_LastTotalResultParam);
		
		//승리자 승리 연출 이펙트
		if (_stage == 3)
		{
			// The win effect is looked up by name under the local keeper's body first. That way
			// repeated calls, as the sequence restarts, never attach a second copy.
			Transform existingeffect = CLHSUtilFuncs.FindTransformRecursively(m_MyKeeper.m_BodyGameObject.transform, c_WinEffectName);
			if (existingeffect == null)
			{
				GameObject wineffect = (GameObject) UnityEngine.Object.Instantiate(
					CLHSUtilFuncs.LoadResource<GameObject>("EFFECT/"+"Effect_win"));
				wineffect.name = c_WinEffectName;
				CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_MyKeeper.m_BodyGameObject, wineffect);

				// The effect goes at the midpoint of the two medal local positions, (0 + 0.7) / 2
				// = 0.35 on x, with y forced to 0.
				Vector3 _pos = (m_MedalStage1.m_Resource.m_GameObject.transform.localPosition + 
				                m_MedalStage2.m_Resource.m_GameObject.transform.localPosition) / 2.0f;
				_pos.y = 0;
				wineffect.transform.position = _pos;
			}
		}
	}
	
	//----------------------------------------------------------------------------------
	//치욕골을 보여줘야하는 타이밍에 사용된다.
	public void SetRidicule(CGNTeam sender, string msg, string font)
	{
        // A ridicule message is ignored until both keepers exist, and it does not set the received
        // latch.
        if (m_FirstKeeper == null || m_LastKeeper == null) return;

        // Only the first ridicule of a result is accepted. The latch is also set for an empty
        // message, and UpdateOutGameUI sets it after 2 seconds without one, which unblocks the
        // result screen.
        if (m_RidiculeReceived) return;
        m_RidiculeReceived = true;
		
        if (string.IsNullOrEmpty(msg))
        {
            m_RidiculeShowPanel.m_GameObject.SetActive(false);
            return;
        }
        else
        {			
            m_RidiculeShowPanel.m_GameObject.SetActive(true);
        }

		// The sender is kept so the complaint button can tell whether the message came from the
		// local player.
		m_RidiculeSenderTeam = sender;

		SetupRidiculeNickAndPortrait(sender);
		
		m_RidiculeMessageLabel.m_Component.text = msg;
		CLHSNGUIFuncs.SetupLabelFont(m_RidiculeMessageLabel.m_Component, (CLHSIndexedString)font);
		
		// 상황에 따라서 버튼이 보이지 않도록 하겠다.
		m_RidiculeComplaintButton.m_GameObject.SetActive(		
			(m_RidiculeSenderTeam != m_MyKeeper.m_Owner) && IsMultiPlay() && (true) );
			
		// The complaint button appears only in multiplayer and only for a message sent by the
		// other team, and it is re-enabled each time it is shown.
		if(m_RidiculeComplaintButton.m_GameObject.activeSelf)
		{
			m_RidiculeComplaintButton.m_Component.isEnabled = true;
		}
	}

	private void UpdateOutGameUI()
	{
		// Both count-up sounds are paused every frame. The EXP interpolation and the
		// UpdatePointCount calls resume them, so they play only on frames where something is
		// counting.
		m_CountUpSound1.Pause();
		m_CountUpSound2.Pause();
			
		// The waiting screen is driven only in multiplayer before or at match start. In any other
		// status it is hidden.
		if (IsMultiPlay() && ( (m_Status == EStatus.STATUS_NONE) || (m_Status == EStatus.STATUS_START) ))
		{
			if( m_WaitingPanel.activeInHierarchy == false )
				return;                             
				
			HideScoreBoards();
			
            m_LeftPanel.m_GameObject.SetActive(false);
            m_KickerTargetView.SetActive(false);
            m_KeeperTargetView.SetActive(false);
            m_ReplayMessagePanel.m_GameObject.SetActive(false);

			// Without the local team the waiting animation cannot start. In STATUS_NONE,
			// m_StatusTime is held at 0 so the entry timing below begins only once a team exists.
			CGNTeam _team = m_Addon.GetMyTeam();
			if (_team == null)	
			{
				if(m_Status == EStatus.STATUS_NONE)
				{
					m_StatusTime = 0;
				}
				return;
			}
			
			// The local keeper is created on demand from the shared computing object, for when the
			// team has none yet.
			CGNKeeper _keeper = _team.m_Keeper;
			if (_keeper == null)
			{
				_team.InitKeeper(m_Computing);
				_keeper = _team.m_Keeper;
			}
			if(m_MyWaitingChar.m_SubGroup.activeInHierarchy == false)
				m_MyWaitingChar.SetTeam(_team);
			
			_keeper.SetActive(true);
			// Both keepers are turned 180 degrees about y, set to unit scale and placed at their
			// waiting slots. Each is then updated so the pose shows this frame.
			_keeper.m_BodyGameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
			_keeper.SetScale(StrTALDELORFixedPoint.s_One);
			_keeper.m_BodyGameObject.transform.position = m_MyWaitingChar.m_CharPosition;
			_keeper.Update();				
			                              
            if (m_Status == EStatus.STATUS_START)
            {					
                CGNKeeper _enemykeeper = (m_MyKeeper == m_FirstKeeper) ? m_LastKeeper : m_FirstKeeper;
                
                _enemykeeper.SetActive(true);					
                _enemykeeper.m_BodyGameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
                _enemykeeper.SetScale(StrTALDELORFixedPoint.s_One);
                _enemykeeper.m_BodyGameObject.transform.position = m_EnemyWaitingChar.m_CharPosition;
                _enemykeeper.Update();					
                
                //StatusTime이 일정 값 이상이 될때까지는 화면을 가운데 가까이 둔다. 최종적으로는 맨 오른쪽으로 이동한다.
                m_WaitingMessagePanel.m_GameObject.SetActive(false);
				if(m_EnemyWaitingChar.m_SubGroup.activeInHierarchy == false)
					m_EnemyWaitingChar.SetTeam(_enemykeeper.m_Owner);
				
				m_WaitingCancelButton.m_GameObject.SetActive(false);					
				
                m_EnemyWaitingChar.m_Panel.m_GameObject.SetActive(true);
                //0.7초동안 딜레이 기능을 넣어준다. 상대가 등장하는 시간을 보여줘야 하기 때문에...
                float _dtime = 0.7f;
                // The enemy panel slides in from 400 units to the right over 0.7 seconds. The
                // matching sound plays once when it lands, and the flag is cleared while it is
                // still sliding.
                if (m_StatusTime >= _dtime)
                {
					if(m_WaitingSoundPlayed == false)
					{
						CLHSSoundObject _sound = null;
						CLHSSoundObject.PlaySound( ref _sound, m_Owner.m_SoundManager, (CLHSIndexedString)"sound/game/matching_user", CGNSaveData.s_EffectVolume , false, false, 0, 0);
						m_WaitingSoundPlayed = true;
					}			
					m_EnemyWaitingChar.m_Panel.m_GameObject.transform.localPosition = m_EnemyWaitingChar.m_PanelPosition;
                }
                else
                {
					Vector3 _temppos = m_EnemyWaitingChar.m_PanelPosition;
					// Linear interpolation from x+400 at time 0 to x at 0.7. With a panel x of
					// 100, it sits at 500 at 0 seconds, 300 at 0.35 and 100 from 0.7 on.
					_temppos.x = ((m_EnemyWaitingChar.m_PanelPosition.x+400)* (_dtime - m_StatusTime) + m_EnemyWaitingChar.m_PanelPosition.x*m_StatusTime)/_dtime;
					m_EnemyWaitingChar.m_Panel.m_GameObject.transform.localPosition = _temppos;
					m_WaitingSoundPlayed = false;
                }

				// Boss index 0 is an ordinary match, which shows the animated VS sprite. Any other
				// index shows the special-match panel instead.
				if(m_GameSetting.m_BossIndex == 0)
				{
					m_WaitingVSSprite.m_GameObject.SetActive(true);
                    float _dtime2 = 0.5f;
                    if (m_StatusTime > _dtime2)	//0.5초 후부터는 VS 이미지 크게 출력
                    {
                        m_WaitingVSSprite.m_Component.width = (int)m_WaitingVSSpriteSize.x;
                        m_WaitingVSSprite.m_Component.height = (int)m_WaitingVSSpriteSize.y;
                    }
                    else	//0.5초 까지는 크기가 변하도록
                    {
                        // The size shrinks linearly from three times the target to the target. For
                        // a 200-wide sprite, the width is 600 at 0 seconds, 400 at 0.25 and 200 at
                        // 0.5.
                        Vector3 _tempsize = (m_WaitingVSSpriteSize * 3.0f * (_dtime2 - m_StatusTime) + m_WaitingVSSpriteSize * m_StatusTime)/_dtime2;
						_tempsize.z = 1;
                        m_WaitingVSSprite.m_Component.width = (int)_tempsize.x;
                        m_WaitingVSSprite.m_Component.height = (int)_tempsize.y;
                    }
				}
				else
				{
					// The special-match panel is filled once, the first frame it is inactive. It
					// copies the nickname already set on the enemy waiting character.
					if(m_SpecialMatchPanel.m_GameObject.activeInHierarchy == false)
					{
						m_SpecialMatchPanel.m_GameObject.SetActive(true);
						m_SpecialMatchNameLabel.m_Component.text = m_EnemyWaitingChar.m_NicknameLabel.m_Component.text;
						
						// Portrait code 0 means the portrait comes from the owner's URL as a
						// texture. Other codes are drawn as a sprite.
						if(_enemykeeper.m_Owner.m_PortraitCode == 0) //자유선택한 이미지 URL
						{
							m_SpecialMatchPortrait.SetURL(_enemykeeper.m_Owner.m_PortraitURL);
							m_SpecialMatchPortrait.ShowTexture();
						}
						else
						{
							CGNTeam.SetupPortraitSprite(m_SpecialMatchPortrait.m_UISprite, _enemykeeper.m_Owner.m_PortraitCode, _enemykeeper.m_Owner.m_PortraitURL);
							m_SpecialMatchPortrait.ShowSprite();
						}
						
						m_SpecialMatchRewardLabel.m_Component.text = m_GameSetting.m_EmblemBonus.ToString();
					}
				}
            }
			UpateAllPlayerKeepersWhenTeamSetting();
		}
		else
		{
            HideWaitingUI();
        }
		
		if(m_Status == EStatus.STATUS_TOTALRESULT)
		{
            m_KickerTargetView.SetActive(false);
            m_KeeperTargetView.SetActive(false);
            m_ReplayMessagePanel.m_GameObject.SetActive(false);
            
			// m_UpdateCount counts down from 3, one step per frame. At 2 the keepers are
			// reactivated with visuals off and the result is set up, and the frame returns. At 1
			// the frame just returns. At 0 the visuals and title are shown, and processing
			// continues this same frame.
			if( m_UpdateCount > 0)	// 한 프레임 늦게 충돌 방지용
			{
				--m_UpdateCount;
				
				if( m_UpdateCount == 0 )
				{
					m_FirstKeeper.SetActiveVisualOnly(true);
					m_LastKeeper.SetActiveVisualOnly(true);
					m_ResultTitleLabel.m_GameObject.SetActive(true);
				}
				else if( m_UpdateCount == 2 ) // 한 프레임 늦춰주기 위한 프로세스이다.
				{				
					m_FirstKeeper.SetActiveGameObjects(true);
					m_FirstKeeper.SetActiveVisualOnly(false);
					m_LastKeeper.SetActiveGameObjects(true);
					m_LastKeeper.SetActiveVisualOnly(false);

					SetupTotalResult();
					return;
				}
				else
				{
					return;
				}
			}

			// m_StatusTime keeps growing from here, and the streak banner and ridicule timing
			// below are measured by it.
			m_StatusTime += CLHSTime.s_DeltaTime;
			CheckEmoticonUI();
			CGNSaveData save_data = CGNGame.s_Singleton.m_Value.m_SaveData;
			CGNSaveData.CStanding standing = save_data.GetStanding(m_GameType);
			
			// Until ShowTotalResultUI activates the result panel, this block can hold the screen.
			// It can show the streak banner and wait on the ridicule exchange.
			if (m_TotalResultPanel.activeInHierarchy == false)
			{
				if(IsMultiPlay() && (m_GameType != EGameType.GAME_FRIENDMATCH) && 
					(m_StatusTime > 2.5f))	// 2.5초 후부터 연승/연패를 보여준다.
				{
					// The banner is filled once, and only for streaks longer than one. Wins are
					// checked before losses.
					if(m_WinLosePanel.m_GameObject.activeInHierarchy == false)
					{
						CLHSOutStringManager _outstr = CLHSOutStringManager.s_Singleton;

						if (standing.m_NumSerialWins > 1)
							{
								m_WinLoseLabel.m_Component.text = string.Format("{0}{1}",
																				standing.m_NumSerialWins,_outstr.GetOutString((CLHSIndexedString)"serialwins"));
								m_WinLoseLabel.m_Component.color = Color.green;
								m_WinLosePanel.m_GameObject.SetActive(true);
							}
							else if (standing.m_NumSerialLoses > 1)
							{
								m_WinLoseLabel.m_Component.text = string.Format("{0}{1}",
																				standing.m_NumSerialLoses,_outstr.GetOutString((CLHSIndexedString)"serialloses"));
								m_WinLoseLabel.m_Component.color = Color.red;
								m_WinLosePanel.m_GameObject.SetActive(true);
							}
					}
						
					if(m_WinLosePanel.m_GameObject.activeInHierarchy == true)
					{
						float _winlose_time = 0.3f;
						float _curr_time = m_StatusTime - 2.5f;
						int _min_size = 40;
						
						// The font shrinks linearly from 120 to 40 over 0.3 seconds, starting at
						// 2.5 seconds, and is clamped at 40. Fifteen hundredths in, the size is
						// (120·0.15 + 40·0.15)/0.3 = 80. The shadow distance, size/20, falls from
						// 6 to 2.
						int _size =  (int)((120.0f*(_winlose_time - _curr_time) + _min_size*_curr_time)/_winlose_time);
						if(_size < _min_size) _size = _min_size;
						float effectdistance = _size/20.0f;
						
						// The streak sound plays only on the frame the size first reaches 40 while
						// the label is still larger. The next frame the font is already 40, so it
						// plays once.
						if( (((UILabel)m_WinLoseLabel.m_Component).fontSize > _min_size) && 
							(_size == _min_size) )
						{
							string _winlose_sound;
							if (standing.m_NumSerialWins > 1)
							{
								_winlose_sound = "sound/game/winning_streak";
							}
							else
							{
								_winlose_sound = "sound/game/losing_streak";
							}
						
							CLHSSoundObject _sound = null;
							CLHSSoundObject.PlaySound( ref _sound, m_Owner.m_SoundManager, (CLHSIndexedString)_winlose_sound, CGNSaveData.s_EffectVolume , false, false, 0, 0);
						}

						((UILabel)m_WinLoseLabel.m_Component).fontSize = _size;   // 120 -> 40    
						((UILabel)m_WinLoseLabel.m_Component).effectDistance = Vector2.one*effectdistance; // 6 -> 2
					}
				}
				
				//치욕골은 정보를 받으면 보여주고, 정보를 수신하지 못하면 숨기도록 해야한다.
				if(m_RidiculeReceived)
				{
					//치욕골을 보여줄지, 연승을 보여줄지 잘 모르겠다.
					if(m_StatusTime < s_TotalResultDelayTime)
					{
						//1초 남았을 때 단축기로 화면 전환을 해준다
						if(m_StatusTime >= (s_TotalResultDelayTime - 1.0f))
						{
							// During the last second before s_TotalResultDelayTime, the banner is
							// hidden and a screen transition runs. Every frame before that delay
							// returns early, so the total result waits.
							m_WinLosePanel.m_GameObject.SetActive(false);
							ShowScreenChangeEffect(0.3f, 1.0f, 0.3f, false);
						}
						
						return;
					}
				}
				else
				{
					// A pending ridicule is sent once. With nothing pending after 2 seconds, the
					// latch is set so the result screen can go on. Either way the frame ends here.
					if(m_RidiculeReady)
					{
						//치욕골 보냄
						m_Addon.SendRidicule(m_MyKeeper.m_Owner);
						m_RidiculeReady = false;
					}
					else if(m_StatusTime >= 2.0f)
					{                    
						//치욕골 획득 실패
						m_RidiculeReceived = true;
					}
					
					return;
				}
			}
			
			// ShowTotalResultUI runs while the clock is negative. Because it sets the clock to 0,
			// it runs once per negative reset; later frames just advance the clock.
			if(m_TotalResultTime < 0.0f)
			{
				ShowTotalResultUI();			
			}
			else
			{
				m_TotalResultTime += CLHSTime.s_DeltaTime;			
			}
		
			// The EXP clock stays still while negative. The count-up chain below sets it to 0 once
			// the total EXP row has finished counting.
			if( m_EXPTime >= 0.0f )
			{
				m_EXPTime += CLHSTime.s_DeltaTime;
			}
			
			{
				// 치욕골은 1초이상시, 화면을 올라오도록 한다! 
				Vector3 _ridicule_pos = m_RidiculeShowSubGroup.transform.localPosition;
				// The ridicule group rises into place over the first second: y = 37 − (1 − t)·100.
				// That gives −63 at 0, −13 at 0.5 and 37 from 1 second on.
				if(m_TotalResultTime >= 1.0f)
					_ridicule_pos.y = 37.0f;
				else
					_ridicule_pos.y = 37.0f - (1.0f-m_TotalResultTime)*100.0f;
				m_RidiculeShowSubGroup.transform.localPosition = _ridicule_pos;
			}
			
			{
				// _prev_level comes from last frame's m_CurrentEXP. A level change between frames
				// is then caught while the interpolated value crosses a threshold.
				int _old_level = CGNSaveData.GetLevelFromEXP(m_OldEXP);
				int _new_level = CGNSaveData.GetLevelFromEXP(m_NewEXP);
				int _prev_level = CGNSaveData.GetLevelFromEXP(m_CurrentEXP);
				
				// The fill duration is two seconds per full level of gain, measured against the
				// cost at the new level. A gain of 50 with a next cost of 100 takes 1.0 second.
				float _exp_ratio = ((float)(m_NewEXP - m_OldEXP)) / (float)(CGNSaveData.GetNextEXPCost( _new_level ));
				float _exp_duration = _exp_ratio*2.0f; 
				if( m_EXPTime < 0.0f )
				{
					m_CurrentEXP = m_OldEXP;
				}
				else if( m_EXPTime > _exp_duration  )
				{
					m_CurrentEXP = m_NewEXP;
				}
				else
				{
					m_CurrentEXP = (int)(((float)m_OldEXP*(_exp_duration  - m_EXPTime) + (float)m_NewEXP*m_EXPTime)/_exp_duration  );
					m_CountUpSound1.Resume();
				}

				int _curr_level = CGNSaveData.GetLevelFromEXP(m_CurrentEXP);

				m_ResultLevelLabel.m_Component.text = _curr_level.ToString();
				
				// Each crossed level re-shows the level-up panel at the midpoint of the local
				// keeper's toes and plays the level-up sound.
				if( _prev_level != _curr_level )
				{
					m_LevelUpPanel.m_GameObject.SetActive(true);
					SetUIPositionFromWorldPosition(m_LevelUpPanel.m_GameObject, 
					                               (m_MyKeeper.m_RToeTransform.position + m_MyKeeper.m_LToeTransform.position)/2.0f, false);
					CLHSSoundObject _sound = null;
					CLHSSoundObject.PlaySound( ref _sound, m_Owner.m_SoundManager, (CLHSIndexedString)"sound/game/levelup", CGNSaveData.s_EffectVolume , false, false, 0, 0);
				}
				
				if(m_NewAchievement != null)
				{
					m_AchievementPanel.m_GameObject.SetActive(true);
					m_AchievementNameLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(
						(CLHSIndexedString)m_NewAchievement.m_Name);
				}
				
				int _level_total_exp = CGNSaveData.GetTotalEXP(_curr_level);
				int _next_exp_cost = CGNSaveData.GetNextEXPCost(_curr_level);

				// The bar shows progress within the current level. With 1000 total EXP at this
				// level, a next cost of 200 and current EXP of 1050, the fill is 0.25.
				m_ResultEXPBar.m_Component.fillAmount = (float)(m_CurrentEXP - _level_total_exp ) / (float)_next_exp_cost ;
			}

			m_TotalEXP.Update(m_TotalResultTime);
			m_TouchGoalGold.Update(m_TotalResultTime);
			m_KeeperGrapGold.Update(m_TotalResultTime);
			m_WinBonusGold.Update(m_TotalResultTime);
			m_GameGoldView.Update(m_TotalResultTime);
			m_TotalGold.Update(m_TotalResultTime);
			m_QuitButton.m_Component.isEnabled  = false;

			// The nested chain lets each row count only after every row before it reports false.
			// Rows count in order: total EXP, touch goal, catch, win bonus, game gold, total gold,
			// rank point. Quit, disabled earlier this frame, is re-enabled only when all of them
			// report false.
			if(m_RankPoint.Update(m_TotalResultTime) == false)
			{
				if(m_TotalEXP.UpdatePointCount(m_CountUpSound2) == false)
				{
					if( m_EXPTime < 0.0f ) m_EXPTime = 0.0f;

					if(m_TouchGoalGold.UpdatePointCount(m_CountUpSound2) == false)
					{
						if(m_KeeperGrapGold.UpdatePointCount(m_CountUpSound2) == false)
						{
							if(m_WinBonusGold.UpdatePointCount(m_CountUpSound2) == false)
							{
								if(m_GameGoldView.UpdatePointCount(m_CountUpSound2) == false)
								{
									if(m_TotalGold.UpdatePointCount(m_CountUpSound2) == false)
									{
										if(m_RankPoint.UpdatePointCount(m_CountUpSound2) == false)
										{
											m_QuitButton.m_Component.isEnabled  = true;
										}
									}
								}
							}
						}
					}
				}			
			}
		}	
	}

  /// <summary>
  /// The stage calls through m_Addon for team lookup and for sending ridicule, emoticon, rematch
  /// and item messages. The constructor binds an implementation to its owning stage.
  /// </summary>
  public abstract class CStageAddon
    {
        protected CGNStageClient m_Owner;

        public abstract void Start();
        public abstract void Dispose();
        public abstract void Update();
        public abstract void ComputeIsEnded(CGNTeam team, CGNComputing.EStatus status);
        public abstract void WaitKickStarted(CGNTeam team);
        public abstract void KickStart(CGNTeam team);
        public abstract void KeeperReady(CGNTeam team);
        public abstract int GetNumTeams();
        public abstract CGNTeam GetTeam(long userindex);
		public abstract CGNTeam GetTeamWithIndex(int index);
        public abstract CGNTeam GetMyTeam();
        public abstract void SendRidicule(CGNTeam team);
        public abstract void ProcessCommand_UseOneTimeItem(CGNTeam team, short itemid);
        public abstract void SendEmoticon(CGNTeam team, int code);
        public abstract void SendRematch(CGNTeam team, int code);

        public CStageAddon(CGNStageClient owner)
        {
            m_Owner = owner;
        }
    }

	/// <summary>
	/// Holds the three labels showing one team's total score, touch-goal count and catch count.
	/// </summary>
	private class CScoreLabel
    {
        public CLHSUIComponent<UILabel> m_ScoreLabel;
        public CLHSUIComponent<UILabel> m_ScoreTouchGoalLabel;
        public CLHSUIComponent<UILabel> m_ScoreGrapLabel;

        public CScoreLabel()
        {
        }

        /// <summary>
        /// Each label is looked up by name under gobj and enabled. This must run before SetPosition
        /// or SetScore, which use the labels without null checks.
        /// </summary>
        public void Init(GameObject gobj, string scorename, string touchgoalname, string grapname)
        {            
            m_ScoreLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, scorename);
            m_ScoreLabel.m_Component.enabled = true;
            
            m_ScoreTouchGoalLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, touchgoalname);
            m_ScoreTouchGoalLabel.m_Component.enabled = true;
            
            m_ScoreGrapLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, grapname);
            m_ScoreGrapLabel.m_Component.enabled = true;
        }

        /// <summary>
        /// Labels are disabled and dropped. The null checks let Dispose run before Init, or a
        /// second time.
        /// </summary>
        public void Dispose()
        {
            if (m_ScoreLabel != null) m_ScoreLabel.m_Component.enabled = false;
            m_ScoreLabel = null;

            if (m_ScoreTouchGoalLabel != null)
                m_ScoreTouchGoalLabel.m_Component.enabled = false;
            m_ScoreTouchGoalLabel = null;

            if (m_ScoreGrapLabel != null)
                m_ScoreGrapLabel.m_Component.enabled = false;
            m_ScoreGrapLabel = null;                       
        }

        /// <summary>
        /// The total sits at x+8, halfway down the given height. The two counts sit at x+23, a
        /// quarter and three quarters down. With y 0 and height 40 that is −20, −10 and −30, before
        /// the font offset adjustment.
        /// </summary>
        public void SetPosition(float x, float y, float z, float height)
        {
            m_ScoreLabel.m_GameObject.transform.localPosition = new Vector3(x + 8, y - height/2, z);
            m_ScoreTouchGoalLabel.m_GameObject.transform.localPosition = new Vector3(x + 23, y - height/4, z);
            m_ScoreGrapLabel.m_GameObject.transform.localPosition = new Vector3(x + 23, y - height*3/4, z);

            CLHSNGUIFuncs.AdjustLabelPosWithOffsetFactor(CLHSNGUIFuncs.s_CurrentGUIFont, m_ScoreLabel.m_Component);
            CLHSNGUIFuncs.AdjustLabelPosWithOffsetFactor(CLHSNGUIFuncs.s_CurrentGUIFont, m_ScoreTouchGoalLabel.m_Component);
            CLHSNGUIFuncs.AdjustLabelPosWithOffsetFactor(CLHSNGUIFuncs.s_CurrentGUIFont, m_ScoreGrapLabel.m_Component);
        }

        /// <summary>
        /// A negative total score shows as an empty label, while the two counts always show.
        /// </summary>
        public void SetScore(StrScore score)
        {
            m_ScoreLabel.m_Component.text = (score.m_TotalScore >= 0 ? score.m_TotalScore.ToString() : string.Empty);
            m_ScoreTouchGoalLabel.m_Component.text = score.m_NumTouchGoals.ToString();
            m_ScoreGrapLabel.m_Component.text = score.m_NumCatches.ToString();
        }
        
    }
}
