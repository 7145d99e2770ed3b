using UnityEngine;
using System;

public class CGNStageBase
{

	public enum EGameType
	{
		GAME_TRAINING = 0,
		GAME_RANDOM,
		GAME_FRIENDMATCH,
		GAME_LEAGUE1,
		GAME_LEAGUE2,
		GAME_LEAGUE3,
		GAME_ROYALRUMBLE,
		GAME_MAXMATCH
	}
	
	public EGameType
		m_GameType;
	public int m_MinRounds = 5;
	public int m_MaxRounds = 10;
	
	public enum EStatus
	{
		STATUS_TEAMSETTING = 0,
		STATUS_START,
		STATUS_SETUP,		// Send & receive team informations
		STATUS_BEFORE_COMPUTE,		// Plays ended and waiting for judgement
		STATUS_COMPUTE,	// Judgement done.
		STATUS_RESULT,
		STATUS_TOTALRESULT,
		STATUS_NONE, STATUS_END, STATUS_IDLE, STATUS_WAITINGPLAYERS,
		STATUS_BEFORE_START = STATUS_NONE	// in the room before the match: the waiting screen shows (STATUS_NONE) while the boss timer runs
	}

	public EStatus
		m_Status;
	public float
		m_StatusTime;
	
	// Real-time player settings are not recorded here...
	
	// Pointers to player settings
	public long					m_GameTypeParam1;		// ID of room, quest or match
	public string				m_GameTypeParam2;
	
	// When zero, match is in random. Otherwise, match is past time settings.
	public int			m_RematchCount;

	public enum ETotalResult
	{
		NONE = 0,
		DRAW,
		FIRSTWIN,
		LASTWIN
	}

	public ETotalResult
		m_TotalResult;
	
	public struct StrScore
	{
		public int			m_TotalScore;
		public int		m_NumTouchGoals;
		public int		m_NumCatches;
		public int		m_BaseEXP;
		public int		m_TouchGoalGold;
		public int		m_CatchGold;
		public int		m_BonusEXP;
		public int		m_BonusGold;
		public int		m_TotalEXP;	// After skill adjustments.
		public int		m_TotalEmblem;
		public int		m_TotalGold;
		public int		m_RankingPoint;
		public int		m_GameGold;
		public int		m_EventPoint;	// non-zero only in event games
		
		public void Init()
		{
			m_TotalScore = 0;
			m_NumTouchGoals = 0;
			m_NumCatches = 0;
			InitExceptScore();
		}
		
		public void InitExceptScore()
		{
			m_BaseEXP = 0;
			m_TouchGoalGold = 0;
			m_CatchGold = 0;
			m_BonusEXP = 0;
			m_BonusGold = 0;
			m_TotalEXP = 0;
			m_TotalEmblem = 0;
			m_TotalGold = 0;
			m_RankingPoint = 0;
			m_GameGold = 0;
			m_EventPoint = 0;
		}
	};
	
	public class CRoundResult
	{
		public CGNComputing.EStatus				m_ServerResult1;
		public CGNComputing.EStatus				m_ServerResult2;
		
		// Not synchronized with the server... Only of interest to the originating client.
		//	Mainly to allow showing replay of the event.
		public bool				m_KickSet;
		public Vector2			m_KickTarget;
		public float			m_KickPower;
		public TALDELOR.StrTALDELORFixedVector3			m_StartKickVelocity;
		public TALDELOR.StrTALDELORFixedPoint				m_NonBuffKickSpeed;
		
		public bool				m_DefenceSet;
		public TALDELOR.StrTALDELORFixedPoint				m_DefenceTime = TALDELOR.StrTALDELORFixedPoint.s_Zero;
		public TALDELOR.StrTALDELORFixedVector2			m_DefenceTarget;
		public TALDELOR.StrTALDELORFixedVector3			m_PredictedKickVelocity;
		
		
		public CRoundResult()
		{
			Init();
		}
		
