/*
 * A window-style group that starts hidden and draws its children inside GUI.Window. ShowModal
 * registers it in the manager's modal list before showing it. Close reports the result through
 * OnModalResult, removes it from that list and hides it. Dispose and the finalizer both reach
 * Close with a cancel result.
 */
using UnityEngine;

namespace TALDELOR
{
	public class CLHSUIDialog : CLHSUIGroup
	{
		public enum EModalResult
		{
			MR_CANCEL = 0,
			MR_OK,
			MR_YES,
			MR_NO,
		}

		public delegate void ModalResultCallback(CLHSUIDialog dlg, EModalResult result);
		public ModalResultCallback OnModalResult;

		protected int m_ID;
		protected bool m_Modaled = false;
		protected EModalResult m_ModalResult;

		public CLHSUIDialog(CLHSUIGroup owner, int id) : base(owner)
		{
			m_ID = id;
			_Visible = false;
            m_GUIStyle = (CLHSUIBase.s_DefaultSkin != null) ? CLHSUIBase.s_DefaultSkin.window : null;
		}

		~CLHSUIDialog()
		{
			Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();
			Close();
		}

		public void Close() { Close(EModalResult.MR_CANCEL); }
		public void Close(EModalResult result)
		{
			// Only a dialog opened by ShowModal fires OnModalResult and leaves the manager's list;
			// for any other dialog, Close just hides it.
			if (m_Modaled)
			{
				m_ModalResult = result;
				if (OnModalResult != null)	OnModalResult(this, result);
				CLHSUIManager.s_Singleton.RemoveModal(this);
				m_Modaled = false;
			}
			_Visible = false;
		}

		protected void DialogFunction(int id)
		{
			ProcessChildren();
		}

		public void ShowModal()
		{
			m_Modaled = true;
			CLHSUIManager.s_Singleton.AddModal(this);
			Show();
		}

		public override void ProcessGUI()
		{
            if (m_GUIStyle != null)
                GUI.Window(m_ID, _DrawRect, DialogFunction, m_Caption, m_GUIStyle);
            else
				GUI.Window(m_ID, _DrawRect, DialogFunction, m_Caption);
		}
	}

}
