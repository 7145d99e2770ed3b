/*
 * Simulates one penalty kick in fixed-point physics: it builds a world of ball, ground, three goal
 * pipes, a virtual goal volume, four net panels and a back board, then places the kicker's and
 * keeper's bodies in it. Setup clears and rebuilds the world and calls Init, Start switches to
 * PLAYING, and Update or Simulate advance time in 1/30-second ticks, slowing the simulated step as
 * the ball nears the goal. The static collision hook routed to OnCollide plays sounds and effects,
 * records post or keeper hits and catches, and calls Goal or NoGoal. Those report a result to the
 * stage singleton's ComputeIsEnded only while status is PLAYING. An optional text log records
 * positions and collisions for each round.
 */
using UnityEngine;
using System;
using System.Text;
using TALDELOR;

// 연산 클래스
public class CGNComputing : IDisposable
{
	// 상태
	public enum EStatus
	{
		STATUS_NONE,
		STATUS_PLAYING,
		STATUS_RESULTWAITING,
		STATUS_RESULTSTART,
		STATUS_GOAL,
		STATUS_TOUCHGOAL,
		STATUS_NOGOAL,
		STATUS_CATCH,
		STATUS_RESULTEND,
		STATUS_SIGHTIN, STATUS_KICKDONE
	}

	// 충돌 type 비트: 공 1, 배경(SetCollisionDataForDefence) 2
	public enum ECollideType { KEEPER_BODY = 0x00000004 }

	// 계산할 총 시간
	public StrTALDELORFixedPoint m_TotalComputingTime;
	// 남은 시간
	StrTALDELORFixedPoint m_RemainedComputingTime;
	// 리플레이 시작 시점
	StrTALDELORFixedPoint m_ReplayStartTime;

	// 상태
	public EStatus m_Status = EStatus.STATUS_NONE;

	// 슛
	public CGNKeeper m_CurrentKicker;
	// 방어
	public CGNKeeper m_CurrentKeeper;

	// 골대 사각형
	public static StrTALDELORFixedRect s_GoalRect = new StrTALDELORFixedRect(new StrTALDELORFixedPoint(-3.66), StrTALDELORFixedPoint.s_Zero, new StrTALDELORFixedPoint(7.32), new StrTALDELORFixedPoint(2.44));

	// 키퍼 또는 골대에 맞은 여부
	public bool m_KeeperOrGoalPostHit = false;
	// 공 잡음 여부
	public bool m_BallCatched = false;
	/// <summary>
	/// Set by GoalNetHitCheck after the first ball contact with a net panel, so the net reaction
	/// plays once. Start clears it for the next kick.
	/// </summary>
	public bool m_GoalNetAnimated = false;

	// 최대 각 30도
	public static StrTALDELORFixedPoint s_MaxKickDegree = new StrTALDELORFixedPoint(30);

	// 공 반지름
	public static StrTALDELORFixedPoint s_BallRadius = new StrTALDELORFixedPoint(35) / 100 / StrTALDELORFixedPoint.s_PI;
	// 공 시작 위치
	public static StrTALDELORFixedVector3 s_BallStartPosition = new StrTALDELORFixedVector3(StrTALDELORFixedPoint.s_Zero, s_BallRadius, new StrTALDELORFixedPoint(-11));

	// 공 회전량
	public Quaternion m_BallRotation;

	// 물리세계
	public CLHSPhysicsWorld2D m_PhysicsWorld = new CLHSPhysicsWorld2D();
	// 바닥
	public CLHSPhysicsObject2D m_Ground = new CLHSPhysicsObject2D();
	// 공
	public CLHSPhysicsObject2D m_Ball = new CLHSPhysicsObject2D();
	// 골 파이프
	public CLHSPhysicsObject2D[] m_aGoalPipes = new CLHSPhysicsObject2D[3];
	// 골
	public CLHSPhysicsObject2D m_Goal = new CLHSPhysicsObject2D();
	// 골 넷
	public CLHSPhysicsObject2D[] m_aGoalNets = new CLHSPhysicsObject2D[4];
	// 뒷면 정지판
	public CLHSPhysicsObject2D m_GroundBack = new CLHSPhysicsObject2D();

