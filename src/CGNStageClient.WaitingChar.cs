/*
 * Binds one waiting-screen player slot to its NGUI widgets and fills it from a team. Setup must
 * run first: it looks up the panel, labels, portrait, VIP texture and four stat bars under the
 * given object, then hides the detail subgroup. SetTeam later writes the team's level, name,
 * portrait, record, stat bars and item-up skill level, and then shows that subgroup.
 */
using UnityEngine;

using TALDELOR;
using ExitGames.Client.Photon;

//----- Client -----
public partial class CGNStageClient : CGNStageBase, System.IDisposable
{
	private partial class CWaitingChar
	{
		public void Setup(GameObject gobj, string panelname, string posname, string vipname, float x)
		{
			m_Panel = CLHSUIComponent<UIPanel>.CreateUIComponent(gobj, panelname);
			m_PanelPosition = m_Panel.m_GameObject.transform.localPosition;
			m_SubGroup = CLHSUtilFuncs.FindTransformRecursively(m_Panel.m_GameObject.transform, "SubGroup").gameObject;
			m_LevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "LevelLabel");
			m_NicknameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "NameLabel");
			m_WinLoseLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "WinLoseLabel");
			m_EquipUpLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "EquipUpLabel");
			m_PortraitSprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_Panel.m_GameObject, "PortraitIcon");
			m_PortraitTexture = CLHSUIComponent<UITexture>.CreateUIComponent(m_Panel.m_GameObject, "PortraitTexture");
			m_Portrait = new CLHSNGUIPortrait(CGNGame.s_Singleton.m_Value, m_PortraitSprite.m_Component, m_PortraitTexture.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait);
			m_VIPTexture = CLHSUIComponent<UITexture>.CreateUIComponent(m_Panel.m_GameObject, vipname);

			m_CharPosTransform = CLHSUtilFuncs.FindTransformRecursively(gobj.transform, posname);
			// The x offset is divided by twice the UI camera's orthographic size; for example, an
			// orthographicSize of 2 turns x = 1.0 into 0.25, which becomes the x of the character
			// position with fixed y 0 and z -6.3.
			x *= 0.5f / s_Singleton.m_Value.m_UICamera.camera.orthographicSize;
			m_CharPosition = new Vector3(x, 0.0f, -6.3f);

			m_KickPowerBar = CLHSUIComponent<UISprite>.CreateUIComponent(m_Panel.m_GameObject, "KickPowerBar");
			m_KickAccuracyBar = CLHSUIComponent<UISprite>.CreateUIComponent(m_Panel.m_GameObject, "KickAccuracyBar");
			m_KeeperElasticityBar = CLHSUIComponent<UISprite>.CreateUIComponent(m_Panel.m_GameObject, "KeeperElasticityBar");
			m_KeeperSpeedBar = CLHSUIComponent<UISprite>.CreateUIComponent(m_Panel.m_GameObject, "KeeperSpeedBar");

			// The detail subgroup stays hidden until SetTeam has filled it.
			m_SubGroup.SetActive(false);
		}

		public void SetTeam(CGNTeam team)
		{
			m_LevelLabel.m_Component.text = team.m_Stat.m_Level.ToString();
			CLHSNGUIFuncs.SetupLabelFont(m_NicknameLabel.m_Component, team.m_NickFont);
			m_NicknameLabel.m_Component.text = team.m_Nickname;
			// A nonzero portrait code selects a sprite built from that code, while a zero code
			// loads the portrait from the team's URL into the texture; the second test then picks
			// which of the two the portrait helper shows.
			if(team.m_PortraitCode != 0)
			{
				CGNTeam.SetupPortraitSprite(m_PortraitSprite.m_Component, team.m_PortraitCode, team.m_PortraitURL);
			}
			else
			{
				m_Portrait.SetURL(team.m_PortraitURL);
			}
			if(team.m_PortraitCode == 0)
			{
				m_Portrait.ShowTexture();
			}
			else
			{
				m_Portrait.ShowSprite();
			}
			m_VIPTexture.m_GameObject.SetActive(team.m_Stat.m_VIPUser);

			CLHSOutStringManager strmgr = CLHSOutStringManager.s_Singleton;
			// With 3 wins and 2 losses the label reads 3 and the localized short win word, a
			// space, then 2 and the short loss word; a team with no recorded games gets "--".
			if(team.m_NumWin + team.m_NumLose > 0)
			{
				m_WinLoseLabel.m_Component.text = string.Format("{0}{1} {2}{3}", team.m_NumWin, strmgr.GetOutString("win_short"), team.m_NumLose, strmgr.GetOutString("lose_short"));
			}
			else
			{
				m_WinLoseLabel.m_Component.text = "--";
			}

			// Each bar is set from the team's level and the original stat data's VData and
			// VDataAdd values; null is passed for the label argument, so only the bar sprite is
			// set.
			CGNCommon.SetupStatValueLabel(null, m_KickPowerBar, team.m_Stat.m_Level, team.m_Stat.m_OriginalData.m_KickPowerVData, team.m_Stat.m_OriginalData.m_KickPowerVDataAdd);
			CGNCommon.SetupStatValueLabel(null, m_KickAccuracyBar, team.m_Stat.m_Level, team.m_Stat.m_OriginalData.m_KickAccuracyVData, team.m_Stat.m_OriginalData.m_KickAccuracyVDataAdd);
			CGNCommon.SetupStatValueLabel(null, m_KeeperElasticityBar, team.m_Stat.m_Level, team.m_Stat.m_OriginalData.m_KeeperElasticityVData, team.m_Stat.m_OriginalData.m_KeeperElasticityVDataAdd);
			CGNCommon.SetupStatValueLabel(null, m_KeeperSpeedBar, team.m_Stat.m_Level, team.m_Stat.m_OriginalData.m_KeeperSpeedVData, team.m_Stat.m_OriginalData.m_KeeperSpeedVDataAdd);

			int fitemuplv = team.m_Stat.GetSkillLevel(CGNSkillBase.ESkillType.SKILL_ITEMUP);
			// Levels below the maximum skill level are shown as a number; at or above it the
			// master string is shown instead.
			m_EquipUpLabel.m_Component.text = (fitemuplv < CGNSkillBase.c_MaxSkillLevel) ? fitemuplv.ToString() : CGNSkillBase.s_MasterLevelString;

			m_SubGroup.SetActive(true);
		}
	}
}
