/*
 * The full-screen root group, published as a static singleton when it is constructed. Each GUI
 * pass it finds the control under the mouse as the hover target. On mouse down it picks the
 * selected control, ends any edit in another text box, starts editing a clicked text box and fires
 * the control's OnMouseDown. It then limits selection and hover to the newest modal dialog before
 * drawing the children.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TALDELOR
{

	public class CLHSUIManager : CLHSUIGroup
	{
		private static CLHSUIManager _Singleton;
        public static CLHSUIManager s_Singleton { get { return _Singleton; } }

        private LinkedList<CLHSUIDialog> m_ModalList = new LinkedList<CLHSUIDialog>();

		public CLHSUIManager() : base(null)
		{
			_Singleton = this;
            _ActualRect = _Rect = CLHSCommonDatum.s_FullScreenRect;
		}

		~CLHSUIManager()
		{
			// Clears the static reference only if no newer manager has replaced it.
			if (_Singleton == this)
				_Singleton = null;
		}

		public void AddModal(CLHSUIDialog dlg)
		{
            if (!m_ModalList.Contains(dlg))
                m_ModalList.AddLast(dlg);
        }

		public void RemoveModal(CLHSUIDialog dlg)
		{
			m_ModalList.Remove(dlg);
		}

		public override void ProcessGUI()
		{
			Vector2 vMousePos = Event.current.mousePosition;
			s_HoveringUI = GetUI(ref vMousePos);

			int controlID = GUIUtility.GetControlID(FocusType.Native);
			EventType type = Event.current.GetTypeForControl(controlID);
			if (type == EventType.MouseDown)
			{
				s_SelectedUI = GetUI(ref vMousePos);
				// A click outside the newest modal dialog selects nothing, so it cannot start an
				// edit or trigger OnMouseDown.
				if (m_ModalList.Count > 0 && !m_ModalList.Last.Value.Contains(s_SelectedUI))
					s_SelectedUI = null;
				if (CLHSUITextBox.s_CurrentEditingTextBox != null
				    && CLHSUITextBox.s_CurrentEditingTextBox != s_SelectedUI)
				{
					CLHSUITextBox.s_CurrentEditingTextBox.CompleteEdit();
				}
				if (s_SelectedUI != null)
				{
					if (s_SelectedUI.IsTextBox())
						CLHSUITextBox.s_CurrentEditingTextBox = (CLHSUITextBox)s_SelectedUI;
					if (s_SelectedUI.OnMouseDown != null)
						s_SelectedUI.OnMouseDown(s_SelectedUI);
				}
			}

			// While a modal is open, a selection or hover outside the top-most modal is dropped, so
			// only that dialog's controls stay enabled.
			if (m_ModalList.Count > 0 && !m_ModalList.Last.Value.Contains(s_SelectedUI))
				s_SelectedUI = null;
			if (m_ModalList.Count > 0 && !m_ModalList.Last.Value.Contains(s_HoveringUI))
				s_HoveringUI = null;

			ProcessChildren();
		}

        public void ScreenResized()
        {
            SetRect(CLHSCommonDatum.s_FullScreenRect);
        }
	}

}
