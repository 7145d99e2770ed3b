/*
 * Builds, refreshes and tears down the stage client's out-of-game interface: the item-count and
 * gold labels, the emoticon picker shown on result screens, the total-result, rematch and waiting
 * panels, and the end-of-match presentation. InitOutGameUI has to run first, because it
 * instantiates the panel prefabs and caches every component that the other methods read.
 * DisposeOutGameUIStageDatas undoes that work by destroying the instantiated panels and stopping
 * the sounds. StartTotalResult moves the stage and both teams into result status, chooses the win,
 * lose or draw effects through ShowWinOrLoseEffects and then calls ProcessGameResult.
 * EmoticonClicked and CheckEmoticonUI share the owner's m_EmoticonSent flag, and once it is set
 * the emoticon list stays hidden.
 */
using TALDELOR;
using System;
using UnityEngine;

public partial class CGNStageClient : CGNStageBase, IDisposable
{
    /// <summary>
    /// Fills the used-item label, the item-limit label and the gold label. Each item text comes
    /// from a localized template whose 0 character is replaced by the number.
    /// </summary>
    private void SetupNumItemsUI()
    {
        CLHSOutStringManager taldeLorOutStringManager = CLHSOutStringManager.s_Singleton;
        CGNTeam owner = this.m_MyKeeper.m_Owner;
        // The limit is the game setting plus the owner's stat bonus, and it doubles after the
        // minimum rounds. For example, a setting of 3 and a bonus of 1 give 4, and 8 once the
        // current round passes m_MinRounds.
        int num = this.m_GameSetting.m_NumMaxItems + owner.m_Stat.m_AddMaxOneItemUses;
        // The comparison is strict, so a round equal to m_MinRounds still uses the base limit.
        if (this.m_CurrentInfo.m_CurrentRound > this.m_MinRounds)
        {
            num *= 2;
        }
        string outString = taldeLorOutStringManager.GetOutString("gameuseditems");
        // Replace swaps every occurrence of the character 0 in the template, not only the first
        // one.
        outString = outString.Replace("0", owner.m_Stat.m_UsedItems.Count.ToString());
        this.m_NumUsedItemsLabel.m_Component.text = outString;
        outString = taldeLorOutStringManager.GetOutString("gamemaxitems");
        outString = outString.Replace("0", num.ToString());
        this.m_NumItemsLabel.m_Component.text = outString;
        // Gold is read straight from the game's save data, not from the team's stats.
        this.m_CurrentGoldLabel.m_Component.text = CGNGame.s_Singleton.m_Value.m_SaveData.m_Gold.ToString();
    }

