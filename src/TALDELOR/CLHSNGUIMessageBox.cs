/*
 * Builds an NGUI message box from a prefab that is loaded once and then shared. The box is sized
 * and placed from a StrParam, and up to five buttons are laid along its bottom edge. ShowMessage
 * checks what the box needs, creates it and, for modal boxes, makes it the current modal window.
 * The constructor adds each box to a static list, which OnClick and UpdateAllMessageBoxes walk.
 * Close only starts the hide animation; Update then disposes the box and reports the stored
 * result, while CloseImmediately disposes at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALDELOR
{
	public class CLHSNGUIMessageBox : CLHSNGUIModalWindowBase
	{
		public struct StrParam
		{
			public UIRoot m_UIRoot;
			public UICamera m_UICamera;
			public float m_X;
			public float m_Y;
			public float m_Z;
			public float m_Width;
			public float m_Height;
			public Color m_Color;
			public bool m_Modal;
			public int m_FontSize;
			public bool m_ConfirmButton;
			public bool m_OKButton;
			public bool m_CancelButton;
			public bool m_YesButton;
			public bool m_NoButton;
			public string m_ConfirmButtonText;
			public string m_OKButtonText;
			public string m_CancelButtonText;
			public string m_YesButtonText;
			public string m_NoButtonText;
			public bool m_ConvertToOutString;
			public bool m_NoCancel;
			/// <summary>
			/// Call this before setting fields. A default StrParam has zero size, clear text color
			/// and m_ConvertToOutString false, while Init gives 200x100, white text, font size 20
			/// and translation on.
			/// </summary>
			public void Init()
			{
				m_UIRoot = null;
				m_UICamera = null;
				m_X = m_Y = 0.0f;
				m_Z = 0.0f;
				m_Width = 200.0f;
				m_Height = 100.0f;
				m_Color = Color.white;
				m_Modal = false;
				m_FontSize = 20;
				m_ConfirmButton = false;
				m_OKButton = false;
				m_CancelButton = false;
				m_YesButton = false;
				m_NoButton = false;
				m_ConfirmButtonText = null;
				m_OKButtonText = null;
				m_CancelButtonText = null;
				m_YesButtonText = null;
				m_NoButtonText = null;
				m_ConvertToOutString = true;
				m_NoCancel = false;
			}
		}

		//실제 오브젝트들
		private static GameObject s_MessagePanelPrefab;
		private GameObject m_MessagePanel;

		//실제 오브젝트 컴포넌트들 래핑
		private CLHSUIComponent<UIPanel> m_MessageSubPanel;
		private CLHSUIComponent<UISprite> m_MessageBox;
		public CLHSUIComponent<UILabel> m_MessageLabel;
		private CLHSUIComponent<UISprite> m_Icon;

		public CLHSUIComponent<UIButton> m_ConfirmButton;
		public CLHSUIComponent<UIButton> m_OKButton;
		public CLHSUIComponent<UIButton> m_CancelButton;
		public CLHSUIComponent<UIButton> m_YesButton;
		public CLHSUIComponent<UIButton> m_NoButton;

		public CLHSNGUIMessageBox.StrParam m_Parameter;

		/// <summary>
		/// Holds every live box: the constructor adds it as its last step and Dispose removes it.
		/// </summary>
		private static List<CLHSNGUIMessageBox> s_MessageBoxes = new List<CLHSNGUIMessageBox>();
		public delegate void ResultFunc( CLHSUIDialog.EModalResult result );
		public delegate bool CloseCheckFunc( CLHSUIDialog.EModalResult result );
		private ResultFunc OnResult;
		private CloseCheckFunc OnClosing;

		private CLHSUIDialog.EModalResult m_Result;

		/// <summary>
		/// Returns null without creating anything if the prefab cannot be loaded, if a modal box is
		/// asked for while another modal window is current, or if no UIRoot is given and none is
		/// found. param is a value copy, so a UIRoot found here is filled only into the copy passed
		/// to the constructor.
		/// </summary>
		public static CLHSNGUIMessageBox ShowMessage( string str, CLHSNGUIMessageBox.StrParam param, ResultFunc resultfunc = null, CLHSNGUIMessageBox.CloseCheckFunc closecheckfunc = null )
		{
			if( s_MessagePanelPrefab == null )
				s_MessagePanelPrefab = CLHSUtilFuncs.LoadResource<GameObject>( "GUI/MessagePanel" );
			if( s_MessagePanelPrefab == null )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "MessagePanel is not found. So message {0} is not shown.", str );
				return null;
			}

			if( param.m_Modal && s_CurrentModalWindow != null )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Another modal window is shown. So message {0} is not shown.", str );
				return null;
			}

			if( param.m_UIRoot == null )
			{
				param.m_UIRoot = CLHSNGUIFuncs.FindUIRoot();
				if( param.m_UIRoot == null )
				{
					CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "UIRoot not found. So message {0} is not shown.", str );
					return null;
				}
			}

			CLHSNGUIMessageBox msgbox = new CLHSNGUIMessageBox( str, param, resultfunc, closecheckfunc);
			if( param.m_Modal )
				s_CurrentModalWindow = msgbox;
			return msgbox;
		}

		/// <summary>
		/// Closes every registered box that owns the clicked object as one of its five buttons,
		/// using the result the caller passes rather than one chosen by which button was hit.
		/// </summary>
		public static void OnClick( UnityEngine.Object obj, CLHSUIDialog.EModalResult result )
		{
			for( int i = 0; i < s_MessageBoxes.Count; i++ )
			{
				CLHSNGUIMessageBox msgbox = s_MessageBoxes[i];
				if( msgbox.m_ConfirmButton.m_GameObject == obj ||
					msgbox.m_OKButton.m_GameObject == obj ||
					msgbox.m_CancelButton.m_GameObject == obj ||
					msgbox.m_YesButton.m_GameObject == obj ||
					msgbox.m_NoButton.m_GameObject == obj )
				{
					msgbox.Close( result );
				}
			}
		}

		public static void UpdateAllMessageBoxes()
		{
			// Runs backwards because Update can call Dispose, which removes that box from
			// s_MessageBoxes; going down keeps the lower indices valid.
			for( int i = s_MessageBoxes.Count - 1; i >= 0; i-- )
				s_MessageBoxes[i].Update();
		}

		private CLHSNGUIMessageBox( string str, CLHSNGUIMessageBox.StrParam param, ResultFunc resultfunc, CLHSNGUIMessageBox.CloseCheckFunc closecheckfunc )
		{
			m_Parameter = param;
			OnResult = resultfunc;
			OnClosing = closecheckfunc;

			// Enforces a minimum size of 350x100, so the 200-wide default from Init becomes 350.
			if( m_Parameter.m_Width < 350.0f )
				m_Parameter.m_Width = 350.0f;
			if( m_Parameter.m_Height < 100.0f )
				m_Parameter.m_Height = 100.0f;

			m_MessagePanel = (GameObject)UnityEngine.Object.Instantiate( s_MessagePanelPrefab );
			CLHSUtilFuncs.AttachToParentWithoutTransformChange( m_Parameter.m_UIRoot.gameObject, m_MessagePanel );
			if( param.m_UICamera != null )
				CLHSNGUIFuncs.SetUICameraToAllAnchors( m_MessagePanel, param.m_UICamera );

			//메시지 박스 위치 지정
			Vector3 msgpanelpos = m_MessagePanel.transform.localPosition;
			// Only z is taken from the parameters here; X and Y go to the MessageBox sprite below.
			msgpanelpos.z = m_Parameter.m_Z;
			m_MessagePanel.transform.localPosition = msgpanelpos;

			//MessageBox 스프라이트 참조/////////////////////////////////////////////////////
			m_MessageBox = CLHSUIComponent<UISprite>.CreateUIComponent( m_MessagePanel, "MessageBox" );
			m_MessageBox.m_GameObject.transform.localPosition = new Vector3( m_Parameter.m_X, m_Parameter.m_Y, m_MessageBox.m_GameObject.transform.localPosition.z );
			m_MessageBox.m_Component.width = ( int )m_Parameter.m_Width;
			m_MessageBox.m_Component.height = ( int )m_Parameter.m_Height;

			m_MessageSubPanel = CLHSUIComponent<UIPanel>.CreateUIComponent( m_MessagePanel, "MessageSubPanel" );
			// Sits at the same X and Y as the box sprite, one unit lower in z.
			m_MessageSubPanel.m_GameObject.transform.localPosition = new Vector3( m_Parameter.m_X, m_Parameter.m_Y, m_MessageBox.m_GameObject.transform.localPosition.z - 1.0f );

			m_MessageLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_MessagePanel, "MessageLabel" );
			m_MessageLabel.m_Component.color = m_Parameter.m_Color;
			// Leaves 20 units of margin on each side: a width of 350 gives a 310-wide label, one
			// font size tall.
			m_MessageLabel.m_Component.width = ( int )m_Parameter.m_Width - 40;
			m_MessageLabel.m_Component.height = m_Parameter.m_FontSize;

			if( m_Parameter.m_ConvertToOutString )
				m_MessageLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString( str );
			else
				m_MessageLabel.m_Component.text = str;

			//아이콘
			m_Icon = CLHSUIComponent<UISprite>.CreateUIComponent( m_MessagePanel, "Icon_sprite" );
			// Places the icon near the top-left corner: with 350x100 it goes to (-150, 45). It
			// stays hidden until Update shows it while the show-and-hide window is paused.
			m_Icon.m_GameObject.transform.localPosition = new Vector3(-m_Parameter.m_Width / 2.0f + 25.0f, m_Parameter.m_Height / 2.0f - 5.0f, m_Icon.m_GameObject.transform.localPosition.z );
			m_Icon.m_GameObject.SetActive( false );

			if( m_MessageBox.m_SubComponentManager != null )
			{
				CLHSNGUISubComponent_SizeChecker subcomp = ( CLHSNGUISubComponent_SizeChecker )m_MessageBox.m_SubComponentManager.GetOrAddSubComponent( "SizeChecker" );
				subcomp.m_TargetObject = m_MessageSubPanel.m_GameObject;
				CLHSSubComponent_ShowAndHideWindow subcomp2 = ( CLHSSubComponent_ShowAndHideWindow )m_MessageBox.m_SubComponentManager.GetOrAddSubComponent( "ShowAndHideWindow" );
				// The minimum scale is a fraction of the full size so the window shrinks to about
				// 10 units: 10/350 is about 0.029 across.
				subcomp2.m_MinSize.Set( 10.0f / m_Parameter.m_Width, 10.0f / m_Parameter.m_Height, 1.0f );
				m_MessageBox.m_SubComponentManager.RunCommand( CLHSSubComponentManager.s_CommandShow );

				// Runs the size checker once right after the show command, without waiting for a
				// later update.
				subcomp.Update();
			}
			/////////////////////////////////////////////////////////

			//버튼 참조///////////////////////////////////////////////
			if( !m_Parameter.m_OKButton && !m_Parameter.m_CancelButton && !m_Parameter.m_YesButton && !m_Parameter.m_NoButton )
			{
				// With no other button chosen, the Confirm button is forced on so the box can
				// still be dismissed with a click.
				m_Parameter.m_ConfirmButton = true;
			}
			int numbutton = 0;
			if( m_Parameter.m_ConfirmButton )
				numbutton++;
			if( m_Parameter.m_OKButton )
				numbutton++;
			if( m_Parameter.m_CancelButton )
				numbutton++;
			if( m_Parameter.m_YesButton )
				numbutton++;
			if( m_Parameter.m_NoButton )
				numbutton++;

			// Position codes are -1 left, 0 center and 1 right. No goes to the center when there
			// are more than two buttons, so Yes/No/Cancel reads left, center, right; with only Yes
			// and No, No goes right.
			SetupButton( ref m_ConfirmButton, "ConfirmButton", m_Parameter.m_ConfirmButton, m_Parameter.m_ConfirmButtonText, 0 );
			SetupButton( ref m_OKButton, "OKButton", m_Parameter.m_OKButton, m_Parameter.m_OKButtonText, -1 );
			SetupButton( ref m_CancelButton, "CancelButton", m_Parameter.m_CancelButton, m_Parameter.m_CancelButtonText, 1 );
			SetupButton( ref m_YesButton, "YesButton", m_Parameter.m_YesButton, m_Parameter.m_YesButtonText, -1 );
			SetupButton( ref m_NoButton, "NoButton", m_Parameter.m_NoButton, m_Parameter.m_NoButtonText, numbutton > 2 ? 0 : 1 );
			////////////////////////////////////////////////////////////

			if( CLHSNGUIFuncs.s_CurrentGUIFont != null )
				CLHSNGUIFuncs.AddOrChangeALLGUIText( m_MessagePanel, m_Parameter.m_UICamera, CLHSNGUIFuncs.s_CurrentGUIFont );

			s_MessageBoxes.Add( this );
		}

		/// <summary>
		/// Creates the wrapper even for disabled buttons, so OnClick can read m_GameObject on all
		/// five. The label uses the given text if it is non-empty, otherwise the prefab's own label
		/// text run through the out-string manager.
		/// </summary>
		private void SetupButton( ref CLHSUIComponent<UIButton> button, string buttonname, bool enabled, string text, int position )
		{
			Vector3 offset = Vector3.zero;
			button = CLHSUIComponent<UIButton>.CreateUIComponent( m_MessagePanel, buttonname );
			Transform buttontranslabel = button.m_GameObject.transform.FindChild( "Label" );
			UILabel buttonlabel = null;
			if( buttontranslabel != null )
				buttonlabel = buttontranslabel.gameObject.GetComponent<UILabel>();
			if( buttonlabel != null )
			{
				if( !string.IsNullOrEmpty( text ) )
					buttonlabel.text = text;
				else
					buttonlabel.text = CLHSOutStringManager.s_Singleton.GetOutString( buttonlabel.text );
			}
			button.m_GameObject.SetActive( enabled );
			if( !enabled )
				return;

			// Positioning reads the collider size, so every enabled button needs a BoxCollider.
			BoxCollider collider = ( BoxCollider )button.m_GameObject.collider;

			//버튼의 위치
			switch( position )
			{
			// With a box width of 350 and a collider width of 100, the left slot is 10 + 50 - 175
			// = -115 and the right slot is +115; a height of 100 puts y at 27 - 50 = -23.
			case -1: offset.x = 10.0f + collider.size.x / 2.0f - m_Parameter.m_Width / 2.0f; break;
			case 0: offset.x = 0.0f; break;
			case 1: offset.x = -10.0f - collider.size.x / 2.0f + m_Parameter.m_Width / 2.0f; break;
			}
			offset.y = 27.0f - m_Parameter.m_Height / 2.0f;
			offset.z = -1.0f;
			button.m_GameObject.transform.localPosition = offset;
		}

		/// <summary>
		/// OnClosing can veto by returning false. Otherwise the result is stored and the hide
		/// animation starts, and OnResult is called later from Update once the window is gone.
		/// </summary>
		public void Close( CLHSUIDialog.EModalResult modalresult )
		{
			if( OnClosing != null )
				if( !OnClosing( modalresult ) )
					return;
			m_Result = modalresult;
			
			m_Icon.m_GameObject.SetActive( false );
			if( m_MessageBox.m_SubComponentManager != null )
			{
				m_MessageBox.m_SubComponentManager.RunCommand( CLHSSubComponentManager.s_CommandHide );
			}
		}

		/// <summary>
		/// When nocallback is true, both the OnClosing veto and OnResult are skipped.
		/// </summary>
		public void CloseImmediately( CLHSUIDialog.EModalResult modalresult, bool nocallback )
		{
			if( !nocallback && OnClosing != null )
				if( !OnClosing( modalresult ) )
					return;
			m_Result = modalresult;
			Dispose();
			if( !nocallback && OnResult != null )
				OnResult( m_Result );
		}

		public override void Update()
		{
			base.Update();

			if( m_MessageBox.m_SubComponentManager == null )
				return;

			// Escape closes the box as a cancel unless m_NoCancel is set.
			if( CLHSInputManager.IsEscapeUpedNewly() && !m_Parameter.m_NoCancel )
			{
				Close( CLHSUIDialog.EModalResult.MR_CANCEL );
				return;
			}

			CLHSSubComponent_ShowAndHideWindow showandhide = ( CLHSSubComponent_ShowAndHideWindow )m_MessageBox.m_SubComponentManager.GetSubComponent( ( CLHSIndexedString )"ShowAndHideWindow" );
			if( showandhide == null )
				return;

			m_Icon.m_GameObject.SetActive( showandhide.m_Paused );
			// The owner becomes inactive once the hide animation ends. The box is then disposed
			// and the result stored by Close is reported.
			if( !showandhide.m_Owner.gameObject.activeInHierarchy )
			{
				Dispose();
				if( OnResult != null )
					OnResult( m_Result );
			}
		}

		/// <summary>
		/// Drops the component wrappers, destroys the panel and unregisters the box, then calls
		/// base.Dispose last.
		/// </summary>
		public override void Dispose()
		{
			m_MessageSubPanel = null;
			m_MessageBox = null;
			m_MessageLabel = null;
			m_Icon = null;
			m_ConfirmButton = m_OKButton = m_CancelButton = m_YesButton = m_NoButton = null;

			CLHSUtilFuncs.DestroyGameObject( ref m_MessagePanel );

			s_MessageBoxes.Remove( this );
			base.Dispose();
		}

		public override UnityEngine.GameObject GetWindowGameObject()
		{
			return m_MessagePanel;
		}
	}
}
