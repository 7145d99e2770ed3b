/*
 * Runs the skill lottery screen and the Facebook login and friend panels of the character UI.
 * SkillLotteryEnterClicked locks the lottery controls and starts the team manager's lottery
 * coroutine. SkillLotteryProcessed turns the skill codes, potion counts, gold and miss count it
 * receives into a compact list in m_aSkillLotteryResults. ShowSkillLotteryResult then shows that
 * list one entry per click and unlocks the controls once the index runs past the end. On the
 * social side, InitSocial builds the friend, multi-invite and reversing-friend panels and the
 * Facebook helper, and UpdateSocial drives that helper. After a login yields an ID, SetSocialInfo
 * requests a user ID change, which ChangeIDSuccess or ChangeIDFailed then applies;
 * m_ChangeIDRequested keeps that request from repeating, and DisposeSocial releases what
 * InitSocial built.
 */
using System;
using UnityEngine;

public partial class CGNCharUI : IDisposable
{
	/// <summary>
	/// Shows entry index of the grouped results. There are four layouts: a miss entry (skill,
	/// potion and gold all zero), a gold entry (rank 5), a potion entry (rank 4) and a skill entry
	/// (ranks 1 to 3). Each layout sets the visibility of every result widget, so no state from the
	/// previous entry carries over.
	/// </summary>
	public void ShowSkillLotteryResult(int index)
	{
		// Running past the last entry is how paging ends: SkillLotteryResultClicked pre-increments
		// the index, so with 3 entries the third click asks for index 3 and lands here, which
		// unlocks the buttons and hides the panel.
		if (index < 0 || index >= this.m_NumSkillLotteryResults)
		{
			this.SetEnableSkillLottery(true);
			this.m_SkillLotteryResultPanel.SetActive(false);
		}
		else
		{
			// The counter is one-based, so index 0 of 3 entries reads "1 / 3".
			this.m_SkillLotteryResultNumberLabel.m_Component.text = string.Format("{0} / {1}", index + 1, this.m_NumSkillLotteryResults);
			// PlaySound takes the holder by ref; each branch below starts from null, so each shown
			// entry plays one fresh fanfare.
			TALDELOR.CLHSSoundObject sound = null;
			CGNCharUI.StrSkillLotteryResult strSkillLotteryResult = this.m_aSkillLotteryResults[index];
			int num = 0;
			// Every rank effect is switched off first, so at most one effect (the one the chosen
			// branch enables) shows per entry.
			while (num < this.m_aSkillLotterySkillEffects.Length)
			{
				this.m_aSkillLotterySkillEffects[num].SetActive(false);
				num++;
			}
			// An entry with all three values zero is the miss group added at the end of
			// SkillLotteryProcessed; its m_Num holds how many draws missed.
			if (strSkillLotteryResult.m_SkillCode == 0 && strSkillLotteryResult.m_PotionItemCode == 0 && strSkillLotteryResult.m_Gold == 0)
			{
				this.m_SkillLotteryResultSkill.m_GameObject.SetActive(false);
				this.m_SkillLotteryResultDraw.m_GameObject.SetActive(true);
				this.m_SkillLotteryResultSkillOutline.m_GameObject.SetActive(false);
				this.m_SkillLotteryResultRankBG.m_GameObject.SetActive(false);
				this.m_SkillLotteryResultGold.m_GameObject.SetActive(false);
				this.m_SkillLotteryResultRankLabel.m_GameObject.SetActive(false);
				this.m_SkillLotteryResultGoldLabel.m_GameObject.SetActive(false);
				this.m_SkillLotteryResultNumGoldLabel.m_GameObject.SetActive(false);
				this.m_SkillLotteryResultNumLabel.m_GameObject.SetActive(true);
				this.m_SkillLotteryResultNumLabel.m_Component.text = string.Format("x {0}", strSkillLotteryResult.m_Num);
				this.m_SkillLotteryResultDetailLabel.m_Component.text = this.m_aSkillLotteryResultDetailStrings[5];
				TALDELOR.CLHSSoundObject.PlaySound(ref sound, this.m_Owner.m_SoundManager, "sound/card/card_fanfare05", CGNSaveData.s_EffectVolume, false, false, 0f, 0f);
			}
			else
			{
				this.m_SkillLotteryResultSkill.m_GameObject.SetActive(true);
				this.m_SkillLotteryResultDraw.m_GameObject.SetActive(false);
				this.m_SkillLotteryResultSkillOutline.m_GameObject.SetActive(true);
				this.m_SkillLotteryResultRankBG.m_GameObject.SetActive(true);
				this.m_SkillLotteryResultRankLabel.m_GameObject.SetActive(true);
				// Here at least one value is non-zero. With skill and potion both zero, only gold
				// remains, which is shown as rank 5.
				if (strSkillLotteryResult.m_SkillCode == 0 && strSkillLotteryResult.m_PotionItemCode == 0)
				{
					this.m_SkillLotteryResultGold.m_GameObject.SetActive(true);
					this.m_SkillLotteryResultGoldLabel.m_GameObject.SetActive(true);
					this.m_SkillLotteryResultNumGoldLabel.m_GameObject.SetActive(true);
					this.m_SkillLotteryResultNumLabel.m_GameObject.SetActive(false);
					this.m_SkillLotteryResultSkill.m_Component.spriteName = "BG_inside_02";
					this.m_SkillLotteryResultSkillOutline.m_Component.spriteName = "CardOutline_06";
					this.m_SkillLotteryResultRankBG.m_Component.spriteName = "Sprite_cardrank";
					this.m_SkillLotteryResultRankLabel.m_Component.text = "5";
					this.m_SkillLotteryResultGoldLabel.m_Component.text = CGNCharUI.c_SkillLotteryRank5Gold.ToString();
					// Gold is stored as a total, so the count is derived. For example, a total of
					// three times c_SkillLotteryRank5Gold shows "x 3", while the gold label shows
					// the per-draw amount.
					this.m_SkillLotteryResultNumGoldLabel.m_Component.text = string.Format("x {0}", strSkillLotteryResult.m_Gold / CGNCharUI.c_SkillLotteryRank5Gold);
					this.m_aSkillLotterySkillEffects[4].SetActive(true);
					this.m_SkillLotteryResultDetailLabel.m_Component.text = this.m_aSkillLotteryResultDetailStrings[4];
					TALDELOR.CLHSSoundObject.PlaySound(ref sound, this.m_Owner.m_SoundManager, "sound/card/card_fanfare05", CGNSaveData.s_EffectVolume, false, false, 0f, 0f);
				}
				else if (strSkillLotteryResult.m_PotionItemCode > 0)
				{
					this.m_SkillLotteryResultGold.m_GameObject.SetActive(false);
					this.m_SkillLotteryResultGoldLabel.m_GameObject.SetActive(false);
					this.m_SkillLotteryResultNumGoldLabel.m_GameObject.SetActive(false);
					this.m_SkillLotteryResultNumLabel.m_GameObject.SetActive(true);
					this.m_SkillLotteryResultNumLabel.m_Component.text = string.Format("x {0}", strSkillLotteryResult.m_Num);
					this.m_SkillLotteryResultSkillOutline.m_Component.spriteName = "CardOutline_04";
					this.m_SkillLotteryResultRankBG.m_Component.spriteName = "Sprite_cardrank";
					TALDELOR.CLHSSoundObject.PlaySound(ref sound, this.m_Owner.m_SoundManager, "sound/card/card_fanfare04", CGNSaveData.s_EffectVolume, false, false, 0f, 0f);
					this.m_SkillLotteryResultRankLabel.m_Component.text = "4";
					// Codes outside 30000 to 30003 match no case and leave the sprite name empty.
					string spriteName = string.Empty;
					int potionItemCode = strSkillLotteryResult.m_PotionItemCode;
					switch (potionItemCode)
					{
					case 30000:
						spriteName = "kick_booster";
						break;
					case 30001:
						spriteName = "kick_accuracy";
						break;
					default:
						switch (potionItemCode)
						{
						case 30002:
							spriteName = "catch_booster";
							break;
						case 30003:
							spriteName = "catch_bighand";
							break;
						}
						break;
					}
					this.m_SkillLotteryResultSkill.m_Component.spriteName = spriteName;
					this.m_SkillLotteryResultSkill.m_Component.width = 70;
					this.m_SkillLotteryResultSkill.m_Component.height = 70;
					this.m_aSkillLotterySkillEffects[3].SetActive(true);
					this.m_SkillLotteryResultDetailLabel.m_Component.text = this.m_aSkillLotteryResultDetailStrings[3];
				}
				else
				{
					this.m_SkillLotteryResultGold.m_GameObject.SetActive(false);
					this.m_SkillLotteryResultGoldLabel.m_GameObject.SetActive(false);
					this.m_SkillLotteryResultNumGoldLabel.m_GameObject.SetActive(false);
					this.m_SkillLotteryResultNumLabel.m_GameObject.SetActive(true);
					this.m_SkillLotteryResultNumLabel.m_Component.text = string.Format("x {0}", strSkillLotteryResult.m_Num);
					// Skill codes map to ranks in reverse: code 3 gives rank 1, code 2 rank 2,
					// code 1 rank 3. The rank also selects detail string rank-1 and effect rank-1.
					// For example, code 1 gives rank 3, detail string 2 and effect 2.
					int num2 = 4 - strSkillLotteryResult.m_SkillCode;
					this.m_SkillLotteryResultSkill.m_Component.spriteName = string.Empty;
					this.m_SkillLotteryResultRankLabel.m_Component.text = num2.ToString();
					this.m_SkillLotteryResultDetailLabel.m_Component.text = this.m_aSkillLotteryResultDetailStrings[num2 - 1];
					// Ranks outside 1 to 3 match no case; they keep the outline, rank background
					// and icon size left by the previous entry, and the icon sprite stays empty.
					switch (num2)
					{
					case 3:
						this.m_SkillLotteryResultSkillOutline.m_Component.spriteName = "CardOutline_03";
						this.m_SkillLotteryResultRankBG.m_Component.spriteName = "Sprite_cardrank_02";
						this.m_SkillLotteryResultSkill.m_Component.spriteName = "icon_skillLV_02";
						TALDELOR.CLHSSoundObject.PlaySound(ref sound, this.m_Owner.m_SoundManager, "sound/card/card_fanfare03", CGNSaveData.s_EffectVolume, false, false, 0f, 0f);
						this.m_SkillLotteryResultSkill.m_Component.width = CGNCharUI.c_SkillLotteryRank5Gold;
						this.m_SkillLotteryResultSkill.m_Component.height = CGNCharUI.c_SkillLotteryRank5Gold;
						break;
					case 2:
						this.m_SkillLotteryResultSkillOutline.m_Component.spriteName = "CardOutline_02";
						this.m_SkillLotteryResultRankBG.m_Component.spriteName = "Sprite_cardrank_02";
						this.m_SkillLotteryResultSkill.m_Component.spriteName = "icon_skillLV_03";
						TALDELOR.CLHSSoundObject.PlaySound(ref sound, this.m_Owner.m_SoundManager, "sound/card/card_fanfare02", CGNSaveData.s_EffectVolume, false, false, 0f, 0f);
						this.m_SkillLotteryResultSkill.m_Component.width = 110;
						this.m_SkillLotteryResultSkill.m_Component.height = 110;
						break;
					case 1:
						this.m_SkillLotteryResultSkillOutline.m_Component.spriteName = "CardOutline_01";
						this.m_SkillLotteryResultRankBG.m_Component.spriteName = "Sprite_cardrank_01";
						this.m_SkillLotteryResultSkill.m_Component.spriteName = "icon_skillLV_01";
						TALDELOR.CLHSSoundObject.PlaySound(ref sound, this.m_Owner.m_SoundManager, "sound/card/card_fanfare01", CGNSaveData.s_EffectVolume, false, false, 0f, 0f);
						this.m_SkillLotteryResultSkill.m_Component.width = 120;
						this.m_SkillLotteryResultSkill.m_Component.height = 120;
						break;
					}
					// Only the upper bound is checked here, so a rank below 1 (a skill code above
					// 3) would give a negative index.
					if (num2 <= this.m_aSkillLotterySkillEffects.Length)
					{
						this.m_aSkillLotterySkillEffects[num2 - 1].SetActive(true);
					}
					// Set only for skill entries; gold, potion and miss entries leave it
					// unchanged.
					this.m_RecentlySkillAquired = true;
				}
			}
		}
	}

