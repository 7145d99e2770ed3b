/*
 * Builds, lays out and updates the per-team HUD pieces of the stage client. These are a score
 * board with nickname, level, portrait, VIP, buff and skill icons; an emoticon bubble; an animated
 * result score row; and cached widgets for a waiting-character panel. A score board needs Init,
 * then SetupNickname, then its sprites and rects set, then SetPosition, before UpdateBuffSprites,
 * Show or Hide, since each step dereferences what the earlier ones create. SetPosition maps rects
 * given in board-texture pixels to UI coordinates by subtracting the camera position and
 * multiplying by 400. A score row needs Setup before Update is called each frame, and
 * UpdatePointCount takes over once Update returns false.
 */
using System;
using ExitGames.Client.Photon;
using TALDELOR;
using UnityEngine;

public partial class CGNStageClient : CGNStageBase, IDisposable
{
//======================================================================
	private class CScoreBoard : IDisposable
	{
		/// <summary>
		/// Board background sprite; its local position and scale feed every position that
		/// SetPosition and GetMarkPosition compute.
		/// </summary>
		public CLHSSprite			m_Sprite;
		/// <summary>
		/// Highlight sprite that SetPosition places 0.3 lower in z than the board, with the same
		/// scale.
		/// </summary>
		public CLHSSprite			m_SelectedSprite;
		/// <summary>
		/// These rects and m_Mark1Pos are in board-texture pixels measured from the top edge, so
		/// the code flips y as c_ScoreBoardSpriteSize.y minus y before scaling.
		/// </summary>
		public Rect					m_PortraitRect;
		public Rect					m_LevelRect;
		public Vector2				m_Mark1Pos;
		public CScoreLabel			m_ScoreLabel = new CScoreLabel();
		public Rect					m_ScoreRect;
		public Rect					m_NickNameRect;
		public CLHSUIComponent<UILabel>		m_NicknameLabel;
		public CLHSUIComponent<UILabel>		m_LevelLabel;
		/// <summary>
		/// Last nickname position computed by SetPosition, kept so SetNicknameFont can put the
		/// label back after a font change.
		/// </summary>
		Vector3						m_NicknamePosition;
		public GameObject			m_BuffPanel;
		/// <summary>
		/// Two visible buff slots, filled in order from the four buff types that UpdateBuffSprites
		/// checks.
		/// </summary>
		public CLHSUIComponent<UISprite>[]	m_aBuffSprites = new CLHSUIComponent<UISprite>[2];
		/// <summary>
		/// Indexed by buff type minus one, not by slot; a true entry makes UpdateBuffSprites start
		/// the notice animation once, the first time that buff gets a slot, and then clears it.
		/// </summary>
		public bool[]				m_aBuffJustStarted = new bool[4];
		/// <summary>
		/// Three skill icons; index i shows skill type i+1, and the sprite, label and BG arrays
		/// share this indexing.
		/// </summary>
		public GameObject[]			m_aSkillUIs = new GameObject[3];
		public CLHSUIComponent<UISprite>[]		m_aSkillSprites = new CLHSUIComponent<UISprite>[3];
		public CLHSUIComponent<UISprite>[]		m_aSkillLabelBGs = new CLHSUIComponent<UISprite>[3];
		public CLHSUIComponent<UILabel>[]			m_aSkillLabels = new CLHSUIComponent<UILabel>[3];

		public CLHSUIComponent<UISprite>	m_Icon;
		public CLHSUIComponent<UITexture>	m_IconTexture;
		public CLHSUIComponent<UITexture>	m_VIPTexture;
		public CLHSNGUIPortrait				m_Portrait;

