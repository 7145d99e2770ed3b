/*
 * Drives the client stage directly in place of a game server, for training and random play. Start
 * prepares the player's team and an opponent: in training a trainer built from a copy of the
 * player's save data, and in random play a mob, after which the stage enters team setting and
 * Update finishes the opponent and picks who kicks first. KickSetEnded, DefenceSetEnded and
 * ComputeIsEnded carry each kick through the stage, and ProcessTotalResult scores the game and
 * updates save data for multiplayer stages. The rematch methods wait until both sides have asked
 * before restarting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TALDELOR;

//----- VirtualServer -----
public class CGNStageVirtualServer
{
	/// <summary>
	/// Mob created by Start for random play and reused by Update and by each rematch; it stays null
	/// in training.
	/// </summary>
	private CGNStageServerCommon.CMobInfo m_EnemyInfo = null;
	/// <summary>
	/// The two teams take consecutive user indices, the player's own and the next one, and get
	/// network IDs 1 and 2 in the constructor.
	/// </summary>
	public CGNTeam m_MyTeam = new CGNTeam(CLHSNetworkPlayerManagerBase.s_MyUserIndex, CGNStageClient.s_Singleton.m_Value);
	public CGNTeam m_EnemyTeam = new CGNTeam(CLHSNetworkPlayerManagerBase.s_MyUserIndex + 1, CGNStageClient.s_Singleton.m_Value);
	/// <summary>
	/// Rematch requests received from the first- and last-kicking teams; both must be set before a
	/// rematch starts, and both are cleared when it does.
	/// </summary>
	bool m_FirstRematchSent = false;
	bool m_LastRematchSent = false;
	System.Random m_Random = new System.Random();

	public CGNStageVirtualServer()
	{
		m_MyTeam.m_NetworkID = 1;
		m_EnemyTeam.m_NetworkID = 2;
	}

	public void Start()
	{
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

		CGNStageServerCommon.SetupGameSetting(stage.m_GameSetting);

		if(stage.m_GameType == CGNStageBase.EGameType.GAME_TRAINING)
		{
			m_MyTeam.SetupWithSaveData(savedata);

			// Training plays 1 or 5 minimum rounds depending on the title flag, with the maximum
			// at twice that, for example 5 and 10.
			stage.m_MinRounds = CGNMainTitleFramework.s_1Rounds ? 1 : 5;
			stage.m_MaxRounds = stage.m_MinRounds * 2;

			// The trainer starts as a copy of the player's save data, then gets zero fatigue, the
			// trainer name, message and portrait, fresh skills and random stats made with the
			// player's level passed for both level arguments.
			CGNSaveData enemyinfo = new CGNSaveData();
			enemyinfo.CopyDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
			enemyinfo.m_CustomRidiculeMessage = CLHSOutStringManager.s_Singleton.GetOutString("ridicule_trainer");
			enemyinfo.m_Fatigue = 0;
			int enemylevel, enemypower, enemyagility;
			CGNSaveData.MakeRandomStat(out enemylevel, out enemypower, out enemyagility, m_Random, enemyinfo.m_Level, enemyinfo.m_Level);
			enemyinfo.m_Level = enemylevel;
			enemyinfo.m_PowerLevel = enemypower;
			enemyinfo.m_AgilityLevel = enemyagility;
			// Random.value lies between 0 and 1 inclusive, so the back number runs from 0 to 99;
			// scaling by 99.1 lets values slightly below 1 still reach 99.
			enemyinfo.m_BackNumber = (int)(UnityEngine.Random.value * 99.1f);
			enemyinfo.m_Sex = CGNSaveData.ESex.SEX_MALE;
			enemyinfo.m_NickName = CLHSOutStringManager.s_Singleton.GetOutString("trainer");
			enemyinfo.m_PortraitCode = -1;
			enemyinfo.m_PortraitURL = "pic_trainer";
			enemyinfo.m_SkillSystem.Init();
			enemyinfo.m_FixedPaySubscribed = false;
			int[] items = new int[5];
			// Five random equipment codes are made for the trainer's sex, level and stats, and
			// each code is decoded into a part index and a variation stored in the matching slot.
			CGNCharacter.WearRandomEquips(items, enemyinfo.m_Sex, enemyinfo.m_Level, enemyinfo.m_PowerLevel, enemyinfo.m_AgilityLevel, 0);
			for(int i = 0; i < items.Length; i++)
			{
				short partindex, variation;
				CGNShopItem.DecodePartEquip(out partindex, out variation, items[i]);
				enemyinfo.m_aPartItemIndices[i] = partindex;
				enemyinfo.m_aPartItemVariations[i] = variation;
			}
			m_EnemyTeam.SetupWithSaveData(enemyinfo);
			m_EnemyTeam.AIOn(1);

			// A coin flip decides whether the player or the opponent kicks first; the other team
			// kicks last.
			bool isfirst = UnityEngine.Random.value < 0.5f;
			stage.SetFirstAndLastKickTeam(isfirst ? m_MyTeam.m_UserIndex : m_EnemyTeam.m_UserIndex, isfirst ? m_EnemyTeam.m_UserIndex : m_MyTeam.m_UserIndex);
		}
		else if(stage.m_GameType == CGNStageBase.EGameType.GAME_RANDOM)
		{
			stage.m_GameSetting.m_GameGold = 0;

			savedata.AdjustFatigueAndWinLose();

			m_MyTeam.SetupWithSaveData(savedata);

			stage.ShowWaitingUI();

			CGNSaveData.EGameCounterCode gamecounter;
			CGNSaveData.EGameCounterCode gamecounter_prev;
			int gamecounter_progress;
			CGNSaveData.AnalizeGameCounter(out gamecounter, out gamecounter_prev, out gamecounter_progress, savedata.m_GameCounter);

			// If mob creation fails, the error is shown and the player is sent back to the
			// character view, leaving the stage outside team setting.
			m_EnemyInfo = CGNStageServerCommon.CreateMob(savedata.m_Level, savedata.m_GameCounter, stage.m_GameSetting, stage.m_GameType);
			if(m_EnemyInfo == null)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Mob creation failed.");
				stage.m_Owner.ReturnToCharView(true);
				return;
			}

			// Entering team setting with a zeroed status time lets Update finish the match setup
			// once 3 seconds have passed.
			stage.m_Status = CGNStageBase.EStatus.STATUS_TEAMSETTING;
			stage.m_StatusTime = 0.0f;
		}
	}

	public void Dispose()
	{
		m_MyTeam.Dispose();
		m_EnemyTeam.Dispose();
	}

	public void Update()
	{
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

		if(stage.m_GameType == CGNStageBase.EGameType.GAME_RANDOM)
		{
			// Only random play uses this step: once the stage has spent at least 3 seconds in team
			// setting, it builds the mob team, reports the game emblem and gold to the stage and
			// flips a coin for the first kicker.
			if(stage.m_Status != CGNStageBase.EStatus.STATUS_TEAMSETTING) return;
			if(stage.m_StatusTime < 3.0f) return;

			if(m_EnemyInfo == null)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Mob info is null.");
				stage.m_Owner.ReturnToCharView(true);
				return;
			}

			m_EnemyTeam.SetupMob(m_EnemyInfo.m_MobTemplateName, m_EnemyInfo.m_SaveData, m_EnemyInfo.m_AILevel, m_EnemyInfo.m_BonusPower, m_EnemyInfo.m_BonusAgility);

			stage.GameGoldExtracted(stage.m_GameSetting.m_GameEmblem, stage.m_GameSetting.m_GameGold);

			bool isfirst = UnityEngine.Random.value < 0.5f;
			stage.SetFirstAndLastKickTeam(isfirst ? m_MyTeam.m_UserIndex : m_EnemyTeam.m_UserIndex, isfirst ? m_EnemyTeam.m_UserIndex : m_MyTeam.m_UserIndex);
		}
	}

	public void KickSetEnded(CGNTeam team, float x, float y, float power)
	{
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;
		// The kick power drives the spread range, the ball speed and the unbuffed speed. The unbuffed
		// speed uses the original stat data, while range and speed use the current data. The aimed point is moved
		// at random within that range before the launch velocity is computed.
		CGNStageBase.CRoundResult result = stage.m_aResults[stage.m_CurrentInfo.m_CurrentRound - 1][stage.m_CurrentInfo.m_InRoundIndex];

		result.m_KickSet = true;
		result.m_KickTarget.Set(x, y);
		result.m_KickPower = power;
		float range = CGNStageBase.GetKickRangeWithPower((float)team.m_Stat.m_Data.m_KickRadius, result.m_KickPower);
		float speed = CGNStageBase.GetKickSpeedWithPower((float)team.m_Stat.m_Data.m_KickSpeed, result.m_KickPower);
		StrTALDELORFixedPoint nonbuffkickspeed = StrTALDELORFixedPoint.s_Zero;
		nonbuffkickspeed.SetData(CGNStageBase.GetKickSpeedWithPower((float)team.m_Stat.m_OriginalData.m_KickSpeed, result.m_KickPower));
		Vector2 kicktarget = CGNStageBase.GetRandomPosition(result.m_KickTarget, range);
		StrTALDELORFixedVector3 ballvelocity = stage.ComputeInitialBallVelocity(kicktarget, speed);
		StrTALDELORFixedPoint kickpower = StrTALDELORFixedPoint.s_Zero;
		kickpower.SetData(result.m_KickPower);

		stage.StartRound(ballvelocity, nonbuffkickspeed, kickpower);
	}
	public void DefenceSetEnded(CGNTeam team, StrTALDELORFixedPoint defencetime, float x, float y)
	{
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;
		CGNStageBase.CRoundResult result = stage.m_aResults[stage.m_CurrentInfo.m_CurrentRound - 1][stage.m_CurrentInfo.m_InRoundIndex];

		result.m_DefenceTarget.Set(x, y);
		// The ball speed comes from the current kicker's kick speed and the power recorded by
		// KickSetEnded, but it is aimed at the defence target instead of the kick target.
		float speed = CGNStageBase.GetKickSpeedWithPower((float)stage.m_Computing.m_CurrentKicker.m_Owner.m_Stat.m_Data.m_KickSpeed, result.m_KickPower);
		StrTALDELORFixedVector3 velocity = stage.ComputeInitialBallVelocity((Vector2)result.m_DefenceTarget, speed);

		stage.DefenceReceived(defencetime, result.m_DefenceTarget, velocity, false);
	}

	public bool ComputeIsEnded(CGNComputing.EStatus status)
	{
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;

		// The round result is recorded first, then ProceedRound advances the stage; the info and
		// status from before the advance are kept so they can be put back.
		stage.SetRoundResult(stage.m_CurrentInfo.m_CurrentRound, stage.m_CurrentInfo.m_InRoundIndex, status);

		CGNStageBase.StrGameProgressInfo original_info = stage.m_CurrentInfo;
		CGNStageBase.StrGameProgressInfo new_info = stage.m_CurrentInfo;
		CGNStageBase.EStatus orgstatus = stage.m_Status;
		if(!stage.ProceedRound())
		{
			string resultstring = "Scoreboard is invalid: ";
			for(int i = 0; i < stage.m_CurrentInfo.m_CurrentRound; i++)
			{
				resultstring += string.Format("<{0}: {1}/{2}> ", i + 1, (int)stage.m_aResults[i][0].m_ServerResult1, (int)stage.m_aResults[i][1].m_ServerResult1);
			}
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Round Proceed failed.\r\n" + resultstring);
			return false;
		}

		// The advanced position is read and the stage is rolled back, so the move is applied again
		// either through ProcessTotalResult, with the earlier status restored, or through
		// SetRoundAndIndex.
		new_info = stage.m_CurrentInfo;
		stage.m_CurrentInfo = original_info;
		if(stage.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			stage.m_Status = orgstatus;
			ProcessTotalResult(false);
		}
		else
		{
			stage.SetRoundAndIndex(new_info.m_CurrentRound, new_info.m_InRoundIndex);
		}

		return true;
	}

	public void ProcessTotalResult(bool abandon)
	{
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;

		stage.ComputeScore();

		if(abandon)
		{
			// An abandoning player's side gets a total score of -1, which later counts the game as
			// an abandon rather than a loss and keeps it out of the multiplayer game count.
			if(stage.m_MyKeeper == stage.m_FirstKeeper)
			{
				stage.m_TotalFirstScore.m_TotalScore = -1;
			}
			else if(stage.m_MyKeeper == stage.m_LastKeeper)
			{
				stage.m_TotalLastScore.m_TotalScore = -1;
			}
		}

		stage.ComputePoint(stage.m_FirstKickTeam.m_Stat, stage.m_LastKickTeam.m_Stat);

		int numlottery = 0;
		int lotterygold = 0;
		int rematchgold = 0;
		CGNStageBase.StrScore myscore, enemyscore;
		if(stage.m_FirstKickTeam == m_MyTeam)
		{
			myscore = stage.m_TotalFirstScore;
			enemyscore = stage.m_TotalLastScore;
		}
		else
		{
			myscore = stage.m_TotalLastScore;
			enemyscore = stage.m_TotalFirstScore;
		}

		CGNSaveData.CStanding standing = savedata.GetStanding(stage.m_GameType);

		// Save data, standings, the game counter and bonuses are only updated for multiplayer
		// stages; otherwise only the computed scores reach SetTotalResult.
		if(stage.IsMultiPlay())
		{
			CGNSaveData enemyinfo = this.m_EnemyInfo.m_SaveData;

			// The fatigue alert is shown only when adding one fatigue point changes the fatigue
			// level, and fatigue is then capped at 15.
			if(CGNSaveData.GetFatigueLevel(savedata.m_Fatigue) != CGNSaveData.GetFatigueLevel(savedata.m_Fatigue + 1)
				&& CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.SetFatigueAlert();
			}

			savedata.m_Fatigue++;
			if(savedata.m_Fatigue > 15)
			{
				savedata.m_Fatigue = 15;
			}

			CGNSaveData.EGameCounterCode gamecounter;
			CGNSaveData.EGameCounterCode gamecounter_prev;
			int gamecounter_progress;
			CGNSaveData.AnalizeGameCounter(out gamecounter_prev, out gamecounter, out gamecounter_progress, savedata.m_GameCounter);

			savedata.AdjustFatigueAndWinLose();

			savedata.m_LastGameTime = CLHSTime.GetCurrentDateTime();

			if(myscore.m_TotalScore >= 0)
			{
				standing.m_NumMultiplayGames++;
			}

			CGNSaveData.CStanding enemystanding = enemyinfo.GetStanding(stage.m_GameType);

			int wincode;	// 1: 승리 -1: 패배 0: 무승부
			// A win also records a loss in the mob's standing and grants one lottery with 10
			// lottery gold and the setting's emblem bonus, while a draw clears both streaks.
			if(myscore.m_TotalScore > enemyscore.m_TotalScore)
			{
				wincode = 1;
				standing.m_NumSerialWins++;
				standing.m_NumSerialLoses = 0;
				standing.m_NumWin++;
				enemystanding.m_NumLose++;

				numlottery = 1;
				lotterygold = 10;

				myscore.m_TotalEmblem = stage.m_GameSetting.m_EmblemBonus;
			}
			else if(myscore.m_TotalScore == enemyscore.m_TotalScore)
			{
				wincode = 0;
				standing.m_NumSerialWins = 0;
				standing.m_NumSerialLoses = 0;
				standing.m_NumDraw++;
				enemystanding.m_NumDraw++;
			}
			else
			{
				wincode = -1;
				standing.m_NumSerialWins = 0;
				standing.m_NumSerialLoses++;
				if(myscore.m_TotalScore < 0)
				{
					standing.m_NumAbandon++;
				}
				else
				{
					standing.m_NumLose++;
				}
				enemystanding.m_NumWin++;
			}

			// Game counter progress is tracked only from level 9. When gamecounter is set and the
			// setting has a boss index, a loss, a draw or a win at boss index 3 resets
			// gamecounter_prev to NONE and progress to 0, while a win at a lower boss keeps
			// gamecounter as gamecounter_prev; gamecounter is then cleared either way. With no
			// gamecounter, a loss lowers progress by one, down to 0.
			if(savedata.m_Level >= 9)
			{
				bool isboss_stage = false;
				if(gamecounter != CGNSaveData.EGameCounterCode.NONE)
				{
					if(stage.m_GameSetting.m_BossIndex > 0)
					{
						if(wincode != 1)
						{
							gamecounter_prev = CGNSaveData.EGameCounterCode.NONE;
							gamecounter_progress = 0;
							isboss_stage = true;
						}
						else if(stage.m_GameSetting.m_BossIndex == 3)
						{
							gamecounter_prev = CGNSaveData.EGameCounterCode.NONE;
							gamecounter_progress = 0;
							isboss_stage = true;
						}
						else
						{
							gamecounter_prev = gamecounter;
						}

						gamecounter = CGNSaveData.EGameCounterCode.NONE;
					}
				}
				else
				{
					if(wincode < 0)
					{
						gamecounter_progress--;
						if(gamecounter_progress < 0)
						{
							gamecounter_progress = 0;
						}
					}
				}

				// A win outside a boss stage raises progress and may set the next boss: progress 8
				// from NONE gives BOSS1, 14 after BOSS1 gives BOSS2 and 15 after BOSS2 gives
				// BOSS3; for example, progress 7 with gamecounter_prev NONE becomes 8 and sets
				// BOSS1.
				if(!isboss_stage && gamecounter == CGNSaveData.EGameCounterCode.NONE && wincode > 0)
				{
					gamecounter_progress++;

					if(gamecounter_prev == CGNSaveData.EGameCounterCode.BOSS2 && gamecounter_progress >= 15)
					{
						gamecounter = CGNSaveData.EGameCounterCode.BOSS3;
					}
					else if(gamecounter_prev == CGNSaveData.EGameCounterCode.BOSS1 && gamecounter_progress >= 14)
					{
						gamecounter = CGNSaveData.EGameCounterCode.BOSS2;
					}
					else if(gamecounter_prev == CGNSaveData.EGameCounterCode.NONE && gamecounter_progress >= 8)
					{
						gamecounter = CGNSaveData.EGameCounterCode.BOSS1;
					}
				}
			}

			savedata.m_GameCounter = CGNSaveData.MakeGameCounter(gamecounter_prev, gamecounter, gamecounter_progress);

			// The streak bonus squares the serial win count after clamping it to 0..5, so 3 wins
			// give 9 times the multiplier and 7 wins give 25 times; the result is then scaled by
			// the gold factor and added to total gold.
			int serialwinbonusnum = (int)standing.m_NumSerialWins;
			if(serialwinbonusnum < 0)
			{
				serialwinbonusnum = 0;
			}
			if(serialwinbonusnum > 5)
			{
				serialwinbonusnum = 5;
			}
			myscore.m_BonusGold = serialwinbonusnum * serialwinbonusnum * CGNGameSetting.s_SerialWinMultiplier;
			myscore.m_BonusEXP = 0;

			myscore.m_BonusGold = (int)(myscore.m_BonusGold * stage.m_GameSetting.m_GoldFactor);
			myscore.m_BonusEXP = (int)(myscore.m_BonusEXP * stage.m_GameSetting.m_EXPFactor);

			myscore.m_TotalGold += myscore.m_BonusGold;

			if(savedata.m_EXPBoostCounter > 0 && savedata.m_Level < CGNSaveData.c_MaxLevel)
			{
				savedata.m_EXPBoostCounter--;
			}
			if(savedata.m_RankBoostCounter > 0)
			{
				savedata.m_RankBoostCounter--;
			}

			// The reported rematch gold is the current game gold plus the fixed rematch increase,
			// the same amount _RematchStart adds to the setting.
			rematchgold = stage.m_GameSetting.m_GameGold + CGNGameSetting.s_DefaultGameGoldAddByRematch;
		}

		stage.SetTotalResult(stage.m_FirstKickTeam.m_NetworkID, stage.m_LastKickTeam.m_NetworkID, 
			stage.m_TotalFirstScore.m_TotalScore, stage.m_TotalLastScore.m_TotalScore, 
			myscore.m_BaseEXP, myscore.m_TouchGoalGold, myscore.m_CatchGold, myscore.m_BonusEXP,
			myscore.m_BonusGold, myscore.m_TotalEXP, myscore.m_TotalEmblem, myscore.m_TotalGold, myscore.m_RankingPoint, 
			(int)standing.m_NumSerialWins, (int)standing.m_NumMultiplayGames, (int)standing.m_NumSerialLoses, 
			numlottery, lotterygold, (int)savedata.m_GameCounter,
			myscore.m_GameGold, 0, rematchgold, 0);
	}

	public void SendRematch(CGNTeam team, int code)
	{
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;

		// A positive code is a rematch request: it marks the sender's side and starts the rematch
		// once both sides have asked, or else only reports the request to the stage; zero or
		// negative codes go straight to the stage.
		if(code > 0)
		{
			if(team == stage.m_FirstKickTeam)
			{
				m_FirstRematchSent = true;
			}
			else
			{
				m_LastRematchSent = true;
			}
			if(m_FirstRematchSent && m_LastRematchSent)
			{
				RematchStart(code);
			}
			else
			{
				stage.RematchReceived(team, code);
			}
		}
		else
		{
			stage.RematchStart(code);
		}
	}

	private IEnumerator _RematchStart(int code)
	{
		// The restart runs one second after the request, as a coroutine on the framework's master
		// behaviour.
		yield return new WaitForSeconds(1.0f);

		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

		// The flags are cleared, both teams are rebuilt from the save data and the stored mob, and
		// the game gold is raised by the rematch increase before the new amount and a fresh coin
		// flip are reported.
		m_FirstRematchSent = m_LastRematchSent = false;
		m_MyTeam.SetupWithSaveData(savedata);
		m_EnemyTeam.SetupMob(m_EnemyInfo.m_MobTemplateName, m_EnemyInfo.m_SaveData, m_EnemyInfo.m_AILevel, m_EnemyInfo.m_BonusPower, m_EnemyInfo.m_BonusAgility);
		stage.RematchStart(code);
		stage.m_GameSetting.m_GameGold += CGNGameSetting.s_DefaultGameGoldAddByRematch;
		stage.GameGoldExtracted(stage.m_GameSetting.m_GameEmblem, stage.m_GameSetting.m_GameGold);
		bool isfirst = UnityEngine.Random.value < 0.5f;
		stage.SetFirstAndLastKickTeam(isfirst ? m_MyTeam.m_UserIndex : m_EnemyTeam.m_UserIndex, isfirst ? m_EnemyTeam.m_UserIndex : m_MyTeam.m_UserIndex);
	}
	public void RematchStart(int code)
	{
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;

		if(code > 0)
		{
			CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(_RematchStart(code)));
		}
		else
		{
			stage.RematchStart(code);
		}
	}
}