	/// <summary>
	/// A failed lottery just returns the controls to the READY state so the player can try again.
	/// </summary>
	public void SkillLotteryFailed()
	{
		this.SetEnableSkillLottery(true);
	}

	/// <summary>
	/// Handled the same as a failure: the controls are unlocked and nothing else changes.
	/// </summary>
	public void SkillLotteryNotPresent()
	{
		this.SetEnableSkillLottery(true);
	}

	/// <summary>
	/// Locks or unlocks all four lottery buttons and their effects together. Unlocking also puts
	/// the status back to READY and loops the idle animation. Locking leaves the status alone,
	/// because the callers set it themselves (SkillLotteryProcessed sets START).
	/// </summary>
	private void SetEnableSkillLottery(bool data)
	{
		this.m_SkillLotteryEnter1Button.m_Component.isEnabled = (this.m_SkillLotteryEnter3Button.m_Component.isEnabled = (this.m_SkillLotteryEnter10Button.m_Component.isEnabled = (this.m_SkillLotteryCloseButton.m_Component.isEnabled = data)));
		for (int i = 0; i < this.m_aSkillLotteryButtonEffects.Length; i++)
		{
			this.m_aSkillLotteryButtonEffects[i].SetActive(data);
		}
		if (data)
		{
			this.m_SkillLotteryStatus = CGNCharUI.ESkillLotteryStatus.READY;
			this.m_SkillLotteryAnimation.wrapMode = WrapMode.Loop;
		}
	}

