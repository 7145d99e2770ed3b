/*
 * Builds the game's prototype data records in code. A static table of sprite sheet regions becomes
 * sprite templates, and fixed argument lists become effect, body, head, hair, gloves, shoes and
 * mob templates. Each batch method feeds literal values into a small helper that constructs one
 * template object by name, fills its fields and calls its Save method, returning false when Save
 * does. Mob templates store the names of body, head, hair, gloves and shoes templates as strings,
 * and the names they use are among those created by the part batches.
 */
using System.Collections;
using TALDELOR;
using UnityEngine;

public class CGNMakeProtoData {

	/// <summary>
	/// One row of the sprite table: the template name, the texture path loaded through
	/// CLHSSpriteTexture.GetOrLoadTexture, the animation time, and the cell count and pixel
	/// rectangle that are passed on unchanged to SetupCells.
	/// </summary>
	class CMakeSpriteInfo
	{
		public string	m_Name;
		public string	m_TextureName;
		public float	m_AnimTime;
		/// <summary>
		/// Values in the table range from 1 to 16, and each is forwarded to SetupCells as given,
		/// together with the origin and the size.
		/// </summary>
		public int		m_Num;
		public int		m_X;
		public int		m_Y;
		public int		m_Width;
		public int		m_Height;
		
		public CMakeSpriteInfo(string name , string texname , float animtime , int num , int x,int y , int width , int height)
		{
			m_Name        = name;
			m_TextureName = texname;
			m_AnimTime    = animtime;
			m_Num         = num;
			m_X			  = x;
			m_Y			  = y;
			m_Width       = width;
			m_Height      = height;
		}
		public IEnumerator GetEnumerator()
		{
			return null;
		}
	}
		
	/// <summary>
	/// Rows that share a texture read different pixel regions of it. BallCollision and BallCatch
	/// both use SPRITE/touch, with origins at y 0 and y 128. DefArrowBar covers x 0 to 96 of
	/// SPRITE/defarrow, and DefArrowHead starts at x 96. The four Buff rows split
	/// SPRITE/Buff_potions into 48 by 48 regions at (2,2), (52,2), (2,52) and (52,52).
	/// </summary>
	static CMakeSpriteInfo[] s_MakeSpriteInfos = new CMakeSpriteInfo[]{
		new CMakeSpriteInfo("Kick"         , "SPRITE/kick"       ,1.0f   , 12 ,  0 , 0 , 64 , 64)
	,	new CMakeSpriteInfo("GoalNetHit"   , "SPRITE/hit_goal"   ,0.7f   ,  8 ,  0 , 0 , 64 , 64)
	,	new CMakeSpriteInfo("BallCollision", "SPRITE/touch"      ,0.5f   ,  4 ,  0 , 0 , 64 , 64)
	,	new CMakeSpriteInfo("BallCatch"    , "SPRITE/touch"      ,0.5f   ,  4 ,  0 ,128 , 64 , 64)
	,	new CMakeSpriteInfo("KickRange"    , "SPRITE/kickrange"  ,1.0f   ,  1 ,  0 , 0 ,256 ,256)
	,	new CMakeSpriteInfo("DefHand"      , "SPRITE/defense"    ,1.0f   ,  1 ,  0 , 0 , 64 , 64)
	,	new CMakeSpriteInfo("DefArrowBar"  , "SPRITE/defarrow"   ,1.0f   ,  1 ,  0 , 0 , 96 , 32)
	,	new CMakeSpriteInfo("DefArrowHead" , "SPRITE/defarrow"   ,1.0f   ,  1 , 96 , 0 , 32 , 32)
    , new CMakeSpriteInfo("ScoreBoard1" , "SPRITE/score_board"   ,1.0f   ,  1 ,  0 , 0 , 256 , 64)
	, new CMakeSpriteInfo("ScoreBoard2", "SPRITE/score_board"   ,1.0f   ,  1 ,  0 , 64 , 256 , 64)
	, new CMakeSpriteInfo("ScoreBoard1Outline" , "SPRITE/score_board_outline"   ,1.0f   ,  1 ,  0 , 0 , 256 , 64)
	, new CMakeSpriteInfo("ScoreBoard2Outline" , "SPRITE/score_board_outline"   ,1.0f   ,  1 ,  0 , 64 , 256 , 64)
	, new CMakeSpriteInfo("MarkO",		"SPRITE/ox_sign"		,1.0f	,	8	,	0,	0 ,   32 , 32)
	, new CMakeSpriteInfo("MarkX",		"SPRITE/ox_sign"		,1.0f	,	8	,	0,	64 ,   32 , 32)
	, new CMakeSpriteInfo("MyIcon" ,	  "GUI/DefaultMyself"		,1.0f	,	1	,	0,	0 ,   64 , 64)
	, new CMakeSpriteInfo("EnemyIcon" ,   "GUI/DefaultOpponent"		,1.0f	,	1	,	0,	0 ,   64 , 64)
	, new CMakeSpriteInfo("GoalSign" ,    "SPRITE/goal_eng"		,1.0f	,	1	,	0,	0 ,  128 ,128)
	, new CMakeSpriteInfo("NoGoalSign" ,  "SPRITE/nogoal_eng"	,1.0f	,	1	,	0,	0 ,  128 ,128)
	, new CMakeSpriteInfo("SuddenDeathSign" , "SPRITE/suddendeath_eng"	,1.0f	,	1	,	0,	0 ,  128 ,128)
	, new CMakeSpriteInfo("GameOverSign" ,"SPRITE/gameover_eng"		,1.0f	,	1	,	0,	0 ,  128 ,128)
	, new CMakeSpriteInfo("ScreenChange",	"COMMON/black"		,1.0f	,	1	,	0,	0 ,   4 , 4)
	, new CMakeSpriteInfo("BuffKickBooster",	"SPRITE/Buff_potions"		,1.0f	,	1	,	2,		2 ,  48 , 48)
	, new CMakeSpriteInfo("BuffRegulator",	"SPRITE/Buff_potions"		,1.0f	,	1	,	52,	2 ,   48 , 48)
	, new CMakeSpriteInfo("BuffHawkEye",	"SPRITE/Buff_potions"		,1.0f	,	1	,	2,	52 ,  48 , 48)
	, new CMakeSpriteInfo("BuffMagicHand",	"SPRITE/Buff_potions"		,1.0f	,	1	,	52,	52 ,  48 , 48)
	, new CMakeSpriteInfo("TutorialClick",	"SPRITE/tutorial_click"		,1.0f	,	16	,	0,	0 ,   64 , 64)
	, new CMakeSpriteInfo("FingerPush",	"SPRITE/finger_click"		,0.5f	,	16	,	0,	0 ,   64 , 64)
	};
	
