/*
 * Registers eight purchase codes with the billing base, each paired with a name string, and routes
 * purchase results to whichever screen is active. The codes are kept in static fields so other
 * code can match them against a purchase. Results go to the stage client singleton if one exists,
 * otherwise to the character UI, and are dropped if neither exists.
 */
using UnityEngine;

public class GNCMMBilling : TALDELOR.CLHSCMMBillingBase
{
	/// <summary>
	/// All eight codes stay null until RegisterBillingInfos runs.
	/// </summary>
	public static string	s_DBillCode_200Gold;
	public static string	s_DBillCode_630Gold;
	public static string	s_DBillCode_1100Gold;
	public static string	s_DBillCode_1440Gold;
    public static string	s_DBillCode_RankBoost2;
    public static string	s_DBillCode_RankBoost3;
    public static string	s_DBillCode_RankBoost5;
    public static string	s_DBillCode_FullPower;

    protected override void RegisterBillingInfos()
    {
        // Codes are set before registration, so the static fields and the registered infos hold
        // the same strings.
        s_DBillCode_200Gold = "<PAYCODE_200GOLD>";
        s_DBillCode_630Gold = "<PAYCODE_630GOLD>";
        s_DBillCode_1100Gold = "<PAYCODE_1100GOLD>";
        s_DBillCode_1440Gold = "<PAYCODE_1440GOLD>";
        s_DBillCode_RankBoost2 = "<PAYCODE_RANKBOOST2>";
        s_DBillCode_RankBoost3 = "<PAYCODE_RANKBOOST3>";
        s_DBillCode_RankBoost5 = "<PAYCODE_RANKBOOST5>";
        s_DBillCode_FullPower = "<PAYCODE_FULLPOWER>";

        this.AddBillingInfo(s_DBillCode_200Gold, "cmmbill_200gold");
        this.AddBillingInfo(s_DBillCode_630Gold, "cmmbill_630gold");
        this.AddBillingInfo(s_DBillCode_1100Gold, "cmmbill_1100gold");
        this.AddBillingInfo(s_DBillCode_1440Gold, "cmmbill_1440gold");
        this.AddBillingInfo(s_DBillCode_RankBoost2, "cmmbill_rankboost2");
        this.AddBillingInfo(s_DBillCode_RankBoost3, "cmmbill_rankboost3");
        this.AddBillingInfo(s_DBillCode_RankBoost5, "cmmbill_rankboost5");
        this.AddBillingInfo(s_DBillCode_FullPower, "cmmbill_fullpower");
    }

    protected override void PurchaseSuccess(CBillingInfo billinfo)
    {
        // The stage client takes precedence; CGNCharUI receives the result only when no stage
        // client exists.
        if(CGNStageClient.s_Singleton.m_Value!=null) {
            CGNStageClient.s_Singleton.m_Value.CMMBillingSuccess(billinfo);
        }
        else
        if(CGNCharUI.s_Singleton.m_Value!=null) {
            CGNCharUI.s_Singleton.m_Value.CMMBillingSuccess(billinfo);
        }
    }

    protected override void PurchaseFailed(CBillingInfo billinfo, string detail)
    {
        // Failures follow the same order as successes, and the detail text is passed on unchanged.
        if(CGNStageClient.s_Singleton.m_Value!=null) {
            CGNStageClient.s_Singleton.m_Value.CMMBillingFailed(billinfo, detail);
        }
        else
        if(CGNCharUI.s_Singleton.m_Value!=null) {
            CGNCharUI.s_Singleton.m_Value.CMMBillingFailed(billinfo, detail);
        }
    }
}
