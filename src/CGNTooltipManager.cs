/*
 * Builds the loading-screen tooltips from one shared style, picks one at random to show, and
 * rewrites digits in two tooltip texts to match the player's level. SetupTooltips has to run
 * before SetupCurrentLoadingTooltip, which indexes the list it fills.
 */
using TALDELOR;
using System;
using UnityEngine;


public class CGNTooltipManager : TALDELOR.CLHSTooltipManagerBase
{
	/// <summary>
	/// Each registration gets its own copy of the base style, so one base object can be reused for
	/// every code.
	/// </summary>
	private void RegisterTooltip( string code, CLHSTooltip tooltipbase ) {
		CLHSTooltip tooltip = new CLHSTooltip();
		tooltip.CopyDataFrom( tooltipbase );
		tooltip.m_Tooltip = new CLHSIndexedString( code );
		AddTooltip( tooltip );
	}

	public void SetupTooltips() {
		CLHSTooltip tooltipbase = new CLHSTooltip();

		/// 전역 설정
		tooltipbase.m_FontSize = 20 * Screen.height / 400;
		// Font size follows screen height, 54 at 1080 pixels, then shrinks on screens narrower
		// than the 1.66667 ratio: at 1.5 it becomes 48.6.
		if ( CLHSCommonDatum.s_ScreenRatio < 1.66667f ) {
			tooltipbase.m_FontSize *= CLHSCommonDatum.s_ScreenRatio / 1.66667f;
		}

		float w = Screen.height * 1.2f;

		tooltipbase.m_Image									 = null;
		tooltipbase.m_FontColor								 = new Color( 0.3f, 1.0f, 1.0f, 1.0f );
		// Box is 1.2 times the screen height wide, centred, and covers the bottom 29 percent; at
		// 1080 pixels high it is 1296 wide.
		tooltipbase.m_TooltipRect							 = new Rect( Screen.width / 2 - w / 2.0f, Screen.height * 0.71f, w, Screen.height * 0.29f );
		RegisterTooltip( "tooltip_freeitems", tooltipbase );
		RegisterTooltip( "tooltip_maxitems", tooltipbase );
		RegisterTooltip( "tooltip_kicktime", tooltipbase );
		RegisterTooltip( "tooltip_costume", tooltipbase );
		RegisterTooltip( "tooltip_itemuse", tooltipbase );
		RegisterTooltip( "tooltip_kick_defence", tooltipbase );
		RegisterTooltip( "tooltip_accuracy", tooltipbase );
		RegisterTooltip( "tooltip_rankingreset", tooltipbase );
		RegisterTooltip( "tooltip_singlefriend", tooltipbase );
		RegisterTooltip( "tooltip_lobbingshot", tooltipbase );
		RegisterTooltip( "tooltip_skilllottery", tooltipbase );
		RegisterTooltip( "tooltip_skilllottery_ratio", tooltipbase );
		RegisterTooltip( "tooltip_hot7", tooltipbase );
		RegisterTooltip( "tooltip_rankingboost", tooltipbase );
		RegisterTooltip( "tooltip_invite", tooltipbase );
		RegisterTooltip( "tooltip_gift", tooltipbase );
	}



	protected override void SetupCurrentLoadingTooltip() {
		// Random.value can reach 1, so subtracting 0.1 keeps idx below Count: with 16 tooltips the
		// top value 15.9 truncates to 15.
		int idx = (int)(UnityEngine.Random.value * (m_Tooltips.Count - 0.1f));
		m_CurrentLoadingTooltip = m_Tooltips[idx];
		// When the user index is 0, tooltip_maxitems is swapped for the next entry; it is
		// registered second, so idx + 1 stays in range.
		if ( CLHSNetworkPlayerManagerBase.s_MyUserIndex == 0 && m_CurrentLoadingTooltip.m_Tooltip == (CLHSIndexedString)"tooltip_maxitems" ) {
			m_CurrentLoadingTooltip = m_Tooltips[idx + 1];
		}
	}



	protected override void AdjustTooltip( ref string outstring, TALDELOR.CLHSIndexedString code ) {
		// Null becomes empty so the Replace calls below cannot throw.
		if ( outstring == null ) {
			outstring = string.Empty;
		}

		if ( code == (CLHSIndexedString)"tooltip_maxitems" ) {
			CGNSaveData save = CGNGame.s_Singleton.m_Value.m_SaveData;
			// Every "2" in the text is replaced, so a level bonus of 1 turns each into "3"; the
			// freeitems branch does the same with "1".
			outstring = outstring.Replace( "2", (2 + CGNTeamStat.GetAddMaxOneItems(save.GetLevel())).ToString() );
		}
		else if ( code == (CLHSIndexedString)"tooltip_freeitems" ) {
			CGNSaveData save = CGNGame.s_Singleton.m_Value.m_SaveData;
			outstring = outstring.Replace( "1", (1 + CGNTeamStat.GetAddFreeOneItems( save.GetLevel() )).ToString() );
		}
	}
}