	// 물리세계초기화
	public void InitPhyiscsObjects()
	{
		// 공
		m_Ball.m_Nickname = "Ball";
		m_Ball.m_ShapeType = CLHSPhysicsObject2D.EShapeType.SHAPE_SPHERE;
		m_Ball.m_Radius = s_BallRadius;
		// Ball mass is 45/100 = 0.45.
		m_Ball.m_Weight = StrTALDELORFixedPoint.s_One * 45 / 100;
		m_Ball.m_Static = false;
		// Type bit 1 with a full mask lets the ball collide with every object. The defence objects
		// use mask 1, so the ball is the only object they react to.
		m_Ball.m_CollisionType = 1;
		m_Ball.m_CollisionMask = 0xFFFFFFFF;
		m_PhysicsWorld.AddPhysicsObject(m_Ball);

		// 바닥
		m_Ground.m_Nickname = "Ground";
		m_Ground.m_ShapeType = CLHSPhysicsObject2D.EShapeType.SHAPE_RECTANGLE;
		// A 300 x 300 rectangle starting at (-100, -100), placed at z -100 and given the same
		// quarter turn about x as the net roof, so the floor covers the whole play area.
		m_Ground.m_Rectangle = new StrTALDELORFixedRect(new StrTALDELORFixedPoint(-100), new StrTALDELORFixedPoint(-100), new StrTALDELORFixedPoint(300), new StrTALDELORFixedPoint(300));
		m_Ground.m_Position = new StrTALDELORFixedVector3(StrTALDELORFixedPoint.s_Zero, StrTALDELORFixedPoint.s_Zero, new StrTALDELORFixedPoint(-100));
		m_Ground.m_EdgeRadius.SetData(0);
		m_Ground.m_Weight = new StrTALDELORFixedPoint(1000);
		m_Ground.m_UserControl = true;
		m_Ground.m_Rotation.Set(-StrTALDELORFixedPoint.s_PIDiv2, StrTALDELORFixedPoint.s_Zero, StrTALDELORFixedPoint.s_Zero);
		m_Ground.m_ElasticFactor = StrTALDELORFixedPoint.s_One / 2;
		m_Ground.m_ForceRemovalSpeed.SetData(3);
		SetCollisionDataForDefence(m_Ground);
		m_PhysicsWorld.AddPhysicsObject(m_Ground);

		// 골 파이프
		StrTALDELORFixedPoint dGoalPipeRadius = new StrTALDELORFixedPoint(10) / 100;
		// Each pipe is a rectangle whose 0.1 edge radius rounds it into a bar. The sizes are set
		// after the loop because they differ for each pipe.
		for (int i = 0; i < 3; ++i)
		{
			m_aGoalPipes[i] = new CLHSPhysicsObject2D();
			m_aGoalPipes[i].m_Nickname = string.Format("GoalPipe{0}", i + 1);
			m_aGoalPipes[i].m_ShapeType = CLHSPhysicsObject2D.EShapeType.SHAPE_RECTANGLE;
			m_aGoalPipes[i].m_EdgeRadius = dGoalPipeRadius;
			m_aGoalPipes[i].m_Weight = new StrTALDELORFixedPoint(100);
			m_aGoalPipes[i].m_UserControl = true;
			SetCollisionDataForDefence(m_aGoalPipes[i]);
		}
		// Worked numbers with pipe radius 0.1: crossbar from x -3.86, 7.72 wide, at y 2.44, 0.2
		// thick. Left post x -3.86 to -3.66. Right post x 3.66 to 3.86. Both posts are 2.64 tall,
		// so they reach the top of the crossbar.
		m_aGoalPipes[0].m_Rectangle.Set(s_GoalRect.x - dGoalPipeRadius * 2, s_GoalRect.yMax, s_GoalRect.width + dGoalPipeRadius * 4, dGoalPipeRadius * 2);
		m_aGoalPipes[1].m_Rectangle.Set(s_GoalRect.x - dGoalPipeRadius * 2, s_GoalRect.y, dGoalPipeRadius * 2, s_GoalRect.height + dGoalPipeRadius * 2);
		m_aGoalPipes[2].m_Rectangle.Set(s_GoalRect.xMax, s_GoalRect.y, dGoalPipeRadius * 2, s_GoalRect.height + dGoalPipeRadius * 2);
        for (int i = 0; i < 3; ++i)
        {
            m_PhysicsWorld.AddPhysicsObject(m_aGoalPipes[i]);
        }

		// 골
		m_Goal.m_Nickname = "Goal";
		m_Goal.m_ShapeType = CLHSPhysicsObject2D.EShapeType.SHAPE_RECTANGLE;
		// The goal volume is exactly the goal mouth, 7.32 x 2.44. It is static and virtual, and
		// OnCollide reads a ball contact with it as a goal.
		m_Goal.m_Rectangle = s_GoalRect;
		m_Goal.m_EdgeRadius.SetData(0);
		m_Goal.m_Weight = new StrTALDELORFixedPoint(1000);
		m_Goal.m_UserControl = true;
		m_Goal.m_Static = true;
		m_Goal.m_Virtual = true;
		SetCollisionDataForDefence(m_Goal);
		m_PhysicsWorld.AddPhysicsObject(m_Goal);

		// 골 넷
		for (int i = 0; i < 4; ++i)
		{
			m_aGoalNets[i] = new CLHSPhysicsObject2D();
			m_aGoalNets[i].m_Nickname = string.Format("GoalNet{0}", i + 1);
			m_aGoalNets[i].m_ShapeType = CLHSPhysicsObject2D.EShapeType.SHAPE_RECTANGLE;
			m_aGoalNets[i].m_EdgeRadius.SetData(0);
			m_aGoalNets[i].m_Weight = new StrTALDELORFixedPoint(5);
			m_aGoalNets[i].m_ElasticFactor.SetData(0);
			m_aGoalNets[i].m_UserControl = true;
			SetCollisionDataForDefence(m_aGoalNets[i]);
		}
		// Net depth 0.05 and maximum z 1.8 - 0.05 = 1.75. Every panel is offset 0.05 in z so it
		// sits just behind the goal plane.
		StrTALDELORFixedPoint dGoalNetDepth = StrTALDELORFixedPoint.s_One / 20;
		StrTALDELORFixedPoint dGoalNetMaxZ = new StrTALDELORFixedPoint(18) / 10 - dGoalNetDepth;
		// Panel 0 is the roof: 7.72 wide and 1.75 deep, turned a quarter turn about x and raised
		// to y 2.64, the top of the crossbar.
		m_aGoalNets[0].m_Rectangle.Set(s_GoalRect.x - dGoalPipeRadius * 2, StrTALDELORFixedPoint.s_Zero, s_GoalRect.width + dGoalPipeRadius * 4, dGoalNetMaxZ);
		m_aGoalNets[0].m_Rotation.x = -StrTALDELORFixedPoint.s_PIDiv2;
		m_aGoalNets[0].m_Position = new StrTALDELORFixedVector3(StrTALDELORFixedPoint.s_Zero, s_GoalRect.yMax + dGoalPipeRadius * 2, dGoalNetDepth);
		// Panels 1 and 2 are the side walls: 1.75 deep and 2.64 high, turned about y and placed at
		// x -3.86 and x 3.86. Panel 2 copies the rectangle and rotation of panel 1.
		m_aGoalNets[1].m_Rectangle.Set(StrTALDELORFixedPoint.s_Zero, StrTALDELORFixedPoint.s_Zero, dGoalNetMaxZ, s_GoalRect.height + dGoalPipeRadius * 2);
		m_aGoalNets[1].m_Rotation.y = StrTALDELORFixedPoint.s_PIDiv2;
		m_aGoalNets[1].m_Position = new StrTALDELORFixedVector3(s_GoalRect.x - dGoalPipeRadius * 2, StrTALDELORFixedPoint.s_Zero, dGoalNetDepth);
		m_aGoalNets[2].m_Rectangle = m_aGoalNets[1].m_Rectangle;
		m_aGoalNets[2].m_Rotation = m_aGoalNets[1].m_Rotation;
		m_aGoalNets[2].m_Position = new StrTALDELORFixedVector3(s_GoalRect.xMax + dGoalPipeRadius * 2, StrTALDELORFixedPoint.s_Zero, dGoalNetDepth);
		// Panel 3 is the back wall: 7.72 x 2.64, unrotated, at z 1.75 + 0.05 = 1.8.
		m_aGoalNets[3].m_Rectangle.Set(s_GoalRect.x - dGoalPipeRadius * 2, StrTALDELORFixedPoint.s_Zero, s_GoalRect.width + dGoalPipeRadius * 4, s_GoalRect.height + dGoalPipeRadius * 2);
		m_aGoalNets[3].m_Rotation = StrTALDELORFixedVector3.zero;
		m_aGoalNets[3].m_Position = new StrTALDELORFixedVector3(StrTALDELORFixedPoint.s_Zero, StrTALDELORFixedPoint.s_Zero, dGoalNetMaxZ + dGoalNetDepth);
		for (int i = 0; i < 4; ++i)
		{
			m_PhysicsWorld.AddPhysicsObject(m_aGoalNets[i]);
		}

		// 뒷면 정지판
		m_GroundBack.m_Nickname = "GroundBack";
		m_GroundBack.m_ShapeType = CLHSPhysicsObject2D.EShapeType.SHAPE_RECTANGLE;
		m_GroundBack.m_EdgeRadius.SetData(0);
		m_GroundBack.m_Weight = new StrTALDELORFixedPoint(5);
		m_GroundBack.m_ElasticFactor = new StrTALDELORFixedPoint(0.2);
		m_GroundBack.m_UserControl = true;
		// A board 100 wide and 5 high at z 13, beyond the goal, with elasticity 0.2. It stops
		// balls that miss the net.
		m_GroundBack.m_Rectangle.Set(new StrTALDELORFixedPoint(-50), StrTALDELORFixedPoint.s_Zero, new StrTALDELORFixedPoint(100), new StrTALDELORFixedPoint(5));
		m_GroundBack.m_Rotation = StrTALDELORFixedVector3.zero;
		m_GroundBack.m_Position = new StrTALDELORFixedVector3(StrTALDELORFixedPoint.s_Zero, StrTALDELORFixedPoint.s_Zero, new StrTALDELORFixedPoint(13));
		m_PhysicsWorld.AddPhysicsObject(m_GroundBack);

		// OnCollide is a static field, so this assignment replaces any handler set earlier.
		// Collisions from every physics object then reach the most recently initialized instance.
		CLHSPhysicsObject2D.OnCollide = OnCollide;
	}

