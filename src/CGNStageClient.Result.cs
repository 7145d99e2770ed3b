/*
 * Keeps the client-side game stage in line with messages from the server, from single kicks
 * through the final result and a possible rematch. DefenceReceived and Recompute write
 * keeper-defence and kick data into the per-round result table m_aResults, then rebuild and re-run
 * m_Computing so the local simulation matches the server. SetTotalResult takes the server's final
 * scores and rewards, applies them to the save data, and then either replays the last kick or
 * opens the total-result screen. ProcessGameResult then updates achievements, ranking and
 * follow-up prompts. The remaining methods handle rematch requests, billing callbacks, item use,
 * emoticons and camera setup.
 */
using System.Collections.Generic;
using TALDELOR;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class CGNStageClient : CGNStageBase, System.IDisposable
{
	/// <summary>
	/// Records the keeper's defence for the current kick and tells both teams about it. With
	/// resimulate set, the kick is rebuilt from its stored start velocity and run again; otherwise
	/// only the live keeper's defence fields are updated.
	/// </summary>
	public void DefenceReceived( StrTALDELORFixedPoint defencetime, StrTALDELORFixedVector2 defenceTarget, StrTALDELORFixedVector3 predictedBallVelocity, bool resimulate )
	{
		// Every entry point from the server needs both keepers, so a stage that is not fully set
		// up ignores the message.
		if ( m_FirstKeeper == null || m_LastKeeper == null ) return;

		// Read before Init below, so Simulate gets the computing time and status from before the
		// reset.
		StrTALDELORFixedPoint oldtime = m_Computing.m_TotalComputingTime;
		// m_CurrentRound is 1-based and m_InRoundIndex is 0-based: round 1, index 0 maps to
		// m_aResults[0][0].
		CRoundResult currentresult = m_aResults[m_CurrentInfo.m_CurrentRound - 1][m_CurrentInfo.m_InRoundIndex];
		bool computingwanted = ( m_Computing.m_Status != CGNComputing.EStatus.STATUS_PLAYING );

		currentresult.m_DefenceSet = true;
		currentresult.m_DefenceTime = defencetime;
		currentresult.m_DefenceTarget = defenceTarget;
		currentresult.m_PredictedKickVelocity = predictedBallVelocity;
        m_FirstKickTeam.DefenceReceived();
        m_LastKickTeam.DefenceReceived();

		if ( resimulate )
		{
			// Rebuilds the simulation for the same kicker and keeper, so the ball and keeper must
			// be set up again from the stored result before simulating.
			m_Computing.Init( m_Computing.m_CurrentKicker.m_Owner, m_Computing.m_CurrentKeeper.m_Owner, false );
			m_Computing.m_Ball.m_Velocity = currentresult.m_StartKickVelocity;
			m_Computing.m_CurrentKeeper.m_DefenceTarget = currentresult.m_DefenceTarget;
			m_Computing.m_CurrentKeeper.m_PredictedBallVelocity = currentresult.m_PredictedKickVelocity;
			m_Computing.m_CurrentKeeper.m_DefenceStartTime = currentresult.m_DefenceTime;
			m_Computing.m_CurrentKeeper.m_AutoDefenceStarted = false;
			// Outside the compute phase the state is only prepared and not simulated.
			if ( m_Status == EStatus.STATUS_COMPUTE )
			{
				ComputeIsStarted();
				m_Computing.Simulate( oldtime, computingwanted );
			}
		}
		else
		{
			m_Computing.m_CurrentKeeper.m_DefenceTarget = currentresult.m_DefenceTarget;
			m_Computing.m_CurrentKeeper.m_PredictedBallVelocity = currentresult.m_PredictedKickVelocity;
			m_Computing.m_CurrentKeeper.m_DefenceStartTime = currentresult.m_DefenceTime;
			m_Computing.m_CurrentKeeper.m_AutoDefenceStarted = false;
		}
	}

	/// <summary>
	/// Replaces the current kick's stored data with authoritative values and always re-simulates
	/// it. Messages for any other round or index are dropped as stale.
	/// </summary>
	public void Recompute(
		int round, int inroundindex,
		StrTALDELORFixedVector3 kickvel,
		StrTALDELORFixedPoint nonbuffspeed,
		StrTALDELORFixedPoint defencetime,
		StrTALDELORFixedVector2 defencetarget,
		StrTALDELORFixedVector3 predictedballvel )
	{
		if ( round != m_CurrentInfo.m_CurrentRound || inroundindex != m_CurrentInfo.m_InRoundIndex ) return;
		if ( m_FirstKeeper == null || m_LastKeeper == null ) return;

		CRoundResult currentresult = m_aResults[m_CurrentInfo.m_CurrentRound - 1][m_CurrentInfo.m_InRoundIndex];
		currentresult.m_StartKickVelocity = kickvel;
		currentresult.m_NonBuffKickSpeed = nonbuffspeed;
		currentresult.m_DefenceTime = defencetime;
		currentresult.m_DefenceTarget = defencetarget;
		currentresult.m_PredictedKickVelocity = predictedballvel;

		// Same reset-and-restore order as in DefenceReceived, but this path also restores the
		// non-buffed kick speed and always asks Simulate to compute.
		StrTALDELORFixedPoint oldtime = m_Computing.m_TotalComputingTime;
		m_Computing.Init( m_Computing.m_CurrentKicker.m_Owner, m_Computing.m_CurrentKeeper.m_Owner, false );
		m_Computing.m_Ball.m_Velocity = currentresult.m_StartKickVelocity;
		m_Computing.m_NonBuffKickSpeed = currentresult.m_NonBuffKickSpeed;
		m_Computing.m_CurrentKeeper.m_DefenceTarget = currentresult.m_DefenceTarget;
		m_Computing.m_CurrentKeeper.m_PredictedBallVelocity = currentresult.m_PredictedKickVelocity;
		m_Computing.m_CurrentKeeper.m_DefenceStartTime = currentresult.m_DefenceTime;
		m_Computing.m_CurrentKeeper.m_AutoDefenceStarted = false;
		ComputeIsStarted();
		m_Computing.Simulate( oldtime, true );
	}

	/// <summary>
	/// Applies the server's final match result. Server scores win over locally computed ones,
	/// rewards go to the local player's side, save data is updated, and the flow continues with
	/// either a last-kick replay or the total-result screen.
	/// </summary>
	public void SetTotalResult( long firstuser, long lastuser,
		int firstscore, int lastscore, int basicexp, int touchgoalgold,
		int catchgold, int bonusexp, int bonusgold,
		int totalexp, int totalemblem, int totalgold, int rankpoint,
		int numserwins, int nummultgames, int numserloses, int numlottery, int lotterygold,
		int gamecount, int gamegold,
		int rematchemblem, int rematchgold,
		int eventpoint
		)
	{
		if ( m_FirstKeeper == null || m_LastKeeper == null ) return;

		m_NextMatchFullPower = false;

		// Runs before any rematch can begin; RematchStart later restores connection info from the
		// m_Backuped fields.
		BackupAndResetLastConnectedInfos();

		m_NumLotteriesAfterTotalResult += numlottery;
		m_RematchEmblem = rematchemblem;
		m_RematchGold = rematchgold;

		ComputeScore();
		ComputePoint( m_FirstKickTeam.m_Stat, m_LastKickTeam.m_Stat );

		// A mismatch is reported only when both server scores are non-negative. The server values
		// are stored in every case.
		if ( m_TotalFirstScore.m_TotalScore != firstscore
			|| m_TotalLastScore.m_TotalScore != lastscore )
		{
			if ( firstscore >= 0 && lastscore >= 0 )
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Score is mismatch: my: {0}/{1}, server: {2}/{3}", m_TotalFirstScore.m_TotalScore, m_TotalLastScore.m_TotalScore, firstscore, lastscore );
			m_TotalFirstScore.m_TotalScore = firstscore;
			m_TotalLastScore.m_TotalScore = lastscore;
		}

		// Reward fields go only to the side the local keeper plays, so the opponent's score keeps
		// only its total.
		if ( m_FirstKeeper == m_MyKeeper )
		{
			m_TotalFirstScore.m_BaseEXP = basicexp;
			m_TotalFirstScore.m_TouchGoalGold = touchgoalgold;
			m_TotalFirstScore.m_CatchGold = catchgold;
			m_TotalFirstScore.m_BonusEXP = bonusexp;
			m_TotalFirstScore.m_BonusGold = bonusgold;
			m_TotalFirstScore.m_TotalEXP = totalexp;
			m_TotalFirstScore.m_TotalEmblem = totalemblem;
			m_TotalFirstScore.m_TotalGold = totalgold;
			m_TotalFirstScore.m_RankingPoint = rankpoint;
			m_TotalFirstScore.m_GameGold = gamegold;
			m_TotalFirstScore.m_EventPoint = eventpoint;
		}
		else
		{
			m_TotalLastScore.m_BaseEXP = basicexp;
			m_TotalLastScore.m_TouchGoalGold = touchgoalgold;
			m_TotalLastScore.m_CatchGold = catchgold;
			m_TotalLastScore.m_BonusEXP = bonusexp;
			m_TotalLastScore.m_BonusGold = bonusgold;
			m_TotalLastScore.m_TotalEXP = totalexp;
			m_TotalLastScore.m_TotalEmblem = totalemblem;
			m_TotalLastScore.m_TotalGold = totalgold;
			m_TotalLastScore.m_RankingPoint = rankpoint;
			m_TotalLastScore.m_GameGold = gamegold;
			m_TotalLastScore.m_EventPoint = eventpoint;
		}

		var saveinfo = CGNGame.s_Singleton.m_Value.m_SaveData;
		var standing = saveinfo.GetStanding( m_GameType );
		// Old EXP is captured before totalexp is added, so the result UI can animate from m_OldEXP
		// to m_NewEXP.
		m_OldEXP = m_CurrentEXP = (int) saveinfo.m_EXP;
		int oldlevel = saveinfo.m_Level;
		saveinfo.m_Emblem += totalemblem;
		// Gold received is the sum of the match, game and lottery gold; for example 50 + 20 + 30
		// adds 100.
		saveinfo.m_Gold += ( totalgold + gamegold + lotterygold );
		saveinfo.m_EXP += totalexp;
		m_NewEXP = saveinfo.m_EXP;
		// The level is derived again from the new EXP total; oldlevel keeps the level from before
		// the match.
		saveinfo.m_Level = CGNSaveData.GetLevelFromEXP( saveinfo.m_EXP );
		standing.m_NumSerialWins = numserwins;
		standing.m_NumMultiplayGames = nummultgames;
		standing.m_NumSerialLoses = numserloses;
		saveinfo.m_GameCounter = gamecount;

		// 만약 스케일을 이전 데이터 기준으로 잡았으면, 서버에게 받은 데이터 기준으로 다시 계산한다.
		if ( m_FirstKeeper != null ) m_FirstKeeper.InitScaleWithTeamData();
		if ( m_LastKeeper != null ) m_LastKeeper.InitScaleWithTeamData();

		DetermineTotalResult();

		// A negative server score skips the replay and goes straight to the total-result screen.
		if ( m_Status == EStatus.STATUS_RESULT && m_TotalFirstScore.m_TotalScore >= 0 && m_TotalLastScore.m_TotalScore >= 0 )
		{
			m_LastReplaying = true;
			// Random.value lies in [0,1], so the product lies in [0,2.9] and the cast gives 0, 1
			// or 2; for example 0.5 * 2.9 = 1.45 gives mode 1. These match the cases in
			// SetupLastReplayCamera.
			m_LastReplayCameraMode = (int) ( Random.value * 2.9f );
			m_LastReplayTime = 0.0f;

			if ( m_SuccessMusic != null ) m_SuccessMusic.Pause();
			if ( m_FailMusic != null ) m_FailMusic.Pause();
			if ( m_FanSound != null ) m_FanSound.Pause();
			m_CheerUpPanel.SetActive( false );
			m_FailPanel.SetActive( false );
			m_GoalSign.Hide();
			m_NoGoalSign.Hide();

			// The replay re-runs the final kick from its stored data through Recompute.
			CRoundResult finalresult = m_aResults[m_CurrentInfo.m_CurrentRound - 1][m_CurrentInfo.m_InRoundIndex];
			Recompute( m_CurrentInfo.m_CurrentRound, m_CurrentInfo.m_InRoundIndex,
				finalresult.m_StartKickVelocity,
				finalresult.m_NonBuffKickSpeed,
				finalresult.m_DefenceTime,
				finalresult.m_DefenceTarget,
				finalresult.m_PredictedKickVelocity );
		}
		else
		{
			StartTotalResult();
		}
	}

	void TotalResultDroppedResultFunc( CLHSUIDialog.EModalResult result )
	{
		// Any dialog result sends the player back to the character view.
		m_Owner.ReturnToCharView( true );
	}

	/// <summary>
	/// Shows a modal confirm box with the "totalresultdropped" message; closing it calls
	/// TotalResultDroppedResultFunc.
	/// </summary>
	public void TotalResultIsDropped()
	{
		var strparam = new CLHSNGUIMessageBox.StrParam();
		strparam.Init();
		strparam.m_UICamera = m_UICamera.GetComponent<UICamera>();
		strparam.m_ConfirmButton = true;
		strparam.m_X = strparam.m_Y = 0.0f;
		strparam.m_Color = Color.red;
		strparam.m_Width = 300.0f;
		strparam.m_Height = 200.0f;
		strparam.m_Modal = true;
		strparam.m_ConvertToOutString = true;
		CLHSNGUIMessageBox.ShowMessage( "totalresultdropped", strparam, TotalResultDroppedResultFunc );
	}

	/// <summary>
	/// Tells both teams that the defence for the current kick was ignored. Calls for any other
	/// round or index do nothing.
	/// </summary>
	public void DefenceIgnored( int round, int inroundindex )
	{
		if ( m_CurrentInfo.m_CurrentRound != round || m_CurrentInfo.m_InRoundIndex != inroundindex ) return;
		if ( m_FirstKeeper == null || m_LastKeeper == null ) return;

		m_FirstKickTeam.DefenceIgnored();
		m_LastKickTeam.DefenceIgnored();
	}

	public void ProcessResponse_UseOneTimeItem( CGNPacket.EReturnCode errcode, short itemid )
	{
		if ( errcode != CGNPacket.EReturnCode.SUCCESS )
		{
		}
	}

	/// <summary>
	/// Post-match bookkeeping, run at most once per match (m_GameResultProcessed). Single-play
	/// games and friend matches skip it.
	/// </summary>
	public void ProcessGameResult()
	{
		if ( m_GameResultProcessed ) return;
		if ( !IsMultiPlay() || m_GameType == EGameType.GAME_FRIENDMATCH ) return;

		m_NewAchievement = null;

		StrScore firstscore, lastscore;
		// Reorders the scores so that firstscore is always the local player's.
		if ( m_FirstKeeper == m_MyKeeper )
		{
			firstscore = m_TotalFirstScore;
			lastscore = m_TotalLastScore;
		}
		else
		{
			firstscore = m_TotalLastScore;
			lastscore = m_TotalFirstScore;
		}

		var saveinfo = CGNGame.s_Singleton.m_Value.m_SaveData;
		if ( m_GameType == EGameType.GAME_RANDOM )
		{
			var achieveman = CGNGame.s_Singleton.m_Value.m_AchievementManager;
			var standing = saveinfo.GetStanding( m_GameType );

			// Every achievement gets CheckResetReached before this match's outcome is checked, so
			// m_OldData and m_CurrentData can be compared afterwards.
			for ( int i = 0 ; i < achieveman.m_Achievements.Count ; ++i )
			{
				CGNAchievementBase achievement = (CGNAchievementBase) achieveman.m_Achievements[i];
				achievement.CheckResetReached();
			}

			// A win is the local keeper's side having the higher total, whichever side that is.
			if( ( m_FirstKeeper == m_MyKeeper && m_TotalFirstScore.m_TotalScore > m_TotalLastScore.m_TotalScore ) ||
				( m_LastKeeper == m_MyKeeper && m_TotalFirstScore.m_TotalScore < m_TotalLastScore.m_TotalScore ) )
			{
				var achievement = achieveman.GetAchievement( "randperfgame" );
				// Read before CheckAchievement so a first-time reach of this achievement can be
				// told apart from an earlier one.
				bool notreachedbefore = ( achievement.m_CurrentData.m_TargetReachedCount == 0 );

				achieveman.CheckAchievement( (int) CGNAchievementBase.ECode.CODE_WIN,
					this, (int) standing.m_NumMultiplayGames, (int) standing.m_NumSerialWins );

				if ( notreachedbefore && achievement.m_CurrentData.m_TargetReachedCount != 0
					&& CGNCharUI.s_Singleton.m_Value != null )
				{
					CGNCharUI.s_Singleton.m_Value.m_ShowPaymentDiscountUI = true;
				}
			}
			else if ( m_TotalFirstScore.m_TotalScore == m_TotalLastScore.m_TotalScore )
			{
				achieveman.CheckAchievement( (int) CGNAchievementBase.ECode.CODE_DRAW,
					this, (int) standing.m_NumMultiplayGames, (int) standing.m_NumSerialWins );
			}
			else
			{
				achieveman.CheckAchievement( (int) CGNAchievementBase.ECode.CODE_LOSE,
					this, (int) standing.m_NumMultiplayGames, (int) standing.m_NumSerialWins );

				// Only an exact count of 3 serial losses raises the potion discount prompt.
				if ( standing.m_NumSerialLoses == 3 && CGNCharUI.s_Singleton.m_Value != null )
				{
					CGNCharUI.s_Singleton.m_Value.m_ShowPotionDiscountUI = true;
				}
			}

			// If several achievements gained award counts, the last one in the list becomes
			// m_NewAchievement.
			for ( int i = 0 ; i < achieveman.m_Achievements.Count ; ++i )
			{
				CGNAchievementBase achievement = (CGNAchievementBase) achieveman.m_Achievements[i];
				if ( achievement.m_CurrentData.m_RemainedAwardCount > achievement.m_OldData.m_RemainedAwardCount )
				{
					Debug.Log( string.Format( "Achievement {0}: {1}", achievement.m_Name, achievement.m_CurrentData.m_RemainedAwardCount ) );
					m_NewAchievement = achievement;
				}
			}
		}

		CGNTeamManagerBase otheruser = (CGNTeamManagerBase) CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		// firstscore is the local player's here, so only a nonzero local ranking point is
		// submitted.
		if ( firstscore.m_RankingPoint != 0 )
			TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine( CLHSFrameworkBase.FrameworkCoroutine( CGNRankingManager.s_Singleton.m_Value.AddMyScore( m_GameType, firstscore.m_RankingPoint, saveinfo.GetLevel() ) ) );

		// 평가 요청
		if ( ( m_FirstKeeper == m_MyKeeper && m_TotalFirstScore.m_TotalScore > m_TotalLastScore.m_TotalScore ) ||
			( m_LastKeeper == m_MyKeeper && m_TotalFirstScore.m_TotalScore < m_TotalLastScore.m_TotalScore ) )
		{
			// Win counts summed over the four standings equal 1 only after the player's first win
			// in any mode.
			if ( CGNSaveData.s_RatingQueryIsRequired && (int) saveinfo.m_Standing0.m_NumWin + (int) saveinfo.m_Standing1.m_NumWin + (int) saveinfo.m_Standing2.m_NumWin + (int) saveinfo.m_Standing3.m_NumWin == 1 )
			{
				CGNCharUI.s_Singleton.m_Value.m_RateRequestMustShow = true;
			}
		}

		// Set before the random prompt and the achievement upload, so a repeat call returns early.
		m_GameResultProcessed = true;

		// 사우디 알라마 수신 동의 요청
		if ( !CGNGame.s_Singleton.m_Value.m_SaveData.m_FixedPaySubscribed &&
			!CGNSaveData.s_SaudiVCRegisterUIShownOnce &&
			Random.Range( 0, 10 ) == 0 )
		{
			CGNCharUI.s_Singleton.m_Value.m_SaudiVCRandomShow = true;
		}

		TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine( CLHSFrameworkBase.FrameworkCoroutine( otheruser.SendChangedAchievements() ) );
	}

	/// <summary>
	/// Resets both teams' controls and loads the server outcome of every kick. stageinfodata holds
	/// two entries per round, so round i reads [i*2] for slot 0 and [i*2+1] for slot 1 (i = 2 reads
	/// [4] and [5]). The array needs at least 2 * m_MaxRounds entries.
	/// </summary>
	public void SetStageInfoData( int round, int inroundindex, int[] stageinfodata )
	{
		if ( m_FirstKeeper == null || m_LastKeeper == null ) return;

		m_FirstKeeper.m_Owner.InitControl();
		m_LastKeeper.m_Owner.InitControl();

		SetRoundAndIndex( round, inroundindex );

		for ( int i = 0 ; i < m_MaxRounds ; ++i )
		{
			CRoundResult result = m_aResults[i][0];
			CRoundResult result2 = m_aResults[i][0];
			CGNComputing.EStatus stat = (CGNComputing.EStatus) stageinfodata[i * 2];
			result.m_ServerResult1 = stat;
			result2.m_ServerResult2 = stat;
			result = m_aResults[i][1];
			result2 = m_aResults[i][1];
			stat = (CGNComputing.EStatus) stageinfodata[i * 2 + 1];
			result.m_ServerResult1 = stat;
			result2.m_ServerResult2 = stat;
		}
		// The round is set to 0 just before CheckRoundProceeded, after SetRoundAndIndex above.
		m_CurrentInfo.m_CurrentRound = 0;
		CheckRoundProceeded();
	}

	/// <summary>
	/// Handles the full-power offer dialog: cancel leaves the timer running, yes starts a purchase,
	/// and any other answer sends a normal rematch request.
	/// </summary>
	void OneFullPowerupResultFunc( CLHSUIDialog.EModalResult result )
	{
		if ( result == CLHSUIDialog.EModalResult.MR_CANCEL )
		{
			// 계속 타이머 상태로
			return;
		}

		if ( result == CLHSUIDialog.EModalResult.MR_YES )
		{
			// 결제
			PurchaseDirectBilling( GNCMMBilling.s_DBillCode_FullPower );
		}
		else
		{
			// 취소
			m_NextMatchFullPower = false;
			m_RematchRequestGroup.SetActive( true );
			if ( !m_RematchDisabledByLogic )
			{
				m_RematchButton.m_Component.isEnabled = false;
				m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString( "rematch_sent" );
			}
			m_Addon.SendRematch( m_MyKeeper.m_Owner, 1 );
		}
	}

	/// <summary>
	/// Marks the team as having sent a rematch answer and forwards it through m_Addon. Code 1 is a
	/// request; any other code hides the local rematch group. UI changes apply only when the team
	/// is the local player's.
	/// </summary>
	public void SendRematch( CGNTeam team, int code )
	{
		if ( !IsMultiPlay() ) return;

		team.m_RematchSent = true;
		if ( code == 1 )
		{
			if ( team == m_MyKeeper.m_Owner )
			{
				m_RematchRequestGroup.SetActive( true );
				if ( !m_RematchDisabledByLogic )
				{
					m_RematchButton.m_Component.isEnabled = false;
					m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString( "rematch_sent" );
				}
			}
		}
		else
		{
			if ( team == m_MyKeeper.m_Owner )
			{
				m_RematchRequestGroup.SetActive( false );
			}
		}
		m_Addon.SendRematch( team, code );
	}

	/// <summary>
	/// Reports the opposing team, found by comparing the local team with m_FirstKickTeam. The
	/// button is disabled before sending so one match gives one report.
	/// </summary>
	public void SendRidiculeComplaint()
    {
        if ( m_MyKeeper == null || m_MyKeeper.m_Owner == null ) return;
        var otherteam = ( m_MyKeeper.m_Owner == m_FirstKickTeam ? m_LastKickTeam : m_FirstKickTeam );
        if ( otherteam == null ) return;

        var dict = new Dictionary<byte, object>();
        dict[(byte) CGNPacket.EField.TARGET_ACCOUNT_UID] = otherteam.m_UserIndex;
        m_RidiculeComplaintButton.m_Component.isEnabled = false;
		CLHSNetworkPlayerManagerBase.SendPacket( m_MyKeeper.m_Owner, (byte) CGNPacket.EC2SPacket.PACKET_RIDICULE_COMPLAINT, dict );
	}

	/// <summary>
	/// The team opposite the sender gets a 10-second answer timer. Code 1 from the opponent enables
	/// the button so the local player can accept; any other code is treated as a rejection through
	/// RematchStart(-1).
	/// </summary>
	public void RematchReceived( CGNTeam sentteam, int code )
	{
		var otherteam = ( sentteam == m_FirstKickTeam ? m_LastKickTeam : m_FirstKickTeam );
		otherteam.m_RematchReceived = true;
		otherteam.m_RematchTimer = 10.0f;

		if ( code == 1 )
		{
			if ( sentteam != m_MyKeeper.m_Owner )
			{
				m_RematchRequestGroup.SetActive( true );
				if ( !m_RematchDisabledByLogic )
				{
					m_RematchButton.m_Component.isEnabled = true;
					m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString( "rematch_received" );
				}
			}
		}
		else
		{
			RematchStart( -1 );
		}
	}

	/// <summary>
	/// The local rematch UI shows a timeout message, and the network connection is closed in every
	/// case.
	/// </summary>
	public void RematchTimeout( CGNTeam team )
	{
		if ( team == m_MyKeeper.m_Owner && !m_RematchDisabledByLogic )
		{
			m_RematchButton.m_Component.isEnabled = false;
			m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString( "rematch_timeout" );
		}

		CLHSNetworkPlayerManagerBase.Disconnect();
	}

	/// <summary>
	/// Both effect references are nulled after stopping, so later null checks skip effects that are
	/// already stopped.
	/// </summary>
	void ClearAllBuffAndEffects()
	{
		m_FirstKeeper.m_Owner.m_Stat.m_BuffManager.ClearAllBuffs();
		m_FirstKeeper.ClearBodyEffects();
		m_LastKeeper.m_Owner.m_Stat.m_BuffManager.ClearAllBuffs();
		m_LastKeeper.ClearBodyEffects();
		if ( m_BallPowerupEffect != null ) m_BallPowerupEffect.Stop();
		m_BallPowerupEffect = null;
		if ( m_BallAccuracyEffect != null ) m_BallAccuracyEffect.Stop();
		m_BallAccuracyEffect = null;
		m_TimerSound.Pause();
	}

	/// <summary>
	/// Finds a child named c_WinEffectName anywhere under the character's master object and
	/// destroys it. A missing character, object or child does nothing.
	/// </summary>
	void RemoveCharEffects( CGNCharacter ch )
	{
		if ( ch == null || ch.m_MasterGameObject == null ) return;

		var deleteffect = CLHSUtilFuncs.FindTransformRecursively( ch.m_MasterGameObject.transform, c_WinEffectName );
		if ( deleteffect != null )
		{
			var go = deleteffect.gameObject;
			deleteffect = null;
			CLHSUtilFuncs.DestroyGameObject( ref go );
		}
	}

	/// <summary>
	/// Any code other than 1 only shows the rejected message. Code 1 resets the stage for a new
	/// match on the same connection, restoring the connection info from the m_Backuped fields.
	/// </summary>
	public void RematchStart( int code )
	{
		if ( code != 1 )
		{
			m_RematchRequestGroup.SetActive( true );
			if ( !m_RematchDisabledByLogic )
			{
				m_RematchButton.m_Component.isEnabled = false;
				m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString( "rematch_rejected" );
			}
			return;
		}

		++m_RematchCount;

		InitCommon();
		CLHSNetworkPlayerManagerBase.s_LastConnectedMasterServerIP = m_BackupedMasterServerIP;
		CLHSNetworkPlayerManagerBase.s_LastConnectedGameServerIPPort = m_BackupedGameServerIPPort;
		CLHSNetworkPlayerManagerBase.s_LastConnectedRoomName = m_BackupedRoomName;
		m_FirstKeeper.m_Owner.InitControl();
		m_LastKeeper.m_Owner.InitControl();
		m_Owner.m_MainCamera.animation.Stop();
		InitCamera();
		m_TotalResultPanel.SetActive( false );
		m_WinLosePanel.m_GameObject.SetActive( false );
		m_FirstKeeper.SetActiveVisualOnly( false );
		m_LastKeeper.SetActiveVisualOnly( false );
		// Old buffs and effects are cleared before InitBodyEffects and InitBallEffects, so the
		// fresh effects are not removed.
		ClearAllBuffAndEffects();
		m_FirstKeeper.m_Owner.m_Stat.m_UsedItems.Clear();
		m_LastKeeper.m_Owner.m_Stat.m_UsedItems.Clear();
		RemoveCharEffects( m_FirstKeeper );
		RemoveCharEffects( m_LastKeeper );
		m_FirstKeeper.InitBodyEffects();
		m_LastKeeper.InitBodyEffects();
		InitBallEffects();
		if ( m_BattleMusic != null ) m_BattleMusic.Play();
		if ( m_FanLoopSound != null ) m_FanLoopSound.Play();
		ShowWaitingUI();
	}

	/// <summary>
	/// Shows the emoticon on the sending team's UI and plays its sound panned to that side: -0.5
	/// for the first team, 0.5 for the last team. Any other team gets no UI and a centred sound.
	/// </summary>
	public void SetEmoticon( CGNTeam team, int code )
	{
		team.m_Stat.m_CurrentEmoticon = code;
		team.m_Stat.m_EmoticonSent = true;
		float pan = 0.0f;
		if ( team == m_FirstKickTeam )
		{
			pan = -0.5f;
			m_FirstTeamEmoticonUI.SetEmoticon( code );
		}
		else if ( team == m_LastKickTeam )
		{
			pan = 0.5f;
			m_LastTeamEmoticonUI.SetEmoticon( code );
		}

		var emoticon = CGNShopItemManager.s_Singleton.m_Value.GetEmoticon( code );
		if ( emoticon != null )
		{
			CLHSSoundObject obj = null;
			CLHSSoundObject.PlaySound( ref obj, m_Owner.m_SoundManager, emoticon.m_SoundName, CGNSaveData.s_EffectVolume, false, false, 0.0f, pan );
		}
	}

	/// <summary>
	/// A missing billing object or unknown code goes straight to CMMBillingFailed. m_InPurchase is
	/// set only once a purchase is actually requested.
	/// </summary>
	void PurchaseDirectBilling( string indexcode )
	{
		var billobj = CLHSCMMBillingBase.s_Singleton.m_Value;
		if ( billobj == null )
		{
			CMMBillingFailed( null, string.Empty );
			return;
		}

		var item = billobj.GetBillingInfo( indexcode );
		if ( item == null )
		{
			CMMBillingFailed( null, string.Empty );
			return;
		}

		m_InPurchase = true;
		billobj.PurchaseItem( item );
	}

	/// <summary>
	/// Handles a completed purchase. 200 gold is added with the item UI refreshed; full power is
	/// flagged for the next match and a rematch request is sent.
	/// </summary>
	public void CMMBillingSuccess( CLHSCMMBillingBase.CBillingInfo billinfo )
	{
		m_InPurchase = false;

		var saveinfo = CGNGame.s_Singleton.m_Value.m_SaveData;

		if ( billinfo.m_IndexCode == GNCMMBilling.s_DBillCode_200Gold )
		{
			saveinfo.m_Gold += 200;
			SetupNumItemsUI();
			CLHSSoundObject obj = null;
			CLHSSoundObject.PlaySound( ref obj, m_Owner.m_SoundManager, "sound/game/charge", CGNSaveData.s_EffectVolume, false, false, 0, 0 );
		}
		else if ( billinfo.m_IndexCode == GNCMMBilling.s_DBillCode_FullPower )
		{
			m_NextMatchFullPower = true;
			m_RematchRequestGroup.SetActive( true );
			m_RematchButton.m_Component.isEnabled = false;
			m_RematchRequestLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString( "rematch_sent" );
			m_Addon.SendRematch( m_MyKeeper.m_Owner, 1 );
		}
	}

	/// <summary>
	/// Only clears the in-purchase flag; nothing is granted.
	/// </summary>
	public void CMMBillingFailed( CLHSCMMBillingBase.CBillingInfo billinfo, string detail )
	{
		m_InPurchase = false;
	}

	public override void UseOneTimeItem( CGNTeamStat teamstat, short itemid, int round, int inroundindex )
	{
		if ( m_FirstKeeper == null || m_LastKeeper == null ) return;

		var saveinfo = CGNGame.s_Singleton.m_Value.m_SaveData;
		var myteam = m_MyKeeper.m_Owner;
		// Counted before base.UseOneTimeItem runs: with 1 free item and no extra free uses, a call
		// made when one item is already recorded takes one from the saved stock.
		if ( teamstat == myteam.m_Stat && IsMultiPlay()
			&& teamstat.m_UsedItems.Count >= m_GameSetting.m_NumFreeItems + teamstat.m_AddFreeOneItemUses
			)
		{
			// Item ids are offset from c_OneTimeStartID to index the saved stock array.
			--saveinfo.m_aOneTimeItems[itemid - CGNShopItem.c_OneTimeStartID];
		}

		base.UseOneTimeItem( teamstat, itemid, round, inroundindex );

		if ( teamstat == myteam.m_Stat )
		{
			string msg;
			// This check runs after base.UseOneTimeItem, unlike the stock check above, which runs
			// before it.
			if ( m_GameSetting.m_NumMaxItems > 0 && IsReachedMaxUsableItems( teamstat ) )
			{
				msg = m_GuideMessageLabel_MaxItemReached;
			}
			else if ( teamstat.m_UsedItems.Count <= m_GameSetting.m_NumFreeItems + teamstat.m_AddFreeOneItemUses )
			{
				msg = m_GuideMessageLabel_FreeItem;
			}
			else
			{
				msg = m_GuideMessageLabel_ItemUsed;
			}
			m_GuideMessageLabel.m_Component.text = msg;
		}

		if ( teamstat != m_MyKeeper.m_Owner.m_Stat )
		{
			CLHSSoundObject obj = null;
			CLHSSoundObject.PlaySound( ref obj, m_Owner.m_SoundManager, "sound/game/button/main_item", CGNSaveData.s_EffectVolume, false, false, 0, 0 );
		}

		// m_aBuffJustStarted is indexed by the buff type's integer value minus one; a type with
		// value 3 sets slot 2.
		var bufftype = CGNShopItem.GetOneTimeItemBuffType( itemid );
		if ( bufftype != CGNBuffBase.EType.BUFF_NONE )
		{
			if ( teamstat == m_FirstKickTeam.m_Stat ) m_FirstScoreBoard.m_aBuffJustStarted[(int) bufftype - 1] = true;
			else if ( teamstat == m_LastKickTeam.m_Stat ) m_LastScoreBoard.m_aBuffJustStarted[(int) bufftype - 1] = true;
		}

		SetupNumItemsUI();
	}

	/// <summary>
	/// Applies new arm-length and hand-radius factors to the keeper of the team that owns teamstat,
	/// or does nothing if no team owns it. Physics is rebuilt and the body is updated with zero
	/// elapsed time so the new sizes take effect at once.
	/// </summary>
	public override void ChangeKeeperArmAndHand( CGNTeamStat teamstat, StrTALDELORFixedPoint armfactor, StrTALDELORFixedPoint handfactor )
	{
		if ( m_FirstKeeper == null || m_LastKeeper == null ) return;

		CGNTeam team;
		if ( m_FirstKickTeam.m_Stat == teamstat ) team = m_FirstKickTeam;
		else if ( m_LastKickTeam.m_Stat == teamstat ) team = m_LastKickTeam;
		else return;

		team.m_Keeper.m_ArmLengthFactor = armfactor;
		team.m_Keeper.m_HandRadFactor = handfactor;
		team.m_Keeper.InitPhysics();
		team.m_Keeper.m_KeeperBody.Update( StrTALDELORFixedPoint.s_Zero, true );
	}

	/// <summary>
	/// Resets the main camera's local pose, near clip and field of view before UpdateCamera applies
	/// the stage camera logic.
	/// </summary>
	public void InitCamera()
	{
		m_Owner.m_MainCamera.transform.localPosition = new Vector3( 0, 1, s_CameraMaxZoomZ );
		m_Owner.m_MainCamera.transform.localRotation = Quaternion.identity;
		m_Owner.m_MainCamera.nearClipPlane = 2;
		m_Owner.m_MainCamera.fieldOfView = 35;
		UpdateCamera();
	}

	/// <summary>
	/// Picks one of three fixed replay viewpoints from m_LastReplayCameraMode. Any other mode
	/// leaves the position, rotation and fov unchanged, but the default camera is still turned off.
	/// Each call also advances the replay time by the frame delta.
	/// </summary>
	void SetupLastReplayCamera( ref Vector3 camerapos, ref Quaternion camerarot, ref float fov, ref bool defaultcamera )
	{
		switch ( m_LastReplayCameraMode )
		{
		case 0:
			camerapos.Set( -20.0f, 1.0f, -15.0f );
			camerarot = Quaternion.Euler( 0.0f, 52.0f, 0.0f );
			fov = 13.0f;
			break;

		case 1:
			camerapos.Set( 12.0f, 4.0f, 8.0f );
			camerarot = Quaternion.Euler( 13.0f, 235.0f, 0.0f );
			fov = 20.0f;
			break;

		case 2:
			camerapos.Set( 0.0f, 11.0f, -5.0f );
			camerarot = Quaternion.Euler( 70.0f, 0.0f, 0.0f );
			fov = 35.0f;
			break;
		}
		defaultcamera = false;

		m_LastReplayTime += CLHSTime.s_DeltaTime;
	}
}
