/*
 * Checks a purchase with a web server inside a coroutine. It posts the user id to ServerCheckURL,
 * waits for the reply and parses it as JSON. A result of 0 copies the returned emblem, gold and
 * skill values into the save data, refreshes the character UI and reports success to the billing
 * singleton. A network error, an empty reply, a missing result key, a nonzero result or any
 * exception during parsing reports failure instead.
 */
using System.Text;
using System.Collections.Generic;
using TALDELOR;
using UnityEngine;

public class CGNCYPAY : LHSCYPAY
{

    protected override System.Collections.IEnumerator _CheckToServer(string userid)
    {
        CLHSCYPAYBilling billing = (CLHSCYPAYBilling)CLHSBillingBase.s_Singleton.m_Value;

        StringBuilder getParams = new StringBuilder();
        getParams.AppendFormat("userid={0}",
                                userid
                                );

        CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
        // Execution resumes here only after the post coroutine has finished and filled postresult.
        yield return StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(CLHSNetwork.WWWPost(postresult, ServerCheckURL, getParams.ToString()), false));
        if (postresult.m_Result == false)
        {
            billing.WebCheckFailed();
            yield break;
        }

        string resultGet = postresult.m_ResultStr.Trim();
        if (string.IsNullOrEmpty(resultGet))
        {
            billing.WebCheckFailed();
            yield break;
        }

        try
        {
            Pathfinding.Serialization.JsonFx.JsonReader reader = new Pathfinding.Serialization.JsonFx.JsonReader(resultGet);
            Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();

            if (!data.ContainsKey("result"))
            {
                billing.WebCheckFailed();
                yield break;
            }

            // Each cast below throws if the JSON value has another type, and the catch turns that
            // into a failed check.
            int result = (int)data["result"];


            if (result == 0)
            {
                string itemcode = (string)data["payeditem"];
                CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;


                // Fields are assigned one after another. If a later key is missing or has the
                // wrong type, the earlier ones keep their new values while the check is still
                // reported as failed.
                savedata.m_Emblem = (int)data["Emblem"];
                savedata.m_Gold = (int)data["GD"];
                savedata.m_SkillSystem.ImportFromIntArray((int[])data["skills"]);

                // The UI is refreshed only when a character UI instance exists, but billing is
                // told of the success either way.
                if (CGNCharUI.s_Singleton.m_Value != null)
                {
                    CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_PURCHASE);
                    CGNCharUI.s_Singleton.m_Value.PurchaseConfirmed(itemcode, true);
                }

                billing.WebCheckSuccessed(itemcode);
            }
            else
            {
                billing.WebCheckFailed();
            }

        }
        catch (System.Exception excep)
        {
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in CheckToServer: {0}", excep.ToString()
                );

            billing.WebCheckFailed();
        }
    }
}