    /// <summary>
    /// Gives an object type bit 2 and a mask selecting only bit 1, the ball's type. This is used
    /// for the ground, pipes, goal volume and nets.
    /// </summary>
    public static void SetCollisionDataForDefence(CLHSPhysicsObject2D pobj)
    {
        pobj.m_CollisionType = 0x00000002;
        pobj.m_CollisionMask = 0x00000001;
    }

	// 골 상태 여부
	public static bool IsStatusGoal(EStatus status)
	{
		// TOUCHGOAL is the result Goal reports when a keeper or post contact came first.
		return status == EStatus.STATUS_GOAL || status == EStatus.STATUS_TOUCHGOAL;
	}

	// 노골 상태 여부
	public static bool IsStatusNoGoal(EStatus status)
	{
		// CATCH is the result NoGoal reports after the keeper caught the ball.
		return status == EStatus.STATUS_NOGOAL || status == EStatus.STATUS_CATCH;
	}

	// 소멸
	public void Dispose()
	{
		// Drops references to the keepers and all world objects, then clears the world.
		m_CurrentKicker = m_CurrentKeeper = null;
		m_Ground = m_Ball = m_Goal = m_GroundBack = null;
		for (int i = 0; i < m_aGoalPipes.Length; ++i)
		{
			m_aGoalPipes[i] = null;
		}
		for (int i = 0; i < m_aGoalNets.Length; ++i)
		{
			m_aGoalNets[i] = null;
		}
		m_PhysicsWorld.Clear();
	}