	/// <summary>
	/// Turns each table row, in array order, into a saved CLHSSpriteTemplate and stops at the first
	/// row that fails, returning false. Rows before that one have already had Save called, and rows
	/// after it are never processed. The success message appears only when the loop completes.
	/// </summary>
	static bool CreateSpriteData()
	{
		for(int i = 0 ; i < s_MakeSpriteInfos.Length ; i++){
			CMakeSpriteInfo info = s_MakeSpriteInfos[i];
			CLHSSpriteTemplate tmp = new CLHSSpriteTemplate(info.m_Name);
			// Called once per row, so rows that share a path, such as the two score board rows,
			// each ask for the same texture.
			tmp.m_Texture = CLHSSpriteTexture.GetOrLoadTexture(info.m_TextureName);
			// A missing texture is the only failure here that shows a message; when SetupCells or
			// Save fails, the method returns false without one.
			if(tmp.m_Texture == null){
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR , "Texture load failed.");
				return false;
			}
			tmp.m_AnimTime = info.m_AnimTime;
			// The last argument is 0 for every row.
			if(!tmp.SetupCells(info.m_Num , info.m_X , info.m_Y , info.m_Width , info.m_Height , 0)){
				return false;
			}
			if(!tmp.Save()){
				return false;
			}
		}
		CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL , "Sprite datum created successfully.");
		return true;
	}
	
	static bool CreateProtoAnimDatum()
	{
		CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Animation datum created successfully.");
	    return true;
	}
	
	/// <summary>
	/// Looks up the effect type registered as "Particle", creates a template with the given name
	/// through it, and stores the particle asset path and both timings before saving. The cast on
	/// the lookup result throws InvalidCastException if the registered object is not a
	/// CLHSParticleEffectType.
	/// </summary>
	static bool _CreateParticleEffect( string name , string particlename , float time , float emittime )
	{
		CLHSParticleEffectType particletype =  (CLHSParticleEffectType)CLHSEffectTypeBase.GetEffectType(new CLHSIndexedString("Particle"));
		CLHSParticleEffectType.CTemplate tmp = (CLHSParticleEffectType.CTemplate)particletype.CreateTemplate(new CLHSIndexedString(name));
		tmp.m_ParticleName = new CLHSIndexedString(particlename);
		tmp.m_Time  = time;
		tmp.m_EmitTime = emittime;
		if(!tmp.Save()){
			return false;
		}
		return true;
	}
	
	
	/// <summary>
	/// Follows the same steps as _CreateParticleEffect but uses the "Mesh" effect type, with a mesh
	/// path and one time value in place of a particle name and two timings.
	/// </summary>
	static bool _CreateMeshEffect( string name , string meshname , float time)
	{
		CLHSMeshEffectType meshtype = (CLHSMeshEffectType)CLHSEffectTypeBase.GetEffectType(new CLHSIndexedString("Mesh"));
		CLHSMeshEffectType.CTemplate tmp = (CLHSMeshEffectType.CTemplate)meshtype.CreateTemplate(new CLHSIndexedString(name));
		tmp.m_MeshName = new CLHSIndexedString(meshname);
		tmp.m_Time     = time;
		if(!tmp.Save()){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// The four Buff effect names match the Buff sprite names in the sprite table, so each buff has
	/// a sprite template and an effect template under the same name. CoinDrop is the only entry in
	/// this batch with a positive time, 3.0; every other entry passes -1.0.
	/// </summary>
	static bool CreateMeshEffects()
	{
		
		_CreateMeshEffect("BuffKickBooster" , "EFFECT/effect_kickboost_01" , -1.0f);
		_CreateMeshEffect("BuffRegulator" , "EFFECT/kicker_effect01" , -1.0f);
		_CreateMeshEffect("BuffHawkEye" , "EFFECT/keeper_effect01" , -1.0f);
		_CreateMeshEffect("BuffMagicHand" , "EFFECT/effect_ringspark_01" , -1.0f);
		_CreateMeshEffect("BallPowerUp" , "EFFECT/ball_effect" , -1.0f);
		
		// BallAccuracy is the one particle effect in this batch and goes through the Particle type
		// instead of Mesh.
		_CreateParticleEffect("BallAccuracy" , "EFFECT/effect_electronicspark_01" , -1.0f , -1.0f);
		
		_CreateMeshEffect("CoinDrop" , "EFFECT/CoinDropEffect" , 3.0f);
		
		return true;
	}
	
	/// <summary>
	/// Creates one template for each of three effect types, looked up and named with plain strings
	/// instead of CLHSIndexedString. No fields are set before Save, so each template keeps whatever
	/// values its type's CreateTemplate gives it.
	/// </summary>
	static bool CreateETCEffects()
	{
		CLHSEffectTypeBase effecttypebase;
		CLHSEffectTemplateBase effecttemplatebase;
		
		effecttypebase = CLHSEffectTypeBase.GetEffectType("SpriteSign");
		effecttemplatebase = effecttypebase.CreateTemplate("SpriteSignCommon");
		effecttemplatebase.Save();
		
		effecttypebase = CLHSEffectTypeBase.GetEffectType("SpriteScreenChange");
		effecttemplatebase = effecttypebase.CreateTemplate("SpriteScreenChangeCommon");
		effecttemplatebase.Save();
		
		effecttypebase = CLHSEffectTypeBase.GetEffectType("SpriteColor");
		effecttemplatebase = effecttypebase.CreateTemplate("SpriteColorCommon");
		effecttemplatebase.Save();
		
		return true;
	}
	
	/// <summary>
	/// Builds a body template with mesh and skin names for both sexes. Each skin name is treated as
	/// a base name followed by a three-character suffix. The suffix is cut off and replaced by a
	/// numbered suffix for each slot of the skin arrays, and the number of slots comes from
	/// CGNBodyInfoTemplate.
	/// </summary>
	static bool _CreateBodyTemplate(string name , string malemeshfilename ,  string femalemeshfilename , string mailskinname , string femaleskinname , 
									double bodywidth , double bodyheight , double bodyedgerad , Vector2 armpos , double armwidth , double armlength)
	{
		CGNBodyInfoTemplate tmp = new CGNBodyInfoTemplate(name);
		tmp.m_BodyMaleMeshFilename   = malemeshfilename;
		tmp.m_BodyFemaleMeshFilename = femalemeshfilename;
		if(mailskinname.Length > 3){
			// Example: "MESH/Skin/char02_skin_01" loses its last three characters, giving
			// "MESH/Skin/char02_skin". The loop then writes "MESH/Skin/char02_skin_01",
			// "MESH/Skin/char02_skin_02" and so on, one per slot, with {1:00} padding numbers
			// below 10 to two digits.
			string tmpName = mailskinname.Substring(0 , mailskinname.Length-3);
			for(int i = 0 ; i < tmp.m_aMaleBodySkinTextureNames.Length ; i++){
				tmp.m_aMaleBodySkinTextureNames[i] = string.Format("{0}_{1:00}" , tmpName , i+1);
			}
		}else{
			// A name of three characters or fewer, as passed for the Panda, Pierrot, Cat, Boss and
			// BruceLee bodies, sets every male slot to string.Empty instead.
			for(int i = 0 ; i < tmp.m_aMaleBodySkinTextureNames.Length ; i++){
				tmp.m_aMaleBodySkinTextureNames[i] = string.Empty;
			}
		}
		// Female skins follow the same rule on their own, so one sex can get numbered names while
		// the other gets empty ones.
		if(femaleskinname.Length > 3){
			string tmpName = femaleskinname.Substring(0 , femaleskinname.Length-3);
			for(int i = 0 ; i < tmp.m_aFemaleBodySkinTextureNames.Length ; i++){
				tmp.m_aFemaleBodySkinTextureNames[i] = string.Format("{0}_{1:00}" , tmpName , i+1);
			}
		}else{
			for(int i = 0 ; i < tmp.m_aFemaleBodySkinTextureNames.Length ; i++){
				tmp.m_aFemaleBodySkinTextureNames[i] = string.Empty;
			}
		}
		// The sizes arrive as doubles and are stored as StrTALDELORFixedPoint values, and the arm
		// position is wrapped from a Unity Vector2 in the same way.
		tmp.m_BodyWidth      = new StrTALDELORFixedPoint(bodywidth);
		tmp.m_BodyHeight     = new StrTALDELORFixedPoint(bodyheight);
		tmp.m_BodyEdgeRad    = new StrTALDELORFixedPoint(bodyedgerad);
		tmp.m_ArmPosition    = new StrTALDELORFixedVector2(armpos);
		tmp.m_ArmWidth       = new StrTALDELORFixedPoint(armwidth);
		tmp.m_ArmLength      = new StrTALDELORFixedPoint(armlength);
		if(!tmp.Save()){
			return false;
		}
		return true;
	}
	/// <summary>
	/// Every body shares width 0.3, height 1.0, edge radius 0.03, arm x 0.15, arm width 0.1 and arm
	/// length 0.4. Only the arm position's y varies: it is 0.8 for Panda2, Panda3, Pierrot2,
	/// Pierrot3, Cat2 and Cat3 and 0.9 for the rest.
	/// </summary>
	static bool CreateBodyTemplates()
	{
		_CreateBodyTemplate("Default" , "MESH/KeeperSet_M" , "MESH/KeeperSet_F" , "MESH/Skin/char02_skin_01" , "MESH/Skin/char01_skin_01" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.9f) , 0.1 , 0.4);
		_CreateBodyTemplate("Body01" , "MESH/Body/BodySet01_M" , "MESH/Body/BodySet01_F" , "MESH/Skin/char02_skin_01" , "MESH/Skin/char01_skin_01" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.9f) , 0.1 , 0.4);
		_CreateBodyTemplate("Panda" , "MESH/Body/PandaSet" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.9f) , 0.1 , 0.4);
		_CreateBodyTemplate("Panda2" , "MESH/Body/PandaSet2" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.8f) , 0.1 , 0.4);
		_CreateBodyTemplate("Panda3" , "MESH/Body/PandaSet3" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.8f) , 0.1 , 0.4);
		_CreateBodyTemplate("Pierrot" , "MESH/Body/PierrotSet" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.9f) , 0.1 , 0.4);
		_CreateBodyTemplate("Pierrot2" , "MESH/Body/PierrotSet2" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.8f) , 0.1 , 0.4);
		_CreateBodyTemplate("Pierrot3" , "MESH/Body/PierrotSet3" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.8f) , 0.1 , 0.4);
		_CreateBodyTemplate("Cat" , "MESH/Body/CatSet" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.9f) , 0.1 , 0.4);
		_CreateBodyTemplate("Cat2" , "MESH/Body/CatSet2" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.8f) , 0.1 , 0.4);
		_CreateBodyTemplate("Cat3" , "MESH/Body/CatSet3" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.8f) , 0.1 , 0.4);
		_CreateBodyTemplate("KungFu" , "MESH/Body/EventSet01_M" , "MESH/Body/EventSet01_F" , "MESH/Skin/char02_skin_01" , "MESH/Skin/char01_skin_01" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.9f) , 0.1 , 0.4);
		_CreateBodyTemplate("Boss" , "MESH/Boss/BossSet_01" ,"" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.9f) , 0.1 , 0.4);
		_CreateBodyTemplate("BruceLee" , "MESH/Boss/BossSet_02" , "" , "" , "" , 
							0.3 , 1.0 , 0.03 , new Vector2(0.15f , 0.9f) , 0.1 , 0.4);
		return true;
	}
	
	
	/// <summary>
	/// Stores the two head mesh paths under the given name and saves; unlike the body helper, it
	/// derives nothing from its inputs.
	/// </summary>
	static bool _CreateHeadTemplates(string name , string malemeshfilename ,  string femalemeshfilename)
	{
		CGNHeadInfoTemplate tmp = new CGNHeadInfoTemplate(name);
		tmp.m_HeadMaleMeshFilename   = malemeshfilename;
		tmp.m_HeadFemaleMeshFilename = femalemeshfilename;
		
		if(!tmp.Save()){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Default and Head01 to Head04 use the same mesh path for both sexes, while Boss and BruceLee
	/// get empty paths.
	/// </summary>
	static bool CreateHeadTemplates()
	{
		_CreateHeadTemplates("Default" , "MESH/keeper_face" , "MESH/keeper_face");
		_CreateHeadTemplates("Head01" , "MESH/Head/keeper_face_01" , "MESH/Head/keeper_face_01");
		_CreateHeadTemplates("Head02" , "MESH/Head/keeper_face_02" , "MESH/Head/keeper_face_02");
		_CreateHeadTemplates("Head03" , "MESH/Head/keeper_face_03" , "MESH/Head/keeper_face_03");
		_CreateHeadTemplates("Head04" , "MESH/Head/keeper_face_04" , "MESH/Head/keeper_face_04");
		_CreateHeadTemplates("Boss"   , "" , "");
		_CreateHeadTemplates("BruceLee"   , "" , "");
		return true;
	}
	
	/// <summary>
	/// Same pattern as _CreateHeadTemplates, writing the hair mesh paths.
	/// </summary>
	static bool _CreateHairTemplates(string name , string malemeshfilename ,  string femalemeshfilename)
	{
		CGNHairInfoTemplate tmp = new CGNHairInfoTemplate(name);
		tmp.m_HairMaleMeshFilename   = malemeshfilename;
		tmp.m_HairFemaleMeshFilename = femalemeshfilename;
		
		if(!tmp.Save()){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// The numbered hair styles have separate male and female meshes, while the Panda, Pierrot,
	/// Cat, KungFu, Boss and BruceLee entries are saved with both paths empty.
	/// </summary>
	static bool CreateHairTemplates()
	{
		_CreateHairTemplates("Default" , "MESH/keeper_hair" , "MESH/keeper_f_hair");
		_CreateHairTemplates("Hair01" , "MESH/Hair/keeper_hair_01" , "MESH/Hair/keeper_f_hair_01");
		_CreateHairTemplates("Hair02" , "MESH/Hair/keeper_hair_02" , "MESH/Hair/keeper_f_hair_02");
		_CreateHairTemplates("Hair03" , "MESH/Hair/keeper_hair_03" , "MESH/Hair/keeper_f_hair_03");
		_CreateHairTemplates("Hair04" , "MESH/Hair/keeper_hair_04" , "MESH/Hair/keeper_f_hair_04");
		_CreateHairTemplates("Hair05" , "MESH/Hair/keeper_hair_05" , "MESH/Hair/keeper_f_hair_05");
		_CreateHairTemplates("Hair06" , "MESH/Hair/keeper_hair_06" , "MESH/Hair/keeper_f_hair_06");
		_CreateHairTemplates("Panda" , "" , "");
		_CreateHairTemplates("Panda2" , "" , "");
		_CreateHairTemplates("Panda3" , "" , "");
		_CreateHairTemplates("Pierrot" , "" , "");
		_CreateHairTemplates("Pierrot2" , "" , "");
		_CreateHairTemplates("Pierrot3" , "" , "");
		_CreateHairTemplates("Cat" , "" , "");
		_CreateHairTemplates("Cat2" , "" , "");
		_CreateHairTemplates("Cat3" , "" , "");
		_CreateHairTemplates("KungFu" , "" , "");
		_CreateHairTemplates("Boss" , "" , "");
		_CreateHairTemplates("BruceLee" , "" , "");
		return true;
	}
	
	
	/// <summary>
	/// Besides the mesh paths, stores the hand radius and the hand edge radius, each wrapped from a
	/// double in a StrTALDELORFixedPoint.
	/// </summary>
	static bool _CreateGlovesTemplates(string name , string malemeshfilename ,  string femalemeshfilename , double handrad , double handedgerad)
	{
		CGNGlovesInfoTemplate tmp = new CGNGlovesInfoTemplate(name);
		tmp.m_GlovesMaleMeshFilename   = malemeshfilename;
		tmp.m_GlovesFemaleMeshFilename = femalemeshfilename;
		tmp.m_HandRad     = new StrTALDELORFixedPoint(handrad);
		tmp.m_HandEdgeRad = new StrTALDELORFixedPoint(handedgerad);
		
		if(!tmp.Save()){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Every gloves template gets hand radius 0.08, edge radius 0.01 and an empty female mesh path.
	/// The entries from Panda to BruceLee also have an empty male path.
	/// </summary>
	static bool CreateGlovesTemplates()
	{
		_CreateGlovesTemplates("Default" , "MESH/keeper_gloves" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves01" , "MESH/Gloves/keeper_gloves_01" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves02" , "MESH/Gloves/keeper_gloves_02" , "" , 0.08 , 0.01);
		
		_CreateGlovesTemplates("Gloves01_03" , "MESH/Gloves/keeper_gloves_03" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves01_04" , "MESH/Gloves/keeper_gloves_04" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves01_05" , "MESH/Gloves/keeper_gloves_05" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves01_06" , "MESH/Gloves/keeper_gloves_06" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves01_07" , "MESH/Gloves/keeper_gloves_07" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves01_08" , "MESH/Gloves/keeper_gloves_08" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves02_03" , "MESH/Gloves/keeper_gloves2_03" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves02_04" , "MESH/Gloves/keeper_gloves2_04" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves02_05" , "MESH/Gloves/keeper_gloves2_05" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves02_06" , "MESH/Gloves/keeper_gloves2_06" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves02_07" , "MESH/Gloves/keeper_gloves2_07" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Gloves02_08" , "MESH/Gloves/keeper_gloves2_08" , "" , 0.08 , 0.01);
		
		_CreateGlovesTemplates("Panda" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Panda2" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Panda3" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Pierrot" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Pierrot2" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Pierrot3" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Cat" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Cat2" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Cat3" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("KungFu" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("Boss" , "" , "" , 0.08 , 0.01);
		_CreateGlovesTemplates("BruceLee" , "" , "" , 0.08 , 0.01);
		return true;
	}
	
	/// <summary>
	/// Same pattern as the head and hair helpers, writing the shoes mesh paths.
	/// </summary>
	static bool _CreateShoesTemplates(string name , string malemeshfilename ,  string femalemeshfilename)
	{
		CGNShoesInfoTemplate tmp = new CGNShoesInfoTemplate(name);
		tmp.m_ShoesMaleMeshFilename   = malemeshfilename;
		tmp.m_ShoesFemaleMeshFilename = femalemeshfilename;
		
		if(!tmp.Save()){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Follows the layout of the gloves list: Default, two base sets, the 03 to 08 variants of
	/// each, then the character sets, all with an empty female path.
	/// </summary>
	static bool CreateShoesTemplates()
	{
		_CreateShoesTemplates("Default" , "MESH/keeper_shoes" , "");
		_CreateShoesTemplates("Shoes01" , "MESH/Shoes/keeper_shoes_01" , "");
		_CreateShoesTemplates("Shoes02" , "MESH/Shoes/keeper_shoes_02" , "");
		
		_CreateShoesTemplates("Shoes01_03" , "MESH/Shoes/keeper_shoes_03" , "");
		_CreateShoesTemplates("Shoes01_04" , "MESH/Shoes/keeper_shoes_04" , "");
		_CreateShoesTemplates("Shoes01_05" , "MESH/Shoes/keeper_shoes_05" , "");
		_CreateShoesTemplates("Shoes01_06" , "MESH/Shoes/keeper_shoes_06" , "");
		_CreateShoesTemplates("Shoes01_07" , "MESH/Shoes/keeper_shoes_07" , "");
		_CreateShoesTemplates("Shoes01_08" , "MESH/Shoes/keeper_shoes_08" , "");
		_CreateShoesTemplates("Shoes02_03" , "MESH/Shoes/keeper_shoes2_03" , "");
		_CreateShoesTemplates("Shoes02_04" , "MESH/Shoes/keeper_shoes2_04" , "");
		_CreateShoesTemplates("Shoes02_05" , "MESH/Shoes/keeper_shoes2_05" , "");
		_CreateShoesTemplates("Shoes02_06" , "MESH/Shoes/keeper_shoes2_06" , "");
		_CreateShoesTemplates("Shoes02_07" , "MESH/Shoes/keeper_shoes2_07" , "");
		_CreateShoesTemplates("Shoes02_08" , "MESH/Shoes/keeper_shoes2_08" , "");
		
		_CreateShoesTemplates("Panda" , "" , "");
		_CreateShoesTemplates("Panda2" , "" , "");
		_CreateShoesTemplates("Panda3" , "" , "");
		_CreateShoesTemplates("Pierrot" , "" , "");
		_CreateShoesTemplates("Pierrot2" , "" , "");
		_CreateShoesTemplates("Pierrot3" , "" , "");
		_CreateShoesTemplates("Cat" , "" , "");
		_CreateShoesTemplates("Cat2" , "" , "");
		_CreateShoesTemplates("Cat3" , "" , "");
		_CreateShoesTemplates("KungFu" , "" , "");
		_CreateShoesTemplates("Boss" , "" , "");
		_CreateShoesTemplates("BruceLee" , "" , "");
		return true;
	}
	
	/// <summary>
	/// Links one mob to a part template in each category by name, and also stores a nickname and a
	/// portrait name. The part names are kept as plain strings and are not looked up here.
	/// </summary>
	static bool _CreateMobTemplate(string mobname , string nickname , string body , string head , string hair , string gloves , string shoes , string portraitname)
	{
		CGNMobTemplate tmp = new CGNMobTemplate(mobname);
		tmp.m_NickName            = nickname;
		tmp.m_BodyTemplateName    = body;
		tmp.m_HeadTemplateName    = head;
		tmp.m_HairTemplateName    = hair;
		tmp.m_GlovesTemplateName  = gloves;
		tmp.m_ShoesTemplateName   = shoes;
		tmp.m_PortraitName        = portraitname;
		if(!tmp.Save()){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Each mob uses its own name for all five part templates, and each of those names is created
	/// by the body, head, hair, gloves and shoes batches above.
	/// </summary>
	static bool CreateMobTemplates()
	{
		_CreateMobTemplate("Boss" , "boss" , "Boss" , "Boss" , "Boss" , "Boss" , "Boss" , "pic_boss_01");
		_CreateMobTemplate("BruceLee" , "brucelee" , "BruceLee" , "BruceLee" , "BruceLee" , "BruceLee" , "BruceLee" , "pic_boss_02");
		return true;
	}
	
	public static void CreateData()
	{
	}
}
