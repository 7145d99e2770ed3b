/*
 * Drives the mail viewer, the serial-login panel, the settings panel and the inquiry form of the
 * character screen. Mails live in the shared static list CLHSMail.s_Mails, and m_CurrentMailIndex
 * tracks the one on screen; ShowMail, RemoveMail and the previous/next handlers keep that index
 * and the arrow buttons in step with the list. Server work (global mail check and confirm, message
 * blocking, inquiries) starts as framework coroutines on the team manager. The outcome comes back
 * through the public Success, Failed, Confirmed and Checked callbacks here, which update the list
 * or the toggles. Popups open after HideUIsForPopup, and the close handlers hide their panel and
 * call PopupClosed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TALDELOR;

public partial class CGNCharUI : System.IDisposable
{
    /// <summary>
    /// Renders the mail at index into the mail panel and makes it current; an out-of-range index
    /// returns without touching the UI or m_CurrentMailIndex. Sender, date, body, arrow buttons and
    /// up to two images are filled in that order, and then the body label is moved and narrowed so
    /// it sits to the right of the images.
    /// </summary>
    private void ShowMail( int index ) {
        if ( index < 0 || index >= CLHSMail.s_Mails.Count ) {
            return;
        }

        CLHSOutStringManager outmng = CLHSOutStringManager.s_Singleton;
        var mail = CLHSMail.s_Mails[ index ];

        // Sender index 0 marks a system mail: the nickname is the localized "admin" string with a
        // null font, while other mails use the sender's own nickname and font.
        if ( mail.m_SenderUserIndex == 0 ) {
            m_MailNicknameLabel.m_Component.text = outmng.GetOutString( "admin" );
            CLHSNGUIFuncs.SetupLabelFont( m_MailNicknameLabel.m_Component, null );
        } else {
            m_MailNicknameLabel.m_Component.text = mail.m_SenderNickname;
            CLHSNGUIFuncs.SetupLabelFont( m_MailNicknameLabel.m_Component, mail.m_SenderNickFont );
        }

        int span = 0;
        string timeString = null;
        // MakeTimeSpanString yields a count and a string key for the mail's age. With a count of 0
        // only the localized key is shown; otherwise the count is prefixed, so span 3 gives "3 "
        // followed by the localized text.
        CLHSUtilFuncs.MakeTimeSpanString( out span, out timeString, mail.m_Date );
        string mailTime = span == 0 ?
            outmng.GetOutString( timeString ) :
            string.Format("{0} {1}",
                            span, outmng.GetOutString( timeString ) );
        m_MailDateLabel.m_Component.text = mailTime;

        // A non-empty custom message is shown as is; otherwise m_Message is used as a localization
        // key.
        if ( !String.IsNullOrEmpty( mail.m_CustomMessage ) ) {
            m_MailLabel.m_Component.text = mail.m_CustomMessage;
        } else {
            string mailMessage = outmng.GetOutString( ( CLHSIndexedString )mail.m_Message );
            // For this system message key, the literal "1.0" in the localized text is replaced by
            // the first parameter, so such mails need at least one entry in m_Parameters.
            if ( mail.m_SenderUserIndex == 0 && mail.m_Message == "globalmsg_versionevent" ) {
                mailMessage = mailMessage.Replace( "1.0", mail.m_Parameters[ 0 ] );
            }
            m_MailLabel.m_Component.text = mailMessage;
        }

        // The arrow states mirror the bounds checked in MailPreviousClicked and MailNextClicked:
        // with three mails at index 2, previous is enabled and next is disabled.
        m_MailPreviousButton.m_Component.isEnabled = index > 0;
        m_MailNextButton.m_Component.isEnabled = index < CLHSMail.s_Mails.Count - 1;

        // Textures are assigned before the visibility decision, and all four image and sprite
        // objects are then hidden, so only the slots chosen below are switched back on.
        m_MailImage1.m_Component.mainTexture = mail.m_Image1.m_Texture;
        m_MailImage2.m_Component.mainTexture = mail.m_Image2.m_Texture;
        UIWidget image1 = null, image2 = null;
        float height1 = 1f, height2 = 1f;
        UISprite sprite1 = null, sprite2 = null;

        m_MailImage1.m_GameObject.SetActive( false );
        m_MailImage2.m_GameObject.SetActive( false );
        m_MailSprite1.m_GameObject.SetActive( false );
        m_MailSprite2.m_GameObject.SetActive( false );

        // A slot prefers a loaded texture over a sprite. height1 holds a width-to-height ratio,
        // taken from the texture (1 when its height is 0 or less, which avoids a division by zero)
        // or from m_Sprite1Ratio. A sprite is used only when both its atlas name and sprite name
        // are non-empty.
        if ( mail.m_Image1.m_Texture != null ) {
            image1 = m_MailImage1.m_Component;
            height1 = mail.m_Image1.m_Texture.height <= 0 ? 1 : ( float )mail.m_Image1.m_Texture.width / ( float )mail.m_Image1.m_Texture.height;
        } else if ( !String.IsNullOrEmpty( mail.m_Sprite1AtlasName ) && !String.IsNullOrEmpty( mail.m_Sprite1Name ) ) {
            image1 = m_MailSprite1.m_Component;
            height1 = mail.m_Sprite1Ratio;
            sprite1 = m_MailSprite1.m_Component;
        } else {
            image1 = null;
        }

        // Same selection as the first slot, applied to the second image slot.
        if ( mail.m_Image2.m_Texture != null ) {
            image2 = m_MailImage2.m_Component;
            height2 = mail.m_Image2.m_Texture.height <= 0 ? 1 : ( float )mail.m_Image2.m_Texture.width / ( float )mail.m_Image2.m_Texture.height;
        } else if ( !String.IsNullOrEmpty( mail.m_Sprite2AtlasName ) && !String.IsNullOrEmpty( mail.m_Sprite2Name ) ) {
            image2 = m_MailSprite2.m_Component;
            height2 = mail.m_Sprite2Ratio;
            sprite2 = m_MailSprite2.m_Component;
        } else {
            image2 = null;
        }

        // imageEndPos is the width taken by the image column, and it drives the body label's
        // position and width at the end.
        float imageEndPos = 0;
        // With two images, each is 80 high and they are stacked at y 50 and -50. Each width is 80
        // times its ratio, and the narrower image is shifted right by half the width difference.
        // Example: ratios 1.5 and 1.0 give widths 120 and 80, imageEndPos becomes 120, and the
        // second image moves from x -175 to -155.
        if ( image1 != null && image2 != null ) {
            Vector3 p1 = image1.transform.localPosition;
            Vector3 p2 = image2.transform.localPosition;
            Vector2 s1 = Vector2.zero;
            Vector2 s2 = Vector2.zero;

            p1.x = p2.x = -175;
            p1.y = 50;
            p2.y = -50;
            s1.y = s2.y = 80;
            s1.x = s1.y * height1;
            s2.x = s2.y * height2;

            if ( s1.x < s2.x ) {
                imageEndPos = s2.x;
                p1.x += ( s2.x - s1.x ) / 2;
            } else if ( s1.x > s2.x ) {
                imageEndPos = s1.x;
                p2.x += ( s1.x - s2.x ) / 2;
            } else {
                imageEndPos = s1.x;
            }

            image1.transform.localPosition = p1;
            // The int casts truncate, so a ratio of 1.33 gives 80 * 1.33 = 106.4, which becomes a
            // width of 106.
            image1.width = ( int )s1.x;
            image1.height = ( int )s1.y;

            image2.transform.localPosition = p2;
            image2.width = ( int )s2.x;
            image2.height = ( int )s2.y;
        } else if ( image1 != null || image2 != null ) {
            UIWidget inImg = image1 != null ? image1 : image2;
            float inWidthPerHeightRatio = image1 != null ? height1 : height2;
            Vector3 p = inImg.transform.localPosition;
            Vector2 s = Vector2.zero;

            p.x = -175;
            p.y = 0;
            s.y = 180;
            s.x = inWidthPerHeightRatio * s.y;

            imageEndPos = s.x;

            inImg.transform.localPosition = p;
            inImg.width = ( int )s.x;
            inImg.height = ( int )s.y;
        } else {
            imageEndPos = 0;
        }

        // Atlas and sprite name are set only for slots that resolved to a sprite; texture slots
        // already received their texture above.
        if ( sprite1 != null ) {
            sprite1.atlas = mail.m_Sprite1Atlas;
            sprite1.spriteName = mail.m_Sprite1Name;
        }

        if ( sprite2 != null ) {
            sprite2.atlas = mail.m_Sprite2Atlas;
            sprite2.spriteName = mail.m_Sprite2Name;
        }

        // Only the widgets picked above are shown again, so an empty slot stays hidden.
        if ( image1 != null ) {
            image1.gameObject.SetActive( true );
        }
        if ( image2 != null ) {
            image2.gameObject.SetActive( true );
        }

        // The body label starts 20 units right of the image column, and its width is 350 minus
        // that column and the gap. imageEndPos 120 gives x -35 and width 210; no image gives x
        // -155 and width 330.
        Vector3 comLocPos = m_MailLabel.m_GameObject.transform.localPosition;
        comLocPos.x = -175 + imageEndPos + 20;
        m_MailLabel.m_GameObject.transform.localPosition = comLocPos;
        m_MailLabel.m_Component.width = 350 - ( int )imageEndPos - 20;

        // The index is stored last, once the panel shows the new mail, so the navigation and
        // confirm handlers act on the mail on screen.
        m_CurrentMailIndex = index;
    }

    /// <summary>
    /// Opening the panel rebuilds it through SetupMailUI only when the stored index no longer
    /// points inside the mail list; otherwise the last shown mail is kept.
    /// </summary>
    private void ShowMailUI() {
        HideUIsForPopup();
        m_MailPanel.SetActive( true );
        if ( m_CurrentMailIndex < 0 || m_CurrentMailIndex >= CLHSMail.s_Mails.Count ) {
            SetupMailUI();
        }
    }

    public void MailClicked() {
        ShowMailUI();
    }

    /// <summary>
    /// Does nothing on the first mail; ShowMail also rejects out-of-range indexes on its own.
    /// </summary>
    public void MailPreviousClicked( GameObject gobj ) {
        if ( m_CurrentMailIndex > 0 ) {
            ShowMail( m_CurrentMailIndex - 1 );
        }
    }

    /// <summary>
    /// Returns on the last mail, or on an empty list where Count - 1 is -1, before stepping
    /// forward.
    /// </summary>
    public void MailNextClicked( GameObject gobj ) {
        if ( m_CurrentMailIndex >= CLHSMail.s_Mails.Count - 1 ) {
            return;
        }
        ShowMail( m_CurrentMailIndex + 1 );
    }

    /// <summary>
    /// Callback for the Facebook post request; ProcessPostHandler chooses between the success and
    /// failure methods below. Nothing happens if m_Facebook is null.
    /// </summary>
    private void GlobalMailPostHandler( string error, object result ) {
        if ( m_Facebook != null ) {
            m_Facebook.ProcessPostHandler( error, result,
                FacebookGlobalMailPostingSuccess, FacebookGlobalMailPostingFailed );
        }
    }

    /// <summary>
    /// After a successful post, the global mail in m_CurrentPosingMail is confirmed with true, so
    /// that field must be set before the post is requested.
    /// </summary>
    public void FacebookGlobalMailPostingSuccess() {
        CGNTeamManagerBase tm = ( CGNTeamManagerBase )CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine( CLHSFrameworkBase.FrameworkCoroutine( tm.SendGlobalMailConfirm( ( int )m_CurrentPosingMail.m_MailID, true ), false ) );
    }

    public void FacebookGlobalMailPostingFailed() {
    }

    /// <summary>
    /// Result handler for the posting dialog. YES posts the localized header plus the body text
    /// with the global mail image, and NO confirms the mail with false right away. Any other
    /// result, or a null m_Facebook, leaves the mail unconfirmed.
    /// </summary>
    private void GlobalMailPostingMsgFunc( CLHSUIDialog.EModalResult result ) {
        m_CharUIMessageBox = null;
        if ( m_Facebook == null ) {
            return;
        }
        if ( result == CLHSUIDialog.EModalResult.MR_YES ) {
            CLHSOutStringManager outMng = CLHSOutStringManager.s_Singleton;
            // The post text reuses the body label, so it contains the mail that ShowMail last
            // rendered.
            string postMsg = string.Format( "{0}:\r\n{1}", outMng.GetOutString( ( CLHSIndexedString )"postmsg_globalmail" ),
                                                        m_MailLabel.m_Component.text );
            m_Facebook.RequestPostWithImage( postMsg,
                                              null, null, CGNCharUI.CGNFacebook.s_GlobalMailPostingImageURL, "GlobalMail",
                                              GlobalMailPostHandler );
        } else if ( result == CLHSUIDialog.EModalResult.MR_NO ) {
            CGNTeamManagerBase tm = ( CGNTeamManagerBase )CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine( CLHSFrameworkBase.FrameworkCoroutine( tm.SendGlobalMailConfirm( ( int )m_CurrentPosingMail.m_MailID, false ), false ) );
        }
    }

    /// <summary>
    /// Confirm button handler; the argument is cast to GameObject, so it must be one or null. It
    /// does nothing while any modal window is open. When the current index is invalid, it closes
    /// the panel instead.
    /// </summary>
    public void MailConfirmClicked(object _gobj) {

        GameObject gobj = (GameObject)_gobj;

        if ( CLHSNGUIModalWindowBase.s_CurrentModalWindow != null ) {
            return;
        }

        if ( m_CurrentMailIndex < 0 || m_CurrentMailIndex >= CLHSMail.s_Mails.Count ) {
            // The close is deferred through the owner's queue rather than run inside this handler.
            m_Owner.m_Queue.Add( MailCloseClicked );
            return;
        }

        var mail = CLHSMail.s_Mails[ m_CurrentMailIndex ];
        // The purchase click sound plays only when the sender object is the mail message panel.
        if ( gobj == m_MailMessagePanel.m_GameObject ) {
            CLHSSoundObject sound = null;
            CLHSSoundObject.PlaySound( ref sound, m_Owner.m_SoundManager,
                "sound/game/button/maket_buy", CGNSaveData.s_EffectVolume, false, false, 0, 0 );
        }

        CGNTeamManagerBase tm = ( CGNTeamManagerBase )CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

        // System mails (sender 0) go to the server through CheckGlobalMail and are removed later
        // by the confirm callbacks, while user mails are removed locally at once.
        if ( mail.m_SenderUserIndex == 0 ) {
            // globalMsg
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine( CLHSFrameworkBase.FrameworkCoroutine( tm.CheckGlobalMail( ( int )mail.m_MailID ), false ) );
        } else {
            RemoveMail( mail );
            // normalMsg
        }
    }

    /// <summary>
    /// Removes mail from the shared list and refreshes the view. An empty list closes the panel;
    /// otherwise the index is clamped to the last entry, so removing the last of four mails at
    /// index 3 leaves three and shows index 2. Removing the mail at the current index keeps that
    /// index, so the mail that followed it is shown.
    /// </summary>
    public void RemoveMail( CLHSMail mail ) {
        CLHSMail.s_Mails.Remove( mail );
        if ( CLHSMail.s_Mails.Count == 0 ) {
            MailCloseClicked();
        } else {
            if ( m_CurrentMailIndex >= CLHSMail.s_Mails.Count ) {
                m_CurrentMailIndex = CLHSMail.s_Mails.Count - 1;
            }
            ShowMail( m_CurrentMailIndex );
        }

    }

    public void MailCloseClicked() {
        m_MailPanel.SetActive( false );
        PopupClosed();
    }

    /// <summary>
    /// Both list callbacks rebuild the mail UI in the same way.
    /// </summary>
    public void GlobalMailListRetrieved() {
        SetupMailUI();
    }

    public void MailListRetrieved() {
        SetupMailUI();
    }

    /// <summary>
    /// The id is recorded with AddRewarded whether or not the mail is still in the list; when
    /// GetMail returns null, only the removal is skipped.
    /// </summary>
    public void GlobalMailConfirmed( int mid ) {
        CLHSMail mail = CLHSMail.GetMail( mid );

        if ( mail != null ) {
            RemoveMail( mail );
        }

        CLHSMail.AddRewarded( mid );
    }

    /// <summary>
    /// A failed confirmation is handled like a successful one: the mail is removed if present and
    /// its id is recorded with AddRewarded.
    /// </summary>
    public void GlobalMailConfirmFailed( int mid ) {
        CLHSMail mail = CLHSMail.GetMail( mid );
        if ( mail != null ) {
            RemoveMail( mail );
        }

        CLHSMail.AddRewarded( mid );
    }

    /// <summary>
    /// Server callback after CheckGlobalMail. An unknown id is ignored; otherwise the confirmation
    /// is sent with false.
    /// </summary>
    public void GlobalMailChecked( int mid ) {
        var mail = CLHSMail.GetMail( mid );
        if ( mail == null ) {
            return;
        }
        CGNTeamManagerBase tm = ( CGNTeamManagerBase )CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        bool accept = mail.m_Message.IndexOf( "sorry" ) < 0;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine( CLHSFrameworkBase.FrameworkCoroutine( tm.SendGlobalMailConfirm( ( int )mail.m_MailID, false ), false ) );
    }

    /// <summary>
    /// Builds the serial-login popup from its prefab under m_CharPanel and applies the GUI font,
    /// the language atlas, localized strings and the particle render queue. It then creates one
    /// sub-panel for each slot of m_aSerialLoginOnePanels.
    /// </summary>
    private void InitSerialLoginUI() {
        // serial login
        GameObject checkPrefab = CLHSUtilFuncs.LoadResource<GameObject>( "GUI/CheckLoginPanel" );
        m_SerialLoginPanel = ( GameObject )GameObject.Instantiate( checkPrefab );
        CLHSUtilFuncs.AttachToParentWithoutTransformChange( m_CharPanel, m_SerialLoginPanel );
        CLHSNGUIFuncs.AddOrChangeALLGUIText( m_SerialLoginPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont );
        CGNCommon.ChangeLangAtlas( m_SerialLoginPanel );
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings( m_SerialLoginPanel );
        CLHSNGUIFuncs.AddRenderQueueForAllParticles( m_SerialLoginPanel, 1000 );

        // The CheckOnePanel child serves as the template for every entry, and each entry gets a
        // 1-based number and its position from m_aSerialOnePositions. That array must be at least
        // as long as m_aSerialLoginOnePanels. The template is hidden afterwards.
        GameObject onePanelPrefab = CLHSUtilFuncs.FindTransformRecursively( m_SerialLoginPanel.transform, "CheckOnePanel" ).gameObject;
        for ( int i = 0; i < m_aSerialLoginOnePanels.Length; i++ ) {
            m_aSerialLoginOnePanels[ i ] = new CSerialLoginOnePanel();
            m_aSerialLoginOnePanels[ i ].Init( this, m_SerialLoginPanel, onePanelPrefab, i + 1,
                                               m_aSerialOnePositions[ i ].x, m_aSerialOnePositions[ i ].y );
        }

        onePanelPrefab.SetActive( false );

        // The panel starts hidden, with no pending gold effect.
        m_ShowSerialLoginUI = false;
        m_SerialLoginPanel.SetActive( false );
    }

    /// <summary>
    /// Entries are nulled after disposal, so a repeated call skips them.
    /// </summary>
    private void DisposeSerialLoginUI() {
        for ( int i = 0; i < m_aSerialLoginOnePanels.Length; i++ ) {
            if ( m_aSerialLoginOnePanels[ i ] != null ) {
                m_aSerialLoginOnePanels[ i ].Dispose();
                m_aSerialLoginOnePanels[ i ] = null;
            }
        }
        CLHSUtilFuncs.DestroyGameObject( ref m_SerialLoginPanel );
    }

    /// <summary>
    /// Expects InitSerialLoginUI to have filled every entry and CGNGame.s_SerialEnterGolds to hold
    /// at least one value per entry.
    /// </summary>
    public void SetupSerialLoginGolds() {
        for ( int i = 0; i < m_aSerialLoginOnePanels.Length; i++ ) {
            m_aSerialLoginOnePanels[ i ].SetupGoldLabel( CGNGame.s_SerialEnterGolds[ i ] );
        }
    }

    /// <summary>
    /// A pending m_ShowSerialLoginUI flag triggers ShowGoldAddEffect(1) once and is then cleared.
    /// Entries whose index is below m_SerialEnterCount get true; a count of 3 sets entries 0 to 2.
    /// </summary>
    private void ShowSerialLoginUI() {
        if ( m_ShowSerialLoginUI ) {
            ShowGoldAddEffect( 1 );
        }
        m_ShowSerialLoginUI = false;

        HideUIsForPopup();
        m_SerialLoginPanel.SetActive( true );
        for ( int i = 0; i < m_aSerialLoginOnePanels.Length; i++ ) {
            m_aSerialLoginOnePanels[ i ].Setup( ( int )m_CurrentSaveData.m_SerialEnterCount > i );
        }
    }

    public void SerialLoginCloseClicked() {
        m_SerialLoginPanel.SetActive( false );
        PopupClosed();
    }

    /// <summary>
    /// Instantiates the setting and ask panels under m_CharPanel and looks up their widgets by
    /// child name; both panels end up hidden.
    /// </summary>
    private void InitSettingUI() {
        GameObject settingPanel = CLHSUtilFuncs.LoadResource<GameObject>( "GUI/SettingPanel" );
        m_SettingPanel = ( GameObject )GameObject.Instantiate( settingPanel );
        CLHSUtilFuncs.AttachToParentWithoutTransformChange( m_CharPanel, m_SettingPanel );
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings( m_SettingPanel );

        // 로그아웃/회원탈퇴
        m_LogoutButton = CLHSUIComponent<UIButton>.CreateUIComponent( m_SettingPanel, "LogoutButton" );
        m_UnregisterButton = CLHSUIComponent<UIButton>.CreateUIComponent( m_SettingPanel, "UnregisterButton" );

        // 닫기
        m_SettingCloseButton = CLHSUIComponent<UIButton>.CreateUIComponent( m_SettingPanel, "CloseButton" );

        // 사운드 설정
        m_EffectVolumeSlider = CLHSUIComponent<UISlider>.CreateUIComponent( m_SettingPanel, "EffectVolumeSlider" );
        m_MusicVolumeSlider = CLHSUIComponent<UISlider>.CreateUIComponent( m_SettingPanel, "MusicVolumeSlider" );

        m_MySocialIDLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_SettingPanel, "UserNumberLabel" );
        m_VersionLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_SettingPanel, "versionLabel" );

        // 푸시메시지 수신동의
        m_BlockMessageCheck = CLHSUIComponent<UIToggle>.CreateUIComponent( m_SettingPanel, "BlockMessageCheck" );
        // The toggle's UIButton is kept separately so SetEnableSettingUI and ShowSettingUI can
        // disable it.
        m_BlockMessageButton = m_BlockMessageCheck.m_GameObject.GetComponent<UIButton>();

        // 소셜프로필 노출허용 동의
        m_AllowSocialProfileCheck = CLHSUIComponent<UIToggle>.CreateUIComponent( m_SettingPanel, "InfoAgreeCheck" );
        m_AllowSocialProfileButton = m_AllowSocialProfileCheck.m_GameObject.GetComponent<UIButton>();

        // set values
        m_EffectVolumeSlider.m_Component.value = CGNSaveData.s_EffectVolume;
        // Both sliders are seeded from the saved volumes, and EffectVolumeChanged and
        // MusicVolumeChanged write slider moves back.
        m_MusicVolumeSlider.m_Component.value = CGNSaveData.s_MusicVolume;

        // font
        CLHSNGUIFuncs.AddOrChangeALLGUIText( m_SettingPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont );
        CGNCommon.ChangeLangAtlas( m_SettingPanel );
        CLHSNGUIFuncs.AddRenderQueueForAllParticles( m_SettingPanel, 1000 );
        m_SettingPanel.SetActive( false );

        GameObject askPrefab = CLHSUtilFuncs.LoadResource<GameObject>( "GUI/AskinfoPanel" );
        m_AskPanel = ( GameObject )GameObject.Instantiate( askPrefab );
        CLHSUtilFuncs.AttachToParentWithoutTransformChange( m_CharPanel, m_AskPanel );
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings( m_AskPanel );
        CLHSNGUIFuncs.AddOrChangeALLGUIText( m_AskPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont );
        CGNCommon.ChangeLangAtlas( m_AskPanel );

        m_AskTitleInput = CLHSUIComponent<UIInput>.CreateUIComponent( m_AskPanel, "TitleInput" );
        m_AskEmailInput = CLHSUIComponent<UIInput>.CreateUIComponent( m_AskPanel, "EmailInput" );
        m_AskContentInput = CLHSUIComponent<UIInput>.CreateUIComponent( m_AskPanel, "ContentsInput" );
        m_AskAgreeCheck = CLHSUIComponent<UIToggle>.CreateUIComponent( m_AskPanel, "AgreeCheck" );
        m_AskSendButton = CLHSUIComponent<UIButton>.CreateUIComponent( m_AskPanel, "SendButton" );

        m_AskPanel.SetActive( false );
    }

    /// <summary>
    /// Drops the widget wrappers and destroys both panel objects; DestroyGameObject receives each
    /// field by ref.
    /// </summary>
    private void DisposeSettingUI() {
        m_EffectVolumeSlider = m_MusicVolumeSlider = null;
        m_LogoutButton = m_UnregisterButton = null;
        m_SettingCloseButton = null;
        m_MySocialIDLabel = m_VersionLabel = null;
        m_BlockMessageCheck = m_AllowSocialProfileCheck = null;
        m_BlockMessageButton = m_AllowSocialProfileButton = null;
        CLHSUtilFuncs.DestroyGameObject( ref m_SettingPanel );

        m_AskTitleInput = m_AskEmailInput = null;
        m_AskContentInput = null;
        m_AskAgreeCheck = null;
        m_AskSendButton = null;
        CLHSUtilFuncs.DestroyGameObject( ref m_AskPanel );
    }

    /// <summary>
    /// Without Facebook, or with social features off, the block, unregister and profile controls
    /// are disabled and the ID label shows the numeric user index. Otherwise the label shows the
    /// raw social ID. The profile toggle is reloaded from the saved flag on every opening.
    /// </summary>
    private void ShowSettingUI() {
        HideUIsForPopup();
        m_SettingPanel.SetActive( true );

        if ( m_Facebook == null || !CGNRankingManager.s_IsSocialEnabled ) {
            m_BlockMessageButton.isEnabled = false;
            m_UnregisterButton.m_Component.isEnabled = false;
            m_AllowSocialProfileButton.isEnabled = false;
            m_MySocialIDLabel.m_Component.text = CLHSNetworkPlayerManagerBase.s_MyUserIndex.ToString();
        } else {
            m_MySocialIDLabel.m_Component.text = m_Facebook.m_RawSocialID;
        }

        m_VersionLabel.m_Component.text = "1.24";

        m_AllowSocialProfileCheck.m_Component.value = CGNSaveData.s_SocialProfileAllow;
    }

    /// <summary>
    /// Pushes the saved volumes to the character music and to the main camera's AudioSource,
    /// skipping either target when it is missing.
    /// </summary>
    private void UpdateSetting() {
        // sound bgm
        if ( m_CharViewMusic != null ) {
            m_CharViewMusic.m_Volume = CGNSaveData.s_MusicVolume;
        }

        // sound se
        AudioSource seSource = m_Owner.m_MainCamera.GetComponent<AudioSource>();
        if ( seSource != null ) {
            seSource.volume = CGNSaveData.s_EffectVolume;
        }
    }

    /// <summary>
    /// Each opening clears the title, the content and the agreement, but refills the email from the
    /// saved inquiry email.
    /// </summary>
    public void ShowAskUI() {
        HideUIsForPopup();
        m_AskPanel.SetActive( true );
        m_AskTitleInput.m_Component.value = string.Empty;
        m_AskEmailInput.m_Component.value = CGNSaveData.s_InquiryEmail;
        m_AskContentInput.m_Component.value = string.Empty;
        m_AskAgreeCheck.m_Component.value = false;
    }

    /// <summary>
    /// Send is enabled only when title, email and content all have non-whitespace text and the
    /// agreement toggle is on; a title made only of spaces counts as empty.
    /// </summary>
    private void CheckAskUIs() {
        bool enabled = true;
        if ( m_AskTitleInput.m_Component.value.Trim() == string.Empty ) {
            enabled = false;
        }
        if ( m_AskEmailInput.m_Component.value.Trim() == string.Empty ) {
            enabled = false;
        }
        if ( m_AskContentInput.m_Component.value.Trim() == string.Empty ) {
            enabled = false;
        }
        if ( !m_AskAgreeCheck.m_Component.value ) {
            enabled = false;
        }
        m_AskSendButton.m_Component.isEnabled = enabled;
    }

    public void SettingClicked() {
        ShowSettingUI();
    }

    public void EffectVolumeChanged() {
        CGNSaveData.s_EffectVolume = m_EffectVolumeSlider.m_Component.value;
    }

    public void MusicVolumeChanged() {
        CGNSaveData.s_MusicVolume = m_MusicVolumeSlider.m_Component.value;
    }

    /// <summary>
    /// YES sends the block request with the toggle's current value and locks the setting buttons
    /// until BlockMessageSuccess or BlockMessageFailed arrives; any other result flips the toggle
    /// back.
    /// </summary>
    private void BlockMsgFunc( CLHSUIDialog.EModalResult result ) {
        m_CharUIMessageBox = null;
        if ( result == CLHSUIDialog.EModalResult.MR_YES ) {
            SetEnableSettingUI( false );
            CGNTeamManagerBase tm = ( CGNTeamManagerBase )CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine( CLHSFrameworkBase.FrameworkCoroutine( tm.BlockMessage( m_BlockMessageCheck.m_Component.value ), false ) );
        } else {
            m_BlockMessageCheck.m_Component.value = !m_BlockMessageCheck.m_Component.value;
        }
    }

    private void UnblockMsgFunc( CLHSUIDialog.EModalResult result ) {
        m_CharUIMessageBox = null;
    }

    /// <summary>
    /// A checked toggle asks for confirmation first, through BlockMsgFunc; an unchecked one sends
    /// the request at once.
    /// </summary>
    public void BlockMsgClicked() {
        if ( m_BlockMessageCheck.m_Component.value ) {
            DestroyCharUIMessageBox();
            CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
            param.Init();
            param.m_UICamera = m_UICamera.GetComponent<UICamera>();
            param.m_Z = -100;
            param.m_Width = 350;
            param.m_Height = 200;
            param.m_Color = Color.magenta;
            param.m_Modal = true;
            param.m_YesButton = true;
            param.m_NoButton = true;
            param.m_ConvertToOutString = true;
            m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage( "query_blockmsg", param, BlockMsgFunc, null );
        } else {
            SetEnableSettingUI( false );
            CGNTeamManagerBase tm = ( CGNTeamManagerBase )CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine( CLHSFrameworkBase.FrameworkCoroutine( tm.BlockMessage( m_BlockMessageCheck.m_Component.value ), false ) );
        }
    }

    /// <summary>
    /// Unlocks the buttons and sets the toggle to the opposite of the requested state.
    /// </summary>
    public void BlockMessageFailed( bool block ) {
        SetEnableSettingUI( true );
        m_BlockMessageCheck.m_Component.value = !block;
    }

    /// <summary>
    /// On success the toggle takes the requested state, and unblocking also shows an information
    /// box. The push manager then unregisters the device when blocking, or requests a device token
    /// when unblocking.
    /// </summary>
    public void BlockMessageSuccess( bool block ) {
        SetEnableSettingUI( true );
        m_BlockMessageCheck.m_Component.value = block;
        if ( !block ) {
            DestroyCharUIMessageBox();
            CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
            param.Init();
            param.m_UICamera = m_UICamera.GetComponent<UICamera>();
            param.m_Z = -100;
            param.m_Width = 350;
            param.m_Height = 200;
            param.m_Color = Color.green;
            param.m_Modal = true;
            param.m_ConfirmButton = true;
            param.m_ConvertToOutString = true;
            m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage( "query_unblockmsg", param, UnblockMsgFunc, null );
        }

        ECPNManager npnMng = CGNCommon.GetECPNManager();
        if ( npnMng != null ) {
            if ( block ) {
                npnMng.RequestUnregisterDevice();
            } else {
                npnMng.RequestDeviceToken();
            }
        }
    }

    /// <summary>
    /// YES stores the disallow flag; otherwise the toggle is flipped back.
    /// </summary>
    private void DisallowProfileFunc( CLHSUIDialog.EModalResult result ) {
        m_CharUIMessageBox = null;
        if ( result == CLHSUIDialog.EModalResult.MR_YES ) {
            CGNSaveData.s_SocialProfileAllow = false;
        } else {
            m_AllowSocialProfileCheck.m_Component.value = !m_AllowSocialProfileCheck.m_Component.value;
        }
    }

    private void AllowProfileFunc( CLHSUIDialog.EModalResult result ) {
        m_CharUIMessageBox = null;
    }

    /// <summary>
    /// Unchecking asks for confirmation, and only DisallowProfileFunc clears the saved flag.
    /// Checking saves the allow flag at once and shows an information box.
    /// </summary>
    public void InfoAgreeClicked() {
        if ( !m_AllowSocialProfileCheck.m_Component.value ) {
            DestroyCharUIMessageBox();
            CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
            param.Init();
            param.m_UICamera = m_UICamera.GetComponent<UICamera>();
            param.m_Z = -100;
            param.m_Width = 350;
            param.m_Height = 200;
            param.m_Color = Color.magenta;
            param.m_Modal = true;
            param.m_YesButton = true;
            param.m_NoButton = true;
            param.m_ConvertToOutString = true;
            m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage( "query_blocksocialprofile", param, DisallowProfileFunc, null );
        } else {
            CGNSaveData.s_SocialProfileAllow = true;
            DestroyCharUIMessageBox();
            CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
            param.Init();
            param.m_UICamera = m_UICamera.GetComponent<UICamera>();
            param.m_Z = -100;
            param.m_Width = 350;
            param.m_Height = 200;
            param.m_Color = Color.green;
            param.m_Modal = true;
            param.m_ConfirmButton = true;
            param.m_ConvertToOutString = true;
            m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage( "query_allowocialprofile", param, AllowProfileFunc, null );
        }
    }

    /// <summary>
    /// The setting panel is closed, including its PopupClosed call, before the ask panel is shown.
    /// </summary>
    public void SettingAskClicked() {
        SettingCloseClicked();
        ShowAskUI();
    }

    /// <summary>
    /// Locks or unlocks the buttons that are disabled while a block request is pending.
    /// </summary>
    private void SetEnableSettingUI( bool data ) {
        m_BlockMessageButton.isEnabled = data;
        m_LogoutButton.m_Component.isEnabled = data;
        m_UnregisterButton.m_Component.isEnabled = data;
        m_SettingCloseButton.m_Component.isEnabled = data;
    }

    public void LogoutClicked() {
        m_Owner.ReturnToLogin();
    }

    public void SettingCloseClicked() {
        m_SettingPanel.SetActive( false );
        PopupClosed();
    }

    public void AskTitleSubmitted() {
        CheckAskUIs();
    }

    /// <summary>
    /// The email is saved on submit so the next ShowAskUI prefills it.
    /// </summary>
    public void AskEMailSubmitted() {
        CGNSaveData.s_InquiryEmail = m_AskEmailInput.m_Component.value;
        CheckAskUIs();
    }

    public void AskContentSubmitted() {
        CheckAskUIs();
    }

    public void AskAgreeActivated() {
        CheckAskUIs();
    }

    /// <summary>
    /// Rechecks the fields rather than relying on the current button state, then replaces double
    /// quotes with single quotes in all three fields before SendInquiry.
    /// </summary>
    public void AskSendClicked() {
        CheckAskUIs();
        if ( !m_AskSendButton.m_Component.isEnabled ) {
            return;
        }

        string title = m_AskTitleInput.m_Component.value.Replace( '"', '\'' );
        string email = m_AskEmailInput.m_Component.value.Replace( '"', '\'' );
        string content = m_AskContentInput.m_Component.value.Replace( '"', '\'' );

        CGNTeamManagerBase tm = ( CGNTeamManagerBase )CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine( CLHSFrameworkBase.FrameworkCoroutine( tm.SendInquiry( title, email, content ), false ) );
    }

    /// <summary>
    /// Dialog handler that only clears the stored message box reference.
    /// </summary>
    private void SendInquiryFailResult( CLHSUIDialog.EModalResult result ) {
        m_CharUIMessageBox = null;
    }
}