		public void					Init()
		{
			m_ServerResult1 = m_ServerResult2 = default(CGNComputing.EStatus);
			m_KickSet = false;
			m_KickTarget = Vector2.zero;
			m_KickPower = 0.0f;
			m_StartKickVelocity = m_PredictedKickVelocity = TALDELOR.StrTALDELORFixedVector3.zero;
			m_NonBuffKickSpeed = TALDELOR.StrTALDELORFixedPoint.s_Zero;
			m_DefenceSet = false;
			m_DefenceTime = TALDELOR.StrTALDELORFixedPoint.s_Zero;
			m_DefenceTarget = TALDELOR.StrTALDELORFixedVector2.zero;
		}
		
	}
	
	public CRoundResult[][]	m_aResults;
	
	// RESULT
	public StrScore				m_TotalFirstScore = new StrScore();
	public StrScore				m_TotalLastScore = new StrScore();

	public struct StrGameProgressInfo
	{
		public int			m_CurrentRound;		// Goes 0 - m_NumRounds - 1
		public int			m_InRoundIndex;		// 0 or 1
		
		
		public bool			IsSame(ref StrGameProgressInfo other)
		{
			return m_CurrentRound == other.m_CurrentRound && m_InRoundIndex == other.m_InRoundIndex;
		}
	}

	public StrGameProgressInfo		m_CurrentInfo = new StrGameProgressInfo();

	// Game setting (for match only. Starting status and boosters?) 
	//	Mainly in order to keep both client and server with the same settings.
	public CGNGameSetting			m_GameSetting = new CGNGameSetting();
	
	public static System.Random		s_Random = new System.Random();
	
	public CGNStageBase(EGameType gametype)
	{
		m_GameType = gametype;
		SetupMinMaxRounds();

		m_aResults = new CRoundResult[m_MaxRounds][];
		for (int i = 0; i < m_MaxRounds; ++i)
		{
			m_aResults[i] = new CRoundResult[2];
			m_aResults[i][0] = new CRoundResult();
			m_aResults[i][1] = new CRoundResult();
		}
		InitCommon();
	}

	public void SetupMinMaxRounds()
	{
		CGNGameSetting.CGNLeagueSetting		leaguesetting = CGNGameSetting.GetLeagueSetting(m_GameType);
		
		m_MinRounds = leaguesetting.m_MinRounds;
		// The maximum is always twice the minimum; the results array is sized from it, so this
		// must run before allocation.
		m_MaxRounds = m_MinRounds * 2;
	}

	public bool					IsMultiPlay()
	{
		return m_GameType != EGameType.GAME_TRAINING;
	}

	public bool	IsEventLeague()
	{
		return m_GameType == EGameType.GAME_ROYALRUMBLE || m_GameType == EGameType.GAME_MAXMATCH;
	}
	
	public void					InitCommon()
	{
		// Status and memory
		m_Status = EStatus.STATUS_TEAMSETTING;
		
		for (int i = 0; i < m_MaxRounds; ++i)
		{
			m_aResults[i][0].Init();
			m_aResults[i][1].Init();
		}
		m_TotalResult = ETotalResult.NONE;
		m_CurrentInfo.m_CurrentRound = 0;
		// -1 marks that no kick of round 0 has been played yet.
		m_CurrentInfo.m_InRoundIndex = -1;
	}
	
	/// <summary>
	/// Both branches return rad unchanged, so power currently has no effect on the range.
	/// </summary>
	static public float		GetKickRangeWithPower(float rad, float power)
	{
		if (power < 0.0f)
		{
			return rad;
		}
		
		return rad;
	}
	
	static public float		GetKickSpeedWithPower(float speed, float power)
	{
		// Power below -1 resets to the base speed; power between -1 and 0 keeps the speed;
		// positive power scales it linearly, e.g. power 0.5 with factor 0.2 gives speed * 1.1.
		if (power < -1.0f)
		{
			return (float)CGNGameSetting.s_KickSpeedBase;
		}
		
		if (power < 0.0f)
		{
			return speed;
		}
		
		return speed * (1.0f + power * (float)CGNGameSetting.s_KickSpeedPowerFactor);
	}
	
