/*
 * Declares the game's achievement base with reward fields and result codes, and registers its five
 * achievements into a manager. Achievements built on it are not awarded immediately. The manager
 * subclass exposes a reward callback taking gold, points and four item id and count pairs.
 */
using UnityEngine;
using TALDELOR;

public abstract class CGNAchievementBase : CLHSAchievementBase {
	public enum ECode : int
	{
		CODE_NONE = 0,
		CODE_WIN,
		CODE_LOSE,
		CODE_DRAW,
		CODE_ABONDON,
	};
	public int m_RewardEmblem = 0;
	public int m_RewardGold = 0;
	public int[] m_aRewardItems = null;
	public int[] m_aRewardOneItems = new int[4] {0, 0, 0, 0};
	public CGNAchievementBase(CLHSAchievementManager aman, string name, string title) : base(aman, name, title) {
		m_ImmediatlyAward = false;
	}
	/// <summary>
	/// Clears the manager before adding the five achievements in a fixed order.
	/// </summary>
	public static void SetupAchievements(CLHSAchievementManager aman) {
		aman.Clear();
		aman.AddAchievement(new CGNAchievementMultiPlay20(aman));
		aman.AddAchievement(new CGNAchievementMultiPlay100(aman));
		aman.AddAchievement(new CGNAchievementRandomPerfectGame(aman));
		aman.AddAchievement(new CGNAchievementRandomSerialWin3(aman));
		aman.AddAchievement(new CGNAchievementRandomSerialWin10(aman));
	}
	protected bool IsMultiPlay(CGNStageBase stage) {
		return true;
	}
	protected bool IsRandomMatch(CGNStageBase stage) {
		return true;
	}
}
public class CGNAchievementManager : CLHSAchievementManager {
	public delegate void RewardFunc(int gold, int point, int item1, int num1, int item2, int num2, int item3, int num3, int item4, int num4);
	public RewardFunc OnReward = null;
	public CGNAchievementManager(string name) : base(name) {
	}
}
