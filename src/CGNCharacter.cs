/*
 * Builds and drives one player character model: the body prefab and its head, hair, gloves, shoes
 * and VIP crown parts, their textures, shadow, IK dummy targets and animator parameter hashes.
 * InitCharacter first calls Dispose, so one instance can be rebuilt for a new team. It loads the
 * body, classifies the body renderers, attaches the parts, applies textures and caches bone nodes
 * and animator hashes. InitAnimation needs the animator and IK that InitCharacter creates. Update
 * then keeps the shadow under the feet, counts down the blink timer and reports animator state
 * changes to the virtual AnimStateIsChanged hook. WearRandomEquips is static and fills an
 * equip-code array from the shop catalogue without touching any instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TALDELOR;

public class CGNCharacter : IDisposable
{
	public const int c_NumSkinColors = 4;
	/// <summary>
	/// Four textures per sex, one per skin colour. SetupPartTextures indexes these arrays by the
	/// team's head colour variation, so that value must be 0 to 3.
	/// </summary>
	static string[] s_aMaleDefaultHeadTextures = { "MESH/char02_face1_01", "MESH/char02_face1_02", "MESH/char02_face1_03", "MESH/char02_face1_04" };
	static string[] s_aFemaleDefaultHeadTextures = { "MESH/char01_face1_01", "MESH/char01_face1_02", "MESH/char01_face1_03", "MESH/char01_face1_04" };
	public GameObject m_MasterGameObject;
	public GameObject m_BodyGameObject;
	public GameObject m_HeadGameObject;
	public GameObject m_HairGameObject;
	public GameObject m_GlovesGameObject;
	public GameObject m_ShoesGameObject;
	public Renderer[] m_aBodyRenderers;
	public Renderer[] m_aHeadRenderers;
	public Renderer m_BodyRenderer;
	public Renderer m_BacknumberRanderer;
	public Renderer m_BodySkinRenderer;
	public Renderer m_HeadRenderer;
	public Renderer m_HairRenderer;
	public Renderer m_GlovesRenderer;
	public Renderer m_ShoesRenderer;
	public Renderer m_VIPCrownRenderer;
	/// <summary>
	/// Effects attached to the body. ClearBodyEffects stops each one before emptying the list, and
	/// SetActiveVisualOnly shows or hides them along with the renderers.
	/// </summary>
	public List<CLHSEffectBase> m_BodyEffects = new List<CLHSEffectBase>();
	public Animator m_Animator;
	/// <summary>
	/// Created in InitCharacter, which also gives it two dummy hand-target GameObjects. Dispose
	/// destroys those targets before dropping the reference.
	/// </summary>
	protected CGNKeeperIK m_IK;

	public GameObject m_BallNode, m_GroundBallNode;
	public CGNSaveData.ESex m_Sex;
	public GameObject m_VIPCrownObject;
	public int m_AnimParamID_Playing, m_AnimParamID_Jumping, m_AnimParamID_Moving, m_AnimParamID_Sliding,
		m_AnimParamID_LeftOrRight, m_AnimParamID_Success, m_AnimParamID_Fail, m_AnimParamID_GoalDefined,
		m_AnimParamID_Grapped, m_AnimParamID_Standing, m_AnimParamID_TotalResult, m_AnimParamID_Kick,
		m_AnimParamID_IntroDefence, m_AnimParamID_IntroKick, m_AnimParamID_LockerRoom, m_AnimParamID_KickReady, m_AnimParamID_Sex,
		m_AnimParamID_KickType, m_AnimParamID_SuccessType, m_AnimParamID_FailType, m_AnimParamID_TeamSetting, m_AnimParamID_MeOrEnemy,
		m_AnimParamID_Dance, m_AnimParamID_WinLoseType, m_AnimParamID_Tired;
	public int m_AnimNameHash_Standing, m_AnimNameHash_KickerKick, m_AnimNameHash_KeeperWalk, m_AnimNameHash_KickerWalk, m_AnimNameHash_KickerReady,
		m_AnimNameHash_Success, m_AnimNameHash_Fail, m_AnimNameHash_Catch, m_AnimNameHash_PlayerJoin, m_AnimNameHash_IntroMotion, m_AnimNameHash_Dance, m_AnimNameHash_Dance2, m_AnimNameHash_Tired,
		m_CurrentAnimNameHash;

	public Transform m_RToeTransform, m_LToeTransform;
	public CGNCharacterShadow m_Shadow;
	public bool m_NoBlink;
	/// <summary>
	/// Seconds until the next Blink call. Update counts it down only when the character is not the
	/// active keeper and m_NoBlink is false.
	/// </summary>
	protected float m_BlinkTimer;

	public CGNCharacter()
	{
		// Starts at a random 0 to 5 seconds, so characters created together do not blink in step.
		m_BlinkTimer = UnityEngine.Random.value * 5f;
	}

	// COSTUME
	static System.Random s_WearRandom = new System.Random();
	/// <summary>
	/// Fills equipcodes[0..4], so the array needs at least five entries. Slot i takes only items
	/// whose m_Part equals i + 1 and that pass the level, stat and sex checks. Slots 1 and 2 ignore
	/// tier, and every other slot must match it exactly. A slot with no candidate gets item 1,
	/// colour 0.
	/// </summary>
	public static void WearRandomEquips(int[] equipcodes, CGNSaveData.ESex sex, int level, int power, int agility, int tier)
	{
		CGNShopItemManager sm = CGNShopItemManager.s_Singleton.m_Value;
		List<CGNShopItem> aequipables = new List<CGNShopItem>();
		for (int i = 0; i < 5; i++)
		{
			aequipables.Clear();
			for (int j = 0; j < sm.m_ShopItems.Count; j++)
			{
				CGNShopItem shopitem = sm.m_ShopItems[j];
				if (shopitem == null) continue;
				if ((int)shopitem.m_Part != i + 1) continue;
				if (!shopitem.IsEquipable(level, power, agility)) continue;
				if (!shopitem.IsSexEquipable(sex)) continue;
				// For example, with tier 3, a slot-0 item of tier 2 is skipped, but a slot-1 item
				// of any tier can be chosen.
				if (i != 1 && i != 2 && shopitem.m_Tier != tier) continue;
				aequipables.Add(shopitem);
			}
			if (aequipables.Count == 0)
			{
				equipcodes[i] = CGNShopItem.EncodePartEquip(1, 0);
			}
			else
			{
				CGNShopItem shopitem = aequipables[s_WearRandom.Next(0, aequipables.Count)];
				int color = 0;
				if (i == 1)
					color = s_WearRandom.Next(0, 4);
				equipcodes[i] = CGNShopItem.EncodePartEquip((short)shopitem.m_ID, (short)color);
			}
		}
		short ignore;
		short gloveid;
		// Slot 0 holds the glove. The colour half of its code is decoded but not used.
		CGNShopItem.DecodePartEquip(out gloveid, out ignore, equipcodes[0]);
		CGNShopItem glove = sm.GetShopItem(gloveid);
		// A glove other than item 1 can also claim other slots: each slot with a non-empty part
		// template name on the glove is reset to item 1, colour 0. For example, a glove with a
		// name at index 4 clears slot 4.
		if (glove != null && glove.m_ID != 1)
		{
			for (int i = 0; i < 5; i++)
			{
				if (i == 0) continue; // pass glove
				if (!string.IsNullOrEmpty(glove.m_aPartTemplateNames[i]))
					equipcodes[i] = CGNShopItem.EncodePartEquip(1, 0);
			}
		}
	}

	/// <summary>
	/// Destroys the transform's GameObject if there is one and returns null in both cases, so the
	/// caller can clear its field with a single assignment.
	/// </summary>
	Transform DisposeDummyTarget(Transform transform)
	{
		if (transform != null)
		{
			GameObject go = transform.gameObject;
			CLHSUtilFuncs.DestroyGameObject(ref go);
			return null;
		}
		return null;
	}

	/// <summary>
	/// Releases everything InitCharacter built. The crown and body GameObjects sit inside the
	/// master hierarchy, so they are only set to null and are removed when the master is destroyed.
	/// Hair, head, gloves and shoes are destroyed explicitly first. Each step checks for null, so
	/// calling this on an object that was never initialised, as InitCharacter does, is harmless.
	/// </summary>
	public virtual void Dispose()
	{
		m_aBodyRenderers = m_aHeadRenderers = null;
		m_BodyRenderer = m_BacknumberRanderer = m_BodySkinRenderer = null;
		m_HeadRenderer = null;
		m_HairRenderer = null;
		m_GlovesRenderer = null;
		m_ShoesRenderer = null;
		m_VIPCrownRenderer = null;
		m_BallNode = m_GroundBallNode = null;
		m_Animator = null;
		// The dummy targets are separate root GameObjects, not children of the master, so they
		// must be destroyed here or they would outlive the character.
		if (m_IK != null)
		{
			m_IK.m_RightHandDummyTarget = DisposeDummyTarget(m_IK.m_RightHandDummyTarget);
			m_IK.m_LeftHandDummyTarget = DisposeDummyTarget(m_IK.m_LeftHandDummyTarget);
		}
		m_IK = null;
		ClearBodyEffects();
		CLHSUtilFuncs.DestroyGameObject(ref m_ShoesGameObject);
		CLHSUtilFuncs.DestroyGameObject(ref m_GlovesGameObject);
		CLHSUtilFuncs.DestroyGameObject(ref m_HairGameObject);
		m_VIPCrownObject = null;
		CLHSUtilFuncs.DestroyGameObject(ref m_HeadGameObject);
		m_BodyGameObject = null;
		CLHSUtilFuncs.DestroyGameObject(ref m_MasterGameObject);
		if (m_Shadow != null)
			m_Shadow.Dispose();
		m_Shadow = null;
	}

	public void ClearBodyEffects()
	{
		for (int i = 0; i < m_BodyEffects.Count; i++)
			m_BodyEffects[i].Stop();
		m_BodyEffects.Clear();
	}

	/// <summary>
	/// When hiding, the body GameObject stays active and only its body and back-number renderers
	/// are disabled, so components on it, such as the animator and IK, keep running. The part
	/// GameObjects, by contrast, are deactivated. Requires InitCharacter to have run, because the
	/// body and back-number renderers are used without null checks.
	/// </summary>
	public void SetActiveVisualOnly(bool data)
	{
		if (data) m_BodyGameObject.SetActive(data);
		m_BodyRenderer.enabled = data;
		m_BacknumberRanderer.enabled = data;
		if (m_BodySkinRenderer != null) m_BodySkinRenderer.enabled =data;
		if (m_HeadGameObject != null) m_HeadGameObject.SetActive(data);
		if (m_HairGameObject != null) m_HairGameObject.SetActive(data);
		if (m_GlovesGameObject != null) m_GlovesGameObject.SetActive(data);
		if (m_ShoesGameObject != null) m_ShoesGameObject.SetActive(data);
		if (m_VIPCrownRenderer != null) m_VIPCrownRenderer.enabled = data;
		for(int i=0;i<m_BodyEffects.Count;i++)
		{
			if (data) m_BodyEffects[i].Show();
			else m_BodyEffects[i].Hide();
		}
		if (m_Shadow != null)
		{
			if (data)
				m_Shadow.Show();
			else
				m_Shadow.Hide();
		}
	}

	/// <summary>
	/// Unlike SetActiveVisualOnly, this deactivates the body GameObject as well. It leaves the
	/// crown renderer and body effects unchanged.
	/// </summary>
	public void SetActiveGameObjects(bool data)
	{
		m_BodyGameObject.SetActive(data);
		if (m_HeadGameObject != null) m_HeadGameObject.SetActive(data);
		if (m_HairGameObject != null) m_HairGameObject.SetActive(data);
		if (m_GlovesGameObject != null) m_GlovesGameObject.SetActive(data);
		if (m_ShoesGameObject != null) m_ShoesGameObject.SetActive(data);
		if (m_Shadow != null)
		{
			if (data)
				m_Shadow.Show();
			else
				m_Shadow.Hide();
		}
	}

	/// <summary>
	/// Head, gloves and shoes copy the body's uniform scale. The hair is not scaled here: it is
	/// parented to the head bone inside the body, so it follows the body's scale. The shadow uses
	/// 0.7 of the factor; for example, a scale of 1.2 gives a shadow scale of 0.84.
	/// </summary>
	public virtual void SetScale(StrTALDELORFixedPoint data)
	{
		float f = (float)data;
		m_BodyGameObject.transform.localScale = new Vector3(f, f, f);
		if (m_HeadGameObject != null)
			m_HeadGameObject.transform.localScale = m_BodyGameObject.transform.localScale;
		if (m_GlovesGameObject != null)
			m_GlovesGameObject.transform.localScale = m_BodyGameObject.transform.localScale;
		if (m_ShoesGameObject != null)
			m_ShoesGameObject.transform.localScale = m_BodyGameObject.transform.localScale;
		if (m_Shadow != null)
			m_Shadow.SetScale(0.7f * f);
	}

	public float GetHeight()
	{
		// Uses the body's x scale times 1.15. At scale 1.2 the height is 1.38.
		return 1.15f * m_BodyGameObject.transform.localScale.x;
	}

	/// <summary>
	/// Female characters use fresname and fall back to mresname when that is empty. If both are
	/// empty, both outputs are null and no exception is thrown, so callers must null-check the
	/// part. A missing resource, or a prefab with no Renderer, throws. The instance is placed at
	/// the parent's origin with no local rotation.
	/// </summary>
	void LoadPart(out GameObject gobj, out Renderer renderer,
		string mresname, string fresname, Transform master, string errmsg)
	{
		string finalpartres = m_Sex == CGNSaveData.ESex.SEX_FEMALE ? fresname : mresname; // default is male
		if (string.IsNullOrEmpty(finalpartres)) finalpartres = mresname; // cannot found female resource. use default male
		if (string.IsNullOrEmpty(finalpartres))
		{
			gobj = null;
			renderer = null;
			return;
		}
		GameObject go = CLHSUtilFuncs.LoadResource<GameObject>(finalpartres);
		if (go == null)
			throw new CLHSThrowCommon(string.Format("{0} mesh {1} not found.", errmsg, finalpartres));
		gobj = (GameObject)GameObject.Instantiate(go);
		gobj.transform.parent = master;
		gobj.transform.localPosition = Vector3.zero;
		gobj.transform.localRotation = Quaternion.identity;
		renderer = gobj.GetComponentInChildren<Renderer>();
		if (renderer == null)
			throw new CLHSThrowCommon(string.Format("No keeper {0} Renderer", errmsg));
	}
// setuptexture
	void SetupPartTexture(Renderer renderer, string texname, string defaulttexname, bool force)
	{
		// A texture found under texname always wins. Otherwise the default is loaded only when
		// force is set or the material has no main texture yet, so an existing texture survives a
		// failed load when force is false.
		if (renderer == null) return;
		Texture2D tex = (Texture2D)Resources.Load(texname);
		if (tex != null)
			renderer.material.mainTexture = tex;
		else
		{
			if (force || renderer.material.mainTexture == null) // if keep on or previous texture is null. load default.
				renderer.material.mainTexture = CLHSUtilFuncs.LoadResource<Texture2D>(defaulttexname);
		}
	}
// 초기화
	public void InitCharacter(CGNTeam team)
	{
		// Tears down any previous build first, so rebuilding an existing character does not leave
		// old parts behind.
		Dispose();

		m_Sex = team.m_Sex;
		string finalbodyres = m_Sex == CGNSaveData.ESex.SEX_FEMALE ? team.m_BodyTemplate.m_BodyFemaleMeshFilename : team.m_BodyTemplate.m_BodyMaleMeshFilename;
		if (string.IsNullOrEmpty(finalbodyres))
			finalbodyres = team.m_BodyTemplate.m_BodyMaleMeshFilename;

		GameObject go = CLHSUtilFuncs.LoadResource<GameObject>(finalbodyres);
		if (go == null)
			throw new CLHSThrowCommon(string.Format("Body mesh {0} not found.", finalbodyres));

		m_MasterGameObject = (GameObject)GameObject.Instantiate(go);
		m_MasterGameObject.name = string.Format("User{0}", team.m_NetworkID);
		m_Animator = m_MasterGameObject.GetComponentInChildren<Animator>();
		if (m_Animator == null)
			throw new CLHSThrowCommon("No keeper Animator");
		m_Animator.applyRootMotion = false;
		m_Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		// The body is the GameObject that carries the Animator, which may be the master itself or
		// a descendant of it. Bone searches and the IK component are all based on it.
		m_BodyGameObject = m_Animator.gameObject;
		m_IK = m_BodyGameObject.AddComponent<CGNKeeperIK>();
		m_IK.m_Body = m_BodyGameObject;
		m_IK.m_RightHandDummyTarget = new GameObject(m_MasterGameObject.name + " right dummy").transform;
		m_IK.m_LeftHandDummyTarget = new GameObject(m_MasterGameObject.name + " left dummy").transform;

		m_aBodyRenderers = m_BodyGameObject.GetComponentsInChildren<Renderer>(true);
		// At least a body renderer and a back-number renderer are required, so fewer than two
		// renderers fails early.
		if (m_aBodyRenderers == null || m_aBodyRenderers.Length < 2)
			throw new CLHSThrowCommon("No keeper Renderer or invalid renderers");
		m_BodyRenderer = m_BacknumberRanderer = m_BodySkinRenderer = null;
		// Renderers are sorted by name into back number, skin, and the rest. Every other renderer
		// overwrites m_BodyRenderer, so when there are several, the last one in the
		// GetComponentsInChildren order becomes the body renderer.
		for (int i = 0; i < m_aBodyRenderers.Length; i++)
		{
			Renderer r = m_aBodyRenderers[i];
			if (r.name == "backno_00")
				m_BacknumberRanderer = r;
			else if (r.name == "char01_skin_01" || r.name == "char02_skin_01")
				m_BodySkinRenderer = r;
			else
				m_BodyRenderer = r;
		}
		if (m_BodyRenderer == null)
			throw new CLHSThrowCommon("No body Renderer");
		if (m_BacknumberRanderer == null)
			throw new CLHSThrowCommon("No backnumber Renderer");

		LoadPart(out m_HeadGameObject, out m_HeadRenderer,
			team.m_HeadTemplate.m_HeadMaleMeshFilename, team.m_HeadTemplate.m_HeadFemaleMeshFilename, m_MasterGameObject.transform, "Head");
		if (m_HeadGameObject != null)
			m_aHeadRenderers = m_HeadGameObject.GetComponentsInChildren<Renderer>(true);
		else
			m_aHeadRenderers = null;

		// Hair and the VIP crown attach to the head bone. If the body has no "Bip01 Head" bone,
		// neither is created and their fields stay null.
		Transform hair_parent = CLHSUtilFuncs.FindTransformRecursively(m_BodyGameObject.transform, "Bip01 Head");
		if (hair_parent != null)
		{
			LoadPart(out m_HairGameObject, out m_HairRenderer,
				team.m_HairTemplate.m_HairMaleMeshFilename, team.m_HairTemplate.m_HairFemaleMeshFilename, hair_parent, "Hair");
			GameObject govipcrown = CLHSUtilFuncs.LoadResource<GameObject>("MESH/VIPCrown");
			m_VIPCrownObject = (GameObject)GameObject.Instantiate(govipcrown);
			CLHSUtilFuncs.AttachToParentWithoutTransformChange(hair_parent.gameObject, m_VIPCrownObject);
			// The crown is always created when the head bone exists, but it is only shown for VIP
			// users.
			m_VIPCrownObject.SetActive(team.m_Stat.m_VIPUser);
			m_VIPCrownRenderer = m_VIPCrownObject.GetComponentInChildren<MeshRenderer>();
		}
		LoadPart(out m_GlovesGameObject, out m_GlovesRenderer,
				team.m_GlovesTemplate.m_GlovesMaleMeshFilename, team.m_GlovesTemplate.m_GlovesFemaleMeshFilename, m_MasterGameObject.transform, "Gloves");
		LoadPart(out m_ShoesGameObject, out m_ShoesRenderer, team.m_ShoesTemplate.m_ShoesMaleMeshFilename, team.m_ShoesTemplate.m_ShoesFemaleMeshFilename, m_MasterGameObject.transform, "Shoes");

		// Only parts that LoadPart actually created get a parts-info component linking them to the
		// body transform.
		if (m_HeadGameObject != null)
		{
			CLHS3DObjectPartsInfo p = m_HeadGameObject.AddComponent<CLHS3DObjectPartsInfo>();
			p.Setup(m_BodyGameObject.transform, m_HeadGameObject.transform);
		}
		if (m_GlovesGameObject != null)
		{
			CLHS3DObjectPartsInfo p = m_GlovesGameObject.AddComponent<CLHS3DObjectPartsInfo>();
			p.Setup(m_BodyGameObject.transform, m_GlovesGameObject.transform);
		}
		if (m_ShoesGameObject != null)
		{
			CLHS3DObjectPartsInfo p = m_ShoesGameObject.AddComponent<CLHS3DObjectPartsInfo>();
			p.Setup(m_BodyGameObject.transform, m_ShoesGameObject.transform);
		}

		SetupPartTextures(team);

		// Both ball nodes are required; a body prefab without them throws.
		Transform ballnode = CLHSUtilFuncs.FindTransformRecursively(m_BodyGameObject.transform, "ball");
		if (ballnode == null)
			throw new CLHSThrowCommon("No keeper ball");
		m_BallNode = ballnode.gameObject;
		ballnode = CLHSUtilFuncs.FindTransformRecursively(m_BodyGameObject.transform, "ball_ground");
		if (ballnode == null)
			throw new CLHSThrowCommon("No keeper ground ball");
		m_GroundBallNode = ballnode.gameObject;

		// Animator hashes are computed once per build and cached, so later calls can pass ints
		// instead of strings. State hashes use the full "Base Layer." path because Update compares
		// them against nameHash.
		m_AnimParamID_Playing = Animator.StringToHash("playing");
		m_AnimParamID_Jumping = Animator.StringToHash("jumping");
		m_AnimParamID_Moving = Animator.StringToHash("moving");
		m_AnimParamID_Sliding = Animator.StringToHash("sliding");
		m_AnimParamID_LeftOrRight = Animator.StringToHash("left_or_right");
		m_AnimParamID_Success = Animator.StringToHash("success");
		m_AnimParamID_Fail = Animator.StringToHash("fail");
		m_AnimParamID_GoalDefined = Animator.StringToHash("goaldefined");
		m_AnimParamID_Grapped = Animator.StringToHash("grapped");
		m_AnimParamID_Standing = Animator.StringToHash("standing");
		m_AnimParamID_TotalResult = Animator.StringToHash("totalresult");
		m_AnimParamID_Kick = Animator.StringToHash("kick");		
		m_AnimParamID_IntroDefence = Animator.StringToHash("intro_defence");
		m_AnimParamID_IntroKick = Animator.StringToHash("intro_kick");		
		m_AnimParamID_LockerRoom = Animator.StringToHash("locker_room");
		m_AnimParamID_KickReady = Animator.StringToHash("kick_ready");		
		m_AnimParamID_Sex = Animator.StringToHash("sex");
		m_AnimParamID_KickType = Animator.StringToHash("kicktype");
		m_AnimParamID_SuccessType = Animator.StringToHash("successtype");
		m_AnimParamID_FailType = Animator.StringToHash("failtype");
		m_AnimParamID_TeamSetting = Animator.StringToHash("teamsetting");
		m_AnimParamID_MeOrEnemy = Animator.StringToHash("me_or_enemy");
		m_AnimParamID_Dance = Animator.StringToHash("dance");
		m_AnimParamID_WinLoseType = Animator.StringToHash("winlosetype");
		m_AnimParamID_Tired = Animator.StringToHash("tired");
		m_AnimNameHash_Standing = Animator.StringToHash("Base Layer.standing");
		m_AnimNameHash_KickerKick = Animator.StringToHash("Base Layer.kicker_kick");
		m_AnimNameHash_KeeperWalk = Animator.StringToHash("Base Layer.keeper_walk");
		m_AnimNameHash_KickerWalk = Animator.StringToHash("Base Layer.kicker_walk");
		m_AnimNameHash_KickerReady = Animator.StringToHash("Base Layer.kicker_ready");
		m_AnimNameHash_Success = Animator.StringToHash("Base Layer.success");
		m_AnimNameHash_Fail = Animator.StringToHash("Base Layer.fail");
		m_AnimNameHash_Catch = Animator.StringToHash("Base Layer.front_catch");		
		m_AnimNameHash_PlayerJoin = Animator.StringToHash("Base Layer.player_join");		
		m_AnimNameHash_IntroMotion = Animator.StringToHash("Base Layer.intro_motion");		
		m_AnimNameHash_Dance = Animator.StringToHash("Base Layer.dance");		
		m_AnimNameHash_Dance2 = Animator.StringToHash("Base Layer.dance2");		
		m_AnimNameHash_Tired = Animator.StringToHash("Base Layer.Tired");		

		m_RToeTransform = CLHSUtilFuncs.FindTransformRecursively(m_BodyGameObject.transform, "Bip01 R Toe0Nub");
		m_LToeTransform = CLHSUtilFuncs.FindTransformRecursively(m_BodyGameObject.transform, "Bip01 L Toe0Nub");

		//Shadow
		m_Shadow = new CGNCharacterShadow();
		// 0.7 matches what SetScale gives the shadow at scale 1.
		m_Shadow.SetScale(0.7f);
	}
// part texture load
	public void SetupPartTextures(CGNTeam team)
	{
		// The head colour variation chooses both the default head texture and the body skin
		// texture, which keeps face and body skin consistent.
		int colorid = team.m_aPartTextureVariations[1]; // head skin color
		string forcedefault_head = team.m_Sex == CGNSaveData.ESex.SEX_FEMALE ? s_aFemaleDefaultHeadTextures[colorid] : s_aMaleDefaultHeadTextures[colorid];
		// When the team has a costume, missing part textures fall back to their defaults. When it
		// does not, a part keeps whatever texture its material already has, unless it has none.
		bool force = !team.m_NoCostume; 
		// m_aPartTextureFilename is indexed 0 to 4 as body, head, hair, gloves and shoes.
		SetupPartTexture(m_BodyRenderer, team.m_aPartTextureFilename[0].GetString(), "MESH/char02_body1", force);
		SetupPartTexture(m_HeadRenderer, team.m_aPartTextureFilename[1].GetString(), forcedefault_head, force);
		SetupPartTexture(m_HairRenderer, team.m_aPartTextureFilename[2].GetString(),
			team.m_Sex == CGNSaveData.ESex.SEX_FEMALE ? "MESH/char01_hair1" : "MESH/char02_hair1", force);
		SetupPartTexture(m_GlovesRenderer, team.m_aPartTextureFilename[3].GetString(), "MESH/char02_gloves1", force);
		SetupPartTexture(m_ShoesRenderer, team.m_aPartTextureFilename[4].GetString(), "MESH/char02_shoes1", force);
		if (m_BodySkinRenderer != null)
		{
			string skinname = team.m_Sex == CGNSaveData.ESex.SEX_FEMALE ? team.m_BodyTemplate.m_aFemaleBodySkinTextureNames[colorid] : team.m_BodyTemplate.m_aMaleBodySkinTextureNames[colorid];
			// An empty skin name leaves the skin renderer's current texture unchanged.
			if (!string.IsNullOrEmpty(skinname))
				m_BodySkinRenderer.material.mainTexture = CLHSUtilFuncs.LoadResource<Texture2D>(skinname);
		}
		SetBackNumber(team.m_BackNumber);
	}

	public void SetBackNumber(int number)
	{
		string sn;
		// Values outside 0 to 99 are clamped to fixed textures: negative numbers show "99" and 100
		// or more show "00". Other numbers are not zero-padded, so 7 loads "Mesh/BackNo/7".
		if (number < 0) sn = "99";
		else if (number >= 100) sn = "00";
		else sn = number.ToString();
		m_BacknumberRanderer.material.mainTexture = CLHSUtilFuncs.LoadResource<Texture2D>("Mesh/BackNo/" + sn);
	}
// anim init
	public void InitAnimation()
	{
		// Requires InitCharacter, which creates m_IK and m_Animator. Resets all four IK weights
		// and most animator flags. Parameters such as left_or_right, kicktype, dance and tired are
		// left as they are.
		m_IK.m_RightHandWeight = 0f;
		m_IK.m_LeftHandWeight = 0f;
		m_IK.m_RightFootWeight = 0f;
		m_IK.m_LeftFootWeight = 0f;
		m_Animator.SetBool(m_AnimParamID_Playing, false);
		m_Animator.SetBool(m_AnimParamID_Jumping, false);
		m_Animator.SetBool(m_AnimParamID_Moving, false);
		m_Animator.SetInteger(m_AnimParamID_Sliding, 0);
		m_Animator.SetBool(m_AnimParamID_Success, false);
		m_Animator.SetBool(m_AnimParamID_Fail, false);
		m_Animator.SetBool(m_AnimParamID_GoalDefined, false);
		m_Animator.SetBool(m_AnimParamID_Grapped, false);
		m_Animator.SetBool(m_AnimParamID_Standing, false);
		m_Animator.SetInteger(m_AnimParamID_TotalResult, 0);
		m_Animator.SetBool(m_AnimParamID_Kick, false);
		m_Animator.SetBool(m_AnimParamID_IntroDefence, false);
		// The sex parameter is a float: 1 for female, 0 for male.
		m_Animator.SetFloat(m_AnimParamID_Sex, m_Sex == CGNSaveData.ESex.SEX_FEMALE ? 1f : 0f);
		m_Animator.speed = 1f;
	}
// update
	public virtual void Update()
	{
		// about  그림자
		CGNStageClient sc = CGNStageClient.s_Singleton.m_Value;
		// f1 is true only while this character is the current keeper during play and its owner can
		// set defence. In that state, both the foot-based shadow placement and blinking are
		// skipped.
		bool f1 = sc != null && sc.m_Computing != null && this == sc.m_Computing.m_CurrentKeeper &&
			sc.m_Computing.m_Status == CGNComputing.EStatus.STATUS_PLAYING &&
			sc.m_Computing.m_CurrentKeeper.m_Owner.IsDefenceSettable();
		if (m_Shadow != null && !f1)
		{
			// The shadow is centred between the two toe-tip bones that InitCharacter looked up.
			m_Shadow.SetPosition((m_RToeTransform.position + m_LToeTransform.position) / 2f);
			m_Shadow.SetXRotation(0f);
		}
		if (!f1 && !m_NoBlink)
		{
			m_BlinkTimer -= CLHSTime.s_DeltaTime;
			if (m_BlinkTimer <= 0)
			{
				Blink();
				// After each blink, the next one is scheduled 0 to 8 seconds away.
				m_BlinkTimer = UnityEngine.Random.value * 8f;
			}
		}
		// Compares the layer-0 state hash with the last one seen. On a newly constructed object,
		// the first Update reports an old hash of 0. Dispose does not reset the stored hash, so
		// after a rebuild the old state carries over.
		if (m_CurrentAnimNameHash != m_Animator.GetCurrentAnimatorStateInfo(0).nameHash)
		{
			int prevstate = m_CurrentAnimNameHash;
			m_CurrentAnimNameHash = m_Animator.GetCurrentAnimatorStateInfo(0).nameHash;
			AnimStateIsChanged(prevstate, m_CurrentAnimNameHash);
		}
	}
// 블링크
	public void Blink()
	{
	}
// 투명도설정
	void SetTransparent(Renderer renderer, bool transparent, float alpha)
	{
		if (renderer == null) return;
		// The colour is written back only when alpha actually changes, and each shader is swapped
		// only when its name differs, so repeated calls with the same arguments leave the material
		// alone.
		Color c = renderer.material.color;
		c.a = alpha;
		if (renderer.material.color != c)
			renderer.material.color = c;
		if(transparent)
		{
			if (renderer.material.shader.name != "Transparent/Diffuse")
				renderer.material.shader = Shader.Find("Transparent/Diffuse");
		}
		else
		{
			// The opaque shader depends on the part: the hair renderer gets a cutout shader and
			// every other part gets the toon shader.
			if (renderer == m_HairRenderer)
			{
				if (renderer.material.shader.name != "Transparent/Cutout/VertexLit")
					renderer.material.shader = Shader.Find("Transparent/Cutout/VertexLit");
			}
			else
			{
				if (renderer.material.shader.name != "Toon/Lighted")
					renderer.material.shader = Shader.Find("Toon/Lighted");
			}
		}
	}
	/// <summary>
	/// The back-number renderer is always given the transparent shader, even when transparent is
	/// false, while still taking the requested alpha.
	/// </summary>
	public void SetTransparent(bool transparent, float alpha)
	{
		if (m_aBodyRenderers != null)
			for (int i = 0; i < m_aBodyRenderers.Length; i++)
				SetTransparent(m_aBodyRenderers[i], transparent || m_aBodyRenderers[i] == m_BacknumberRanderer, alpha);
		if (m_aHeadRenderers != null)
			for (int i = 0; i < m_aHeadRenderers.Length; i++)
				SetTransparent(m_aHeadRenderers[i], transparent, alpha);
		SetTransparent(m_HeadRenderer, transparent, alpha);
		SetTransparent(m_HairRenderer, transparent, alpha);
		SetTransparent(m_GlovesRenderer, transparent, alpha);
		SetTransparent(m_ShoesRenderer, transparent, alpha);
	}
//////////////////////////////////////////////////////////////////////////
// virtuals for animations
	protected virtual void AnimStateIsChanged(int oldnamehash, int newnamehash)
	{
	}
}