	static public Vector2	GetRandomPosition(Vector2 pos, float rad)
	{
		// Assume that all is circular. But the area is equally spaced.
		float		angle = (float)(s_Random.NextDouble() * System.Math.PI * 2.0);
		float		temprad = (float)s_Random.NextDouble();
		
		// The radius factor is squared, so points cluster toward the centre rather than spreading
		// evenly over the disc; e.g. a draw of 0.5 lands at a quarter of rad.
		return new Vector2((float)System.Math.Cos(angle), (float)System.Math.Sin(angle)) * temprad * temprad * rad + pos;
	}

	static public void	AdjustedAddEXP(ref int addexp, int curexp)
	{
		// Clamps addexp so curexp + addexp never exceeds s_MaxEXP, and never lets addexp go
		// negative when curexp is already above the cap.
		if (CGNSaveData.s_MaxEXP < curexp + addexp)
		{
			addexp = CGNSaveData.s_MaxEXP - curexp;
			if (addexp < 0)
			{
				addexp = 0;
			}
		}
	}
	
	
	public TALDELOR.StrTALDELORFixedVector3		ComputeInitialBallVelocity(Vector2 kicktarget, float kickspeed)
	{
		// Recompute the shortest arc kick
		// angle ranges between -90 and 90.
		// y = A*cos(theta) + B*sin(theta) - gx^2/2
		// solve for theta (time)
		// dy = -A*sin(theta) + B*cos(theta)
		// Let x = tan(theta/2)
		// theta = 2*arctan(x)
		// Furthermore
		// d/dx [exp] * dx/dt: B cos - Asin = gX/Bsin (B^2 - exp) = 0
		// dy/dx * (1+x^2) / 2 = g/2B sin (tan=x) or less than tan^2 30
		double		gravityrate = 9.8;
		// This is the squared horizontal distance, so A, B and C are in squared units; the root
		// below is a squared speed.
		double		curvrangex = (new Vector2(kicktarget.x, 0.0f) - new Vector2((float)(double)CGNComputing.s_BallStartPosition.x, (float)(double)CGNComputing.s_BallStartPosition.z)).SqrMagnitude();
		double		curvrangey = kicktarget.y - (double)CGNComputing.s_BallStartPosition.y;
		double		val = kickspeed;
		double		A = curvrangey * curvrangey + curvrangex;
		double		B = curvrangey * gravityrate * curvrangex - val * val * curvrangex;
		double		C = gravityrate * gravityrate * curvrangex * curvrangex / 4.0;
		bool		bOutOfRange = false;

		double		angle = 0.0f;
		
		// A non-negative B means no positive root exists for the horizontal speed squared, so the
		// target cannot be reached at this speed.
		if (B >= 0.0f)
		{
			// Never land
			bOutOfRange = true;
		}
		else
		{
			double	temp = B*B - A*C*4;
			if (temp < 0.0f)
			{
				bOutOfRange = true;
			}
			else
			{
				// Solves A*u^2 + B*u + C = 0 for u, the squared horizontal speed; the larger root
				// is taken. It must not exceed kickspeed^2, since the vertical part is
				// sqrt(kickspeed^2 - u).
				angle = (-B + System.Math.Sqrt(temp)) / (A * 2.0f);
				if (angle > val * val)
				{
					// Impossible!
					bOutOfRange = true;
				}
			}
		}

		double		tangent = 0.0f;			// Y Velocity
		double		normal = 0.0f;
		
		double		tantheta = System.Math.Tan((double)CGNComputing.s_MaxKickDegree * System.Math.PI / 180.0);

		if (!bOutOfRange)
		{
			normal = System.Math.Sqrt(angle);
			tangent = System.Math.Sqrt(val * val - angle);
			
			// Check whether curvature is within the max kick degree - since we don't want to keep too high!
			if (tangent / normal > tantheta)
			{
				bOutOfRange = true;
			}
		}
		
		// Unreachable or too steep targets fall back to a kick at exactly the max kick degree,
		// keeping the full kick speed after normalisation.
		if (bOutOfRange)
		{
			normal = 1.0f;
			tangent = tantheta;
		}
		
		// The direction is built in the y/z plane and scaled to kickspeed, then rotated about the
		// vertical axis toward kicktarget.x.
		Vector3		n1 = new Vector3(0, (float)tangent, (float)normal);
		n1.Normalize();
		n1 *= (float)val;
		
		double		kickangle = Math.Atan2(kicktarget.x, -(double)CGNComputing.s_BallStartPosition.z);
		double		cos2 = Math.Cos(kickangle);
		double		sin2 = Math.Sin(kickangle);
		
		double		newx = n1.x * cos2 + n1.z * sin2;
		double		newz = -n1.x * sin2 + n1.z * cos2;
		
		TALDELOR.StrTALDELORFixedVector3		result = TALDELOR.StrTALDELORFixedVector3.zero;
		result.Set(newx, n1.y, newz);
		
		return result;
	}
	