	// 셋업
	public void Setup(CGNTeam kickteam, CGNTeam defenceteam)
	{
		// 물리세계 삭제
		m_PhysicsWorld.Clear();	
		// The world is cleared first, so calling Setup again rebuilds the objects instead of
		// adding duplicates.
		InitPhyiscsObjects();

		// Passing true adds both keeper bodies to the freshly built world. Callers that pass false
		// rely on the bodies already being in the world.
		Init(kickteam, defenceteam, true);
	}

	// 리플레이 시간을 초기화
	public void InitReplayStartTime()
	{
		// -1 means no replay start has been recorded. Update stores the simulated time once the
		// ball leaves the slow zone, and Simulate only uses values of 0 or more.
		m_ReplayStartTime = -StrTALDELORFixedPoint.s_One;
	}

	// 초기화
	public void Init(CGNTeam kickteam, CGNTeam defenceteam, bool addphysicschar)
	{
		// 공
		m_Ball.m_Position = s_BallStartPosition;
		// The ball goes back to its start spot, 11 units in front of the goal plane with its
		// centre at ball-radius height, with no velocity and no visual spin.
		m_Ball.m_Velocity = StrTALDELORFixedVector3.zero;
		m_BallRotation = Quaternion.identity;

		// 상태
		m_Status = EStatus.STATUS_NONE;

		// 슛과 방어 키퍼 초기화
		kickteam.InitKeeper(this);
		defenceteam.InitKeeper(this);
		m_CurrentKicker = kickteam.m_Keeper;
		m_CurrentKeeper = defenceteam.m_Keeper;

		// 물리 세계에 플레이어 캐릭터 추가
		if (addphysicschar)
		{
			// Only the main bodies are added here. IsKeeperBody also matches the keeper's arms and
			// hands.
			m_PhysicsWorld.AddPhysicsObject(m_CurrentKicker.m_KeeperBody);
			m_PhysicsWorld.AddPhysicsObject(m_CurrentKeeper.m_KeeperBody);
		}
		m_CurrentKicker.InitPhysics();
		m_CurrentKeeper.InitPhysics();

		// 위치
		m_CurrentKeeper.m_Status = CGNKeeper.EStatus.STATUS_READY;
		m_CurrentKeeper.m_AutoDefenceStarted = false;
		m_CurrentKeeper.m_DefenceStartTime.SetData(-1);
		kickteam.m_Keeper.InitPositionAndRotation();
		defenceteam.m_Keeper.InitPositionAndRotation();

		// 강제로 연결
		m_PhysicsWorld.Update(StrTALDELORFixedPoint.s_Zero, true);

		if (s_UseSnapshot)
		{
			CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;
			// Empties the per-round log and starts it with a header giving the current round and
			// the index within it.
			m_OneRoundSnapshot.Remove(0, m_OneRoundSnapshot.Length);
			m_OneRoundSnapshot.AppendFormat("=================== Round {0}/{1} =================== \r\n", stage.m_CurrentInfo.m_CurrentRound, stage.m_CurrentInfo.m_InRoundIndex);
		}
	}

	/// <summary>
	/// Resets both clocks. The 3-second timeout in Update is measured from the total, so each kick
	/// starts at zero.
	/// </summary>
	public void InitTime()
	{
		m_TotalComputingTime.SetData(0);
		m_RemainedComputingTime.SetData(0);
	}

	// 시작
	public void Start()
	{
		InitTime();

		// Switching to PLAYING turns on the outcome checks in OnCollide and Update, the
		// slow-motion zones, and collision logging.
		m_Status = EStatus.STATUS_PLAYING;

		// 초기화
		m_KeeperOrGoalPostHit = false;
		m_BallCatched = false;
		m_GoalNetAnimated = false;
		m_BallCollide = false;
	}

	// 정지
	public void Stop()
	{
		m_Status = EStatus.STATUS_NONE;
	}

	/// <summary>
	/// Matches any of the defending keeper's five parts. Contacts with the kicker never count as
	/// keeper touches.
	/// </summary>
	bool IsKeeperBody(CLHSPhysicsObject2D obj)
	{
		if (obj == m_CurrentKeeper.m_KeeperBody || obj == m_CurrentKeeper.m_KeeperRightArm || obj == m_CurrentKeeper.m_KeeperLeftArm || obj == m_CurrentKeeper.m_KeeperRightHand || obj == m_CurrentKeeper.m_KeeperLeftHand)
		{
			return true;
		}

		return false;
	}

	void PlayBallCollisionSound(string soundname, int variation, float volfactor)
	{
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;

		// Volume grows with ball speed. For example, speed 10 with factor 1.5 gives 10 / 20 x 1.5
		// = 0.75, which is then scaled by the effect volume setting.
		float dvolume = (float)m_Ball.m_ActualVelocity.Magnitude() / 20f * volfactor;

		// 사운드 variation
		int nsoundindex = variation > 0 ? (int)(UnityEngine.Random.value * variation) + 1 : 0;
		if (nsoundindex > variation)
		{
			nsoundindex = variation;
		}
		string scurrentsoundname = nsoundindex == 0 ? soundname : soundname + nsoundindex.ToString();

		Vector3 pos = m_Ball.m_ActualPosition;
		// Places the sound source 30% of the way from the camera toward the ball.
		pos = (pos * 0.3f) + (stage.m_Owner.m_MainCamera.transform.position * 0.7f);

		CLHSSoundObject pObj = null;
		CLHSSoundObject.PlaySound(ref pObj, stage.m_Owner.m_SoundManager, scurrentsoundname, CGNSaveData.s_EffectVolume * dvolume, false, false, 0f, pos);
	}

