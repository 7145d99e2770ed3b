/*
 * Simulates and draws one team's goalkeeper, and also drives the same character's model when it
 * takes the kick. The constructor builds a fixed-point 2D rig once: a rectangular body with two
 * rectangular arms and two circular hands attached as its sons. That rig is sized from the owner's
 * body and glove templates and stepped by UpdateKeeper. UpdateKeeper waits for the ball to reach
 * the auto-defence depth, or for a set defence start time, then uses FindProperKeeperBehavior to
 * choose between running and diving and advances a status machine from diving through lying to
 * standing. UpdateKeeper3DObject and UpdateKicker copy that state onto Unity bone transforms,
 * while UpdateKeeperAnimation and AnimStateIsChanged feed Animator parameters. Init must run after
 * the owner and the stage singleton exist, because it locates bones, builds effects and places the
 * rig.
 */
using UnityEngine;

public class CGNKeeper : CGNCharacter
{
	//--------------------------------------------------
	// static consts
	//--------------------------------------------------
	public static TALDELOR.StrTALDELORFixedVector3 s_KeeperStartPosition = new TALDELOR.StrTALDELORFixedVector3(
		TALDELOR.StrTALDELORFixedPoint.s_Zero, TALDELOR.StrTALDELORFixedPoint.s_Zero, - TALDELOR.StrTALDELORFixedPoint.s_One * 4 / 10);
	/// <summary>
	/// Ball depth that triggers defence: once the ball's z reaches -1 or more, UpdateKeeper starts
	/// the automatic defence and FindProperKeeperBehavior stops ignoring the ball.
	/// </summary>
	public static TALDELOR.StrTALDELORFixedPoint s_AutoDefenceBallZPosition = new TALDELOR.StrTALDELORFixedPoint(-1);

	/// <summary>
	/// Seconds the keeper stays in STATUS_LIE after sliding stops before it starts getting up.
	/// </summary>
	public static TALDELOR.StrTALDELORFixedPoint s_KeeperLieDelay = TALDELOR.StrTALDELORFixedPoint.s_One / 2;
	/// <summary>
	/// Seconds the keeper waits in STATUS_STAND before FindProperKeeperBehavior is asked for a new
	/// reaction.
	/// </summary>
	public static TALDELOR.StrTALDELORFixedPoint s_KeeperStandDelay = TALDELOR.StrTALDELORFixedPoint.s_One / 3;

	//--------------------------------------------------
	// member variables
	//--------------------------------------------------
	private CGNComputing m_Computing = null;

	/// <summary>
	/// Team that owns this keeper; it supplies the body and glove templates, stats, buffs and team
	/// status read throughout.
	/// </summary>
	public CGNTeam m_Owner = null;


	/// <summary>
	/// Templates are kept so UpdateEffects can match each effect in m_BodyEffects to its buff by
	/// reference.
	/// </summary>
	private TALDELOR.CLHSEffectTemplateBase m_KickBoosterEffectTemplate = null;
	private TALDELOR.CLHSEffectTemplateBase m_RegulatorEffectTemplae = null;
	private TALDELOR.CLHSEffectTemplateBase m_HawkEyeEffectTemplate = null;
	private TALDELOR.CLHSEffectTemplateBase m_MagicHandffectTemplate = null;

	//--------------------------------------------------
	// members variables for computing
	//--------------------------------------------------

	public enum EStatus
	{
		STATUS_READY,
		STATUS_DEFENCE,
		/// <summary>
		/// LYING rotates the body toward ±π/2 at m_LieSpeed, and LIE holds it flat for
		/// s_KeeperLieDelay.
		/// </summary>
		STATUS_LYING,
		STATUS_LIE,
		/// <summary>
		/// STANDING rotates the body back to zero at m_StandSpeed, and STAND waits
		/// s_KeeperStandDelay before reacting again.
		/// </summary>
		STATUS_STANDING,
		STATUS_STAND,
		STATUS_RUNNING,
		STATUS_RESULT,
		STATUS_NONE, STATUS_NOTJOIN
	}

	/// <summary>
	/// Current step of the keeper state machine advanced in UpdateKeeper; ChangeStatus also resets
	/// m_StatusTime, whereas direct writes such as in StartKeeper keep the old time.
	/// </summary>
	public EStatus m_Status = EStatus.STATUS_READY;
	/// <summary>
	/// Seconds spent in the current status; it only advances while the keeper is not jumping.
	/// </summary>
	private TALDELOR.StrTALDELORFixedPoint m_StatusTime = TALDELOR.StrTALDELORFixedPoint.s_Zero;

	/// <summary>
	/// Set once the ball crosses s_AutoDefenceBallZPosition during the waiting phase; from then on
	/// UpdateKeeper runs the full simulation.
	/// </summary>
	public bool m_AutoDefenceStarted = false;
	/// <summary>
	/// Computing time at which the user-chosen defence starts; a negative value means none is set,
	/// so only the automatic trigger applies.
	/// </summary>
	public TALDELOR.StrTALDELORFixedPoint m_DefenceStartTime = new TALDELOR.StrTALDELORFixedPoint(-1);

	/// <summary>
	/// X the keeper runs or slides toward; reaching or passing it ends a run, and staying more than
	/// a body height short of it keeps sliding friction low.
	/// </summary>
	private TALDELOR.StrTALDELORFixedPoint m_RunningTargetX = TALDELOR.StrTALDELORFixedPoint.s_Zero;
	/// <summary>
	/// Seconds until the ball reaches the goal plane, as computed by FindProperKeeperBehavior; it
	/// is zero when the ball is already at the line.
	/// </summary>
	private TALDELOR.StrTALDELORFixedPoint m_PredictedGoalTime = TALDELOR.StrTALDELORFixedPoint.s_Zero;
	/// <summary>
	/// Rotation speeds in radians per second; at π, going from π/4 to lying flat at π/2 takes 0.25
	/// s.
	/// </summary>
	public TALDELOR.StrTALDELORFixedPoint m_LieSpeed = TALDELOR.StrTALDELORFixedPoint.s_PI;
	public TALDELOR.StrTALDELORFixedPoint m_StandSpeed = TALDELOR.StrTALDELORFixedPoint.s_PI;
	/// <summary>
	/// User-chosen x/y the keeper dives to when StartKeeper is called with usedefencetarget true.
	/// </summary>
	public TALDELOR.StrTALDELORFixedVector2 m_DefenceTarget = TALDELOR.StrTALDELORFixedVector2.zero;
	/// <summary>
	/// Ball velocity stored at the auto-defence trigger, or set elsewhere, and swapped into the
	/// ball by StartKeeper so the reaction is computed from it.
	/// </summary>
	public TALDELOR.StrTALDELORFixedVector3 m_PredictedBallVelocity = TALDELOR.StrTALDELORFixedVector3.zero;

	/// <summary>
	/// Multipliers for arm length, hand radius and overall size; SetKeeperArmHandSize and
	/// UpdateArmHand3DObject combine them with the templates.
	/// </summary>
	public TALDELOR.StrTALDELORFixedPoint m_ArmLengthFactor = TALDELOR.StrTALDELORFixedPoint.s_One;
	public TALDELOR.StrTALDELORFixedPoint m_HandRadFactor = TALDELOR.StrTALDELORFixedPoint.s_One;
	public TALDELOR.StrTALDELORFixedPoint m_ScaleFactor = TALDELOR.StrTALDELORFixedPoint.s_One;

	/// <summary>
	/// Model z rotation in degrees at load time; SetupKeeperTransform adds the physics rotation to
	/// this base.
	/// </summary>
	float m_KeeperInitRotation = 0.0f;

	// body parts in the 3d character model
	Transform m_KeeperRightArmTransform = null; // these four transforms are modified to model the arm length and hand radius
	Transform m_KeeperLeftArmTransform = null;
	Transform m_KeeperRightHandTransform = null;
	Transform m_KeeperLeftHandTransform = null;

	/// <summary>
	/// Bones used as anchors for buff effects (toes, spine, fingers) and for the coin-drop
	/// position.
	/// </summary>
	Transform m_KeeperSpine1 = null;
	Transform m_KeeperLToeNub = null;
	Transform m_KeeperRToeNub = null;
	Transform m_KeeperLFinger = null;
	Transform m_KeeperRFinger = null;


	/// <summary>
	/// Rest z rotations in degrees of the arm and hand bones, read once in InitKeeper3DObject.
	/// </summary>
	float m_KeeperRightArmInitRotation = 0.0f;
	float m_KeeperLeftArmInitRotation = 0.0f;
	float m_KeeperRightHandInitRotation = 0.0f;
	float m_KeeperLeftHandInitRotation = 0.0f;

	/// <summary>
	/// Physics rig; arm and hand positions are treated as offsets in the body's space by UpdateArm
	/// and UpdateHand.
	/// </summary>
	public TALDELOR.CLHSPhysicsObject2D m_KeeperBody = new TALDELOR.CLHSPhysicsObject2D();
	public TALDELOR.CLHSPhysicsObject2D m_KeeperRightArm = new TALDELOR.CLHSPhysicsObject2D();
	public TALDELOR.CLHSPhysicsObject2D m_KeeperLeftArm = new TALDELOR.CLHSPhysicsObject2D();
	public TALDELOR.CLHSPhysicsObject2D m_KeeperRightHand = new TALDELOR.CLHSPhysicsObject2D();
	public TALDELOR.CLHSPhysicsObject2D m_KeeperLeftHand = new TALDELOR.CLHSPhysicsObject2D();