	// compute score and EXP - Called by both host/guest
	void				_ComputeScore(ref StrScore score, ref StrScore enemyscore, CRoundResult result)
	{
		switch (result.m_ServerResult1)
		{
		case CGNComputing.EStatus.STATUS_GOAL:
			++score.m_TotalScore;
			break;
		case CGNComputing.EStatus.STATUS_TOUCHGOAL:
			++score.m_TotalScore;
			++score.m_NumTouchGoals;
			break;
		case CGNComputing.EStatus.STATUS_CATCH:
			++enemyscore.m_NumCatches;
			break;
		}
	}
	void				_ComputePoint(ref StrScore score, ref StrScore enemyscore, CGNTeamStat mystat, CGNTeamStat enemystat)
	{
		if (mystat == null)
		{
			return;
		}

		// Positive when this team outranks the enemy; a missing enemy stat counts as equal level.
		int		enemylevel = enemystat == null ? 0 : (mystat.m_Level - enemystat.m_Level);
		int		winexp = 0;
		
		if (score.m_TotalScore > enemyscore.m_TotalScore)
		{
			winexp = 400;
			score.m_RankingPoint = 1;
			
			score.m_GameGold = m_GameSetting.m_GameGold * 3 / 2 + (int)CGNGameSetting.s_BasicWinGameGold;
		}
		else if (score.m_TotalScore < enemyscore.m_TotalScore)
		{
			score.m_RankingPoint = -1;
			
			// Scores are never negative, so a loss always earns 100 base EXP here.
			if (score.m_TotalScore >= 0)
			{
				winexp = 100;
				
				score.m_GameGold = (int)CGNGameSetting.s_BasicWinGameGold * 3 / 10;
			}
		}
		else
		{
			winexp = 200;
			score.m_RankingPoint = 0;

			score.m_GameGold = (int)CGNGameSetting.s_BasicWinGameGold / 2;
		}
		
		// Bonus EXP & GOLD is skipped at this point. Need to get the balance set
		//	Also, not being computed at this point may introduce 'Continue' hack...
		
		if (enemylevel > 0)
		{
			// Stronger teams lose 1/40 of winexp per level, floored at half; e.g. winexp 400 and
			// 10 levels above gives 300.
			score.m_BaseEXP = winexp - enemylevel * winexp / 40;
			if (score.m_BaseEXP < winexp / 2)
			{
				score.m_BaseEXP = winexp / 2;
			}
		}
		else if (enemylevel < 0)
		{
			// Weaker teams gain 1/20 of winexp per level, capped at double; e.g. winexp 400 and 10
			// levels below gives 600.
			score.m_BaseEXP = winexp - enemylevel * winexp / 20;
			if (score.m_BaseEXP > winexp * 2)
			{
				score.m_BaseEXP = winexp * 2;
			}
		}
		else
		{
			score.m_BaseEXP = winexp;
		}
		
		score.m_TouchGoalGold = score.m_NumTouchGoals * 100;
		score.m_CatchGold = score.m_NumCatches * 30;
		
		score.m_TotalEXP = score.m_BaseEXP;
		score.m_TotalGold = score.m_TouchGoalGold + score.m_CatchGold;
		
		// temporary fix until team type and ruleset type gets introduced
		if (IsEventLeague())
		{
			int		eventpointdelta;
			if (m_CurrentInfo.m_CurrentRound > m_MinRounds)
			{
				eventpointdelta = 10;
			}
			else
			{
				// Ending early pays more: with 5 min rounds, ending at round 3 gives 3*3*20 = 180,
				// the cap; at round 5 it gives 20.
				int		rdelta = m_MinRounds - m_CurrentInfo.m_CurrentRound + 1;
				eventpointdelta = rdelta * rdelta * 20;
				if (eventpointdelta > 180)
				{
					eventpointdelta = 180;
				}
			}
			
			if (score.m_RankingPoint > 0)
			{
				score.m_EventPoint = eventpointdelta;
			}
			else if (score.m_RankingPoint < 0)
			{
				score.m_EventPoint = -eventpointdelta;
			}
			else
			{
				score.m_EventPoint = 0;
			}
		}
	}
	
