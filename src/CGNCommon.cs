/*
 * Holds the build-wide edition flag and server address, plus small helpers that swap the language
 * atlas, set the time offset, fetch the ECPNManager and draw stat labels and bars.
 * SetupStatValueLabel colours a stat bonus against a per-level reference value and fills a bar
 * against a fixed maximum.
 */
using UnityEngine;

public class CGNCommon
{
	public enum EEdition {
		ED_WORLD,
		ED_CHINA,
		ED_INDIA,
		ED_KAKAO,
		ED_VTC,
		ED_ARAB,
	};
	/// <summary>
	/// Edition switch read by GetECPNManager; ED_CHINA makes it skip the manager entirely.
	/// </summary>
	public static EEdition		s_Edition = EEdition.ED_ARAB;
	// 웹 서비스 주소: GAME_SERVER_URL (e.g. http://127.0.0.1:5123) points every web page and PHP call elsewhere
	public static string		s_ServerURL = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://203.0.113.10";



	public static void ChangeLangAtlas( GameObject gobj ) {
		TALDELOR.CLHSNGUIFuncs.ChangeAllAtlas( gobj, "LangAtlas_Kor", TALDELOR.CLHSNGUIFuncs.s_LangAtlas );
	}

	public static void SetupDateTime() {
		TALDELOR.CLHSTime.s_DateTimeOffset = 3.0f;
	}

	/// <summary>
	/// Returns null for ED_CHINA, or when the object or component is absent; otherwise marks the
	/// object to survive scene loads on every successful call.
	/// </summary>
	public static ECPNManager GetECPNManager() {
		if ( s_Edition == EEdition.ED_CHINA ) {
			return null;
		}

		GameObject obj = GameObject.Find( "ECPNManager" );
		if ( obj == null ) {
			return null;
		}

		ECPNManager mgr = obj.GetComponent<ECPNManager>();
		if ( mgr == null ) {
			return null;
		}

		GameObject.DontDestroyOnLoad( obj );
		return mgr;
	}

	public static void SetupStatValueLabel( TALDELOR.CLHSUIComponent<UILabel> label, TALDELOR.CLHSUIComponent<UISprite> bar, int level, float val, int valadd ) {
		if ( label != null ) {
			// Integer division halves the level, rounding up: level 5 gives reference stat 3.
			float defval = CGNSaveData.GetVisualValueOfStat( (level + 1) / 2 );
			string color;
			// With defval 10, valadd 25 or more shows yellow, 18 to 24 blue, 12 to 17 green, 8 to
			// 11 grey, 5 to 7 light red, and 4 or less red.
			if ( valadd >= (int)(defval * 2.5) ) {
				color = "FFFF80";
			}
			else if ( valadd >= (int)(defval * 1.8) ) {
				color = "A0A0FF";
			}
			else if ( valadd >= (int)(defval * 1.2f) ) {
				color = "80FF80";
			}
			else if ( valadd >= (int)(defval * 0.8f) ) {
				color = "E0E0E0";
			}
			else if ( valadd > (int)(defval * 0.4f) ) {
				color = "E08080";
			}
			else {
				color = "E04040";
			}
			label.m_Component.text = string.Format( "{0:#.#} + [{1}]{2}", val, color, valadd );
		}

		if ( bar != null ) {
			CGNSkillBase skill = CGNGame.s_Singleton.m_Value.m_SaveData.m_SkillSystem.GetSkill( CGNSkillBase.ESkillType.SKILL_ITEMUP );
			float maxval1 = CGNSaveData.GetVisualValueOfStat( 20 );
			float maxval2 = 30.0f;
			float maxval3 = CGNSaveData.GetVisualValueOfStat( 20 ) * (float)(skill.GetSkillBonus( CGNSkillBase.c_MaxSkillLevel ) - 1.0);
			// Bar maximum sums a level-20 stat, a flat 30, the skill bonus at max skill level and
			// 3.
			float maxval = maxval1 + maxval2 + maxval3 + 3.0f;
			bar.m_Component.fillAmount = (val + valadd) / maxval;
		}
	}
}