	/// <summary>
	/// Loops over ratios, not over the rank UIs, so m_aSkillLotteryRankUIs must hold at least as
	/// many entries as ratios.
	/// </summary>
	private void SetSkillLotteryRatios(int[] ratios)
	{
		for (int i = 0; i < ratios.Length; i++)
		{
			CGNCharUI.CSkillLotteryRankOneUI cskillLotteryRankOneUI = this.m_aSkillLotteryRankUIs[i];
			cskillLotteryRankOneUI.SetRatio(ratios[i]);
		}
	}

	/// <summary>
	/// Rebuilds m_aSkillLotteryResults from one server reply. Skills are grouped by code, best rank
	/// first, then one entry per potion slot with a positive count, then one gold entry, then one
	/// miss entry. Nothing checks the capacity of m_aSkillLotteryResults, which must hold every
	/// group.
	/// </summary>
	public void SkillLotteryProcessed(int total, int getgold, int[] getskills, int[] getpotions, int[] remains, int[] ratios)
	{
		this.SetEnableSkillLottery(false);
		this.m_SkillLotteryResultPanel.SetActive(false);
		this.m_NumSkillLotteryResults = 0;
		if (getskills != null)
		{
			// This loop sorts getskills in place in descending order (a swap-based selection
			// sort). The caller's array is changed, and entries come out with the highest code,
			// which is the best rank, first.
			for (int i = 0; i < getskills.Length; i++)
			{
				for (int j = i + 1; j < getskills.Length; j++)
				{
					if (getskills[i] < getskills[j])
					{
						int num = getskills[i];
						getskills[i] = getskills[j];
						getskills[j] = num;
					}
				}
				// Adds one to an existing group, or opens a new one. For example, skills {1,3,1}
				// are sorted to {3,1,1} and become (3, x1) and (1, x2).
				bool flag = false;
				for (int k = 0; k < this.m_NumSkillLotteryResults; k++)
				{
					if (this.m_aSkillLotteryResults[k].m_SkillCode == getskills[i])
					{
						flag = true;
						this.m_aSkillLotteryResults[k].m_Num++;
						break;
					}
				}
				if (!flag)
				{
					this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_SkillCode = getskills[i];
					this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_PotionItemCode = 0;
					this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_Gold = 0;
					this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_Num = 1;
					this.m_NumSkillLotteryResults++;
				}
			}
		}
		if (getpotions != null)
		{
			for (int l = 0; l < getpotions.Length; l++)
			{
				// Slot l holds how many of potion 30000+l were won; zero or negative counts add no
				// entry.
				int num2 = getpotions[l];
				if (num2 > 0)
				{
					int num3 = 30000 + l;
					bool flag2 = false;
					for (int m = 0; m < this.m_NumSkillLotteryResults; m++)
					{
						if (this.m_aSkillLotteryResults[m].m_PotionItemCode == num3)
						{
							flag2 = true;
							this.m_aSkillLotteryResults[m].m_Num += num2;
							break;
						}
					}
					if (!flag2)
					{
						this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_SkillCode = 0;
						this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_PotionItemCode = num3;
						this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_Gold = 0;
						this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_Num = num2;
						this.m_NumSkillLotteryResults++;
					}
				}
			}
		}
		if (getgold > 0)
		{
			this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_SkillCode = 0;
			this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_PotionItemCode = 0;
			this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_Gold = getgold;
			// m_Num stays 0 for gold because ShowSkillLotteryResult derives the count from m_Gold.
			this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_Num = 0;
			this.m_NumSkillLotteryResults++;
		}
		// This sum covers every slot, including non-positive ones, unlike the entry loop above.
		int num4 = 0;
		if (getpotions != null)
		{
			for (int n = 0; n < getpotions.Length; n++)
			{
				num4 += getpotions[n];
			}
		}
		// Misses are whatever draws are left after skills, potions and gold are counted. For
		// example, total 10, 3 skills, potions summing to 2, and gold of 2 ×
		// c_SkillLotteryRank5Gold gives 10-3-2-2 = 3 misses.
		int num5 = total - ((getskills != null) ? getskills.Length : 0) - num4 - getgold / CGNCharUI.c_SkillLotteryRank5Gold;
		if (num5 > 0)
		{
			this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_SkillCode = 0;
			this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_PotionItemCode = 0;
			this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_Gold = 0;
			this.m_aSkillLotteryResults[this.m_NumSkillLotteryResults].m_Num = num5;
			this.m_NumSkillLotteryResults++;
		}
		this.SetSkillLotteryRatios(ratios);
		// START and the recorded game time set the point from which the lottery animation state is
		// measured. The wrap mode switches from Loop to Once so that "Ready" plays a single time.
		this.m_SkillLotteryStatus = CGNCharUI.ESkillLotteryStatus.START;
		this.m_SkillLotteryStatusStartTime = CGNGame.s_Singleton.m_Value.m_GameTime;
		this.m_SkillLotteryAnimation.wrapMode = WrapMode.Once;
		this.m_SkillLotteryAnimation.Play("Ready");
		TALDELOR.CLHSSoundObject sound = null;
		TALDELOR.CLHSSoundObject.PlaySound(ref sound, this.m_Owner.m_SoundManager, "sound/card/machine/card_machine_lever", CGNSaveData.s_EffectVolume, false, false, 0f, 0f);
		// Paging restarts at the first entry. The remaining counts are only stored here; the rank
		// UIs are not updated from them in this method.
		this.m_CurrentSkillLotteryResultIndex = 0;
		this.m_SkillLotteryRemainInfo = remains;
	}