	// 충돌 이벤트
	void OnCollide(CLHSPhysicsObject2D obj1, CLHSPhysicsObject2D obj2, StrTALDELORFixedVector3 position)
	{
		// Logs both colliding objects only while the kick is being computed.
		if (m_Status == EStatus.STATUS_PLAYING && s_UseSnapshot)
		{
			m_OneRoundSnapshot.AppendFormat("Collide(Position {0},{1},{2}):\r\n    ", position.x, position.y, position.z);
			obj1.GetSnapShot(m_OneRoundSnapshot);
			m_OneRoundSnapshot.Append("    ");
			obj2.GetSnapShot(m_OneRoundSnapshot);
		}

		// 바닥 충돌
		if (obj1 == m_Ground || obj2 == m_Ground)
		{
			if (obj1 == m_Ball || obj2 == m_Ball)
			{
				PlayBallCollisionSound("sound/game/ball/ball_bounce", 0, 0.6f);
			}
		}

		// 골대 파이프 구조물 충돌
		for (int i = 0; i < m_aGoalPipes.Length; ++i)
		{
			if (obj1 == m_aGoalPipes[i] || obj2 == m_aGoalPipes[i])
			{
				if (obj1 == m_Ball || obj2 == m_Ball)
				{
					CGNStageClient.s_Singleton.m_Value.SetVibrationForce(0.15f);

					ShowCollisionEffect();
					PlayBallCollisionSound("sound/game/ball/ball_bar_hit", 0, 1f);
				}
			}
		}

		// 연산중이 아니면 여기서 끝.
		if (m_Status != EStatus.STATUS_PLAYING)
		{
			// Once computing has stopped, only the net reaction is checked, and the outcome logic
			// below is skipped.
			GoalNetHitCheck(obj1, obj2);
			return;
		}

		// 골 검사
		if (obj1 == m_Goal || obj2 == m_Goal)
		{
			if (obj1 == m_Ball || obj2 == m_Ball)
			{
				// A contact with the goal volume only counts once the ball centre is at or past z
				// = 0, the goal plane.
				if (m_Ball.m_Position.z >= 0)
				{
					Goal();
				}
			}
		}

		// 골포스트에 맞음 체크
		for (int i = 0; i < m_aGoalPipes.Length; ++i)
		{
			if (obj1 == m_aGoalPipes[i] || obj2 == m_aGoalPipes[i])
			{
				if (obj1 == m_Ball || obj2 == m_Ball)
				{
					m_KeeperOrGoalPostHit = true;
				}
			}
		}

		// Records the x and y of every contact reported during play, not only contacts with the
		// ball.
		m_BallCollisionPoint.Set(position.x, position.y);
			
		bool bKeeperTouched = false;
		// 키퍼 체크
		if (IsKeeperBody(obj1) || IsKeeperBody(obj2))
		{
			StrTALDELORFixedVector3 larm = m_CurrentKeeper.m_KeeperLeftArm.m_ActualPosition;
			StrTALDELORFixedVector3 rarm = m_CurrentKeeper.m_KeeperRightArm.m_ActualPosition;
			// Catch reach is measured from the midpoint between the two arms.
			StrTALDELORFixedVector3 amid = (larm + rarm) / 2;
			StrTALDELORFixedPoint dDistFromArmMid = (m_Ball.m_ActualPosition - amid).Magnitude();
			StrTALDELORFixedPoint dSpeed = m_Ball.m_ActualVelocity.Magnitude();
            
            // 스피드가 3 m/s 보다 느리면 팔을 벌린 위치와 상관없이 공을 잡는다.
            if (dSpeed < 3)
            {
                bKeeperTouched = true;
            }
            else
            {
			    StrTALDELORFixedPoint dMaxDist = m_CurrentKeeper.m_ArmLengthFactor * m_CurrentKeeper.m_Owner.m_BodyTemplate.m_ArmLength + m_CurrentKeeper.m_HandRadFactor * m_CurrentKeeper.m_Owner.m_GlovesTemplate.m_HandRad;
			    if (dDistFromArmMid <= dMaxDist)
			    {
				    bKeeperTouched = true;
			    }
            }

			if (bKeeperTouched)
			{
				CGNStageClient.s_Singleton.m_Value.SetVibrationForce(0.1f);

				// Must be set before NoGoal, which reads it to report CATCH instead of NOGOAL.
				m_BallCatched = true;

				// 잡기
				m_CurrentKeeper.GrapBall();
				NoGoal();

				PlayBallCollisionSound("sound/game/ball/keeper_catch", 0, 1.5f);

				CLHSSprite spr = CGNStageClient.s_Singleton.m_Value.m_Owner.m_SpriteManager.CreateSprite();
				spr.SetTemplate("BallCatch");
				spr.m_LocalPosition = m_Ball.m_Position;
			}
			else
			{
				CGNStageClient.s_Singleton.m_Value.SetVibrationForce(0.03f);

				// A keeper deflection counts like a post hit, so a later goal is reported as
				// TOUCHGOAL.
				m_KeeperOrGoalPostHit = true;

				// The part that is not the ball decides the sound: a hand gives a punch, any other
				// part a bounce.
				CLHSPhysicsObject2D pOther = (obj2 == m_Ball) ? obj1 : obj2;
				if (pOther == m_CurrentKeeper.m_KeeperLeftHand || pOther == m_CurrentKeeper.m_KeeperRightHand)
				{
					PlayBallCollisionSound("sound/game/ball/keeper_punching", 0, 2f);
				}
				else
				{
					PlayBallCollisionSound("sound/game/ball/ball_bounce", 0, 1.5f);
				}

				ShowCollisionEffect();
			}
		}
	}
	