		/// <summary>
		/// Instantiates the buff panel prefab under the UI root's ScoreTextAnchor without changing
		/// its transform, localizes its strings and fonts, and raises its particle render queue by
		/// 1000. It then caches the two buff sprites and the Icon, Label and BG children of each
		/// skill icon. The loop fills the three skill arrays by m_aSkillUIs.Length, so all four
		/// arrays must stay the same length.
		/// </summary>
		public void Init()
		{
			var stage = s_Singleton.m_Value;
			var ancher = CLHSUtilFuncs.FindTransformRecursively( stage.m_UIRoot.gameObject.transform, "ScoreTextAnchor" ).gameObject;
			var obj = CLHSUtilFuncs.LoadResource<GameObject>( "GUI/BattleScoreBuffPanel" );
			m_BuffPanel = (GameObject)UnityEngine.Object.Instantiate(obj);
			CLHSUtilFuncs.AttachToParentWithoutTransformChange(ancher,m_BuffPanel);
			CLHSNGUIFuncs.ChangeAllStringsWithOutStrings( m_BuffPanel );
			CLHSNGUIFuncs.AddOrChangeALLGUIText(m_BuffPanel,stage.m_UICamera.GetComponent<UICamera>(),CLHSNGUIFuncs.s_CurrentGUIFont);
			CLHSNGUIFuncs.AddRenderQueueForAllParticles( m_BuffPanel, 1000 );

			m_aBuffSprites[0] = CLHSUIComponent<UISprite>.CreateUIComponent(m_BuffPanel,"BuffSprite1");
			m_aBuffSprites[1] = CLHSUIComponent<UISprite>.CreateUIComponent(m_BuffPanel,"BuffSprite2");

			m_aSkillUIs[0] = CLHSUtilFuncs.FindTransformRecursively(m_BuffPanel.transform,"Skill1Icon").gameObject;
			m_aSkillUIs[1] = CLHSUtilFuncs.FindTransformRecursively(m_BuffPanel.transform,"Skill2Icon").gameObject;
			m_aSkillUIs[2] = CLHSUtilFuncs.FindTransformRecursively(m_BuffPanel.transform,"Skill3Icon").gameObject;

			for( int i = 0; i < m_aSkillUIs.Length; ++i )
			{
				m_aSkillSprites[i] = CLHSUIComponent<UISprite>.CreateUIComponent(m_aSkillUIs[i],"Icon");
				m_aSkillLabels[i] = CLHSUIComponent<UILabel>.CreateUIComponent(m_aSkillUIs[i],"Label");
				m_aSkillLabelBGs[i] = CLHSUIComponent<UISprite>.CreateUIComponent(m_aSkillUIs[i],"BG");
			}
		}

		/// <summary>
		/// Looks up the nickname, level, icon sprite, icon texture and VIP texture widgets by child
		/// name under gobj. The three images start disabled, and the portrait helper later enables
		/// either the sprite or the texture.
		/// </summary>
		public void SetupNickname( GameObject gobj, string nicknamelabel, string iconname, string icontexname, string levellabel, string viplabel )
		{
			m_NicknameLabel = CLHSUIComponent<UILabel>.CreateUIComponent( gobj, nicknamelabel );
			m_LevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent( gobj, levellabel );
			m_Icon = CLHSUIComponent<UISprite>.CreateUIComponent( gobj, iconname );
			m_Icon.m_Component.enabled = false;
			m_IconTexture = CLHSUIComponent<UITexture>.CreateUIComponent( gobj, icontexname );
			m_IconTexture.m_Component.enabled = false;
			m_VIPTexture = CLHSUIComponent<UITexture>.CreateUIComponent( gobj, viplabel );
			m_VIPTexture.m_Component.enabled = false;

			m_Portrait = new CLHSNGUIPortrait(CGNGame.s_Singleton.m_Value,m_Icon.m_Component,m_IconTexture.m_Component,CGNGame.s_Singleton.m_Value.m_DefaultPortrait);
		}

		/// <summary>
		/// true switches the portrait to its texture, false to its sprite.
		/// </summary>
		public void SetUseIconTexture( bool data )
		{
			if( data )
			{
				m_Portrait.ShowTexture();
			}
			else
			{
				m_Portrait.ShowSprite();
			}
		}