	void				_ComputeRankingPoint(CGNTeamStat stat, ref StrScore score, ref StrScore enemyscore)
	{
		if (stat == null)
		{
			return;
		}

		if (score.m_RankingPoint > 0)
		{
			// Up to here RankingPoint is only the sign (+1, 0, -1); this turns it into a magnitude
			// from EXP.
			score.m_RankingPoint *= score.m_TotalEXP;
		}
		else if (score.m_RankingPoint < 0)
		{
			// If rankingboost is enabled, then it will be only
			//	possible to gain positive points
			if (stat.m_RankBoostCounter > 0)
			{
				score.m_RankingPoint = score.m_TotalEXP;
			}
			else
			{
				// Losses scale by half of the enemy's EXP, so _ComputePoint must have run for both
				// sides first.
				score.m_RankingPoint *= enemyscore.m_TotalEXP / 2;
			}
		}
		else if (stat.m_RankBoostCounter > 0)
		{
			// Nothing. But rankboost is in effect
			score.m_RankingPoint = score.m_TotalEXP;
		}
		
		// Level 1 gives 0.2, and each 10 levels multiplies by 1.2; e.g. level 11 gives 0.24.
		float		multipler = (float)System.Math.Pow(1.2, (stat.m_Level-1) / 10.0) / 5.0f;
		
		score.m_RankingPoint = (int)((float)score.m_RankingPoint * multipler);
		
		// Temporary - no ranking point for event only
		if (IsEventLeague())
		{
			score.m_RankingPoint = 0;
		}
	}
	
	// This section to be executed either only by Host or by Single
	void				_ApplyPointFactor(CGNTeamStat stat, ref StrScore score)
	{
		if (stat == null)
		{
			return;
		}

		score.m_CatchGold = (int)((float)score.m_CatchGold * m_GameSetting.m_GoldFactor);
		score.m_TouchGoalGold = (int)((float)score.m_TouchGoalGold * m_GameSetting.m_GoldFactor);
		score.m_TotalGold = (int)((float)score.m_TotalGold * m_GameSetting.m_GoldFactor);
		score.m_GameGold = (int)((float)score.m_GameGold * m_GameSetting.m_GoldFactor);
		
		// Applied after ranking points were derived, so the EXP factor and skill bonus do not feed
		// into ranking points.
		score.m_TotalEXP = (int)((float)score.m_TotalEXP * m_GameSetting.m_EXPFactor * (float)(double)stat.GetSkillBonus(CGNSkillBase.ESkillType.SKILL_EXPUP));
		if (stat.m_EXPBoostCounter > 0)
		{
			score.m_TotalEXP = score.m_TotalEXP * stat.m_EXPBoostValue / 100;
		}
		
		if (score.m_RankingPoint > 0)
		{
			score.m_RankingPoint = (int)((float)score.m_RankingPoint * m_GameSetting.m_WinRankFactor * (float)(double)stat.GetSkillBonus(CGNSkillBase.ESkillType.SKILL_RANKUP));
		}
		else if (score.m_RankingPoint < 0 && stat.m_RankBoostCounter == 0)
		{
			score.m_RankingPoint = (int)((float)score.m_RankingPoint * m_GameSetting.m_LoseRankFactor);
		}
		
		if (stat.m_RankBoostCounter > 0)
		{
			score.m_RankingPoint = score.m_RankingPoint * stat.m_RankBoostValue / 100;
		}
	}
	
