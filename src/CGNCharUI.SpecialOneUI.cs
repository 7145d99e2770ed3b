/*
 * Builds the status text and count display for a countable booster in the special offer window.
 * Only the EXP and rank boosters are handled; any other service type returns null before any
 * widget is touched. The remaining count and multiplier come from the owner's current save data,
 * the effect is shown when the service can be bought, and the returned line is detail text for the
 * caller, or null when the booster is buyable but not active.
 */
using System;
using TALDELOR;
using UnityEngine;

public partial class CGNCharUI : IDisposable
{
    #region SpecialOne
    public partial class CSpecialOneUI : IDisposable
    {
        public string SetupCountableServiceUIAndGetDetailString
            (CGNShopCountableService service)
        {
            int count = 0;
            int value = 0;
            bool checkbox = false;
            bool buyable = false;

            switch (service.m_ServiceType)
            {
                case CGNShopService.EService.SERVICE_EXPBOOSTER:
                    count = m_Owner.m_CurrentSaveData.m_EXPBoostCounter;
                    buyable = service.IsBuyable(m_Owner.m_CurrentSaveData);
                    value = m_Owner.m_CurrentSaveData.m_EXPBoostValue;
                    // checkbox means the booster is active, that is, uses remain.
                    checkbox = count > 0;
                    break;

                case CGNShopService.EService.SERVICE_RANKBOOSTER:
                    count = m_Owner.m_CurrentSaveData.m_RankBoostCounter;
                    buyable = service.IsBuyable(m_Owner.m_CurrentSaveData);
                    value = m_Owner.m_CurrentSaveData.m_RankBoostValue;
                    checkbox = count > 0;
                    break;

                default:
                    return null;
            }

            CLHSOutStringManager osm = CLHSOutStringManager.s_Singleton;
            string output = null;

            string nostring = null;

            // Neither active nor buyable: an EXP booster at max level gets its own message, any
            // other case is reported as used up for today, and nostring then turns the count label
            // into a grey notice.
            if (!checkbox && !buyable)
            {
                if (service.m_ServiceType == CGNShopService.EService.SERVICE_EXPBOOSTER)
                {
                    if (m_Owner.m_CurrentSaveData.m_Level >= CGNSaveData.c_MaxLevel)
                    {
                        output = osm.GetOutString("expboost_cannot_use_maxlevel");
                    }
                    else
                    {
                        output = osm.GetOutString("special_expired_today");
                    }
                }
                else
                {
                    output = osm.GetOutString("special_expired_today");
                }
                nostring = "special_expired";
            }
            else if (checkbox)
            {
                output = string.Format
                    ("{0}{1}", osm.GetOutString(service.m_Title),
                    osm.GetOutString("special_using"));
            }
            else
            {
                output = null;
            }

            m_Effect.gameObject.SetActive(buyable);

            if (nostring != null)
            {
                // The count group follows the checkbox object's visibility instead of being forced
                // on.
                m_CountGroup.SetActive(m_CheckBox.m_GameObject.activeSelf);
                m_CountLabel.m_Component.color = Color.grey;
                m_CountLabel.m_Component.text = osm.GetOutString(nostring);
            }
            else if (count == 0)
            {
                m_CountGroup.SetActive(false);
            }
            else
            {
                m_CountGroup.SetActive(m_CheckBox.m_GameObject.activeSelf);
                // Example: value 200 with count 3 shows 2, the "times" string, then (3); integer
                // division drops any remainder, so 150 shows as 1.
                m_CountLabel.m_Component.color = Color.green;
                // The value is a percentage (200 is 2x), as CGNStageBase applies it.
                m_CountLabel.m_Component.text =
                    string.Format
                    ("{0}{1}({2})",
                    value / 100,
                    osm.GetOutString("times"),
                    count.ToString());
            }
            return output;

        }
    }
    #endregion
}