		/// <summary>
		/// Places the board at pos plus camerapos under the sprite UI master object, then positions
		/// each UI widget at the matching spot on the board. Each spot starts from the board's
		/// bottom-left corner (position minus half the scale), subtracts camerapos and multiplies
		/// by 400.
		/// </summary>
		public void SetPosition(CGNStageClient stage,Vector3 pos, Vector3 camerapos)
		{
			m_Sprite.m_LocalPosition = pos + camerapos;
			// Height is 0.11 and width keeps the texture aspect ratio, so a pixel offset divided
			// by the texture size and multiplied by the scale lands on the same spot of the drawn
			// board.
			m_Sprite.m_LocalScale = new Vector3( c_ScoreBoardSpriteSize.x / c_ScoreBoardSpriteSize.y * 0.11f, 0.11f, 1 );
			m_Sprite.m_ParentTransform = stage.m_SpriteUIMasterObject.transform;

			var selectedpos = m_Sprite.m_LocalPosition;
			selectedpos.z -= 0.3f;
			m_SelectedSprite.m_LocalPosition = selectedpos;
			m_SelectedSprite.m_ParentTransform = stage.m_SpriteUIMasterObject.transform;
			var selectedscale = m_Sprite.m_LocalScale;
			m_SelectedSprite.m_LocalScale = selectedscale;

			//	スコア表示位置
			var left = ( m_Sprite.m_LocalPosition.x - m_Sprite.m_LocalScale.x / 2 - camerapos.x + m_ScoreRect.x / c_ScoreBoardSpriteSize.x * m_Sprite.m_LocalScale.x ) * 400;
			// The rect's top is flipped against the texture height, and the 4 subtracted pixels
			// put the anchor 4 texture pixels below the rect's top edge; a rect starting 20 px
			// from the top yields an anchor 24 px down.
			var top = ( m_Sprite.m_LocalPosition.y - m_Sprite.m_LocalScale.y / 2 - camerapos.y + ( c_ScoreBoardSpriteSize.y - m_ScoreRect.y - 4 ) / c_ScoreBoardSpriteSize.y * m_Sprite.m_LocalScale.y ) * 400;
			var z = m_ScoreLabel.m_ScoreLabel.m_GameObject.transform.localPosition.z;
			// Label height uses the same mapping: the rect height as a fraction of the texture
			// height, times the board height, times 400.
			m_ScoreLabel.SetPosition( left, top, z, m_ScoreRect.height / c_ScoreBoardSpriteSize.y * m_Sprite.m_LocalScale.y * 400);	//	脇3

			//	追加情報表示位置
			var pos2 = m_Sprite.m_LocalPosition - m_Sprite.m_LocalScale / 2;
			var scale2 = Vector3.one * 0.08f;
			pos2.x += scale2.x/2;
			pos2.y -= scale2.y/2 + 0.01f;
			// The buff panel is centred on the board in x and sits 42 UI units below the board
			// centre, at z 10.
			m_BuffPanel.transform.localPosition = new Vector3((m_Sprite.m_LocalPosition.x - camerapos.x)*400,(m_Sprite.m_LocalPosition.y - camerapos.y)*400 - 42,10);

			//	ニックネーム表示位置
			var x = m_Sprite.m_LocalPosition.x - m_Sprite.m_LocalScale.x / 2 - camerapos.x;
			// A left-pivoted nickname anchors at the rect's left edge; any other pivot anchors at
			// its right edge, so right-aligned text ends inside the rect.
			if ( m_NicknameLabel.m_Component.pivot == UIWidget.Pivot.Left )
			{
				x += m_NickNameRect.x / c_ScoreBoardSpriteSize.x * m_Sprite.m_LocalScale.x;
			}
			else
			{
				x += ( m_NickNameRect.x + m_NickNameRect.width ) / c_ScoreBoardSpriteSize.x * m_Sprite.m_LocalScale.x;
			}
			left = x * 400;
			// Anchors at the vertical centre of the nickname rect, shifted down 1.5 UI units.
			top = ( m_Sprite.m_LocalPosition.y - m_Sprite.m_LocalScale.y / 2 - camerapos.y + ( c_ScoreBoardSpriteSize.y - m_NickNameRect.y - m_NickNameRect.height / 2 ) / c_ScoreBoardSpriteSize.y * m_Sprite.m_LocalScale.y ) * 400 - 1.5f;	//	脇3
			z = m_ScoreLabel.m_ScoreLabel.m_GameObject.transform.localPosition.z;
			m_NicknameLabel.m_GameObject.transform.localPosition = m_NicknamePosition = new Vector3(left,top,z);

			//	顔アイコン表示位置
			var iconleft = ( m_Sprite.m_LocalPosition.x - m_Sprite.m_LocalScale.x / 2 - camerapos.x + ( m_PortraitRect.x + m_PortraitRect.width / 2 )  / c_ScoreBoardSpriteSize.x * m_Sprite.m_LocalScale.x ) * 400;
			// The icon centres on the portrait rect; the sprite and the texture share this spot,
			// and the VIP texture goes 25 units above it.
			var icontop = ( m_Sprite.m_LocalPosition.y - m_Sprite.m_LocalScale.y / 2 - camerapos.y + ( c_ScoreBoardSpriteSize.y - m_PortraitRect.y - m_PortraitRect.height / 2 ) / c_ScoreBoardSpriteSize.y * m_Sprite.m_LocalScale.y ) * 400;
			
			m_Icon.m_GameObject.transform.localPosition = new Vector3( iconleft, icontop, 0 );
			m_IconTexture.m_GameObject.transform.localPosition = m_Icon.m_GameObject.transform.localPosition;

			//	VIP表示位置
			m_VIPTexture.m_GameObject.transform.localPosition = new Vector3(iconleft,icontop + 25.0f,0);
			
			//	レベル表示位置
			var levelleft = ( m_Sprite.m_LocalPosition.x - m_Sprite.m_LocalScale.x / 2 - camerapos.x + ( m_LevelRect.x + m_LevelRect.width / 2 )  / c_ScoreBoardSpriteSize.x * m_Sprite.m_LocalScale.x ) * 400;
			// Centres on the level rect with the same 1.5 shift, then applies the current font's
			// offset factor.
			var leveltop = ( m_Sprite.m_LocalPosition.y - m_Sprite.m_LocalScale.y / 2 - camerapos.y + ( c_ScoreBoardSpriteSize.y - m_LevelRect.y - m_LevelRect.height / 2 ) / c_ScoreBoardSpriteSize.y * m_Sprite.m_LocalScale.y ) * 400 - 1.5f;	//	脇3
			var levelz = m_ScoreLabel.m_ScoreLabel.m_GameObject.transform.localPosition.z;
			m_LevelLabel.m_GameObject.transform.localPosition = new Vector3(levelleft,leveltop,levelz);
			CLHSNGUIFuncs.AdjustLabelPosWithOffsetFactor( CLHSNGUIFuncs.s_CurrentGUIFont, m_LevelLabel.m_Component );

			//	バフスプライトの位置
			for( int i = 0; i < m_aBuffSprites.Length; ++i )
			{
				var com = m_aBuffSprites[i];
				// Keeps the sub-component manager on the slot so UpdateBuffSprites can start
				// "NoticeAnimation". SetPosition must therefore run before any buff is shown.
				var manager = com.m_GameObject.GetComponent<CLHSSubComponentManager>();
				if (manager == null)
				{
					manager = com.m_GameObject.AddComponent<CLHSSubComponentManager>();
				}
				com.m_SubComponentManager = manager;
				var anime = (CLHSNGUISubComponent_NoticeAnimation)manager.GetOrAddSubComponent("NoticeAnimation");
				anime.m_Target = com.m_Component;
				// The notice flies in from half the slot's x at y -50 at double size, and ends at
				// the slot's current place and size. It blinks for 0.7 s with a cycle of 0.7/3 s,
				// then moves for 0.3 s, and stays paused until started.
				anime.m_StartPos.Set(com.m_GameObject.transform.localPosition.x / 2,-50,com.m_GameObject.transform.localPosition.z);
				anime.m_EndPos = com.m_GameObject.transform.localPosition;
				anime.m_StartScale = new Vector3(com.m_Component.width,com.m_Component.height,1) * 2;
				anime.m_EndScale = new Vector3(com.m_Component.width,com.m_Component.height,1);
				anime.m_WaitTime = 0.7f;
				anime.m_MoveTime = 0.3f;
				anime.m_WaitBlinkCycle = anime.m_WaitTime / 3f;
				anime.Pause();
			}
		}

