/*
 * Runs as a singleton that survives scene loads, asks a web server whether a user has paid, and
 * forwards outcomes to the billing singleton cast to CLHSCYPAYBilling. CheckToServer starts a
 * coroutine that posts the user ID and reads a JSON reply. It calls WebCheckSuccessed with the
 * paid item code when the result is 0, and WebCheckFailed on a network failure or an empty,
 * malformed or non-zero reply. Two string message handlers relay results and error codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


namespace TALDELOR
{
	public class LHSCYPAY : MonoBehaviour
	{
	public string ServerCheckURL;

	public static	CLHSSingleton<LHSCYPAY>	s_Singleton = new CLHSSingleton<LHSCYPAY>();

	public void				Awake() { s_Singleton.Set(this); DontDestroyOnLoad (this); }
	public void				OnApplicationQuit() { OnDestroy(); }
	/// <summary>
	/// OnApplicationQuit shares this teardown, which resets the singleton only when one is set.
	/// </summary>
	public void				OnDestroy() { if (s_Singleton.m_Value == null) return; s_Singleton.Reset(); }

	protected virtual IEnumerator	_CheckToServer(string userid)
									{ CLHSCYPAYBilling billing = (CLHSCYPAYBilling)CLHSBillingBase.s_Singleton.m_Value;
										StringBuilder getParams = new StringBuilder();
										getParams.AppendFormat ("userid={0}", userid);

										CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
										yield return StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(CLHSNetwork.WWWPost (postresult, ServerCheckURL, getParams.ToString()),false));

										if(postresult.m_Result == false)
										{
											billing.WebCheckFailed();
											yield break;
										}

										// A reply holding only whitespace counts as empty and
										// fails.
										string resultGet = postresult.m_ResultStr.Trim();
										if(string.IsNullOrEmpty(resultGet))
										{
											billing.WebCheckFailed();
											yield break;
										}

										try
										{
											Pathfinding.Serialization.JsonFx.JsonReader reader = new Pathfinding.Serialization.JsonFx.JsonReader(resultGet);
											Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
											if(!data.ContainsKey("result"))
											{
												billing.WebCheckFailed();
												yield break;
											}
											// The value must be a boxed int; any other boxed type,
											// or a missing payeditem key, throws, and the catch
											// reports WebCheckFailed.
											int result	= (int)data["result"];

											if(result == 0)
											{
												string itemcode = (string)data["payeditem"];
												billing.WebCheckSuccessed(itemcode);
											}
											else
											{
												billing.WebCheckFailed();
											}
										}
										catch(Exception ex)
										{
											CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in CheckToServer: {0}", ex.ToString());
											billing.WebCheckFailed();
										} }

	public void				CheckToServer(string userid) { StartCoroutine(_CheckToServer(userid)); }

	private void			OnResultReceived( string dummy ) { CLHSCYPAYBilling billing = (CLHSCYPAYBilling)CLHSBillingBase.s_Singleton.m_Value;
																if( billing != null )
																	billing.OnResultReceived(); }
	private void			OnErrorReceived( string code ) { CLHSCYPAYBilling billing = (CLHSCYPAYBilling)CLHSBillingBase.s_Singleton.m_Value;
																// A non-numeric code makes Convert.ToInt32 throw; a
																// null code converts to 0.
																if( billing != null )
																	billing.OnErrorReceived( Convert.ToInt32(code) ); }
	}
}