	/// <summary>
	/// Loops over the rank UIs, so inits and remains must be at least as long as
	/// m_aSkillLotteryRankUIs.
	/// </summary>
	public void SkillLotteryInfoReceived(int[] inits, int[] remains, int[] ratios)
	{
		for (int i = 0; i < this.m_aSkillLotteryRankUIs.Length; i++)
		{
			this.m_aSkillLotteryRankUIs[i].SetRemain(remains[i], inits[i]);
		}
		this.SetSkillLotteryRatios(ratios);
	}

	/// <summary>
	/// num is the number of draws requested; the rolling time grows by 0.2 s per draw, so 10 draws
	/// roll for 2 s. The controls stay locked until SkillLotteryProcessed, SkillLotteryFailed or
	/// SkillLotteryNotPresent is reached.
	/// </summary>
	public void SkillLotteryEnterClicked(int num)
	{
		this.SetEnableSkillLottery(false);
		this.m_SkillLotteryRollingTime = 0.2f * (float)num;
		this.m_SkillNumLotteryRoll = num;
		// The current network player manager is used through an as-cast, so it must be a
		// CGNTeamManagerBase for ProcessSkillLottery to be called.
		CGNTeamManagerBase teammanager = TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
		TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(teammanager.ProcessSkillLottery(this.m_SkillNumLotteryRoll), false));
	}

	public void SkillLotteryCloseClicked()
	{
		this.m_SkillLotteryPanel.SetActive(false);
		this.m_SkillLotteryResultPanel.SetActive(false);
		this.PopupClosed();
	}

	/// <summary>
	/// Same as the close button, then also lets the singleton CGNCharUI check whether to show the
	/// discount UI.
	/// </summary>
	public void SkillLotteryCloseClickedFromEvent()
	{
		this.SkillLotteryCloseClicked();
		CGNCharUI.s_Singleton.m_Value.CheckShowDiscountUI();
	}

	/// <summary>
	/// Each click advances to the next grouped entry; a click on the last entry ends paging through
	/// the out-of-range path in ShowSkillLotteryResult.
	/// </summary>
	public void SkillLotteryResultClicked(GameObject gobj)
	{
		TALDELOR.CLHSSoundObject sound = null;
		TALDELOR.CLHSSoundObject.PlaySound(ref sound, this.m_Owner.m_SoundManager, "sound/game/button/maket_etc", CGNSaveData.s_EffectVolume, false, false, 0f, 0f);
		this.ShowSkillLotteryResult(++this.m_CurrentSkillLotteryResultIndex);
	}

	/// <summary>
	/// The Facebook login button appears only when data is true and a usable Facebook helper
	/// exists; the no-login button follows data alone. The like button is hidden in both cases.
	/// </summary>
	private void ActiveLoginButtons(bool data)
	{
		this.m_FacebookLoginButton.m_GameObject.SetActive(data && this.m_Facebook != null && !this.m_Facebook.m_NotUsable);
		this.m_NoLoginButton.m_GameObject.SetActive(data);
		if (this.m_LikeButton != null)
		{
			this.m_LikeButton.m_GameObject.SetActive(false);
		}
		if (data)
		{
			this.PolicyConfirmClicked();
		}
		// Applies the new active states to the button colours at once rather than waiting for the
		// usual colour update.
		TALDELOR.CLHSNGUIFuncs.UpdateAllButtonColorsImmediately(this.m_LoginPanel);
	}

	/// <summary>
	/// Creates the login buttons, the Facebook helper and three panels instantiated from resources.
	/// The panels are parented under m_CharPanel, localized, and left hidden.
	/// </summary>
	private void InitSocial()
	{
		this.m_FacebookButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(this.m_CharPanel, "FacebookButton");
		this.m_FacebookLoginButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(this.m_LoginPanel, "FacebookLogin");
		this.m_NoLoginButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(this.m_LoginPanel, "NoLogin");
		CGNCommon.ChangeLangAtlas(this.m_LoginPanel);
		// No Facebook helper is created in the China edition. Without one, the login buttons are
		// shown right away, since no Facebook init will ever call FacebookLogined or
		// FacebookLoginFailed.
		if (CGNCommon.s_Edition != CGNCommon.EEdition.ED_CHINA && this.m_Facebook == null)
		{
			this.m_Facebook = new CGNCharUI.CGNFacebook(this);
		}
		if (this.m_Facebook == null)
		{
			this.ActiveLoginButtons(true);
		}
		this.m_ChangeIDRequested = false;
		GameObject original = TALDELOR.CLHSUtilFuncs.LoadResource<GameObject>("GUI/FriendPanel");
		this.m_FriendPanel = (GameObject)UnityEngine.Object.Instantiate(original);
		TALDELOR.CLHSUtilFuncs.AttachToParentWithoutTransformChange(this.m_CharPanel, this.m_FriendPanel);
		TALDELOR.CLHSNGUIFuncs.SetUICameraToAllAnchors(this.m_FriendPanel, this.m_UICamera.GetComponent<UICamera>());
		CGNCommon.ChangeLangAtlas(this.m_FriendPanel);
		TALDELOR.CLHSNGUIFuncs.AddOrChangeALLGUIText(this.m_FriendPanel, this.m_UICamera.GetComponent<UICamera>(), TALDELOR.CLHSNGUIFuncs.s_CurrentGUIFont);
		TALDELOR.CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(this.m_FriendPanel);
		TALDELOR.CLHSNGUIFuncs.AddRenderQueueForAllParticles(this.m_FriendPanel, 1000);
		// The scroll bar, the corner transforms and the master object must exist before
		// InitFriendsUI, which reads them into the list view parameters.
		this.m_FriendScrollBar = TALDELOR.CLHSUIComponent<UIScrollBar>.CreateUIComponent(this.m_FriendPanel, "FriendScroll");
		this.m_FriendsTopLeft = TALDELOR.CLHSUtilFuncs.FindTransformRecursively(this.m_FriendPanel.transform, "FriendPanelTopLeft");
		this.m_FriendsBottomRight = TALDELOR.CLHSUtilFuncs.FindTransformRecursively(this.m_FriendPanel.transform, "FriendPanelBottomRight");
		this.m_FriendListMasterObject = new GameObject("FriendListViews");
		TALDELOR.CLHSUtilFuncs.AttachToParentWithoutTransformChange(this.m_FriendPanel, this.m_FriendListMasterObject);
		this.m_FriendEventObject = TALDELOR.CLHSUtilFuncs.FindTransformRecursively(this.m_FriendPanel.transform, "FriendEvent").gameObject;
		this.InitFriendsUI();
		this.m_GiftButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(this.m_FriendPanel, "GiftButton");
		this.m_FriendPlayButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(this.m_FriendPanel, "MatchButton");
		this.m_FriendPreviousButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(this.m_FriendPanel, "PreviousButton");
		this.m_FriendPreviousEffect = this.GetAttachedEffectObject(this.m_FriendPreviousButton.m_GameObject);
		this.m_FriendNextButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(this.m_FriendPanel, "NextButton");
		this.m_FriendNextEffect = this.GetAttachedEffectObject(this.m_FriendNextButton.m_GameObject);
		this.m_LikeButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(this.m_FriendPanel, "LikeButton");
		// The like button is shown only after a Facebook login; ActiveLoginButtons hides it again
		// whenever it runs.
		this.m_LikeButton.m_GameObject.SetActive(this.m_Facebook != null && this.m_Facebook.m_Logined);
		this.m_GiftEffect = TALDELOR.CLHSUtilFuncs.FindTransformRecursively(this.m_FriendPanel.transform, "Effect_giftfreegold").gameObject;
		this.m_FriendListUI.ChangeSelectedIndex(-1);
		this.m_NumFriendInviteLabel = TALDELOR.CLHSUIComponent<UILabel>.CreateUIComponent(this.m_FriendPanel, "InviteCountValue");
		this.m_NumFriendInviteAccteptLabel = TALDELOR.CLHSUIComponent<UILabel>.CreateUIComponent(this.m_FriendPanel, "ConnectCountValue");
		this.m_FriendPanel.SetActive(false);
		GameObject original2 = TALDELOR.CLHSUtilFuncs.LoadResource<GameObject>("GUI/FriendMultiInvitePanel");
		this.m_MultiInvitePanel = (GameObject)UnityEngine.Object.Instantiate(original2);
		TALDELOR.CLHSUtilFuncs.AttachToParentWithoutTransformChange(this.m_CharPanel, this.m_MultiInvitePanel);
		CGNCommon.ChangeLangAtlas(this.m_MultiInvitePanel);
		TALDELOR.CLHSNGUIFuncs.AddOrChangeALLGUIText(this.m_MultiInvitePanel, this.m_UICamera.GetComponent<UICamera>(), TALDELOR.CLHSNGUIFuncs.s_CurrentGUIFont);
		TALDELOR.CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(this.m_MultiInvitePanel);
		TALDELOR.CLHSNGUIFuncs.AddRenderQueueForAllParticles(this.m_MultiInvitePanel, 1000);
		this.m_MultiInviteButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(this.m_MultiInvitePanel, "InviteButton");
		// FriendCheckOne serves as a template: each row UI is built from it, and then the template
		// itself is hidden.
		TALDELOR.CLHSUIComponent<UIToggle> clhsuicomponent = TALDELOR.CLHSUIComponent<UIToggle>.CreateUIComponent(this.m_MultiInvitePanel, "FriendCheckOne");
		for (int i = 0; i < this.m_aMultiInviteUIs.Length; i++)
		{
			this.m_aMultiInviteUIs[i] = new CGNCharUI.CMultiInviteFriendOneUI(this, i, clhsuicomponent.m_GameObject);
		}
		clhsuicomponent.m_GameObject.SetActive(false);
		this.m_MultiInvitePanel.SetActive(false);
		GameObject original3 = TALDELOR.CLHSUtilFuncs.LoadResource<GameObject>("GUI/ReversingFriendPanel");
		this.m_ReversingFriendPanel = (GameObject)UnityEngine.Object.Instantiate(original3);
		TALDELOR.CLHSUtilFuncs.AttachToParentWithoutTransformChange(this.m_CharPanel, this.m_ReversingFriendPanel);
		CGNCommon.ChangeLangAtlas(this.m_ReversingFriendPanel);
		TALDELOR.CLHSNGUIFuncs.AddOrChangeALLGUIText(this.m_ReversingFriendPanel, this.m_UICamera.GetComponent<UICamera>(), TALDELOR.CLHSNGUIFuncs.s_CurrentGUIFont);
		TALDELOR.CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(this.m_ReversingFriendPanel);
		TALDELOR.CLHSNGUIFuncs.AddRenderQueueForAllParticles(this.m_ReversingFriendPanel, 1000);
		// The FriendOne template is used in the same way for the reversing-friend rows, then
		// hidden.
		GameObject gameObject = TALDELOR.CLHSUtilFuncs.FindTransformRecursively(this.m_ReversingFriendPanel.transform, "FriendOne").gameObject;
		for (int j = 0; j < this.m_aReversingFriendUIs.Length; j++)
		{
			this.m_aReversingFriendUIs[j] = new CGNCharUI.CReversingFriendOneUI(this, j, gameObject);
		}
		gameObject.SetActive(false);
		this.m_ReversingFriendPanel.SetActive(false);
	}

	private void InitFriendsUI()
	{
		// A vertical, one-column list of 446×40 rows, clipped to the two corner transforms and
		// driven by the friend scroll bar.
		TALDELOR.CLHSNGUIListView.CParam param = new TALDELOR.CLHSNGUIListView.CParam
		{
			m_ParentObject = this.m_FriendListMasterObject,
			m_Horizental = false,
			m_ContentsPerLine = 1,
			m_SpringControl = true,
			m_Position = new Vector3(-80000f, -40000f, 0f),
			m_GridOffset = new Vector3(-2f, 100f, 0f),
			m_ViewTopLeft = this.m_FriendsTopLeft,
			m_ViewBottomRight = this.m_FriendsBottomRight,
			m_CameraDepth = -10f,
			m_ContentSize = new Vector2(446f, 40f),
			m_Momentum = 50f,
			m_VerticalScrollBar = this.m_FriendScrollBar.m_Component,
			m_BGTextureName = "Common/black"
		};
		// Each row is built from the GUI/FriendOnePanel prefab.
		this.m_FriendListUI = new CGNCharUI.CFriendListUI(this, "Friends", "GUI/FriendOnePanel", this.m_UICamera.GetComponent<UICamera>(), param);
	}

	/// <summary>
	/// The list is disposed and rebuilt on every page change, rather than reused, before the
	/// requested page is loaded.
	/// </summary>
	private void SetupFriendsUI(int page)
	{
		if (this.m_FriendListUI != null)
		{
			this.m_FriendListUI.Dispose();
		}
		this.InitFriendsUI();
		this.m_FriendListUI.Setup(page);
	}

	/// <summary>
	/// Releases what InitSocial built. Row and list objects are disposed before their panels are
	/// destroyed, and the list's master object is destroyed before the friend panel that holds it.
	/// m_Facebook is left untouched.
	/// </summary>
	private void DisposeSocial()
	{
		this.m_NoLoginButton = (this.m_FacebookLoginButton = (this.m_FacebookButton = null));
		this.m_FriendScrollBar = null;
		this.m_FriendsTopLeft = (this.m_FriendsBottomRight = null);
		this.m_FriendEventObject = null;
		if (this.m_FriendListUI != null)
		{
			this.m_FriendListUI.Dispose();
		}
		this.m_FriendListUI = null;
		this.m_GiftButton = (this.m_FriendPlayButton = (this.m_LikeButton = (this.m_FriendPreviousButton = (this.m_FriendNextButton = null))));
		this.m_GiftEffect = null;
		this.m_FriendPreviousEffect = (this.m_FriendNextEffect = null);
		this.m_NumFriendInviteLabel = (this.m_NumFriendInviteAccteptLabel = null);
		TALDELOR.CLHSUtilFuncs.DestroyGameObject(ref this.m_FriendListMasterObject);
		TALDELOR.CLHSUtilFuncs.DestroyGameObject(ref this.m_FriendPanel);
		this.m_MultiInviteButton = null;
		for (int i = 0; i < this.m_aMultiInviteUIs.Length; i++)
		{
			if (this.m_aMultiInviteUIs[i] != null)
			{
				this.m_aMultiInviteUIs[i].Dispose();
			}
			this.m_aMultiInviteUIs[i] = null;
		}
		TALDELOR.CLHSUtilFuncs.DestroyGameObject(ref this.m_MultiInvitePanel);
		for (int j = 0; j < this.m_aReversingFriendUIs.Length; j++)
		{
			if (this.m_aReversingFriendUIs[j] != null)
			{
				this.m_aReversingFriendUIs[j].Dispose();
			}
			this.m_aReversingFriendUIs[j] = null;
		}
		TALDELOR.CLHSUtilFuncs.DestroyGameObject(ref this.m_ReversingFriendPanel);
	}

	/// <summary>
	/// True only while a Facebook helper exists and reports an open session.
	/// </summary>
	private bool IsSocialEnabled()
	{
		return this.m_Facebook != null && this.m_Facebook.IsSessionOpened();
	}

	public void SetNumFriendInviteAndConnect(int numinvite, int numconnect)
	{
		this.m_NumFriendInviteLabel.m_Component.text = numinvite.ToString();
		this.m_NumFriendInviteAccteptLabel.m_Component.text = numconnect.ToString();
	}

	/// <summary>
	/// Captures the current UID before building the platform-qualified one, so both the old and new
	/// IDs can be passed to the change. The portrait URL is kept for ChangeIDSuccess.
	/// </summary>
	private void SetSocialInfo(TALDELOR.CLHSCommonDatum.EPlatform platform, string id, string nickname, string picurl)
	{
		string uid = TALDELOR.CLHSCommonDatum.s_UID;
		string uidwithPlatform = TALDELOR.CLHSCommonDatum.GetUIDWithPlatform(platform, id);
		this.m_SocialNickname = nickname;
		this.m_SocialPortraitURL = picurl;
		// Set before the change starts, so the check in UpdateSocial does not send the request
		// again while it is pending.
		this.m_ChangeIDRequested = true;
		if (TALDELOR.CLHSSocialBase.s_ImmediateChangeID)
		{
			this.ChangeIDSuccess(uid, uidwithPlatform);
		}
		else
		{
			TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_NORMAL, "Login completed. Chainging ID {0} -> {1}", new object[]
			{
				uid,
				uidwithPlatform
			});
			CGNTeamManagerBase teammanager = TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
			TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(teammanager.ChangeID(uid, uidwithPlatform), false));
		}
	}

	/// <summary>
	/// Starts Facebook init once the main camera animation has stopped, then advances the helper.
	/// Once a logged-in ID and friend list are present, it starts the ID change. It also keeps the
	/// invite button and the status labels in sync.
	/// </summary>
	private void UpdateSocial()
	{
		if (this.m_Facebook != null)
		{
			if (!this.m_Facebook.m_InitCalled && !((Component)this.m_Owner.m_MainCamera).animation.isPlaying)
			{
				this.m_LoginMessageLabel.m_Component.text = TALDELOR.CLHSOutStringManager.s_Singleton.GetOutString("facebookiniting");
				this.m_Facebook.Init();
			}
			this.m_Facebook.Update();
			// All five conditions must hold, including a loaded friend list, before the ID change
			// is started.
			if (this.m_LoginPanel.activeInHierarchy && CGNRankingManager.s_IsSocialEnabled && !this.m_ChangeIDRequested && !string.IsNullOrEmpty(this.m_Facebook.m_RawSocialID) && this.m_Facebook.m_Friends != null)
			{
				this.SetSocialInfo(TALDELOR.CLHSCommonDatum.EPlatform.PF_FACEBOOK, this.m_Facebook.m_RawSocialID, this.m_Facebook.m_Nickname, this.m_Facebook.m_PicURL);
			}
			if (this.m_MultiInvitePanel.activeInHierarchy)
			{
				// The invite button is enabled only while at least one visible row is checked.
				bool flag = false;
				for (int i = 0; i < this.m_aMultiInviteUIs.Length; i++)
				{
					if (this.m_aMultiInviteUIs[i].m_GameObject.activeInHierarchy && this.m_aMultiInviteUIs[i].m_CheckBox.value)
					{
						flag = true;
						break;
					}
				}
				this.m_MultiInviteButton.m_Component.isEnabled = flag;
			}
		}
		CGNWebView noticeWebView = CGNGame.s_Singleton.m_Value.m_NoticeWebView;
		this.m_WebLoadingLabel.m_GameObject.SetActive(noticeWebView != null && noticeWebView.m_IsLoading);
		// The login message shows only while none of the five login-screen panels or buttons is
		// active.
		this.m_LoginMessageLabel.m_GameObject.SetActive(!this.m_PolicyPanel.m_GameObject.activeSelf && !this.m_FacebookLoginButton.m_GameObject.activeSelf && !this.m_NoLoginButton.m_GameObject.activeSelf && !this.m_LoginTouchPanel.m_GameObject.activeSelf && !this.m_WebPanel.m_GameObject.activeSelf);
	}

	public void FacebookClicked()
	{
		this.ShowFriendUI();
	}

	/// <summary>
	/// Clearing the flag lets UpdateSocial start a new ID change after this login.
	/// </summary>
	public void FacebookLoginClicked()
	{
		this.m_ChangeIDRequested = false;
		if (this.m_Facebook != null)
		{
			this.m_Facebook.Login();
		}
	}

	/// <summary>
	/// Applies the new ID to the common datum, the game save data and m_CurrentSaveData. It
	/// replaces the portrait code with the social portrait URL, then shows the web notice.
	/// </summary>
	public void ChangeIDSuccess(string oldid, string newid)
	{
		TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_NORMAL, "Chainging ID {0} -> {1} success.", new object[]
		{
			oldid,
			newid
		});
		TALDELOR.CLHSCommonDatum.SetUID(newid);
		CGNGame.s_Singleton.m_Value.m_SaveData.m_PortraitCode = 0;
		CGNGame.s_Singleton.m_Value.m_SaveData.m_PortraitURL = this.m_SocialPortraitURL;
		this.m_CurrentSaveData.m_UserID = (CGNGame.s_Singleton.m_Value.m_SaveData.m_UserID = newid);
		this.ShowWebNotice();
	}

	/// <summary>
	/// m_ChangeIDRequested stays true here, so UpdateSocial does not retry until
	/// FacebookLoginClicked clears it.
	/// </summary>
	public void ChangeIDFailed(string oldid, string newid)
	{
		TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_NORMAL, "Chainging ID {0} -> {1} failed.", new object[]
		{
			oldid,
			newid
		});
		this.ActiveLoginButtons(true);
	}

	/// <summary>
	/// Setting s_IsSocialEnabled is what lets UpdateSocial go on to SetSocialInfo.
	/// </summary>
	private void FacebookLogined()
	{
		this.ActiveLoginButtons(false);
		CGNRankingManager.s_IsSocialEnabled = true;
	}

	/// <summary>
	/// Shows the login buttons again and turns off the flag UpdateSocial checks, so no ID change
	/// starts.
	/// </summary>
	private void FacebookLoginFailed()
	{
		this.ActiveLoginButtons(true);
		CGNRankingManager.s_IsSocialEnabled = false;
	}
}