		/// <summary>
		/// Destroys both board sprites and the buff panel object, disables the portrait sprite and
		/// texture, disposes the score label and drops the other references. Label and VIP widgets
		/// are only unreferenced, not disabled or destroyed.
		/// </summary>
		public void Dispose()
		{
			if (m_Sprite != null)
			{
				m_Sprite.Destroy();
			}
			m_Sprite = null;
			m_Portrait = null;
			if( m_Icon != null )
				m_Icon.m_Component.enabled = false;
			m_Icon = null;
			if( m_IconTexture != null )
				m_IconTexture.m_Component.enabled = false;
			m_IconTexture = null;
			m_VIPTexture = null;
			if (m_SelectedSprite != null)
			{
				m_SelectedSprite.Destroy();
			}
			m_SelectedSprite = null;
			m_NicknameLabel = m_LevelLabel = null;
			m_ScoreLabel.Dispose();
			for (int i = 0; i < m_aBuffSprites.Length; ++i)
			{
				m_aBuffSprites[i] = null;
			}
			for( int i = 0; i < m_aSkillUIs.Length; ++i )
			{
				m_aSkillUIs[i] = null;
				m_aSkillSprites[i] = null;
				m_aSkillLabels[i] = null;
				m_aSkillLabelBGs[i] = null;
			}

			CLHSUtilFuncs.DestroyGameObject(ref m_BuffPanel);
		}

