/*
 * Stores tooltip records keyed by their indexed-string code in one registered manager and draws
 * one of them with Unity IMGUI during loading. Subclasses choose the current tooltip and may
 * rewrite its text. OnGUI counts GUI passes, and ShowTooltipInLoading compares that count with the
 * one saved at its last draw to detect that drawing had stopped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
public class CLHSTooltip
{
	public CLHSIndexedString				m_Tooltip;
	public float							m_FontSize;
	public Color							m_FontColor;
	public Rect								m_TooltipRect;
	public Texture2D						m_Image;
	public Rect								m_ImageRect;
	
	
	/// <summary>
	/// Copies field values; the image is a Texture2D reference, so both records then point to the
	/// same texture.
	/// </summary>
	public void CopyDataFrom(CLHSTooltip other) {
		m_Tooltip =					other.m_Tooltip;
		m_FontSize =				other.m_FontSize;
		m_FontColor =				other.m_FontColor;
		m_TooltipRect =				other.m_TooltipRect;
		m_Image =					other.m_Image;
		m_ImageRect =				other.m_ImageRect;
	}

}

public abstract class CLHSTooltipManagerBase : System.IDisposable
{
	public static CLHSSingleton<CLHSTooltipManagerBase>		s_Singleton = new CLHSSingleton<CLHSTooltipManagerBase>();
	protected List<CLHSTooltip>			m_Tooltips = new List<CLHSTooltip>();
	protected CLHSTooltip				m_CurrentLoadingTooltip = null;
	protected int						m_Count = 0;
	protected int						m_LastShownLoadTooltipCount = 0;
	
	
	/// <summary>
	/// Constructing a manager registers it. Dispose resets the registration unconditionally, even
	/// if another manager has registered since.
	/// </summary>
	public CLHSTooltipManagerBase()
	{
		s_Singleton.Set(this);
	}
	
	public void				Dispose()
	{
		s_Singleton.Reset();
	}
	
	public CLHSTooltip			GetTooltip(CLHSIndexedString tooltipcode)
	{
		for (int i = 0;i < m_Tooltips.Count;i++) {
			CLHSTooltip		tooltip = m_Tooltips[i];
			if (tooltip.m_Tooltip == tooltipcode) {
				return tooltip;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Updates in place when the code already exists, so holders of the stored record see the new
	/// data; the passed object itself is then not stored.
	/// </summary>
	public void				AddTooltip(CLHSTooltip tooltip)
	{
		CLHSTooltip		existtooltip = GetTooltip(tooltip.m_Tooltip);
		
		if (existtooltip != null) {
			existtooltip.CopyDataFrom(tooltip);
		} else {
			m_Tooltips.Add(tooltip);
		}
	}
	
	public void			OnGUI()
	{
		m_Count ++;
	}
	
	protected abstract void					SetupCurrentLoadingTooltip();
	protected abstract void					AdjustTooltip(ref string outstring, CLHSIndexedString code);
	/// <summary>
	/// If more than one OnGUI pass went by without a draw (count 7, last draw at 5), loading is
	/// treated as restarting and a new tooltip is chosen. The second call retries when none is
	/// current yet.
	/// </summary>
	public void				ShowTooltipInLoading()
	{
		if (m_Count > m_LastShownLoadTooltipCount + 1) {
			SetupCurrentLoadingTooltip();
		}
		
		if (m_CurrentLoadingTooltip == null) {
			SetupCurrentLoadingTooltip();
		}
		if (m_CurrentLoadingTooltip == null) {
			return;
		}
		
		if (m_CurrentLoadingTooltip.m_Image != null)
		{
			GUI.DrawTexture(m_CurrentLoadingTooltip.m_ImageRect, m_CurrentLoadingTooltip.m_Image, ScaleMode.ScaleToFit);
		}
		
		// GUIStyle is a class, so these assignments change the skin's shared label style for every
		// later label drawn with it.
		var		tooltipstyle = CLHSNGUIFuncs.s_CurrentGUIFont.m_GUISkin.label;
		tooltipstyle.fontSize = (int)m_CurrentLoadingTooltip.m_FontSize;
		tooltipstyle.normal.textColor = m_CurrentLoadingTooltip.m_FontColor;
		tooltipstyle.alignment = TextAnchor.MiddleCenter;
		tooltipstyle.wordWrap = true;
		
		string			outstring = CLHSOutStringManager.s_Singleton.GetOutString(m_CurrentLoadingTooltip.m_Tooltip);
		AdjustTooltip(ref outstring, m_CurrentLoadingTooltip.m_Tooltip);
		// Arabic text is reshaped after AdjustTooltip, so subclass edits are included in the fix.
		if (CLHSCommonDatum.s_CurrentLanguage == SystemLanguage.Arabic)
		{
			outstring = ArabicSupport.ArabicFixer.Fix(outstring, false, false);
		}
		GUI.Label(m_CurrentLoadingTooltip.m_TooltipRect, outstring, tooltipstyle);
		
		m_LastShownLoadTooltipCount = m_Count;
	}
}

}