	// physics flags
	public bool m_IsJumping = false;
	public bool m_IsSliding = false;
	/// <summary>
	/// Set by GrapBall; it drives the Grapped animator flag except on the total-result screen.
	/// </summary>
	public bool m_BallGrapped = false;

	/// <summary>
	/// Seconds since the dive started; gravity is kept low while this is below m_PredictedGoalTime.
	/// </summary>
	TALDELOR.StrTALDELORFixedPoint m_JumpTime;

	//--------------------------------------------------
	// member functions
	//--------------------------------------------------
	public CGNKeeper(
		CGNTeam owner
		, CGNComputing computing)
	{
		// The rig below is fixed for the keeper's lifetime: body 60, each arm 5 and each hand 2 in
		// weight, with arms as rectangles and hands as circles, all attached as sons of the body.
		m_Owner = owner;

		m_Computing = computing;

		m_KeeperBody.m_ShapeType = TALDELOR.CLHSPhysicsObject2D.EShapeType.SHAPE_RECTANGLE;
		m_KeeperBody.m_Weight = new TALDELOR.StrTALDELORFixedPoint(60);

		SetCollisionDataForKeeper(m_KeeperBody);

		// Sizes, positions and nicknames are left for InitPhysics and SetKeeperArmHandSize,
		// because they depend on templates and scale.
		m_KeeperBody.AddSon(m_KeeperRightArm);
		m_KeeperRightArm.m_ShapeType = TALDELOR.CLHSPhysicsObject2D.EShapeType.SHAPE_RECTANGLE;
		m_KeeperRightArm.m_Weight = new TALDELOR.StrTALDELORFixedPoint(5);

		SetCollisionDataForKeeper(m_KeeperRightArm);


		m_KeeperBody.AddSon(m_KeeperLeftArm);
		m_KeeperLeftArm.m_ShapeType = TALDELOR.CLHSPhysicsObject2D.EShapeType.SHAPE_RECTANGLE;
		m_KeeperLeftArm.m_Weight = m_KeeperRightArm.m_Weight;

		SetCollisionDataForKeeper(m_KeeperLeftArm);


		m_KeeperBody.AddSon(m_KeeperRightHand);
		m_KeeperRightHand.m_ShapeType = TALDELOR.CLHSPhysicsObject2D.EShapeType.SHAPE_CIRCLE;
		m_KeeperRightHand.m_Weight = new TALDELOR.StrTALDELORFixedPoint(2);

		SetCollisionDataForKeeper(m_KeeperRightHand);


		m_KeeperBody.AddSon(m_KeeperLeftHand);
		m_KeeperLeftHand.m_ShapeType = TALDELOR.CLHSPhysicsObject2D.EShapeType.SHAPE_CIRCLE;
		m_KeeperLeftHand.m_Weight = m_KeeperRightHand.m_Weight;

		SetCollisionDataForKeeper(m_KeeperLeftHand);

	}

	/// <summary>
	/// Shared defence collision settings are applied first, and the fields assigned after it
	/// replace whatever that call set: keeper collision type and mask, user-controlled movement,
	/// elasticity of one half, and a non-static body.
	/// </summary>
	public static void SetCollisionDataForKeeper(TALDELOR.CLHSPhysicsObject2D pobj)
	{
		CGNComputing.SetCollisionDataForDefence(pobj);
		pobj.m_CollisionType = (uint)CGNComputing.ECollideType.KEEPER_BODY;
		pobj.m_CollisionMask = (uint)(ECollideFlag.KEEPER);
		pobj.m_UserControl = true;
		pobj.m_ElasticFactor = TALDELOR.StrTALDELORFixedPoint.s_One/2;
		pobj.m_Static = false;
	}

	/// <summary>
	/// Drops the bone references before the base disposal so no stale transform is held.
	/// </summary>
	public override void Dispose()
	{
		m_KeeperRightArmTransform = m_KeeperLeftArmTransform = null;
		m_KeeperRightHandTransform = m_KeeperLeftHandTransform = null;
		m_KeeperSpine1 = m_KeeperLToeNub = m_KeeperRToeNub = m_KeeperLFinger = m_KeeperRFinger = null;
		base.Dispose();
	}

	/// <summary>
	/// Reactivates the game objects if they were deactivated. It then toggles rendering and the
	/// body's physics together, returning early when the renderer already matches the request, so
	/// m_KeeperBody.m_Enabled is only written when visibility changes.
	/// </summary>
	public void SetActive(bool data)
	{
		if(data && !m_BodyGameObject.activeInHierarchy)
		{
			SetActiveGameObjects(true);
		}

		if(m_BodyRenderer.enabled == data) return;
		SetActiveVisualOnly(data);
		m_KeeperBody.m_Enabled = data;
	}

	/// <summary>
	/// Full reset for a new round. The 3D lookup must come first because InitPhysics and the arm
	/// sizing read the model and templates. UpdateKeeper(0) in READY places the hands at the arm
	/// tips, the team scale is then applied, and the keeper is left hidden until an update shows
	/// it.
	/// </summary>
	public void Init()
	{
		m_AutoDefenceStarted = false;
		// -1 clears any user defence start time, so only the ball-depth trigger can start the
		// defence.
		m_DefenceStartTime.SetData(-1);

		InitKeeper3DObject();

		InitPhysics();
		InitPositionAndRotation();
		InitAnimation();

		ChangeStatus(EStatus.STATUS_READY);
		UpdateKeeper(TALDELOR.StrTALDELORFixedPoint.s_Zero);
		InitScaleWithTeamData();

		SetActive(false);
	}

	/// <summary>
	/// Scale comes from the team's stat data, and SetScale re-sizes arms and hands with it.
	/// </summary>
	public void InitScaleWithTeamData()
	{
		SetScale(m_Owner.m_Stat.m_Data.m_KeeperScale);
	}

	/// <summary>
	/// The factor is stored before the base call and the arm/hand resize, because
	/// SetKeeperArmHandSize multiplies by m_ScaleFactor.
	/// </summary>
	public override void SetScale(TALDELOR.StrTALDELORFixedPoint data)
	{
		m_ScaleFactor = data;
		base.SetScale(data);
		SetKeeperArmHandSize(m_ArmLengthFactor, m_HandRadFactor);
	}


	/// <summary>
	/// Searches the whole body hierarchy by bone name and throws if the bone is missing, so a model
	/// without these bones fails at Init rather than later.
	/// </summary>
	void FindBodyParts(ref Transform transform, string name)
	{
		transform = TALDELOR.CLHSUtilFuncs.FindTransformRecursively(m_BodyGameObject.transform, name);
		if (transform == null)
		{
			throw new TALDELOR.CLHSThrowCommon(name + " not found.");
		}
	}


	void InitKeeper3DObject()
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;


		// InitCharacter must run first, because it provides m_BodyGameObject, which every bone
		// lookup below searches.
		InitCharacter(m_Owner);

		// The IK component gets the same upper-arm bones as the keeper's own arm transforms.
		FindBodyParts(ref m_IK.m_RightArmTransform, "Bip01 R UpperArm");
		FindBodyParts(ref m_IK.m_LeftArmTransform, "Bip01 L UpperArm");

		FindBodyParts(ref m_KeeperRightArmTransform, "Bip01 R UpperArm");
		m_KeeperRightArmInitRotation = m_KeeperRightArmTransform.localRotation.eulerAngles.z;

		FindBodyParts(ref m_KeeperLeftArmTransform, "Bip01 L UpperArm");
		m_KeeperLeftArmInitRotation = m_KeeperLeftArmTransform.localRotation.eulerAngles.z;

		FindBodyParts(ref m_KeeperRightHandTransform, "Bip01 R Hand");
		m_KeeperRightHandInitRotation = m_KeeperRightHandTransform.localRotation.eulerAngles.z;

		FindBodyParts(ref m_KeeperLeftHandTransform, "Bip01 L Hand");
		m_KeeperLeftHandInitRotation = m_KeeperLeftHandTransform.localRotation.eulerAngles.z;

		FindBodyParts(ref m_KeeperSpine1, "Bip01 Spine1");
		FindBodyParts(ref m_KeeperLToeNub, "Bip01 L Toe0Nub");
		FindBodyParts(ref m_KeeperRToeNub, "Bip01 R Toe0Nub");
		FindBodyParts(ref m_KeeperLFinger, "Bip01 L Finger1");
		FindBodyParts(ref m_KeeperRFinger, "Bip01 R Finger1");
		// The model starts at the keeper spot, and its resulting z rotation becomes the base angle
		// used by SetupKeeperTransform.
		m_BodyGameObject.transform.localPosition = s_KeeperStartPosition.GetVector3();
		m_KeeperInitRotation = m_BodyGameObject.transform.localRotation.eulerAngles.z;

		InitBodyEffects();