		//	ニックネーム用フォント
		public void SetNicknameFont( string fontname )
		{
			CLHSNGUIFuncs.SetupLabelFont( m_NicknameLabel.m_Component, fontname );
			m_NicknameLabel.m_GameObject.transform.localPosition = m_NicknamePosition;	//	ここで再セットする必要がある
			// An empty or null font name falls back to the current GUI font; if the named font
			// info can't be loaded, the position offset is skipped.
			var fontinfo = string.IsNullOrEmpty( fontname ) ? CLHSNGUIFuncs.s_CurrentGUIFont : CLHSFontInfo.GetOrLoadFontInfo( fontname );
			if (fontinfo != null)
			{
				CLHSNGUIFuncs.AdjustLabelPosWithOffsetFactor(fontinfo, m_NicknameLabel.m_Component);
			}
		}

		/// <summary>
		/// Returns the sprite-space position of mark index. For index 2, x is m_Mark1Pos.x plus 2
		/// gaps in pixels, scaled to board units; y is flipped from the top; both are offset from
		/// the board's bottom-left. z sits 0.1 in front of the board. Unlike SetPosition's UI
		/// results, this still includes the camera offset.
		/// </summary>
		public Vector3 GetMarkPosition(int index,Vector3 camerapos)
		{
			Vector3 pos = m_Mark1Pos;
			pos.x += index * c_ScoreBoardMarkGap;
			pos.x *= m_Sprite.m_LocalScale.x / c_ScoreBoardSpriteSize.x;
			pos.y = c_ScoreBoardSpriteSize.y - pos.y;
			pos.y *= m_Sprite.m_LocalScale.y / c_ScoreBoardSpriteSize.y;
			pos += m_Sprite.m_LocalPosition - m_Sprite.m_LocalScale / 2;
			pos.z = m_Sprite.m_LocalPosition.z - 0.1f;
			return pos;
		}
		
		/// <summary>
		/// Walks buff types 1 to 4 in order and gives each enabled one the next free slot, stopping
		/// once both slots are used; unused slots are hidden. With types 1 and 2 enabled, types 3
		/// and 4 are never examined, so their just-started flags stay set until they get a slot.
		/// </summary>
		public void UpdateBuffSprites(CGNBuffManager buffman)
		{
			int ct = 0;
			for (int i = 0; i < 4 ; ++i)
			{
				if (ct >= m_aBuffSprites.Length)
				{
					break;
				}
				var buff = buffman.GetBuff((CGNBuffBase.EType)(i+1));
				if (buff != null && buff.IsEnabled())
				{
					m_aBuffSprites[ct].m_GameObject.SetActive(true);
					// Writes the sprite name only when it changes, as the color and alpha checks
					// below do.
					if (m_aBuffSprites[ct].m_Component.spriteName != buff.m_SpriteName)
					{
						m_aBuffSprites[ct].m_Component.spriteName  = buff.m_SpriteName;
					}
					if (m_aBuffJustStarted[i])
					{
						m_aBuffJustStarted[i] = false;
						//	通知を開始
						m_aBuffSprites[ct].m_SubComponentManager.StartSubComponent("NoticeAnimation");
					}
					++ct;
				}
			}
			for (; ct < m_aBuffSprites.Length ; ++ct)
			{
				m_aBuffSprites[ct].m_GameObject.SetActive(false);
			}

			//	スキル獲得状況
			for( int i = 0; i < m_aSkillUIs.Length; ++i )
			{
				// A level of 0 or less shows the icon grey at half alpha and hides its label and
				// BG. A level at or above c_MaxSkillLevel shows the master-level string instead of
				// the number.
				var level = buffman.m_TeamStat.GetSkillLevel( (CGNSkillBase.ESkillType)(i+1) );
				if( level > 0 )
				{
					//	獲得している
					m_aSkillLabels[i].m_GameObject.SetActive( true );
					m_aSkillLabels[i].m_Component.text = (level < CGNSkillBase.c_MaxSkillLevel) ? level.ToString() : CGNSkillBase.s_MasterLevelString;
					m_aSkillLabelBGs[i].m_GameObject.SetActive( true );
					if( m_aSkillSprites[i].m_Component.color != Color.white )
					{
						m_aSkillSprites[i].m_Component.color = Color.white;
					}
					if( m_aSkillSprites[i].m_Component.alpha != 1.0f )
					{
						m_aSkillSprites[i].m_Component.alpha = 1.0f;
					}
				}
				else
				{
					//	獲得していない
					m_aSkillLabels[i].m_GameObject.SetActive( false );
					m_aSkillLabelBGs[i].m_GameObject.SetActive( false );
					if( m_aSkillSprites[i].m_Component.color != Color.grey )
					{
						m_aSkillSprites[i].m_Component.color = Color.grey;
					}
					if( m_aSkillSprites[i].m_Component.alpha != 0.5f )
					{
						m_aSkillSprites[i].m_Component.alpha = 0.5f;
					}
				}
			}
		}