	// 연산
	public void Simulate(StrTALDELORFixedPoint time, bool recompute)
	{
		// When recomputing past a recorded replay start, the target time is clamped to that start
		// and the stage is marked as replaying.
		if (recompute && m_ReplayStartTime >= 0 && time > m_ReplayStartTime)
		{
			CGNStageClient.s_Singleton.m_Value.m_Replaying = true;
			time = m_ReplayStartTime;
		}

		// A budget of 100 seconds allows up to 100 / (1/30) = 3000 ticks, so the loop runs until
		// it reaches the target time. Zeroing the budget afterwards stops leftover time from
		// carrying into real-time frames.
		m_RemainedComputingTime.SetData(100);
		Update(time, true);
		m_RemainedComputingTime.SetData(0);
	}
	
	/// <summary>
	/// Runs only with a keeper set and while the stage is computing or showing results. Frame time
	/// builds up in m_RemainedComputingTime and is spent in 1/30-second ticks. Each tick may
	/// simulate a scaled dUnitTime, so simulated time and real time drift apart. With onlyphysics
	/// set, the visual ball spin is skipped.
	/// </summary>
	public void Update(StrTALDELORFixedPoint untiltime, bool onlyphysics = false)
	{
		if (m_CurrentKeeper == null)
		{
			return;
		}

		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;

		if (stage.m_Status != CGNStageBase.EStatus.STATUS_COMPUTE &&
			stage.m_Status != CGNStageBase.EStatus.STATUS_RESULT &&
			stage.m_Status != CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			return;
		}

		// 시간 누적
		if (stage.m_LastReplaying)
		{
			// During replay only half the frame time is added, so replays run at half speed.
			m_RemainedComputingTime.Add(CLHSTime.s_DeltaTime / 2f);
		}
		else
		{
			m_RemainedComputingTime.Add(CLHSTime.s_DeltaTime);
		}

		StrTALDELORFixedPoint dComputingFrameTime = StrTALDELORFixedPoint.s_One;
		dComputingFrameTime.Div(30);
		while (m_RemainedComputingTime >= dComputingFrameTime)
		{
			StrTALDELORFixedPoint dUnitTime = dComputingFrameTime;
			bool bSlowed = false;
			// Animator speeds return to normal each tick and are lowered again only if a slow zone
			// applies.
			m_CurrentKicker.m_Animator.speed = 1f;
			m_CurrentKeeper.m_Animator.speed = 1f;

			if (m_Status != EStatus.STATUS_NONE)
			{
				// A held ball is taken out of physics and pinned to the keeper's ball node each
				// tick.
				if (m_CurrentKeeper.m_BallGrapped)
				{
					m_Ball.m_Enabled = false;
					m_Ball.m_Position = new StrTALDELORFixedVector3(m_CurrentKeeper.m_BallNode.transform.position);
					m_Ball.m_Velocity = StrTALDELORFixedVector3.zero;
					m_Ball.m_UserControl = true;
				}
				else
				{
					m_Ball.m_Enabled = true;
					m_Ball.m_UserControl = false;
				}

				// 일시정지
				if (m_Status == EStatus.STATUS_PLAYING)
				{
					// 미스가 나지 않은 상황에서 골대에 바싹 다가왔을 때 속도를 똑같이 만든다.
					if (!m_KeeperOrGoalPostHit && m_Ball.m_ActualPosition.z < StrTALDELORFixedPoint.s_One / 2 && m_Ball.m_ActualPosition.z > - StrTALDELORFixedPoint.s_One * 3 / 2)
					{
						StrTALDELORFixedPoint dFixedTimeScale = StrTALDELORFixedPoint.s_One * 2;

						StrTALDELORFixedPoint dScale = dFixedTimeScale / m_NonBuffKickSpeed;
						m_CurrentKicker.m_Animator.speed = (float)dScale;
						m_CurrentKeeper.m_Animator.speed = (float)dScale;
						dUnitTime.Mul(dScale);
					}
					
					// 호크 아이
					if (m_CurrentKeeper.m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_HAWKEYE).IsEnabled())
					{
						// With the keeper's hawk-eye buff, a fixed scale from the settings applies
						// up to a set z. The first tick past that z records the replay start.
						if (m_Ball.m_ActualPosition.z < CGNGameSetting.s_ComputingSlowHawkEyeMaxZ)
						{
							StrTALDELORFixedPoint dFixedTimeScale = StrTALDELORFixedPoint.s_One * CGNGameSetting.s_ComputingSlowHawkEyeSpeed;

							StrTALDELORFixedPoint dScale = dFixedTimeScale / m_NonBuffKickSpeed;
							m_CurrentKicker.m_Animator.speed = (float)dScale;
							m_CurrentKeeper.m_Animator.speed = (float)dScale;
							dUnitTime.Mul(dScale);

							bSlowed = true;
						}
						else if (m_ReplayStartTime < 0)
						{
							m_ReplayStartTime = m_TotalComputingTime;
						}
					}
					// 평상시
					else
					{
						StrTALDELORFixedPoint dMaxZ = StrTALDELORFixedPoint.s_One * CGNGameSetting.s_ComputingSlowNormalMaxZ;

						// 능력치차이
						int nDefenceGap = m_CurrentKicker.m_Owner.m_Stat.m_Data.m_Offence - m_CurrentKeeper.m_Owner.m_Stat.m_Data.m_Defence;
						StrTALDELORFixedPoint dZOffsetScalePow = StrTALDELORFixedPoint.s_One * nDefenceGap / CGNGameSetting.s_ComputingSlowNormalDOffDiv;
						if (dZOffsetScalePow < CGNGameSetting.s_ComputingSlowNormalMinDPos)
						{
							dZOffsetScalePow.SetData(CGNGameSetting.s_ComputingSlowNormalMinDPos);
						}
						else if (dZOffsetScalePow > CGNGameSetting.s_ComputingSlowNormalMaxDPos)
						{
							dZOffsetScalePow.SetData(CGNGameSetting.s_ComputingSlowNormalMaxDPos);
						}
						if (dZOffsetScalePow > 0)
						{
							dMaxZ -= dZOffsetScalePow;
						}
						if (m_Ball.m_ActualPosition.z < dMaxZ)
						{
							// The slow speed grows with the distance from the start spot plus an
							// offset. For example, with the ball at z -5 and offset 1, speed is -5
							// + 11 + 1 = 7. Against kick speed 20 the scale is 0.35, capped at 1
							// so the step is never sped up.
							StrTALDELORFixedPoint dSpeed = StrTALDELORFixedPoint.s_One * (m_Ball.m_ActualPosition.z - s_BallStartPosition.z + CGNGameSetting.s_ComputingSlowNormalSpeedAdd);
							if (dZOffsetScalePow < 0)
							{
								dSpeed += dZOffsetScalePow;
							}
							if (dSpeed < CGNGameSetting.s_ComputingSlowNormalMinSpeed)
							{
								dSpeed.SetData(CGNGameSetting.s_ComputingSlowNormalMinSpeed);
							}

							StrTALDELORFixedPoint dFixedTimeScale = dSpeed / m_NonBuffKickSpeed;
							if (dFixedTimeScale > 1)
							{
								dFixedTimeScale.SetData(1);
							}

							m_CurrentKicker.m_Animator.speed = (float)dFixedTimeScale;
							m_CurrentKeeper.m_Animator.speed = (float)dFixedTimeScale;
							dUnitTime.Mul(dFixedTimeScale);

							bSlowed = true;
						}
						else if (m_ReplayStartTime < 0)
						{
							m_ReplayStartTime = m_TotalComputingTime;
						}
					}
				}
				
				// The keeper moves first with the scaled step, and the clock and physics follow,
				// as the existing note orders.
				m_CurrentKeeper.UpdateKeeper(dUnitTime);

				// 키퍼 연산 이후 시간 증가
				m_TotalComputingTime.Add(dUnitTime);

				// 물리 갱신
				m_PhysicsWorld.Update(dUnitTime, false);

				CGNStageClient.s_Singleton.m_Value.UpdateVibrationForce((float)dUnitTime);

				if (m_Status == EStatus.STATUS_PLAYING)
				{
					// 공이 닿지 않고 지나간 경우
					if (m_Ball.m_ActualVelocity.z < StrTALDELORFixedPoint.s_Zero && m_Ball.m_ActualPosition.z < -s_BallRadius * 5)
					{
						NoGoal();
					}
					else if (m_Ball.m_ActualPosition.z >= s_BallRadius * 3)
					{
						NoGoal();
					}
					// 골대 좌우로 벗어난 경우
					if ((m_Ball.m_ActualPosition.x < s_GoalRect.x - 1 && m_Ball.m_ActualVelocity.x <= 0) ||
						(m_Ball.m_ActualPosition.x > s_GoalRect.xMax + 1 && m_Ball.m_ActualVelocity.x >= 0))
					{
						NoGoal();
					}
					// Timeout after 3 seconds of scaled simulated time, not real time.
					if (m_TotalComputingTime > 3)
					{
						NoGoal();
					}
				}

				// 공이 벗어나는 경우 무조건 공을 다시 제자리로...
				if (m_Ball.m_ActualPosition.x < -100 || m_Ball.m_ActualPosition.x > 100 ||
					m_Ball.m_ActualPosition.z < -100 || m_Ball.m_ActualPosition.z > 100 ||
					m_Ball.m_ActualPosition.y < -5)
				{
					m_Ball.m_Position = s_BallStartPosition;
					m_Ball.m_Velocity = StrTALDELORFixedVector3.zero;
				}

				// 강제로 회전
				if (!onlyphysics)
				{
					Vector3 vBallVelocity = m_Ball.m_ActualVelocity;

					Quaternion add;
					if (m_Ball.m_Enabled)
					{
						// When the ball slides, it spins about the cross product of the averaged
						// contact normal and its velocity by distance / radius. For example, speed
						// 5 over a 1/30 tick with radius 0.35 / pi, about 0.111, gives about 1.5
						// radians, or 86 degrees. In the air it spins a tenth of that about the x
						// axis.
						if (m_Ball.m_NumSlidings > 0)
						{
							Vector3 slideNormal = Vector3.zero;
							for (int i = 0; i < m_Ball.m_NumSlidings; ++i)
							{
								slideNormal += m_Ball.m_aSlidingNormals[i].m_Normal;
							}
							slideNormal.Normalize();

							Vector3 n = Vector3.Cross(slideNormal, vBallVelocity);
							if (n.magnitude < 0.0001f)
							{
								add = Quaternion.identity;
							}
							else
							{
								n.Normalize();
								float deg = (vBallVelocity.magnitude * (float)dUnitTime / (float)m_Ball.m_Radius) * (180f / Mathf.PI);
								add = Quaternion.AngleAxis(deg, n);
							}
						}
						else
						{
							float deg = vBallVelocity.magnitude / 10f * (float)dUnitTime / (float)m_Ball.m_Radius * (180f / Mathf.PI);
							add = Quaternion.AngleAxis(deg, Vector3.right);
						}
						m_BallRotation *= add;
					}
					else
					{
						m_BallRotation = Quaternion.identity;
					}
				}

				if (m_Status == EStatus.STATUS_PLAYING && s_UseSnapshot)
				{
					m_OneRoundSnapshot.AppendFormat("Time {0}:\r\n", m_TotalComputingTime);
					m_PhysicsWorld.GetSnapShot(m_OneRoundSnapshot);
					m_OneRoundSnapshot.Append("\r\n");
				}
			}
			else
			{
				// With status NONE the world is stepped with zero time, and the clock stays where
				// it is.
				m_PhysicsWorld.Update(StrTALDELORFixedPoint.s_Zero, false);
			}
			
			// 연산틱 소모
			m_RemainedComputingTime -= dComputingFrameTime;

			// 시간 만큼 돌리면 끝 ( 음수면 무한) 슬로우 개체가 있을 경우에만 계속 연산한다.
			if (untiltime >= 0 && m_TotalComputingTime >= untiltime)
			{
				break;
			}
			else if (untiltime < 0 && bSlowed)
			{
				break;
			}
		}
	}

	// 골대 망에 맞음 체크
	void GoalNetHitCheck(CLHSPhysicsObject2D obj1, CLHSPhysicsObject2D obj2)
	{
		// 이미 애니 됨 체크
		if (m_GoalNetAnimated)
		{
			return;
		}

		// 골대 망에 맞았음 체크
		for (int i = 0; i < 4; ++i)
		{
			if (obj1 == m_aGoalNets[i] || obj2 == m_aGoalNets[i])
			{
				if (obj1 == m_Ball || obj2 == m_Ball)
				{
					CGNStageClient pStage = CGNStageClient.s_Singleton.m_Value;
					if (pStage.m_GoalPostAnimator != null)
					{
						pStage.m_GoalPostAnimator.SetBool("goal", true);
					}

					CLHSSprite spr = pStage.m_Owner.m_SpriteManager.CreateSprite();
					spr.SetTemplate("GoalNetHit");
					spr.m_LocalPosition = m_Ball.m_Position;
					m_GoalNetAnimated = true;

					// 사운드 출력
					PlayBallCollisionSound("sound/game/ball/ball_net", 0, 2f);

					pStage.SetVibrationForce(0.1f);
					return;
				}
			}
		}
	}
	
	// 키퍼 갱신
	public void UpdateKeeper3DObject()
	{
		// Updates the kicker, then the keeper's animation, then the keeper's 3D object.
		m_CurrentKicker.UpdateKicker();
		m_CurrentKeeper.UpdateKeeperAnimation();
		m_CurrentKeeper.UpdateKeeper3DObject();
	}

	// 골
	public void Goal()
	{
		if (m_Status != EStatus.STATUS_PLAYING)
		{
			return;
		}

		if (s_UseSnapshot)
		{
			m_OneRoundSnapshot.Append("[[Goal]]\r\n");
		}

		// Reports TOUCHGOAL if a post or keeper contact came first, and GOAL otherwise.
		CGNStageClient.s_Singleton.m_Value.ComputeIsEnded(m_KeeperOrGoalPostHit ? EStatus.STATUS_TOUCHGOAL : EStatus.STATUS_GOAL);
	}

	// 골 못함
	public void NoGoal()
	{
		if (m_Status != EStatus.STATUS_PLAYING)
		{
			return;
		}

		if (s_UseSnapshot)
		{
			m_OneRoundSnapshot.Append("[[No Goal]]\r\n");
		}

		// Reports CATCH if OnCollide set m_BallCatched, and NOGOAL otherwise.
		CGNStageClient.s_Singleton.m_Value.ComputeIsEnded(m_BallCatched ? EStatus.STATUS_CATCH : EStatus.STATUS_NOGOAL);
	}

	public void ShowCollisionEffect()
	{
		// Spawns the collision sprite at the ball's position.
		CLHSSprite spr = CGNStageClient.s_Singleton.m_Value.m_Owner.m_SpriteManager.CreateSprite();
		spr.SetTemplate("BallCollision");
		spr.m_LocalPosition = m_Ball.m_Position;
	}

	public bool m_BallCollide = false;
	/// <summary>
	/// The x and y of the last contact reported during PLAYING.
	/// </summary>
	public StrTALDELORFixedVector2 m_BallCollisionPoint;
	/// <summary>
	/// Static switch for all snapshot logging, in Init, OnCollide, Update, Goal and NoGoal.
	/// </summary>
	public static bool s_UseSnapshot = false;

	public StringBuilder m_Snapshot = new StringBuilder();
	/// <summary>
	/// Rebuilt for each round: Init clears it and writes the header, then ticks and collisions are
	/// appended.
	/// </summary>
	public StringBuilder m_OneRoundSnapshot = new StringBuilder();
	public static StrTALDELORFixedVector3 s_KickerStartPosition = new StrTALDELORFixedVector3(0, 0, -11);
	/// <summary>
	/// Divisor for every slow-motion scale in Update, so it needs a positive value before a kick is
	/// simulated.
	/// </summary>
	public StrTALDELORFixedPoint m_NonBuffKickSpeed = StrTALDELORFixedPoint.s_Zero;
}