		InitAnimation();
	}

	/// <summary>
	/// Clears previous body effects, then creates seven paused effects attached to bones: kick
	/// booster and regulator on each toe, hawk eye on the spine, and magic hand on each finger.
	/// UpdateEffects later resumes or pauses each one from the buff state.
	/// </summary>
	public void InitBodyEffects()
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;

		ClearBodyEffects();

		m_KickBoosterEffectTemplate = TALDELOR.CLHSEffectTemplateBase.GetOrLoadEffectTemplate(new TALDELOR.CLHSIndexedString("BuffKickBooster"));
		m_RegulatorEffectTemplae = TALDELOR.CLHSEffectTemplateBase.GetOrLoadEffectTemplate(new TALDELOR.CLHSIndexedString("BuffRegulator"));
		m_HawkEyeEffectTemplate = TALDELOR.CLHSEffectTemplateBase.GetOrLoadEffectTemplate(new TALDELOR.CLHSIndexedString("BuffHawkEye"));
		m_MagicHandffectTemplate = TALDELOR.CLHSEffectTemplateBase.GetOrLoadEffectTemplate(new TALDELOR.CLHSIndexedString("BuffMagicHand"));

		TALDELOR.CLHSEffectBase effect;

		effect = m_KickBoosterEffectTemplate.m_Type.CreateInstance(stageclient.m_Owner.m_EffectManager);
		effect.SetTemplate(m_KickBoosterEffectTemplate);
		effect.m_ParentTransform = m_KeeperLToeNub;
		// Starting then pausing at once makes the effect exist, ready for UpdateEffects to Resume,
		// without showing it until the buff is on.
		effect.Start();
		effect.Pause();
		m_BodyEffects.Add(effect);


		effect = m_KickBoosterEffectTemplate.m_Type.CreateInstance(stageclient.m_Owner.m_EffectManager);
		effect.SetTemplate(m_KickBoosterEffectTemplate);
		effect.m_ParentTransform = m_KeeperRToeNub;
		effect.Start();
		effect.Pause();
		m_BodyEffects.Add(effect);


		effect = m_RegulatorEffectTemplae.m_Type.CreateInstance(stageclient.m_Owner.m_EffectManager);
		effect.SetTemplate(m_RegulatorEffectTemplae);
		effect.m_ParentTransform = m_KeeperLToeNub;
		effect.Start();
		effect.Pause();
		m_BodyEffects.Add(effect);


		effect = m_RegulatorEffectTemplae.m_Type.CreateInstance(stageclient.m_Owner.m_EffectManager);
		effect.SetTemplate(m_RegulatorEffectTemplae);
		effect.m_ParentTransform = m_KeeperRToeNub;
		effect.Start();
		effect.Pause();
		m_BodyEffects.Add(effect);


		effect = m_HawkEyeEffectTemplate.m_Type.CreateInstance(stageclient.m_Owner.m_EffectManager);
		effect.SetTemplate(m_HawkEyeEffectTemplate);
		effect.m_ParentTransform = m_KeeperSpine1;
		effect.Start();
		effect.Pause();
		m_BodyEffects.Add(effect);


		effect = m_MagicHandffectTemplate.m_Type.CreateInstance(stageclient.m_Owner.m_EffectManager);
		effect.SetTemplate(m_MagicHandffectTemplate);
		effect.m_ParentTransform = m_KeeperLFinger;
		effect.Start();
		effect.Pause();
		m_BodyEffects.Add(effect);


		effect = m_MagicHandffectTemplate.m_Type.CreateInstance(stageclient.m_Owner.m_EffectManager);
		effect.SetTemplate(m_MagicHandffectTemplate);
		effect.m_ParentTransform = m_KeeperRFinger;
		effect.Start();
		effect.Pause();
		m_BodyEffects.Add(effect);
	}


	/// <summary>
	/// Resets the body shape, flags and arms for a new attempt. The rectangle spans x from -w/2 to
	/// w/2 and y from 0 to h, so the body's position is its bottom centre; with a body width of 0.5
	/// and a scale of 1.2, for example, it spans x -0.3 to 0.3.
	/// </summary>
	public void InitPhysics()
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;

		TALDELOR.StrTALDELORFixedPoint w = m_Owner.m_BodyTemplate.m_BodyWidth * m_ScaleFactor;
		TALDELOR.StrTALDELORFixedPoint h = m_Owner.m_BodyTemplate.m_BodyHeight * m_ScaleFactor;

		m_KeeperBody.m_Nickname = m_Owner.m_Nickname + "Body";
		m_KeeperBody.m_Velocity = TALDELOR.StrTALDELORFixedVector3.zero;
		m_KeeperBody.m_Rectangle = new TALDELOR.StrTALDELORFixedRect(-w / 2, TALDELOR.StrTALDELORFixedPoint.s_Zero, w, h);
		m_KeeperBody.m_EdgeRadius = m_Owner.m_BodyTemplate.m_BodyEdgeRad;

		// the current keeper faces the opposite direction
		if (stageclient != null && stageclient.m_Computing != null
			&& stageclient.m_Computing.m_CurrentKeeper == this)
		{
			// Only the model is turned by 180° about y for the current keeper; the physics
			// rotation is set separately in InitPositionAndRotation.
			Vector3 kr = m_BodyGameObject.transform.localRotation.eulerAngles;
			kr.y = 180;
			m_BodyGameObject.transform.localRotation = Quaternion.Euler(kr);
		}

		// Clearing the jump, slide and catch flags here means a restarted attempt never inherits a
		// dive from the previous one.
		m_IsJumping = false;
		m_IsSliding = false;
		m_BallGrapped = false;

		InitArmHand();
	}

	/// <summary>
	/// Places the shoulders mirrored about the body's centre line at the template arm position
	/// times scale, zeroes arm and hand motion, and then sizes the arms and places the hands
	/// through SetKeeperArmHandSize.
	/// </summary>
	public void InitArmHand()
	{
		TALDELOR.StrTALDELORFixedVector3 pos = TALDELOR.StrTALDELORFixedVector3.zero;
		TALDELOR.StrTALDELORFixedVector3 npos = TALDELOR.StrTALDELORFixedVector3.zero;

		pos.Set(m_Owner.m_BodyTemplate.m_ArmPosition.x, m_Owner.m_BodyTemplate.m_ArmPosition.y, TALDELOR.StrTALDELORFixedPoint.s_Zero);
		npos.Set(-m_Owner.m_BodyTemplate.m_ArmPosition.x, m_Owner.m_BodyTemplate.m_ArmPosition.y, TALDELOR.StrTALDELORFixedPoint.s_Zero);
		pos.Mul(m_ScaleFactor);
		npos.Mul(m_ScaleFactor);

		m_KeeperRightArm.m_Nickname = m_Owner.m_Nickname + "RArm";
		m_KeeperRightArm.m_Position = pos;
		m_KeeperRightArm.m_Rotation = TALDELOR.StrTALDELORFixedVector3.zero;
		m_KeeperRightArm.m_Velocity = TALDELOR.StrTALDELORFixedVector3.zero;

		m_KeeperLeftArm.m_Nickname = m_Owner.m_Nickname + "LArm";
		m_KeeperLeftArm.m_Position = npos;
		m_KeeperLeftArm.m_Rotation = TALDELOR.StrTALDELORFixedVector3.zero;
		m_KeeperLeftArm.m_Velocity = TALDELOR.StrTALDELORFixedVector3.zero;

		m_KeeperRightHand.m_Nickname = m_Owner.m_Nickname + "RHand";
		m_KeeperRightHand.m_Rotation = TALDELOR.StrTALDELORFixedVector3.zero;
		m_KeeperRightHand.m_Velocity = TALDELOR.StrTALDELORFixedVector3.zero;

		m_KeeperLeftHand.m_Nickname = m_Owner.m_Nickname + "LHand";
		m_KeeperLeftHand.m_Rotation = TALDELOR.StrTALDELORFixedVector3.zero;
		m_KeeperLeftHand.m_Velocity = TALDELOR.StrTALDELORFixedVector3.zero;

		SetKeeperArmHandSize(m_ArmLengthFactor, m_HandRadFactor);
	}

	/// <summary>
	/// When this character is the current kicker its body sits at the kicker start with no
	/// rotation. Otherwise it sits at the keeper spot turned by π about y. The stage singleton and
	/// its computing object are dereferenced without checks.
	/// </summary>
	public void InitPositionAndRotation()
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;

		if (stageclient.m_Computing.m_CurrentKicker == this)
		{
			m_KeeperBody.m_Position = new TALDELOR.StrTALDELORFixedVector3(CGNComputing.s_KickerStartPosition);
			m_KeeperBody.m_Rotation = new TALDELOR.StrTALDELORFixedVector3(TALDELOR.StrTALDELORFixedPoint.s_Zero, TALDELOR.StrTALDELORFixedPoint.s_Zero, TALDELOR.StrTALDELORFixedPoint.s_Zero);
		}
		else
		{
			m_KeeperBody.m_Position = s_KeeperStartPosition;
			m_KeeperBody.m_Rotation = new TALDELOR.StrTALDELORFixedVector3(TALDELOR.StrTALDELORFixedPoint.s_Zero, TALDELOR.StrTALDELORFixedPoint.s_PI, TALDELOR.StrTALDELORFixedPoint.s_Zero);
		}
	}


	/// <summary>
	/// Arm length scales with both the length factor and the scale, while arm width only follows
	/// the scale, and the hand edge radius is left unscaled. Example: arm length 0.6, factor 1.5
	/// and scale 1 give a 0.9-long arm, with the hand centre placed 0.9 above the shoulder.
	/// </summary>
	public void SetKeeperArmHandSize(TALDELOR.StrTALDELORFixedPoint lengthfactor, TALDELOR.StrTALDELORFixedPoint handfactor)
	{
		TALDELOR.StrTALDELORFixedPoint arm = m_Owner.m_BodyTemplate.m_ArmLength * lengthfactor * m_ScaleFactor;
		TALDELOR.StrTALDELORFixedPoint width = m_Owner.m_BodyTemplate.m_ArmWidth * m_ScaleFactor;
		TALDELOR.StrTALDELORFixedPoint handrad = m_Owner.m_GlovesTemplate.m_HandRad * handfactor * m_ScaleFactor;
		TALDELOR.StrTALDELORFixedPoint handedgerad = m_Owner.m_GlovesTemplate.m_HandEdgeRad;
		m_KeeperRightArm.m_Rectangle.Set(
			-width / 2
			, TALDELOR.StrTALDELORFixedPoint.s_Zero
			, width, arm);
		// An edge radius of half the width rounds the arm rectangle into a capsule.
		m_KeeperRightArm.m_EdgeRadius = width / 2;

		TALDELOR.StrTALDELORFixedVector3 ppos = m_KeeperRightArm.m_Position;
		ppos.y += arm;
		m_KeeperRightHand.m_Position = ppos;
		m_KeeperRightHand.m_Radius = handrad;
		m_KeeperRightHand.m_EdgeRadius = handedgerad;

		// The left arm copies the right arm's size, so both sides always match.
		m_KeeperLeftArm.m_Rectangle = m_KeeperRightArm.m_Rectangle;
		m_KeeperLeftArm.m_EdgeRadius = m_KeeperRightArm.m_EdgeRadius;

		ppos = m_KeeperLeftArm.m_Position;
		ppos.y += arm;
		m_KeeperLeftHand.m_Position = ppos;
		m_KeeperLeftHand.m_Radius = handrad;
		m_KeeperLeftHand.m_EdgeRadius = handedgerad;
	}


	/// <summary>
	/// Predicts where the ball crosses the goal plane z = 0. It returns false when the ball is not
	/// moving toward the goal (vz &lt;= 0) or is already at or past it (z &gt;= 0). Example: z =
	/// -11 and vz = 22 give 0.5 s; x = 0 and vx = 4 give a target x of 2. Height uses the ballistic
	/// y + vy·t − g·t²/2, where g is s_G times the ball's m_GRatio.
	/// </summary>
	public bool ComputeBallTarget(out TALDELOR.StrTALDELORFixedVector3 target, 
		out TALDELOR.StrTALDELORFixedPoint predictedgoaltime, bool userdefencetarget)
	{
		target = TALDELOR.StrTALDELORFixedVector3.zero;
		predictedgoaltime = TALDELOR.StrTALDELORFixedPoint.s_Zero;

		// get ball ref val
		TALDELOR.StrTALDELORFixedVector3 bpos = m_Computing.m_Ball.m_ActualPosition; // first, defence by actual position & predict by current velocity
		TALDELOR.StrTALDELORFixedVector3 bvel = m_Computing.m_Ball.m_ActualVelocity;
		// Both checks also guarantee that predictedgoaltime below is positive, so the later
		// divisions by it are valid.
		if (bvel.z <= 0 || bpos.z >= 0)
		{
			return false;
		}

		// compute goal time
		predictedgoaltime = -bpos.z / bvel.z;

		// compute ball target
		if (userdefencetarget)
		{
			target.x = m_DefenceTarget.x;
		}
		else
		{
			target.x = bpos.x + bvel.x * predictedgoaltime;
		}

		if (predictedgoaltime > 10) // over 10 seconds, then the ball is far enough from keeper
		{
			target.y.SetData(0);
		}
		else
		{
			if (userdefencetarget)
			{
				target.y = m_DefenceTarget.y;
			}
			else
			{
				target.y = bpos.y + bvel.y * predictedgoaltime - TALDELOR.StrTALDELORFixedPoint.s_G * m_Computing.m_Ball.m_GRatio * predictedgoaltime * predictedgoaltime / 2;
			}
			// Targets below ground are clamped to zero height.
			if (target.y <= 0)
			{
				target.y.SetData(0);
			}
		}
		target.z.SetData(0);

		return true;
	}

	/// <summary>
	/// Chooses the keeper's reaction. If the target is within reach height (arm height plus arm
	/// length plus hand radius, from the unscaled templates) and a full-speed run covers the x gap
	/// in time, the keeper runs. Otherwise it dives. It does nothing unless play is running, and
	/// unless forced it ignores the ball until it passes the auto-defence depth.
	/// </summary>
	public void FindProperKeeperBehavior(bool force, bool userdefencetarget)
	{
		if (m_Computing.m_Status != CGNComputing.EStatus.STATUS_PLAYING)
		{
			return;
		}

		if (!force && m_Computing.m_Ball.m_ActualPosition.z < s_AutoDefenceBallZPosition)
		{
			return;
		}

		TALDELOR.StrTALDELORFixedVector3 kpos = m_KeeperBody.m_ActualPosition;
		TALDELOR.StrTALDELORFixedVector3 pos = m_Computing.m_Ball.m_ActualPosition;
		TALDELOR.StrTALDELORFixedVector3 vel = m_Computing.m_Ball.m_ActualVelocity;
		TALDELOR.StrTALDELORFixedVector3 target = TALDELOR.StrTALDELORFixedVector3.zero;

		// Within two ball radii of the goal plane the ball is treated as arriving now: the target
		// is the ball itself and the predicted time is zero.
		if (TALDELOR.CLHSFixedPointMath.Abs(pos.z) <= CGNComputing.s_BallRadius * 2) // when ball is hit
		{
			target = pos;
			m_PredictedGoalTime = TALDELOR.StrTALDELORFixedPoint.s_Zero;

			// fist punch only when the ball is in goal posts
			if (pos.x < CGNComputing.s_GoalRect.x || pos.x > CGNComputing.s_GoalRect.xMax) return;
			if (m_Computing.m_KeeperOrGoalPostHit && pos.y > (CGNComputing.s_GoalRect.yMax + CGNComputing.s_BallRadius)) return;

			// if not, simply catch it
			if (TALDELOR.CLHSFixedPointMath.Abs(target.x - kpos.x) < m_KeeperBody.m_Rectangle.width/3)
			{
				ChangeStatus(EStatus.STATUS_STAND);
				return;
			}
		}
		else
		{
			if (!ComputeBallTarget(out target, out m_PredictedGoalTime, userdefencetarget))
			{
				return;
			}
		}

		target.z.SetData(0);

		TALDELOR.StrTALDELORFixedPoint xdiff = TALDELOR.CLHSFixedPointMath.Abs(target.x - kpos.x);

		bool autodefence = false;
		if(target.y <= m_Owner.m_BodyTemplate.m_ArmPosition.y + m_Owner.m_BodyTemplate.m_ArmLength + m_Owner.m_GlovesTemplate.m_HandRad)
		{
			// Example: a run speed of 5 and 0.5 s cover 2.5 units, so a 2-unit gap means running.
			// The run is always at full speed, with only the sign taken from the division.
			if (m_Owner.m_Stat.m_Data.m_KeeperRunSpeed * m_PredictedGoalTime >= xdiff)
			{
				ChangeStatus(EStatus.STATUS_RUNNING);
				TALDELOR.StrTALDELORFixedPoint tmpx = (target.x - kpos.x) / m_PredictedGoalTime;
				if (tmpx > 0)
				{
					tmpx = m_Owner.m_Stat.m_Data.m_KeeperRunSpeed;
				}
				else
				{
					tmpx = -m_Owner.m_Stat.m_Data.m_KeeperRunSpeed;
				}
				m_KeeperBody.m_Velocity = new TALDELOR.StrTALDELORFixedVector3(tmpx, TALDELOR.StrTALDELORFixedPoint.s_Zero, TALDELOR.StrTALDELORFixedPoint.s_Zero);
				m_RunningTargetX = target.x;
			}
			else
			{
				autodefence = true;
			}
		}
		else
		{
			autodefence = true;
		}

		// Diving sets both the jump and slide flags; UpdateKeeper clears them on landing and when
		// the slide stops.
		if (autodefence)
		{
			ChangeStatus(EStatus.STATUS_DEFENCE);
			m_IsJumping = true;
			m_IsSliding = true;
			m_JumpTime = TALDELOR.StrTALDELORFixedPoint.s_Zero;

			TALDELOR.StrTALDELORFixedVector3 velocity;
			TALDELOR.StrTALDELORFixedPoint angle;
			TALDELOR.StrTALDELORFixedVector2 u = new TALDELOR.StrTALDELORFixedVector2(target.x - kpos.x, target.y - kpos.y);
			// The dive never aims below the keeper's own height.
			if (u.y < 0)
			{
				u.y.SetData(0);
			}

			// With no time left the keeper leaps at full jump speed straight along the direction
			// to the target.
			if (m_PredictedGoalTime == 0)
			{
				angle = TALDELOR.CLHSFixedPointMath.ATan2(u.y, u.x);
				velocity = new TALDELOR.StrTALDELORFixedVector3(TALDELOR.CLHSFixedPointMath.Cos(angle),
					TALDELOR.CLHSFixedPointMath.Sin(angle),
					TALDELOR.StrTALDELORFixedPoint.s_Zero);
				velocity.Mul(m_Owner.m_Stat.m_Data.m_KeeperJumpSpeed);
			}
			else
			{
				// The body's own height already reaches part of the way, so only the remaining
				// distance is covered within the predicted time. If the target is within one body
				// height the velocity stays zero and the keeper only tilts.
				TALDELOR.StrTALDELORFixedPoint disth = u.Magnitude();
				TALDELOR.StrTALDELORFixedPoint heightfactor = m_KeeperBody.m_Rectangle.height;

				velocity = TALDELOR.StrTALDELORFixedVector3.zero;
				if (disth < heightfactor)
				{
					angle = TALDELOR.CLHSFixedPointMath.ATan2(u.y, u.x);
				}
				else
				{
					// Example: u = (3, 1) has length about 3.16; with a height of 1.8 it shrinks
					// to about (1.29, 0.43), and over 0.5 s that gives about (2.58, 0.86), a speed
					// of about 2.72. A jump speed of 2 scales it by 2/2.72.
					u.Mul((disth - heightfactor) / disth);
					velocity.x = u.x / m_PredictedGoalTime;
					velocity.y = u.y / m_PredictedGoalTime;
					angle = TALDELOR.CLHSFixedPointMath.ATan2(velocity.y, velocity.x);
					TALDELOR.StrTALDELORFixedPoint speed = velocity.Magnitude();
					if (speed > m_Owner.m_Stat.m_Data.m_KeeperJumpSpeed)
					{
						velocity.Mul(m_Owner.m_Stat.m_Data.m_KeeperJumpSpeed / speed);
					}
				}
			}
			m_KeeperBody.m_Velocity = velocity;
			// Turns the body to lie along the dive direction: an angle of π/2 (straight up) gives
			// rotation 0, and an angle of 0 (flat toward +x) gives -π/2.
			m_KeeperBody.m_Rotation.z = -(TALDELOR.StrTALDELORFixedPoint.s_PIDiv2 - angle);
			m_RunningTargetX = target.x;
		}
		else
		{
			m_IsJumping = false;
			m_IsSliding = false;
		}
	}

	/// <summary>
	/// Places this character at the kicker start, both in physics and on the model, and refreshes
	/// the kicker animation once.
	/// </summary>
	public void StartKicker()
	{
		m_KeeperBody.m_Position.SetData(CGNComputing.s_KickerStartPosition);
		m_BodyGameObject.transform.localPosition = CGNComputing.s_KickerStartPosition.GetVector3();
		m_BodyGameObject.transform.localRotation = Quaternion.identity;
		InitAnimation();
		UpdateKicker();
	}

	/// <summary>
	/// Resets the rig, then works out the dive from m_PredictedBallVelocity by putting it into the
	/// ball temporarily, with a zero-time ball update in between, before the original velocity is
	/// restored.
	/// </summary>
	public void StartKeeper(bool usedefencetarget)
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;

		InitPhysics();
		InitPositionAndRotation();
		InitAnimation();
		UpdateKeeperAnimation();

		// to find target x by current ball
		TALDELOR.StrTALDELORFixedVector3 backupBallVelocity = m_Computing.m_Ball.m_Velocity;
		m_Computing.m_Ball.m_Velocity = m_PredictedBallVelocity;
		m_Computing.m_Ball.Update(TALDELOR.StrTALDELORFixedPoint.s_Zero, true);

		// Written directly rather than through ChangeStatus, and FindProperKeeperBehavior then
		// replaces it with RUNNING, DEFENCE or STAND, or leaves it when the ball gives no target.
		m_Status = EStatus.STATUS_STAND;
		FindProperKeeperBehavior(true, usedefencetarget);

		m_Computing.m_Ball.m_Velocity = backupBallVelocity;

		// Raised arm pose set after the reaction has been computed.
		m_KeeperRightArm.m_Rotation.z = TALDELOR.StrTALDELORFixedPoint.s_PI * 5 / 6;
		m_KeeperLeftArm.m_Rotation.z = -TALDELOR.StrTALDELORFixedPoint.s_PI * 5 / 6;
	}


	/// <summary>
	/// Copies the physics position and rotation onto a bone, converting radians to degrees around
	/// the bone's rest angle. While the Animator is playing the standing state during
	/// STATUS_STANDING, the rest angle alone is used.
	/// </summary>
	void SetupKeeperTransform(Transform transform, TALDELOR.CLHSPhysicsObject2D pobj, float initrotation)
	{
		transform.localPosition = pobj.m_Position.GetVector3();
		Vector3 prr = transform.localRotation.eulerAngles;

		if(m_Status == EStatus.STATUS_STANDING)
		{
			if(m_Animator.GetCurrentAnimatorStateInfo(0).nameHash == m_AnimNameHash_Standing)
			{
				prr.z = initrotation;
			}
			else
			{

				prr.z = initrotation - (float)pobj.m_Rotation.z * Mathf.Rad2Deg;
			}
		}
		else
		{
			prr.z = initrotation - (float)pobj.m_Rotation.z * Mathf.Rad2Deg;
		}

		transform.localRotation = Quaternion.Euler(prr);
	}


	/// <summary>
	/// Every status change restarts the status timer, which the lie and stand delays measure
	/// against.
	/// </summary>
	public void ChangeStatus(EStatus status)
	{
		m_Status = status;
		m_StatusTime = TALDELOR.StrTALDELORFixedPoint.s_Zero;
	}

	/// <summary>
	/// Stops a run or ends a reaction. Velocity is only cleared when not airborne, so a dive keeps
	/// its momentum. A keeper lying flat goes to STANDING so it gets up first; every other status
	/// goes to STAND.
	/// </summary>
	public void SetBreak()
	{
		if (!m_IsJumping)
		{
			m_KeeperBody.m_Velocity = TALDELOR.StrTALDELORFixedVector3.zero;
		}
		if (m_Status == EStatus.STATUS_LIE)
		{
			m_Status = EStatus.STATUS_STANDING;
		}
		else
		{
			m_Status = EStatus.STATUS_STAND;
		}
		m_StatusTime = TALDELOR.StrTALDELORFixedPoint.s_Zero;
	}

	/// <summary>
	/// Points the arm at the ball. The ball is moved into the body's space and made relative to the
	/// shoulder, and ATan2(x, y) measures the angle from the arm's +y length axis, so a ball
	/// straight above gives 0.
	/// </summary>
	void UpdateArm(TALDELOR.CLHSPhysicsObject2D arm)
	{
		TALDELOR.StrTALDELORFixedVector3 bpos = m_Computing.m_Ball.m_ActualPosition;
		m_KeeperBody.IntoMyWorldSpace(ref bpos, ref bpos, false);
		bpos -= arm.m_Position;
		arm.m_Rotation.z = TALDELOR.CLHSFixedPointMath.ATan2(bpos.x, bpos.y);
	}

	/// <summary>
	/// Puts the hand at the arm tip by rotating (0, arm length) by the arm's angle and adding the
	/// shoulder position.
	/// </summary>
	void UpdateHand(TALDELOR.CLHSPhysicsObject2D arm, TALDELOR.CLHSPhysicsObject2D hand)
	{
		TALDELOR.StrTALDELORFixedVector3 ap = TALDELOR.StrTALDELORFixedVector3.zero;
		ap.y = arm.m_Rectangle.height;
		TALDELOR.CLHSFixedPointMath.ComputeZRotation(ref ap, ref ap, arm.m_Rotation.z);
		hand.m_Position = ap + arm.m_Position;
	}

	/// <summary>
	/// Nothing is toggled while the model is hidden. Otherwise each effect resumes or pauses to
	/// follow its buff, matched by template reference.
	/// </summary>
	void UpdateEffects()
	{
		if(!m_BodyGameObject.activeInHierarchy || !m_BodyRenderer.enabled) return;

		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
		for (int i = 0; i < m_BodyEffects.Count; ++i)
		{
			TALDELOR.CLHSEffectBase e = m_BodyEffects[i];

			if (e.m_Template == m_KickBoosterEffectTemplate)
			{
				if (m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_KICKBOOST).IsEnabled())
				{
					e.Resume();
				}
				else
				{
					e.Pause();
				}
			}
			else if (e.m_Template == m_RegulatorEffectTemplae)
			{
				if (m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_REGULATOR).IsEnabled())
				{
					e.Resume();
				}
				else
				{
					e.Pause();
				}
			}
			else if (e.m_Template == m_HawkEyeEffectTemplate)
			{
				// hawkeye buff is disabled if the player is me
				if (this != stageclient.m_MyKeeper &&
					m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_HAWKEYE).IsEnabled())
				{
					e.Resume();
				}
				else
				{
					e.Pause();
				}

			}
			else if (e.m_Template == m_MagicHandffectTemplate)
			{
				if (m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_MAGICHAND).IsEnabled())
				{
					e.Resume();
				}
				else
				{
					e.Pause();
				}
			}
		}
	}

	/// <summary>
	/// The booster kick motion is used when either the kick-boost or the regulator buff is on.
	/// </summary>
	bool IsSpecialKickMotion()
	{
		if (m_Owner == null) return false;

		return m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_KICKBOOST).IsEnabled()
			|| m_Owner.m_Stat.m_BuffManager.GetBuff(CGNBuffBase.EType.BUFF_REGULATOR).IsEnabled();
	}

	/// <summary>
	/// Keeps the team-setting animations in step with the waiting panel. While the panel is visible
	/// the model is drawn only during the player-join animation state.
	/// </summary>
	public void UpdateInTeamSetting()
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
		if (stageclient == null) return;

		CGNTeamManagerBase teammanager = (CGNTeamManagerBase)TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		if (teammanager == null) return;

		if (stageclient.m_WaitingPanel.activeInHierarchy)
		{
			SetActiveVisualOnly(m_Animator.GetCurrentAnimatorStateInfo(0).nameHash == m_AnimNameHash_PlayerJoin);
		}

		m_Animator.SetBool(m_AnimParamID_TeamSetting, stageclient.m_WaitingPanel.activeInHierarchy);
		m_Animator.SetFloat(m_AnimParamID_MeOrEnemy, (m_Owner == teammanager.m_MyPlayer) ? 0 : 1); // 0 for me, 1 for enemy
		m_Animator.SetFloat(m_AnimParamID_Tired, CGNSaveData.GetFatigueLevel(m_Owner.m_Stat.m_Fatigue));
	}

	/// <summary>
	/// Positions and animates this character as the kicker from the owner's status. On devices with
	/// fewer than four processors the Animator is switched off while the local keeper is defending
	/// during the compute phase.
	/// </summary>
	public void UpdateKicker()
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
		if (stageclient != null
			 && stageclient.m_Computing != null && stageclient.m_Computing.m_Status == CGNComputing.EStatus.STATUS_PLAYING
			 && stageclient.m_Status == CGNStageBase.EStatus.STATUS_COMPUTE
			 && stageclient.m_MyKeeper == stageclient.m_Computing.m_CurrentKeeper && SystemInfo.processorCount < 4)
		{
			m_Animator.enabled = false;
			return;
		}
		else
		{
			m_Animator.enabled = true;
		}


		// Most pre-kick phases pin the model at the kicker start; during the kick intro it is
		// shown only once the walk state plays.
		if (m_Owner.m_Status == CGNTeam.EStatus.STATUS_SETUPKICK
		 || m_Owner.m_Status == CGNTeam.EStatus.STATUS_WAITKICK)
		{
			SetActive(true);
			m_BodyGameObject.transform.localPosition = CGNComputing.s_KickerStartPosition.GetVector3();
			m_BodyGameObject.transform.localRotation = Quaternion.identity;
		}
		else if (m_Owner.m_Status == CGNTeam.EStatus.STATUS_INTROKICK)
		{
			if (m_Animator.GetCurrentAnimatorStateInfo(0).nameHash == m_AnimNameHash_KickerWalk)
			{
				SetActive(true);
				m_BodyGameObject.transform.localPosition = CGNComputing.s_KickerStartPosition.GetVector3();
			}
			m_BodyGameObject.transform.localRotation = Quaternion.identity;
		}
		else if (m_Owner.m_Status == CGNTeam.EStatus.STATUS_INTRODEFENCE)
		{
			SetActive(true);
			m_BodyGameObject.transform.localPosition = CGNComputing.s_KickerStartPosition.GetVector3();
			m_BodyGameObject.transform.localRotation = Quaternion.identity;
		}
		else if (m_Owner.m_Status == CGNTeam.EStatus.STATUS_KICKSCENE)
		{
			if (m_Animator.GetCurrentAnimatorStateInfo(0).nameHash == m_AnimNameHash_KickerKick)
			{
				m_BodyGameObject.transform.localPosition = CGNComputing.s_KickerStartPosition.GetVector3();
			}
		}
		else if(stageclient.m_Status != CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			SetActive(true);
			m_BodyGameObject.transform.localPosition = m_KeeperBody.m_Position.GetVector3();
		}
		else
		{
			SetActive(true);
		}

		// Results only show 1.5 s into the result screens, so the outcome animation starts after
		// that delay.
		bool gps = false;
		if (stageclient.m_Status == CGNStageBase.EStatus.STATUS_RESULT
		 || stageclient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			if (stageclient.m_StatusTime > 1.5f)
			{
				gps = true;
			}
		}


		m_Animator.SetBool(m_AnimParamID_Playing, true);
		if (stageclient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			if (stageclient.m_StatusTime > 1.5f)
			{
				// On the final result, the keeper object of the winning side (first or last) plays
				// success and the other plays fail.
				bool k = (stageclient.m_TotalResult == CGNStageBase.ETotalResult.FIRSTWIN
					&& this == stageclient.m_FirstKeeper)
					|| (stageclient.m_TotalResult == CGNStageBase.ETotalResult.LASTWIN
					&& this == stageclient.m_LastKeeper);

				m_Animator.SetBool(m_AnimParamID_Success, k);
				m_Animator.SetBool(m_AnimParamID_Fail, !k);
				m_Animator.SetBool(m_AnimParamID_KickReady, false);
				gps = true;
			}
		}
		else
		{
			// For the kicker a goal counts as success and a no-goal as failure; the kick-ready
			// pose stays on until an outcome is shown.
			m_Animator.SetBool(m_AnimParamID_Success, gps && CGNComputing.IsStatusGoal(m_Computing.m_Status));
			m_Animator.SetBool(m_AnimParamID_Fail, gps && CGNComputing.IsStatusNoGoal(m_Computing.m_Status));
			m_Animator.SetBool(m_AnimParamID_KickReady, !gps || !(CGNComputing.IsStatusGoal(m_Computing.m_Status) || CGNComputing.IsStatusNoGoal(m_Computing.m_Status)));
		}
		m_Animator.SetBool(m_AnimParamID_Kick, m_Owner.m_Status == CGNTeam.EStatus.STATUS_KICKSCENE);
		m_Animator.SetBool(m_AnimParamID_IntroKick, m_Owner.m_Status == CGNTeam.EStatus.STATUS_INTROKICK);
		
		
		if(IsSpecialKickMotion())
		{
			m_Animator.SetFloat(m_AnimParamID_KickType, 2); // 2 : kickbooster motion
		}
		
		UpdateArmHand3DObject(m_KeeperRightArmTransform, m_KeeperRightHandTransform, m_KeeperRightArm, m_KeeperRightHand);
		UpdateArmHand3DObject(m_KeeperLeftArmTransform, m_KeeperLeftHandTransform, m_KeeperLeftArm, m_KeeperLeftHand);

		UpdateEffects();
	}

	/// <summary>
	/// Steps the keeper by time seconds. The arms are posed first and the hands placed, then the
	/// defence start is checked; nothing further runs until the auto or user defence has started.
	/// After that come gravity and landing, sliding friction and the status machine. It must be
	/// called each tick with non-negative time.
	/// </summary>
	public void UpdateKeeper(TALDELOR.StrTALDELORFixedPoint time)
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;

		if (m_Status == EStatus.STATUS_READY)
		{
			m_KeeperRightArm.m_Rotation.z = TALDELOR.StrTALDELORFixedPoint.s_PIDiv2;
			m_KeeperLeftArm.m_Rotation.z = -TALDELOR.StrTALDELORFixedPoint.s_PIDiv2;
		}
		else if (m_Computing.m_Status == CGNComputing.EStatus.STATUS_PLAYING)
		{
			TALDELOR.StrTALDELORFixedVector3 bpos = m_Computing.m_Ball.m_ActualPosition;
			m_KeeperBody.IntoMyWorldSpace(ref bpos, ref bpos, false);
			// Arms follow the ball only while it is outside the body rectangle.
			if (!m_KeeperBody.m_Rectangle.Contains(bpos))
			{
				UpdateArm(m_KeeperRightArm);
				UpdateArm(m_KeeperLeftArm);
			}
		}
		else
		{
			m_KeeperRightArm.m_Rotation.z = TALDELOR.StrTALDELORFixedPoint.s_PI * 5 / 6;
			m_KeeperLeftArm.m_Rotation.z = -TALDELOR.StrTALDELORFixedPoint.s_PI * 5 / 6;
		}

		UpdateHand(m_KeeperRightArm, m_KeeperRightHand);
		UpdateHand(m_KeeperLeftArm, m_KeeperLeftHand);

		// Until defence starts, and while no user start time has been reached, the method returns
		// here. Once the ball reaches the trigger depth the ball velocity is captured and the
		// automatic reaction starts. When the user start time passes, the READY check below starts
		// the chosen defence instead.
		if (!m_AutoDefenceStarted)
		{
			if (m_DefenceStartTime < 0 || m_Computing.m_TotalComputingTime < m_DefenceStartTime)
			{
				if (m_Computing.m_Ball.m_ActualPosition.z >= s_AutoDefenceBallZPosition)
				{
					m_AutoDefenceStarted = true;

					m_PredictedBallVelocity = m_Computing.m_Ball.m_Velocity;
					StartKeeper(false);
				}
				return;
			}
		}
		// Runs at most once per attempt, because StartKeeper leaves READY.
		if (m_Status == EStatus.STATUS_READY && stageclient.m_Status != CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			StartKeeper(true);
		}

		if (m_IsJumping)
		{
			m_JumpTime += time;

			// True while the ball is still in flight: until the predicted
			// goal time, gravity is one tenth of s_G, so the dive hangs in the air; after it, full
			// gravity pulls the keeper down.
			bool ballinflight = m_JumpTime < m_PredictedGoalTime;
			TALDELOR.StrTALDELORFixedPoint g = ballinflight ? TALDELOR.StrTALDELORFixedPoint.s_G / 10 : TALDELOR.StrTALDELORFixedPoint.s_G;

			TALDELOR.StrTALDELORFixedVector3 velocity = m_KeeperBody.m_Velocity;
			velocity.y.Sub(g * time);
			m_KeeperBody.m_Velocity = velocity;

			// Landing happens once the body origin drops to half a body width while falling. It is
			// clamped there, which rests a body rotated flat on the ground, and it keeps its x
			// speed only if still sliding.
			if (m_KeeperBody.m_ActualPosition.y <= m_KeeperBody.m_Rectangle.width / 2 && m_KeeperBody.m_ActualVelocity.y < 0)
			{
				m_IsJumping = false;

				TALDELOR.StrTALDELORFixedVector3 pos = m_KeeperBody.m_Position;
				pos.y = m_KeeperBody.m_Rectangle.width / 2;
				m_KeeperBody.m_Position = pos;

				if (!m_IsSliding)
				{
					m_KeeperBody.m_Velocity = TALDELOR.StrTALDELORFixedVector3.zero;
				}
				else
				{
					TALDELOR.StrTALDELORFixedVector3 veloc = TALDELOR.StrTALDELORFixedVector3.zero;
					veloc.x = m_KeeperBody.m_Velocity.x;
					m_KeeperBody.m_Velocity = veloc;
				}
			}
		}

		if (!m_IsJumping)
		{
			m_StatusTime.Add(time);

			// Friction slows the slide by scale per second: 10 while not flat and 5 while lying
			// flat, but only 1 while still more than a body height short of m_RunningTargetX and
			// moving toward it. Example: vx = 3 at scale 10 stops after 0.3 s.
			if (m_IsSliding)
			{
				TALDELOR.StrTALDELORFixedPoint scale;
				bool fast = false;
				if (m_KeeperBody.m_ActualPosition.x + m_KeeperBody.m_Rectangle.height < m_RunningTargetX
					&& m_KeeperBody.m_ActualVelocity.x > 0)
				{
					fast = true;
				}
				else if (m_KeeperBody.m_ActualPosition.x - m_KeeperBody.m_Rectangle.height > m_RunningTargetX
					&& m_KeeperBody.m_ActualVelocity.x < 0)
				{
					fast = true;
				}

				if (m_IsJumping)
				{
					scale = TALDELOR.StrTALDELORFixedPoint.s_Zero;
				}
				else if (m_Status == EStatus.STATUS_LIE)
				{
					scale = TALDELOR.StrTALDELORFixedPoint.s_One * (fast ? 1 : 5);
				}
				else
				{
					scale = TALDELOR.StrTALDELORFixedPoint.s_One * (fast ? 1 : 10);
				}

				bool stopx = false;
				TALDELOR.StrTALDELORFixedVector3 vel = m_KeeperBody.m_Velocity;
				if (vel.x >= 0)
				{
					vel.x.Sub(scale * time);
					if (vel.x <= 0)
					{
						stopx = true;
					}
				}
				else
				{
					vel.x.Add(scale * time);
					if (vel.x >= 0)
					{
						stopx = true;
					}
				}

				// Crossing zero snaps the speed to zero and ends the slide instead of reversing
				// direction.
				if (stopx)
				{
					vel.x.SetData(0);
					m_IsSliding = false;
				}

				m_KeeperBody.m_Velocity = vel;
			}

			switch (m_Status)
			{
				// After landing, a tilt of at least π/4 means lying down; anything less means
				// getting straight back up.
				case EStatus.STATUS_DEFENCE:
					if (TALDELOR.CLHSFixedPointMath.Abs(m_KeeperBody.m_Rotation.z) >= TALDELOR.StrTALDELORFixedPoint.s_PI / 4)
					{
						ChangeStatus(EStatus.STATUS_LYING);
					}
					else
					{
						ChangeStatus(EStatus.STATUS_STANDING);
					}
					break;
				case EStatus.STATUS_LYING:
					if (m_KeeperBody.m_Rotation.z > 0)
					{
						m_KeeperBody.m_Rotation.z.Add(m_LieSpeed * time);
						if (m_KeeperBody.m_Rotation.z >= TALDELOR.StrTALDELORFixedPoint.s_PI / 2)
						{
							m_KeeperBody.m_Rotation.z = TALDELOR.StrTALDELORFixedPoint.s_PI / 2;
							ChangeStatus(EStatus.STATUS_LIE);
						}
					}
					else
					{
						m_KeeperBody.m_Rotation.z.Sub(m_LieSpeed * time);
						if (m_KeeperBody.m_Rotation.z <= -TALDELOR.StrTALDELORFixedPoint.s_PI / 2)
						{
							m_KeeperBody.m_Rotation.z = -TALDELOR.StrTALDELORFixedPoint.s_PI / 2;
							ChangeStatus(EStatus.STATUS_LIE);
						}
					}
					break;
				// The lie delay counts only from the moment the slide stops, because sliding keeps
				// resetting the timer.
				case EStatus.STATUS_LIE:
					if (m_IsSliding)
					{
						m_StatusTime.SetData(0);
					}
					if (m_StatusTime >= s_KeeperLieDelay)
					{
						ChangeStatus(EStatus.STATUS_STANDING);
					}
					break;
				case EStatus.STATUS_STANDING:
					bool r = false;
					if (m_KeeperBody.m_Rotation.z > 0)
					{
						m_KeeperBody.m_Rotation.z.Sub(m_StandSpeed * time);
						if (m_KeeperBody.m_Rotation.z <= 0)
						{
							r = true;
						}
					}
					else
					{
						m_KeeperBody.m_Rotation.z.Add(m_StandSpeed * time);
						if (m_KeeperBody.m_Rotation.z >= 0)
						{
							r = true;
						}
					}
					if (r)
					{
						m_KeeperBody.m_Rotation.z.SetData(0);
						ChangeStatus(EStatus.STATUS_STAND);
					}
					// The body is held on the ground while rising, once its tilt is under 5π/6.
					if (TALDELOR.CLHSFixedPointMath.Abs(m_KeeperBody.m_Rotation.z) < TALDELOR.StrTALDELORFixedPoint.s_PI * 5 / 6)
					{
						TALDELOR.StrTALDELORFixedVector3 pos = m_KeeperBody.m_Position;
						pos.y.SetData(0);
						m_KeeperBody.m_Position = pos;
					}
					break;
				// The return skips the rest of the step; after the stand delay the keeper looks
				// for a new reaction while play continues.
				case EStatus.STATUS_STAND:
					if (m_StatusTime < s_KeeperStandDelay) return;
					if (m_Computing.m_Status != CGNComputing.EStatus.STATUS_PLAYING) return;

					FindProperKeeperBehavior(false, false);
					break;
				case EStatus.STATUS_RUNNING:
					if (m_Computing.m_Status != CGNComputing.EStatus.STATUS_PLAYING)
					{
						SetBreak();
					}
					// The run ends when the keeper reaches the target or overshoots it (velocity
					// and remaining distance have opposite signs). Position then snaps to the
					// target and the keeper breaks.
					TALDELOR.StrTALDELORFixedPoint rdist = m_RunningTargetX - m_KeeperBody.m_ActualPosition.x;
					if (rdist == 0 || (m_KeeperBody.m_ActualVelocity.x * rdist) < 0)
					{
						m_KeeperBody.m_ActualPosition.x = m_RunningTargetX;
						m_KeeperBody.ComputePositionFromActualPosition();
						SetBreak();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Feeds keeper state into the Animator. Moving needs more than 1 unit/s of x speed, sliding is
	/// ±1 once the lying tilt passes ±π/4, and success and fail are reversed from the kicker's: a
	/// no-goal is this keeper's success.
	/// </summary>
	public void UpdateKeeperAnimation()
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
		if (stageclient == null || stageclient.m_Computing == null) return;

		// hand over motion play to script
		if (this == stageclient.m_Computing.m_CurrentKeeper
			 && stageclient.m_Computing.m_Status == CGNComputing.EStatus.STATUS_PLAYING
			 && m_Owner.IsDefenceSettable())
		{
			m_Animator.enabled = false;
			return;
		}
		else
		{
			m_Animator.enabled = true;
		}

		m_Animator.SetBool(m_AnimParamID_Playing, m_Status != EStatus.STATUS_READY);
		m_Animator.SetBool(m_AnimParamID_Jumping, m_IsJumping);
		m_Animator.SetBool(m_AnimParamID_Moving, m_Status == EStatus.STATUS_RUNNING && System.Math.Abs(m_KeeperBody.m_ActualVelocity.x.GetFloat()) > 1.0f);

		int sliding = 0;
		if (!m_IsJumping)
		{
			if (m_IsSliding || m_Status == EStatus.STATUS_LYING || m_Status == EStatus.STATUS_LIE)
			{
				if (m_KeeperBody.m_ActualRotation.z.GetFloat() >= Mathf.PI / 4)
					sliding = 1;
				else if (m_KeeperBody.m_ActualRotation.z.GetFloat() <= -Mathf.PI / 4)
					sliding = -1;
			}
		}
		m_Animator.SetInteger(m_AnimParamID_Sliding, sliding);

		if (m_Status == EStatus.STATUS_STANDING)
		{
			m_Animator.SetFloat(m_AnimParamID_LeftOrRight, m_KeeperBody.m_ActualRotation.z > 0 ? 1.0f : 0.0f);
		}
		else
		{
			m_Animator.SetFloat(m_AnimParamID_LeftOrRight, sliding > 0 ? 1.0f : 0.0f);
		}

		if (stageclient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			bool k = (stageclient.m_TotalResult == CGNStageBase.ETotalResult.FIRSTWIN
				&& this == stageclient.m_FirstKeeper)
				|| (stageclient.m_TotalResult == CGNStageBase.ETotalResult.LASTWIN
				&& this == stageclient.m_LastKeeper);

			m_Animator.SetBool(m_AnimParamID_Success, k);
			m_Animator.SetBool(m_AnimParamID_Fail, !k);
		}
		else
		{
			m_Animator.SetBool(m_AnimParamID_Success, CGNComputing.IsStatusNoGoal(m_Computing.m_Status));
			m_Animator.SetBool(m_AnimParamID_Fail, CGNComputing.IsStatusGoal(m_Computing.m_Status));
		}

		// Goal defined covers computing states from SIGHTIN up to before KICKDONE, and also any
		// moment the ball is more than 0.1 past the goal plane.
		bool gd = m_Computing.m_Status >= CGNComputing.EStatus.STATUS_SIGHTIN &&
			m_Computing.m_Status < CGNComputing.EStatus.STATUS_KICKDONE;
		if (m_Computing.m_Ball.m_Position.z > 0.1f)
		{
			gd = true;
		}
		m_Animator.SetBool(m_AnimParamID_GoalDefined, gd);

		m_Animator.SetBool(m_AnimParamID_Grapped, m_BallGrapped && !(stageclient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT));
		m_Animator.SetBool(m_AnimParamID_Standing, m_Status == EStatus.STATUS_STANDING);
		if (stageclient.m_Status != CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			m_Animator.SetInteger(m_AnimParamID_TotalResult, 0);
		}
		m_Animator.SetBool(m_AnimParamID_IntroDefence, m_Owner.m_Status == CGNTeam.EStatus.STATUS_INTRODEFENCE);
		m_Animator.SetBool(m_AnimParamID_KickReady, false);
	}


	/// <summary>
	/// Scales the arm bone by the ratio of the current to the template arm length, which equals the
	/// length factor. The hand bone's scale is divided by the arm's, which cancels the scale it
	/// inherits through the arm. Example: factors 1.5 and 1.2 give an arm scale of 1.5 and a hand
	/// scale of 0.8, so the hand ends up 1.2 in total.
	/// </summary>
	void UpdateArmHand3DObject(Transform armtransform, Transform handtransform, 
		TALDELOR.CLHSPhysicsObject2D arm, TALDELOR.CLHSPhysicsObject2D hand)
	{
		Vector3 pr = armtransform.localScale;
		float s = (arm.m_Rectangle.height / m_Owner.m_BodyTemplate.m_ArmLength / m_ScaleFactor).GetFloat();
		pr.Set(s,s,s);
		armtransform.localScale = pr;

		pr = handtransform.localScale;
		s = (hand.m_Radius / m_Owner.m_GlovesTemplate.m_HandRad / m_ScaleFactor).GetFloat() / armtransform.localScale.x;
		pr.Set(s, s, s);
		handtransform.localScale = pr;
	}


	/// <summary>
	/// Copies the physics body onto the model. During the defence intro this only happens once the
	/// keeper walk state plays, and while the total-result panel is shown the model is left in
	/// place.
	/// </summary>
	public void UpdateKeeper3DObject()
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;

		if(m_Owner.m_Status == CGNTeam.EStatus.STATUS_INTRODEFENCE)
		{
			if(m_Animator.GetCurrentAnimatorStateInfo(0).nameHash == m_AnimNameHash_KeeperWalk)
			{
				SetActive(true);
				SetupKeeperTransform(m_BodyGameObject.transform, m_KeeperBody, m_KeeperInitRotation);
			}
		}
		else if (m_Owner.m_Status == CGNTeam.EStatus.STATUS_INTROKICK)
		{
			SetActive(true);
			SetupKeeperTransform(m_BodyGameObject.transform, m_KeeperBody, m_KeeperInitRotation);
		}
		else if (!stageclient.m_TotalResultPanel.activeInHierarchy)
		{
			SetActive(true);
			SetupKeeperTransform(m_BodyGameObject.transform, m_KeeperBody, m_KeeperInitRotation);
		}

		UpdateArmHand3DObject(m_KeeperRightArmTransform, m_KeeperRightHandTransform, m_KeeperRightArm, m_KeeperRightHand);
		UpdateArmHand3DObject(m_KeeperLeftArmTransform, m_KeeperLeftHandTransform, m_KeeperLeftArm, m_KeeperLeftHand);

		UpdateEffects();
	}

	/// <summary>
	/// A catch also stops a running keeper at once.
	/// </summary>
	public void GrapBall()
	{
		m_BallGrapped = true;

		if (m_Status == EStatus.STATUS_RUNNING)
		{
			SetBreak();
		}
	}

	/// <summary>
	/// Drops coins only for the local player's keeper: three when the ball touches the goal and the
	/// local player kicked, one when the local keeper catches it. The coins spawn on the ground
	/// between the toes, turned 20° apart, with their sounds staggered by 0.2 s.
	/// </summary>
	public void CheckCoinDropEffect()
	{
		CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
		if (this != stageclient.m_MyKeeper) return;

		bool coindrop = false;
		int dropcount = 0;

		if (m_Computing.m_Status == CGNComputing.EStatus.STATUS_TOUCHGOAL)
		{
			if (stageclient.m_MyKeeper == m_Computing.m_CurrentKicker)
			{
				coindrop = true;
				dropcount = 3;
			}
		}
		else if (m_Computing.m_Status == CGNComputing.EStatus.STATUS_CATCH)
		{
			if (stageclient.m_MyKeeper == m_Computing.m_CurrentKeeper)
			{
				coindrop = true;
				dropcount = 1;
			}
		}
		if (coindrop)
		{
			const string sssound = "sound/game/coin";
			TALDELOR.CLHSIndexedString cd = new TALDELOR.CLHSIndexedString(sssound);


			Vector3 pos = (m_KeeperLToeNub.transform.position + m_KeeperRToeNub.transform.position) / 2;
			pos.y = 0.0f;
			for (int i = 0; i < dropcount; ++i)
			{
				TALDELOR.CLHSMeshEffectType.CInstance cc = (TALDELOR.CLHSMeshEffectType.CInstance)TALDELOR.CLHSEffectBase.CreateEffect(new TALDELOR.CLHSIndexedString("CoinDrop"), stageclient.m_Owner.m_EffectManager);
				cc.m_LocalPosition = pos;
				cc.m_LocalRotation = Quaternion.Euler(0, 20 * i, 0);
				cc.m_Scale = m_ScaleFactor.GetFloat();
				cc.m_FadeTime = 0.6f;
				cc.Show();
				cc.Start();

				TALDELOR.CLHSSoundObject so = null;
				TALDELOR.CLHSSoundObject.PlaySound(ref so, stageclient.m_Owner.m_SoundManager,
					cd, CGNSaveData.s_EffectVolume * 0.7f, false, false, i * 0.2f, pos);
			}
		}
	}

	/// <summary>
	/// When the success or catch state starts, the coin check runs. Entering a state also chooses a
	/// random motion variant: (int)(Random.value·1.9) gives 0 or 1, ·9.9 gives 0–9, ·3.9 + 10 gives
	/// 10–13 and ·2.9 gives 0–2. The final-result screens use fixed variants 14 for success and 3
	/// for fail.
	/// </summary>
	protected override void AnimStateIsChanged(int oldnamehash, int newnamehash)
	{
		if (newnamehash == m_AnimNameHash_Success || newnamehash == m_AnimNameHash_Catch)
		{
			CheckCoinDropEffect();
		}

		if (newnamehash == m_AnimNameHash_KickerReady)
		{
			int t;
			if (IsSpecialKickMotion())
			{
				t = 2; // 2 : kickbooster motion
			}
			else
			{
				t = (int)(Random.value * 1.9f);
			}
			m_Animator.SetFloat(m_AnimParamID_KickType, t);
		}
		else if (newnamehash == m_AnimNameHash_Success)
		{
			CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
			if (stageclient == null) return;

			int t;
			if (stageclient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
			{
				t = 14;
			}
			else if (stageclient.m_Computing.m_CurrentKicker == this)
			{
				t = (int)(Random.value * 9.9f);
			}
			else
			{
				t = (int)(Random.value * 3.9f) + 10;
			}
			m_Animator.SetFloat(m_AnimParamID_SuccessType, t);
		}
		else if (newnamehash == m_AnimNameHash_Fail)
		{
			CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
			int t;
			if (stageclient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
			{
				t = 3;
			}
			else
			{
				t = (int)(Random.value * 2.9f);
			}
			m_Animator.SetFloat(m_AnimParamID_FailType, t);
		}
	}


	/// <summary>
	/// Runs the base character update first, then keeps the team-setting animation flags current.
	/// </summary>
	public override void Update()
	{
		base.Update();

		UpdateInTeamSetting();
	}
}

// 충돌 mask 비트: 키퍼는 공(type 1)과만 부딪힌다.
public enum ECollideFlag { KEEPER = 0x00000001 }