		/// <summary>
		/// A portrait code of 0 shows the portrait texture; any other code shows the sprite. The
		/// highlight sprite stays as it was.
		/// </summary>
		public void Show(CGNTeam team)
		{
			m_Sprite.Show();
			if( team.m_PortraitCode == 0 )
			{
				m_Portrait.ShowTexture();
			}
			else
			{
				m_Portrait.ShowSprite();
			}
			m_BuffPanel.SetActive(true);
		}

		/// <summary>
		/// Hides both board sprites, both portrait images and the buff panel; the VIP texture is
		/// left untouched.
		/// </summary>
		public void Hide()
		{
			m_Sprite.Hide();
			m_SelectedSprite.Hide();
			m_Icon.m_Component.enabled = false;
			m_IconTexture.m_Component.enabled = false;
			m_BuffPanel.SetActive(false);
		}
	}

//======================================================================
	private class CEmoticonUI : IDisposable
	{
		public CLHSUIComponent<UIPanel>	m_Panel;
		public CGNEmoticonSprite		m_EmoticonSprite;
		public CLHSUIComponent<UILabel>	m_Label;

		/// <summary>
		/// Finds the named panel under gobj and wraps its Emoticon sprite child for animation,
		/// along with its Label child.
		/// </summary>
		public void Init( GameObject gobj, string name )
		{
			m_Panel = CLHSUIComponent<UIPanel>.CreateUIComponent( gobj, name );
			//	エモーティコンスプライトを作成
			m_EmoticonSprite = new CGNEmoticonSprite(CLHSUIComponent<UISprite>.CreateUIComponent( m_Panel.m_GameObject, "Emoticon").m_Component);
			m_Label = CLHSUIComponent<UILabel>.CreateUIComponent( m_Panel.m_GameObject, "Label" );
		}

		/// <summary>
		/// Only drops references; the panel and its children stay in the scene.
		/// </summary>
		public void Dispose()
		{
			m_Label = null;
			m_EmoticonSprite = null;
			m_Panel = null;
		}

		/// <summary>
		/// Moves the panel in x and y and keeps its z.
		/// </summary>
		public void SetPosition( float x, float y )
		{
			var pos = m_Panel.m_GameObject.transform.localPosition;
			pos.x = x;
			pos.y = y;
			m_Panel.m_GameObject.transform.localPosition = pos;
		}

		/// <summary>
		/// Index 0, or an index the shop item manager has no emoticon for, hides the panel.
		/// Otherwise it shows the panel, starts the emoticon animation and sets the label to the
		/// emoticon's message text.
		/// </summary>
		public void SetEmoticon( int index )
		{
			if( index == 0 )
			{	//	非表示
				m_Panel.m_GameObject.SetActive( false );
				return;
			}

			//	エモーティコンスプライトのセットアップ
			var emo = CGNShopItemManager.s_Singleton.m_Value.GetEmoticon( index );
			if( emo == null )
			{	//	非表示
				m_Panel.m_GameObject.SetActive( false );
				return;
			}
			m_Panel.m_GameObject.SetActive( true );
			m_EmoticonSprite.SetEmoticon( emo );
			m_EmoticonSprite.Start();
			m_Label.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString( emo.m_MessageCode );
		}
	}

//======================================================================
	private class CScoreView
	{
		/// <summary>
		/// Result row of a title, an optional count label and a score label that slide in one after
		/// another, after which the score counts up.
		/// </summary>
		public CLHSUIComponent<UIPanel> m_Title;
		public CLHSUIComponent<UILabel> m_NumberLabel;
		public CLHSUIComponent<UILabel> m_ScoreLabel;