    /// <summary>
    /// Shows the emoticon panel only in the RESULT or TOTALRESULT status and only while no screen
    /// change is running. Each call then rebuilds which emoticon buttons are visible and enabled,
    /// and advances the sprite animations.
    /// </summary>
    private void CheckEmoticonUI()
    {
        this.m_EmoticonPanel.m_GameObject.SetActive((this.m_Status == CGNStageBase.EStatus.STATUS_RESULT || this.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT) && !this.IsScreenChanging());
        if (this.m_EmoticonPanel.m_GameObject.activeSelf)
        {
            CGNShopItemManager shopitemmanager = CGNShopItemManager.s_Singleton.m_Value;
            // The unlock level decides both which emoticons appear and which unlock hint labels
            // are shown further down.
            int skillUnlockLevel = this.m_MyKeeper.m_Owner.m_Stat.m_SkillUnlockLevel;
            if (!this.m_MyKeeper.m_Owner.m_Stat.m_EmoticonSent)
            {
                // The sprites are restarted only when the list goes from hidden to shown, so their
                // animations start over each time the list reappears.
                if (!this.m_EmoticonListPanel.m_GameObject.activeSelf)
                {
                    for (int i = 0; i < this.m_aEmoticonSprites.Length; i++)
                    {
                        if (this.m_aEmoticonSprites[i] != null)
                        {
                            this.m_aEmoticonSprites[i].Start();
                        }
                    }
                }
                this.m_EmoticonListPanel.m_GameObject.SetActive(true);
                // The kick power gauge and the emoticon list are never visible together.
                this.m_KickPowerGuagePanel.m_GameObject.SetActive(false);
                // The button index is also used as the index into the shop manager's emoticon
                // array, so that array needs at least as many entries as there are buttons.
                for (int j = 0; j < this.m_aEmoticonButtons.Length; j++)
                {
                    CGNEmoticon emoticon = shopitemmanager.m_aEmoticons[j];
                    bool isEnabled = true;
                    bool activeSelf;
                    // An emoticon needing a higher unlock level than the owner has is hidden. For
                    // example, level 1 against a requirement of 2 hides it. An unlocked emoticon
                    // is shown but disabled when it does not fit the current role.
                    if (emoticon.m_ReqCardSkillUnlock > skillUnlockLevel)
                    {
                        activeSelf = false;
                    }
                    else
                    {
                        activeSelf = true;
                        // While this client's keeper is the current kicker, defence emoticons are
                        // disabled. While it is the current keeper, kick emoticons are disabled.
                        // Other types stay enabled.
                        if (this.m_MyKeeper == this.m_Computing.m_CurrentKicker && emoticon.m_Type == CGNEmoticon.EType.EMOTICON_DEFENCE)
                        {
                            isEnabled = false;
                        }
                        else if (this.m_MyKeeper == this.m_Computing.m_CurrentKeeper && emoticon.m_Type == CGNEmoticon.EType.EMOTICON_KICK)
                        {
                            isEnabled = false;
                        }
                    }
                    this.m_aEmoticonButtons[j].gameObject.SetActive(activeSelf);
                    this.m_aEmoticonButtons[j].isEnabled = isEnabled;
                }
                // The sprites are advanced after the buttons are configured, on every call while
                // the list is open.
                for (int k = 0; k < this.m_aEmoticonSprites.Length; k++)
                {
                    if (this.m_aEmoticonSprites[k] != null)
                    {
                        this.m_aEmoticonSprites[k].Update();
                    }
                }
            }
            else
            {
                // After this owner has sent an emoticon, the list stays hidden while the team
                // panels below keep updating.
                this.m_EmoticonListPanel.m_GameObject.SetActive(false);
            }
            // The two hints work as thresholds. Level 0 shows both, level 1 shows only the second,
            // and level 2 or higher shows neither.
            this.m_EmoticonUnlock1Label.m_GameObject.SetActive(skillUnlockLevel < 1);
            this.m_EmoticonUnlock2Label.m_GameObject.SetActive(skillUnlockLevel < 2);
            // Each team's emoticon bubble is shown only when that team's current emoticon is not
            // 0.
            this.m_FirstTeamEmoticonUI.m_Panel.m_GameObject.SetActive(this.m_FirstKickTeam.m_Stat.m_CurrentEmoticon != 0);
            this.m_LastTeamEmoticonUI.m_Panel.m_GameObject.SetActive(this.m_LastKickTeam.m_Stat.m_CurrentEmoticon != 0);
            this.m_FirstTeamEmoticonUI.m_EmoticonSprite.Update();
            this.m_LastTeamEmoticonUI.m_EmoticonSprite.Update();
        }
        else
        {
            this.m_EmoticonListPanel.m_GameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the clicked button by reference and sends the emoticon for its index. Nothing happens
    /// if the button is not in m_aEmoticonButtons.
    /// </summary>
    public void EmoticonClicked(UIButton button)
    {
        for (int i = 0; i < this.m_aEmoticonButtons.Length; i++)
        {
            if (this.m_aEmoticonButtons[i] == button)
            {
                // Setting the flag makes the next CheckEmoticonUI call hide the list.
                this.m_MyKeeper.m_Owner.m_Stat.m_EmoticonSent = true;
                // The code sent is the index plus one, so the first button sends 1 and 0 is never
                // sent from here. This matches the != 0 test CheckEmoticonUI uses on
                // m_CurrentEmoticon.
                this.m_Addon.SendEmoticon(this.m_MyKeeper.m_Owner, i + 1);
            }
        }
    }

    /// <summary>
    /// Locates the scene's UI camera and root, instantiates the total-result and rematching
    /// prefabs, and builds the waiting panel prefab. It caches every child component that the rest
    /// of the class uses and leaves the panels hidden. A missing camera, missing root or failed
    /// load of the first two prefabs throws CLHSThrowCommon.
    /// </summary>
    private void InitOutGameUI()
    {
        this.m_UpdateCount = 0;
        this.m_UICamera = GameObject.Find("UICamera");
        if (this.m_UICamera == null)
        {
            throw new CLHSThrowCommon("UICamera is not found");
        }
        this.m_UIRoot = GameObject.Find("UI Root");
        if (this.m_UIRoot == null)
        {
            throw new CLHSThrowCommon("UIRoot is not found");
        }
        // Each instantiated prefab gets the same preparation: attach to the UI root keeping its
        // transform, replace strings with localized ones, apply the current GUI font through the
        // UI camera, raise particle render queues by 1000 and switch to the language atlas.
        GameObject original = CLHSUtilFuncs.LoadResource<GameObject>("GUI/TotalResultPanel");
        if (original == null)
        {
            throw new CLHSThrowCommon("TotalResultPanel load failed");
        }
        this.m_TotalResultPanel = (UnityEngine.Object.Instantiate(original) as GameObject);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(this.m_UIRoot, this.m_TotalResultPanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(this.m_TotalResultPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(this.m_TotalResultPanel, this.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(this.m_TotalResultPanel, 1000);
        CGNCommon.ChangeLangAtlas(this.m_TotalResultPanel);
        this.m_ResultTitleLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_TotalResultPanel, "ResultTitleLabel");
        // Every score row is built from its row, count and value child names. Rows passed null for
        // the count have no count label.
        this.m_TotalEXP.Init(this.m_TotalResultPanel, "Score1", null, "Score1Value");
        this.m_TouchGoalGold.Init(this.m_TotalResultPanel, "Score2", "Score2Num", "Score2Value");
        this.m_KeeperGrapGold.Init(this.m_TotalResultPanel, "Score3", "Score3Num", "Score3Value");
        this.m_WinBonusGold.Init(this.m_TotalResultPanel, "Victory", "VictoryNum", "VictoryValue");
        this.m_GameGoldView.Init(this.m_TotalResultPanel, "Prize", null, "PrizeValue");
        this.m_TotalGold.Init(this.m_TotalResultPanel, "ScoreTotal", null, "ScoreTotalValue");
        this.m_RankPoint.Init(this.m_TotalResultPanel, "RankingTotal", null, "RankingValue");
        this.m_LevelUpPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(this.m_TotalResultPanel, "LevelUPPanel");
        this.m_AchievementPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(this.m_TotalResultPanel, "ArchievePanel");
        this.m_AchievementNameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_TotalResultPanel, "AchieveNameLabel");
        this.m_LevelUpPanel.m_GameObject.SetActive(false);
        this.m_AchievementPanel.m_GameObject.SetActive(false);
        this.m_ResultLevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_TotalResultPanel, "LevelText");
        this.m_ResultEXPBar = CLHSUIComponent<UISprite>.CreateUIComponent(this.m_TotalResultPanel, "LvBar");
        this.m_ResultTitleSprite = CLHSUIComponent<UISprite>.CreateUIComponent(this.m_TotalResultPanel, "BG_top");
        this.m_QuitButton = CLHSUIComponent<UIButton>.CreateUIComponent(this.m_TotalResultPanel, "QuitButton");
        this.m_EmblemBonusPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(this.m_TotalResultPanel, "EmblemGrantPanel");
        this.m_EmblemBonusLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_EmblemBonusPanel.m_GameObject, "EmblemValue");
        this.m_EmblemBonusPanel.m_GameObject.SetActive(false);
        this.m_RidiculeComplaintButton = CLHSUIComponent<UIButton>.CreateUIComponent(this.m_TotalResultPanel, "ComplaintButton");
        // Both count-up sounds are created through PlaySound and paused at once, so the objects
        // already exist when the result screen needs them.
        CLHSSoundObject.PlaySound(ref this.m_CountUpSound1, this.m_Owner.m_SoundManager, "sound/game/count01", CGNSaveData.s_MusicVolume, true, true, 0f, 0f);
        this.m_CountUpSound1.Pause();
        CLHSSoundObject.PlaySound(ref this.m_CountUpSound2, this.m_Owner.m_SoundManager, "sound/game/count02", CGNSaveData.s_MusicVolume, true, true, 0f, 0f);
        this.m_CountUpSound2.Pause();
        this.m_RidiculeShowPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(this.m_TotalResultPanel, "RidiculePanel");
        // The sub group is found by a recursive transform search because it is nested below the
        // ridicule panel. StartTotalResult later moves it through this reference.
        this.m_RidiculeShowSubGroup = CLHSUtilFuncs.FindTransformRecursively(this.m_RidiculeShowPanel.m_GameObject.transform, "SubGroup").gameObject;
        CLHSUIComponent<UISprite> portraitSprite = CLHSUIComponent<UISprite>.CreateUIComponent(this.m_RidiculeShowPanel.m_GameObject, "PortraitSprite");
        CLHSUIComponent<UITexture> portraitTexture = CLHSUIComponent<UITexture>.CreateUIComponent(this.m_RidiculeShowPanel.m_GameObject, "PortraitTexture");
        // The portrait helper holds both a sprite and a texture, and SetupRidiculeNickAndPortrait
        // chooses which one to show.
        this.m_RidiculePortrait = new CLHSNGUIPortrait(CGNGame.s_Singleton.m_Value, portraitSprite.m_Component, portraitTexture.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait);
        this.m_RidiculeNicknameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_RidiculeShowPanel.m_GameObject, "Nickname");
        this.m_RidiculeMessageLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_RidiculeShowPanel.m_GameObject, "Message");
        this.m_RidiculeShowPanel.m_GameObject.SetActive(false);
        this.m_RematchPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(this.m_TotalResultPanel, "RematchPanel");
        this.m_RematchButton = CLHSUIComponent<UIButton>.CreateUIComponent(this.m_RematchPanel.m_GameObject, "RematchButton");
        this.m_RematchRequestGroup = CLHSUtilFuncs.FindTransformRecursively(this.m_RematchPanel.m_GameObject.transform, "RematchMessage").gameObject;
        this.m_RematchRequestLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_RematchPanel.m_GameObject, "RematchRequestLabel");
        this.m_RematchCountLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_RematchPanel.m_GameObject, "CountLabel");
        this.m_RematchGoldSprite = CLHSUIComponent<UISprite>.CreateUIComponent(this.m_RematchPanel.m_GameObject, "GoldSprite");
        this.m_RematchGoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_RematchPanel.m_GameObject, "GoldLabel");
        // The rematch panel starts hidden when IsEventLeague returns true.
        this.m_RematchPanel.m_GameObject.SetActive(!this.IsEventLeague());
        // HideTotalResultUI is called only after all the lookups above, because it can depend on
        // the cached components.
        this.HideTotalResultUI();
        GameObject original2 = CLHSUtilFuncs.LoadResource<GameObject>("GUI/RematchingPanel");
        if (original2 == null)
        {
            throw new CLHSThrowCommon("RematchingPanel load failed");
        }
        this.m_RematchingPanel = (UnityEngine.Object.Instantiate(original2) as GameObject);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(this.m_UIRoot, this.m_RematchingPanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(this.m_RematchingPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(this.m_RematchingPanel, this.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(this.m_RematchingPanel, 1000);
        CGNCommon.ChangeLangAtlas(this.m_RematchingPanel);
        this.m_RematchingPanel.SetActive(false);
        GameObject original3 = CLHSUtilFuncs.LoadResource<GameObject>("GUI/WaitingPanel");
        this.m_WaitingPanel = (UnityEngine.Object.Instantiate(original3) as GameObject);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(this.m_UIRoot, this.m_WaitingPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(this.m_WaitingPanel, this.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(this.m_WaitingPanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(this.m_WaitingPanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(this.m_WaitingPanel, 1000);
        // The player and opponent characters are each built from their own info panel and position
        // child names.
        this.m_MyWaitingChar.Setup(this.m_WaitingPanel, "MyInfoPanel", "MyCharPos", "VIP", -1f);
        this.m_EnemyWaitingChar.Setup(this.m_WaitingPanel, "OppInfoPanel", "OppCharPos", "VIP", 1f);
        this.m_WaitingCancelButton = CLHSUIComponent<UIButton>.CreateUIComponent(this.m_WaitingPanel, "KickoffButton");
        this.m_NumPlayersBG = CLHSUIComponent<UISprite>.CreateUIComponent(this.m_WaitingPanel, "NumUsersBG");
        this.m_NumPlayersLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_WaitingPanel, "NumUsersLabel");
        this.m_WaitingMessagePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(this.m_WaitingPanel, "WaitingOppPanel");
        this.m_WaitingVSSprite = CLHSUIComponent<UISprite>.CreateUIComponent(this.m_WaitingPanel, "VS_icon");
        // Stores the VS sprite's width and height as they were when the sprite was built.
        this.m_WaitingVSSpriteSize = new Vector2((float)this.m_WaitingVSSprite.m_Component.width, (float)this.m_WaitingVSSprite.m_Component.height);
        this.m_SpecialMatchPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(this.m_WaitingPanel, "SpecialMatch_Panel");
        this.m_SpecialMatchRewardLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_SpecialMatchPanel.m_GameObject, "emblem_value");
        this.m_SpecialMatchNameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_SpecialMatchPanel.m_GameObject, "NameLabel");
        this.m_SpecialMatchPortraitSprite = CLHSUIComponent<UISprite>.CreateUIComponent(this.m_SpecialMatchPanel.m_GameObject, "PortraitIcon");
        this.m_SpecialMatchPortraitTexture = CLHSUIComponent<UITexture>.CreateUIComponent(this.m_SpecialMatchPanel.m_GameObject, "PortraitTexture");
        this.m_SpecialMatchPortrait = new CLHSNGUIPortrait(CGNGame.s_Singleton.m_Value, this.m_SpecialMatchPortraitSprite.m_Component, this.m_SpecialMatchPortraitTexture.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait);
        // Unlike the other panels, the gold message panel is looked up under the existing UI root
        // instead of being loaded and instantiated. It still gets the same font, atlas, string and
        // render-queue preparation.
        this.m_GameGoldMsgPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(this.m_UIRoot, "GameGoldMsgPanel");
        CLHSNGUIFuncs.AddOrChangeALLGUIText(this.m_GameGoldMsgPanel.m_GameObject, this.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(this.m_GameGoldMsgPanel.m_GameObject);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(this.m_GameGoldMsgPanel.m_GameObject);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(this.m_GameGoldMsgPanel.m_GameObject, 1000);
        this.m_GameGoldMsgLabel = CLHSUIComponent<UILabel>.CreateUIComponent(this.m_GameGoldMsgPanel.m_GameObject, "Message");
        // Everything in the waiting panel except the base view starts hidden, and HideWaitingUI
        // then hides the panel as a whole.
        this.m_NumPlayersBG.m_GameObject.SetActive(false);
        this.m_NumPlayersLabel.m_GameObject.SetActive(false);
        this.m_WaitingVSSprite.m_GameObject.SetActive(false);
        this.m_SpecialMatchPanel.m_GameObject.SetActive(false);
        this.m_EnemyWaitingChar.m_Panel.m_GameObject.SetActive(false);
        this.m_GameGoldMsgPanel.m_GameObject.SetActive(false);
        this.HideWaitingUI();
    }

    /// <summary>
    /// Releases what InitOutGameUI created. It disposes the score rows, drops the cached component
    /// references, destroys the three instantiated panels and stops the result sounds and music.
    /// </summary>
    private void DisposeOutGameUIStageDatas()
    {
        this.m_TotalEXP.Dispose();
        this.m_TouchGoalGold.Dispose();
        this.m_KeeperGrapGold.Dispose();
        this.m_WinBonusGold.Dispose();
        this.m_GameGoldView.Dispose();
        this.m_TotalGold.Dispose();
        this.m_RankPoint.Dispose();
        this.m_ResultTitleLabel = null;
        this.m_LevelUpPanel = (this.m_AchievementPanel = null);
        this.m_AchievementNameLabel = null;
        this.m_ResultLevelLabel = null;
        this.m_ResultEXPBar = (this.m_ResultTitleSprite = null);
        this.m_QuitButton = null;
        this.m_RidiculeShowPanel = null;
        this.m_RidiculeShowSubGroup = null;
        this.m_RidiculePortrait = null;
        this.m_RidiculeMessageLabel = (this.m_RidiculeNicknameLabel = null);
        this.m_RematchPanel = null;
        this.m_RematchRequestGroup = null;
        this.m_RematchButton = null;
        this.m_RematchGoldSprite = null;
        this.m_RematchRequestLabel = (this.m_RematchCountLabel = (this.m_RematchGoldLabel = null));
        this.m_EmblemBonusPanel = null;
        this.m_EmblemBonusLabel = null;
        this.m_RidiculeComplaintButton = null;
        // DestroyGameObject takes the field by reference, so it can clear the field as well as
        // destroy the object.
        CLHSUtilFuncs.DestroyGameObject(ref this.m_TotalResultPanel);
        CLHSUtilFuncs.DestroyGameObject(ref this.m_RematchingPanel);
        this.m_MyWaitingChar = (this.m_EnemyWaitingChar = null);
        this.m_WaitingCancelButton = null;
        this.m_NumPlayersBG = null;
        this.m_NumPlayersLabel = null;
        this.m_WaitingVSSprite = null;
        this.m_WaitingMessagePanel = null;
        this.m_SpecialMatchPanel = null;
        this.m_SpecialMatchRewardLabel = (this.m_SpecialMatchNameLabel = null);
        this.m_SpecialMatchPortraitSprite = null;
        this.m_SpecialMatchPortraitTexture = null;
        this.m_SpecialMatchPortrait = null;
        // The waiting panel is destroyed only after the references to its children have been
        // dropped.
        CLHSUtilFuncs.DestroyGameObject(ref this.m_WaitingPanel);
        // Each medal stage or sound is reset or stopped only if it exists, and its field is then
        // cleared. This keeps the method from failing when the result screen never created them.
        if (this.m_MedalStage1 != null)
        {
            this.m_MedalStage1.Reset();
        }
        this.m_MedalStage1 = null;
        if (this.m_MedalStage2 != null)
        {
            this.m_MedalStage2.Reset();
        }
        this.m_MedalStage2 = null;
        if (this.m_WinMusic != null)
        {
            this.m_WinMusic.Stop();
        }
        this.m_WinMusic = null;
        if (this.m_LoseMusic != null)
        {
            this.m_LoseMusic.Stop();
        }
        this.m_LoseMusic = null;
        if (this.m_DrawMusic != null)
        {
            this.m_DrawMusic.Stop();
        }
        this.m_DrawMusic = null;
        if (this.m_CountUpSound1 != null)
        {
            this.m_CountUpSound1.Stop();
        }
        this.m_CountUpSound1 = null;
        if (this.m_CountUpSound2 != null)
        {
            this.m_CountUpSound2.Stop();
        }
        this.m_CountUpSound2 = null;
        this.m_UICamera = null;
        this.m_UIRoot = null;
    }

    /// <summary>
    /// Shows a team's nickname, using that team's font, and its portrait on the ridicule panel.
    /// </summary>
    private void SetupRidiculeNickAndPortrait(CGNTeam team)
    {
        CLHSNGUIFuncs.SetupLabelFont(this.m_RidiculeNicknameLabel.m_Component, team.m_NickFont);
        this.m_RidiculeNicknameLabel.m_Component.text = team.m_Nickname;
        // A portrait code of 0 means the image comes from the URL as a texture. Any other code
        // picks a sprite, which is also given the URL.
        if (team.m_PortraitCode == 0)
        {
            this.m_RidiculePortrait.SetURL(team.m_PortraitURL);
            this.m_RidiculePortrait.ShowTexture();
        }
        else
        {
            CGNTeam.SetupPortraitSprite(this.m_RidiculePortrait.m_UISprite, team.m_PortraitCode, team.m_PortraitURL);
            this.m_RidiculePortrait.ShowSprite();
        }
    }

    /// <summary>
    /// A code of 1 plays the winning crowd reaction, and a code of -1 plays the losing one. Any
    /// other value, such as the 0 passed for a draw, leaves both panels hidden and plays nothing.
    /// </summary>
    private void ShowWinOrLoseEffects(int code)
    {
        // Both panels are hidden first, so only the panel matching the code is left visible.
        this.m_CheerUpPanel.SetActive(false);
        this.m_FailPanel.SetActive(false);
        if (code == 1)
        {
            CLHSSoundObject.PlaySound(ref this.m_FanSound, this.m_Owner.m_SoundManager, "sound/game/fan_win_reaction", CGNSaveData.s_MusicVolume, false, true, 0f, 0f);
            // On a win the fail music is paused, and on a loss the success music is paused, so the
            // two tracks do not overlap.
            if (this.m_FailMusic != null)
            {
                this.m_FailMusic.Pause();
            }
            this.m_CheerUpPanel.SetActive(true);
        }
        else if (code == -1)
        {
            CLHSSoundObject.PlaySound(ref this.m_FanSound, this.m_Owner.m_SoundManager, "sound/game/fan_lose_reaction", CGNSaveData.s_MusicVolume, false, true, 0f, 0f);
            if (this.m_SuccessMusic != null)
            {
                this.m_SuccessMusic.Pause();
            }
            this.m_FailPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Switches the stage into the total-result status. It closes the quit dialog and waiting UI,
    /// sets the keeper and team statuses, and picks the win or lose presentation from
    /// m_TotalResult. It then calls ProcessGameResult and resets the ridicule panel to hidden.
    /// </summary>
    private void StartTotalResult()
    {
        this.m_Owner.CloseQuitDialog(false);
        this.m_BattlePanel.SetActive(true);
        this.HideWaitingUI();
        this.m_RematchingPanel.SetActive(false);
        // A value of -1 marks these timers as not started yet.
        this.m_TotalResultTime = -1f;
        this.m_UpdateCount = 0;
        this.m_EXPTime = -1f;
        // Arriving from any status other than RESULT or COMPUTE turns on m_ToughTotalResultMode.
        // If the match had not started yet, the keepers and ball effects are also reset first.
        if (this.m_Status != CGNStageBase.EStatus.STATUS_RESULT && this.m_Status != CGNStageBase.EStatus.STATUS_COMPUTE)
        {
            if (this.m_Status == CGNStageBase.EStatus.STATUS_NONE || this.m_Status == CGNStageBase.EStatus.STATUS_START)
            {
                // Keepers are deactivated and then placed: the first at the kicker start position
                // facing forward, the last at the keeper start position turned 180 degrees about
                // Y.
                if (this.m_FirstKeeper != null)
                {
                    this.m_FirstKeeper.SetActive(false);
                }
                if (this.m_LastKeeper != null)
                {
                    this.m_LastKeeper.SetActive(false);
                }
                if (this.m_FirstKeeper != null)
                {
                    this.m_FirstKeeper.SetScale(this.m_FirstKeeper.m_Owner.m_Stat.m_Data.m_KeeperScale);
                    this.m_FirstKeeper.m_BodyGameObject.transform.localPosition = CGNComputing.s_KickerStartPosition;
                    this.m_FirstKeeper.m_BodyGameObject.transform.localRotation = Quaternion.identity;
                }
                if (this.m_LastKeeper != null)
                {
                    this.m_LastKeeper.SetScale(this.m_LastKeeper.m_Owner.m_Stat.m_Data.m_KeeperScale);
                    this.m_LastKeeper.m_BodyGameObject.transform.localPosition = CGNKeeper.s_KeeperStartPosition;
                    this.m_LastKeeper.m_BodyGameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                }
                if (this.m_BallPowerupEffect != null)
                {
                    this.m_BallPowerupEffect.Hide();
                }
                if (this.m_BallAccuracyEffect != null)
                {
                    this.m_BallAccuracyEffect.Hide();
                }
            }
            this.m_ToughTotalResultMode = true;
            this.m_StatusTime = 0f;
        }
        else
        {
            this.m_ToughTotalResultMode = false;
            this.m_StatusTime = 0f;
        }
        this.m_TimerSound.Pause();
        this.m_Status = CGNStageBase.EStatus.STATUS_TOTALRESULT;
        this.m_FirstKickTeam.m_Status = CGNTeam.EStatus.STATUS_RESULT;
        this.m_LastKickTeam.m_Status = CGNTeam.EStatus.STATUS_RESULT;
        // A keeper is moved to RESULT only if it is still in NONE, so any other status it already
        // has is kept.
        if (this.m_FirstKeeper != null && this.m_FirstKeeper.m_Status == CGNKeeper.EStatus.STATUS_NONE)
        {
            this.m_FirstKeeper.m_Status = CGNKeeper.EStatus.STATUS_RESULT;
        }
        if (this.m_LastKeeper != null && this.m_LastKeeper.m_Status == CGNKeeper.EStatus.STATUS_NONE)
        {
            this.m_LastKeeper.m_Status = CGNKeeper.EStatus.STATUS_RESULT;
        }
        CLHSSoundObject whistleSound = null;
        // The end whistle plays at 70 percent of the effect volume.
        CLHSSoundObject.PlaySound(ref whistleSound, this.m_Owner.m_SoundManager, "sound/game/whistle_end", CGNSaveData.s_EffectVolume * 0.7f, false, false, 3f, 0f);
        // m_RidiculeReady is true only when the local keeper's team is the winner, and that same
        // flag chooses 1 or -1. A draw sets ready to false and received to true and passes 0, so
        // no panel is shown.
        if (this.m_TotalResult == CGNStageBase.ETotalResult.FIRSTWIN)
        {
            this.m_RidiculeReady = (this.m_MyKeeper.m_Owner == this.m_FirstKickTeam);
            this.m_RidiculeReceived = false;
            this.ShowWinOrLoseEffects(this.m_RidiculeReady ? 1 : -1);
        }
        else if (this.m_TotalResult == CGNStageBase.ETotalResult.LASTWIN)
        {
            this.m_RidiculeReady = (this.m_MyKeeper.m_Owner == this.m_LastKickTeam);
            this.m_RidiculeReceived = false;
            this.ShowWinOrLoseEffects(this.m_RidiculeReady ? 1 : -1);
        }
        else
        {
            this.m_RidiculeReady = false;
            this.m_RidiculeReceived = true;
            this.ShowWinOrLoseEffects(0);
        }
        this.m_GuideMessagePanel.m_GameObject.SetActive(false);
        this.m_LeftPanel.m_GameObject.SetActive(false);
        this.m_KickTutorialPanel.m_GameObject.SetActive(false);
        this.m_DefenceTutorialPanel.m_GameObject.SetActive(false);
        this.m_ItemPanel.m_GameObject.SetActive(false);
        // The match panels are hidden before ProcessGameResult runs, and both music tracks are
        // paused after it.
        this.ProcessGameResult();
        if (this.m_SuccessMusic != null)
        {
            this.m_SuccessMusic.Pause();
        }
        if (this.m_FailMusic != null)
        {
            this.m_FailMusic.Pause();
        }
        CLHSSoundObject endMusic = null;
        CLHSSoundObject.PlaySound(ref endMusic, this.m_Owner.m_SoundManager, "sound/bgm/bgm_playing_end", CGNSaveData.s_MusicVolume, false, true, 0f, 0f);
        this.m_RidiculeShowPanel.m_GameObject.SetActive(false);
        // The ridicule sub group is parked at y = -1000 while its panel is hidden.
        Vector3 localPosition = this.m_RidiculeShowSubGroup.transform.localPosition;
        localPosition.y = -1000f;
        this.m_RidiculeShowSubGroup.transform.localPosition = localPosition;
    }

    /// <summary>
    /// Puts a keeper on a medal stage and turns it 180 degrees about Y. Medal stage 2 is used when
    /// param is 2, or when param is 1 and the keeper is not this client's. Every other case uses
    /// stage 1. For example, param 1 with m_MyKeeper gives stage 1.
    /// </summary>
    private void SetupKeeperPosAndRot(CGNKeeper keeper, int param)
    {
        Vector3 localPosition;

        if (param == 2 || (param == 1 && keeper != this.m_MyKeeper))
        {
            localPosition = m_MedalStage2.m_Resource.m_GameObject.transform.localPosition;
        }
        else
        {
            localPosition = m_MedalStage1.m_Resource.m_GameObject.transform.localPosition;
        }
        // The keeper is raised 0.7 units above the stage's local position.
        localPosition.y += 0.7f;

        keeper.m_BodyGameObject.transform.localPosition = localPosition;
        keeper.m_BodyGameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
    }
}