	// current score/point computation sync functions
	public void					ComputeScore()
	{
		m_TotalFirstScore.Init();
		m_TotalLastScore.Init();
		// Only rounds before the current one are counted; the second kick of each round goes to
		// the last team.
		for (int i = 0; i < m_CurrentInfo.m_CurrentRound; ++i)
		{
			_ComputeScore(ref m_TotalFirstScore, ref m_TotalLastScore, m_aResults[i][0]);
			_ComputeScore(ref m_TotalLastScore, ref m_TotalFirstScore, m_aResults[i][1]);
		}
	}
	
	// Slightly different ones for both game modes as effects do not actually apply.
	//	Should take note to make both match eventually.
	public void					ComputePoint(CGNTeamStat firststat, CGNTeamStat laststat)
	{
		// All scoring steps run for both sides in this order: base points, then ranking, then
		// factors.
		_ComputePoint(ref m_TotalFirstScore, ref m_TotalLastScore, firststat, laststat);
		_ComputePoint(ref m_TotalLastScore, ref m_TotalFirstScore, laststat, firststat);

		_ComputeRankingPoint(firststat, ref m_TotalFirstScore, ref m_TotalLastScore);
		_ComputeRankingPoint(laststat, ref m_TotalLastScore, ref m_TotalFirstScore);
		
		_ApplyPointFactor(firststat, ref m_TotalFirstScore);
		_ApplyPointFactor(laststat, ref m_TotalLastScore);

		// UGLY HACK - Event score should not be valid for friendmatch.
		if (!IsMultiPlay() || m_GameType == EGameType.GAME_FRIENDMATCH)
		{
			// Goals and catches survive, but all rewards are cleared for training and friend
			// matches.
			m_TotalFirstScore.InitExceptScore();
			m_TotalLastScore.InitExceptScore();
		}
	}

	public bool					CheckWinOrLoseInMinRound(
		ref ETotalResult		result,
		StrGameProgressInfo		progressinfo,
		int						firstscore,
		int						lastscore
	)
	{		
		// Display phase
		int		leftrounds = m_MinRounds - progressinfo.m_CurrentRound;
		// Goals the first team can still concede; the last team can still add leftrounds, plus one
		// if its kick of this round is pending.
		int		maxchangable = leftrounds;
		
		if (progressinfo.m_InRoundIndex == 0)
		{
			// Firstscore (goal from Last player) is yet to come.
			++maxchangable;
		}
		
		// The match ends early only when the trailing side cannot catch up even scoring every
		// remaining kick.
		if (firstscore > lastscore + maxchangable || firstscore + leftrounds < lastscore)
		{
			// Obviously the match has been decided
			if (firstscore > lastscore)
			{
				result = ETotalResult.FIRSTWIN;
			}
			else
			{
				result = ETotalResult.LASTWIN;
			}
			return true;
		}
		
		return false;
	}

	// Return true if mingamerounds has been run - switch to guest status
	public bool					ProceedRound()
	{
		ComputeScore();
		
		// The early-decision check only applies within the minimum rounds; later rounds are
		// decided below by score difference.
		if (m_CurrentInfo.m_CurrentRound <= m_MinRounds && CheckWinOrLoseInMinRound(ref m_TotalResult, m_CurrentInfo, m_TotalFirstScore.m_TotalScore, m_TotalLastScore.m_TotalScore))
		{
			m_Status = EStatus.STATUS_TOTALRESULT;
			return true;
		}
		
		// After the first kick of a round the second kick always follows; the round is judged only
		// after both.
		if (m_CurrentInfo.m_InRoundIndex == 0)
		{
			++m_CurrentInfo.m_InRoundIndex;
			return true;
		}

		if (m_CurrentInfo.m_CurrentRound >= m_MinRounds)
		{
			if (m_TotalFirstScore.m_TotalScore != m_TotalLastScore.m_TotalScore)
			{
				// Match ended!
				m_Status = EStatus.STATUS_TOTALRESULT;
				if (m_TotalFirstScore.m_TotalScore > m_TotalLastScore.m_TotalScore)
				{
					m_TotalResult = ETotalResult.FIRSTWIN;
				}
				else
				{
					m_TotalResult = ETotalResult.LASTWIN;
				}
				
				return true;
			}
			else if (m_CurrentInfo.m_CurrentRound >= m_MaxRounds)
			{
				// Draw !
				m_Status = EStatus.STATUS_TOTALRESULT;
				m_TotalResult = ETotalResult.DRAW;
				
				return true;
			}
		}
		
		m_CurrentInfo.m_CurrentRound++;
		m_CurrentInfo.m_InRoundIndex = 0;
		return true;
	}
	