		public CLHSSubComponent_Mover	m_TitleMover;
		public CLHSSubComponent_Mover	m_NumberMover;
		public CLHSSubComponent_Mover	m_ScoreMover;

		public CLHSNGUISubComponent_PointCounter	m_ScoreCounter;

		private bool m_TitleEnd = false;
		private bool m_NumberEnd = false;
		private bool m_ScoreEnd = false;

		private float m_TitleDelay;
		private float m_NumberDelay;
		private float m_ScoreDelay;

		/// <summary>
		/// An empty name leaves that widget null; Setup and Update still require the title and
		/// score widgets, and only the count label is optional.
		/// </summary>
		public void Init(GameObject gobj, string titlename, string numbername, string scorename)
		{
			if (!string.IsNullOrEmpty(titlename) )
			{
				m_Title = CLHSUIComponent<UIPanel>.CreateUIComponent(gobj, titlename);
			}

			if (!string.IsNullOrEmpty(numbername))
			{
				m_NumberLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, numbername);
			}

			if (!string.IsNullOrEmpty(scorename))
			{
				m_ScoreLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, scorename);
			}
		}

		public void Dispose()
		{
			m_Title = null;
			m_NumberLabel = null;
			m_ScoreLabel = null;
		}

		/// <summary>
		/// The target keeps the object's current y and z with x replaced. Speed is 1000, and the
		/// mover stays paused until _Update starts it.
		/// </summary>
		private void AddMoverComponent(out CLHSSubComponent_Mover mover, GameObject gobj, float targetx)
		{
			var manager = gobj.GetComponent<CLHSSubComponentManager>();
			if (manager ==  null)
			{
				manager = gobj.AddComponent<CLHSSubComponentManager>();
			}

			var pos = gobj.transform.localPosition;
			pos.x = targetx;

			mover = (CLHSSubComponent_Mover)manager.GetOrAddSubComponent("Mover");
			mover.m_TargetPosition = pos;
			mover.m_Speed = 1000;
			mover.Pause();
		}


		/// <summary>
		/// Puts the widgets off to the right at x 300, 350 and 480, and gives them movers toward
		/// -100, 110 and 210. The start delays are stepped 0.1 s apart: with delay 1.0 the title
		/// leaves at 1.0 s, the count at 1.1 s and the score at 1.2 s.
		/// </summary>
		public void Setup(float delay, int num, int point)
		{
			var trans = m_Title.m_GameObject.transform.localPosition;
			trans.x = 300;
			m_Title.m_GameObject.transform.localPosition = trans;

			if (m_NumberLabel != null)
			{
				trans = m_NumberLabel.m_GameObject.transform.localPosition;
				trans.x = 350;
				m_NumberLabel.m_GameObject.transform.localPosition = trans;
				m_NumberLabel.m_Component.pivot = UIWidget.Pivot.Left;
				m_NumberLabel.m_Component.text = string.Format(" X {0}",num);
			}

			trans = m_ScoreLabel.m_GameObject.transform.localPosition;
			trans.x = 480; 
			m_ScoreLabel.m_GameObject.transform.localPosition = trans;
			m_ScoreLabel.m_Component.pivot = UIWidget.Pivot.Right;
			m_ScoreLabel.m_Component.text = "0";

			AddMoverComponent(out m_TitleMover, m_Title.m_GameObject, -100);
			if (m_NumberLabel != null)
			{
				AddMoverComponent(out m_NumberMover, m_NumberLabel.m_GameObject, 110);
			}
			AddMoverComponent(out m_ScoreMover, m_ScoreLabel.m_GameObject, 210);

			var scoremanager = m_ScoreLabel.m_GameObject.GetComponent<CLHSSubComponentManager>();
			// Relies on the manager that AddMoverComponent has just put on the score label, so
			// this must stay after that call. The counter runs from 0 to point in 0.1 s steps and
			// waits paused.
			m_ScoreCounter = (CLHSNGUISubComponent_PointCounter)scoremanager.GetOrAddSubComponent("PointCounter");
			m_ScoreCounter.m_CurrentNumber = 0;
			m_ScoreCounter.m_TargetNumber = point;
			m_ScoreCounter.m_TimeGap = 0.1f;
			m_ScoreCounter.Pause();

			m_TitleDelay = delay;
			m_NumberDelay = delay + 0.1f;
			m_ScoreDelay = delay + 0.2f;

			m_TitleEnd = m_NumberEnd = m_ScoreEnd = false;
		}

		/// <summary>
		/// Returns false once a paused mover is within 1 unit of its target. A paused mover that is
		/// still away from its target starts when time reaches its delay. A mover that is already
		/// running counts as still busy.
		/// </summary>
		private bool _Update(CLHSSubComponent_Mover mover, GameObject gobj,float time,float delay)
		{
			if (mover.m_Paused )
			{
				var mag = (gobj.transform.localPosition - mover.m_TargetPosition).magnitude;
				if (mag < 1)
				{
					return false;
				}
				if (time >= delay)
				{
					mover.Start();
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true while any present widget is still on its way and false when all have
		/// arrived. The pop sound plays on the first call in which the title reports arrival.
		/// </summary>
		public bool Update(float time)
		{
			var ret = true;

			var titleend = !_Update(m_TitleMover,m_Title.m_GameObject,time,m_TitleDelay);
			ret = titleend;
			var numberend = false;
			if (m_NumberLabel != null)
			{
				numberend = !_Update(m_NumberMover, m_NumberLabel.m_GameObject, time, m_NumberDelay);
				ret &= numberend;
			}
			var scoreend = !_Update(m_ScoreMover, m_ScoreLabel.m_GameObject, time, m_ScoreDelay);
			ret &= scoreend;

			if (!m_TitleEnd && titleend)
			{
				CLHSSoundObject so = null;
				CLHSSoundObject.PlaySound(ref so, CGNStageClient.s_Singleton.m_Value.m_Owner.m_SoundManager, "sound/game/pop", CGNSaveData.s_EffectVolume * 0.8f, false, false, 0, 0);
			}
			m_TitleEnd = titleend;
			m_NumberEnd = numberend;
			m_ScoreEnd = scoreend;

			return !ret;
		}

		/// <summary>
		/// Returns false once the counter shows its target. Otherwise it resumes the given count
		/// sound and starts the counter if either is paused, and returns true.
		/// </summary>
		public bool UpdatePointCount(CLHSSoundObject countsound)
		{
			if (m_ScoreCounter.m_CurrentNumber == m_ScoreCounter.m_TargetNumber)
			{
				return false;
			}

			if (countsound.m_Paused)
			{
				countsound.Resume();
			}
			if (m_ScoreCounter.m_Paused)
			{
				m_ScoreCounter.Start();
			}
			return true;
		}
	}

//======================================================================
	private partial class CWaitingChar
	{
		/// <summary>
		/// Cached widgets of one waiting character's panel: a stat sub-panel, level, nickname,
		/// win-lose and equip-up labels, the portrait with its sprite and texture, the VIP texture,
		/// and four stat bars.
		/// </summary>
		public CLHSUIComponent<UIPanel> m_Panel;

		public CLHSUIComponent<UIPanel> m_StatViewPanel;
		public Vector3				m_PanelPosition;

		public GameObject			m_SubGroup;
		public CLHSUIComponent<UILabel> m_LevelLabel;
		public CLHSUIComponent<UILabel> m_NicknameLabel;
		public CLHSUIComponent<UILabel> m_WinLoseLabel;
		public CLHSUIComponent<UILabel> m_EquipUpLabel;

		public Transform m_CharPosTransform;
		public Vector3 m_CharPosition;

		public CLHSNGUIPortrait		m_Portrait;
		public CLHSUIComponent<UISprite>m_PortraitSprite;
		public CLHSUIComponent<UITexture>m_PortraitTexture;
		public CLHSUIComponent<UITexture> m_VIPTexture;
		public CLHSUIComponent<UISprite> m_KickPowerBar;
		public CLHSUIComponent<UISprite> m_KickAccuracyBar;
		public CLHSUIComponent<UISprite> m_KeeperElasticityBar;
		public CLHSUIComponent<UISprite> m_KeeperSpeedBar;
	}
}