	public void					DetermineTotalResult()
	{
		if (m_TotalFirstScore.m_TotalScore > m_TotalLastScore.m_TotalScore)
        {
            m_TotalResult = ETotalResult.FIRSTWIN;
        }
        else if (m_TotalFirstScore.m_TotalScore < m_TotalLastScore.m_TotalScore)
        {
            m_TotalResult = ETotalResult.LASTWIN;
        }
        else
        {
            m_TotalResult = ETotalResult.DRAW;
        }
	}
 
	public bool IsReachedMaxUsableItems(CGNTeamStat teamstat)
	{
		int numitemuses = m_GameSetting.m_NumMaxItems + teamstat.m_AddMaxOneItemUses;
		// Past the minimum rounds the item allowance doubles.
		if (m_CurrentInfo.m_CurrentRound > m_MinRounds)
		{
			return teamstat.m_UsedItems.Count >= numitemuses * 2;
		}
		return teamstat.m_UsedItems.Count >= numitemuses;
	}

 	public CGNPacket.EReturnCode CheckItemUsable(CGNTeamStat teamstat, short itemid, bool iskicker)
	{
		// A max of zero or less means no item use limit.
		if (m_GameSetting.m_NumMaxItems > 0 && IsReachedMaxUsableItems(teamstat))
		{
			return CGNPacket.EReturnCode.RET_NO_MORE_ITEMUSE;
		}
		
		// Check whether item id is within allowed range
		CGNBuffBase.EType	itemtype = CGNShopItem.GetOneTimeItemBuffType(itemid);
		if (itemtype == CGNBuffBase.EType.BUFF_NONE)
		{
			return CGNPacket.EReturnCode.RET_INVALID_ITEM;
		}
		
		CGNBuffBase		buff = teamstat.m_BuffManager.GetBuff(itemtype);
		if (buff == null)
		{
			return CGNPacket.EReturnCode.RET_INVALID_ITEM;
		}
		
		if (!buff.IsStartable())
		{
			return CGNPacket.EReturnCode.RET_NO_DUPLICATED_BUFF;
		}
	
		// Only item ids from 30000 to 30003 are accepted.
		if ((itemid < 30000 || itemid >= 30004))
		{
			return CGNPacket.EReturnCode.RET_INVALID_ITEM;
		}
		
		// Obtain shopitem instance and check whether it is (de)fence item
		CGNShopItem		item = CGNShopItemManager.s_Singleton.m_Value.GetShopItem(itemid);
		
		if (item == null)
		{
			return CGNPacket.EReturnCode.RET_INVALID_ITEM;
		}
		
		if ((!item.m_UsableInKick && iskicker) || (!item.m_UsableInDefence && !iskicker))
		{
			return CGNPacket.EReturnCode.RET_NONUSABLE_ITEM;
		}
		
		return CGNPacket.EReturnCode.RET_OK;
	}
	
	public virtual void			UseOneTimeItem(CGNTeamStat teamstat, short itemid, int round, int inroundindex)
	{
		CGNBuffBase.EType	itemtype = CGNShopItem.GetOneTimeItemBuffType(itemid);

		if (itemtype == CGNBuffBase.EType.BUFF_NONE)
		{
			return;
		}
		
		CGNBuffBase			buff = teamstat.m_BuffManager.GetBuff(itemtype);
		if (buff == null)
		{
			return;
		}

		// Recording the use here is what IsReachedMaxUsableItems counts.
		teamstat.m_UsedItems.Add((int)itemid);
		buff.Start(round, inroundindex, 1);
	}
	
	
	public virtual void			ChangeKeeperArmAndHand(CGNTeamStat teamstat, TALDELOR.StrTALDELORFixedPoint armfactor, TALDELOR.StrTALDELORFixedPoint handfactor)
	{
		// Nothing. Overriden in multi play.
	}
}
