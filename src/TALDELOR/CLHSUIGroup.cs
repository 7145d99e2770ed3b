/*
 * A container whose linked list of children sets both layout order and drawing order, with the
 * last node drawn on top. SetRect lays children out by carving docked ones out of a shrinking free
 * rectangle, and GetUI hit-tests them from the top down. ProcessChildren draws the visible ones,
 * taking colour and enabled state from the shared selection and hover. Contains searches the whole
 * subtree, and AddUI uses it to skip controls that are already present.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TALDELOR
{

	public class CLHSUIGroup : CLHSUICaption, System.IDisposable
	{
		public LinkedList<CLHSUIBase> m_UIs = new LinkedList<CLHSUIBase>();
		public int m_DockGap = 2;

		public CLHSUIGroup(CLHSUIGroup owner) : base(owner)
		{
            m_GUIStyle = (CLHSUIBase.s_DefaultSkin != null) ? CLHSUIBase.s_DefaultSkin.box : null;
		}

		/// <summary>
		/// Docks one child against the free rect, then shrinks that rect by the child's size plus
		/// the gap. Example: with the free rect at x=2, width 96 and a gap of 2, a left-docked
		/// child 30 wide sits at x=2 and leaves the free rect at x=34, width 64.
		/// </summary>
		protected void AdjustChildUIRect(ref Rect currentDockRect, CLHSUIBase ui)
		{
			Rect rect = ui.m_Rect;
			if (ui.m_DockType == CLHSUIBase.EDockType.DOCK_NONE)
			{
				ui.SetRect(rect);
				return;
			}
			
			if (rect.width > currentDockRect.width)
				rect.width = currentDockRect.width;
			if (rect.height > currentDockRect.height)
				rect.height = currentDockRect.height;

			switch (ui.m_DockType)
			{
			case CLHSUIBase.EDockType.DOCK_LEFT :
				rect.x = currentDockRect.x;
				rect.y = currentDockRect.y;
				rect.height = currentDockRect.height;

				currentDockRect.x += rect.width + m_DockGap;
				currentDockRect.width -= rect.width + m_DockGap;
				break;
			case CLHSUIBase.EDockType.DOCK_RIGHT :
				rect.x = currentDockRect.x + currentDockRect.width - rect.width;
				rect.y = currentDockRect.y;
				rect.height = currentDockRect.height;

				currentDockRect.width -= rect.width + m_DockGap;
				break;
			case CLHSUIBase.EDockType.DOCK_TOP :
				rect.x = currentDockRect.x;
				rect.y = currentDockRect.y;
				rect.width = currentDockRect.width;

				currentDockRect.y += rect.height + m_DockGap;
				currentDockRect.height -= rect.height + m_DockGap;
				break;
			case CLHSUIBase.EDockType.DOCK_BOTTOM :
				rect.x = currentDockRect.x;
				rect.y = currentDockRect.y + currentDockRect.height - rect.height;
				rect.width = currentDockRect.width;

				currentDockRect.height -= rect.height + m_DockGap;
				break;
			case CLHSUIBase.EDockType.DOCK_CLIENT :
				// A client-docked child takes all the remaining space. Setting width to -1 forces
				// the reset below, so any docked children that follow get an empty rect at the
				// origin.
				rect = currentDockRect;
				currentDockRect.width = -1;
				break;
			}

			if (currentDockRect.width < 0 || currentDockRect.height < 0)
				currentDockRect.height = currentDockRect.width = currentDockRect.y = currentDockRect.x = 0;

			ui.SetRect(rect);
		}

		public override void SetRect(Rect rect)
		{
			base.SetRect(rect);

			// The free rect starts at (gap, gap) in group space, which matches the GUI.BeginGroup
			// used when drawing. Example: a 100x50 group with a gap of 2 gives a 96x46 free rect
			// at (2, 2).
			Rect currentDockRect = new Rect(m_DockGap, m_DockGap, rect.width - m_DockGap * 2, rect.height - m_DockGap * 2);
			foreach (CLHSUIBase ui in m_UIs)
			{
				AdjustChildUIRect(ref currentDockRect, ui);
			}
		}

		public override CLHSUIBase GetUI(ref Vector2 pos)
		{
			if (base.GetUI(ref pos) == null)
				return null;

			// Walking back from the last node, the top-most visible child claims the point first;
			// if no child does, the group itself is the hit.
			for (LinkedListNode<CLHSUIBase> node = m_UIs.Last; node != null; node = node.Previous)
			{
				CLHSUIBase ui = node.Value;
				if (!ui.m_Visible) continue;

				CLHSUIBase lastUI = ui.GetUI(ref pos);
                if (lastUI != null)
					return lastUI;
			}
			return this;
		}

		public override bool Contains(CLHSUIBase _ui)
		{
			if (base.Contains(_ui))
				return true;

			foreach (CLHSUIBase ui in m_UIs)
			{
				if (ui.Contains(_ui))
					return true;
			}

			return false;
		}

		public void AddUI(CLHSUIBase ui)
		{
			if (!Contains(ui))
				m_UIs.AddLast(ui);
		}

		public void RemoveUI(CLHSUIBase ui)
		{
			m_UIs.Remove(ui);
		}

		public void SendToBackUI(CLHSUIBase ui)
		{
			LinkedListNode<CLHSUIBase> node = m_UIs.Find(ui);
			if (node == null)	return;
			m_UIs.Remove(node);
			m_UIs.AddFirst(node);
		}

		public void BringToFrontUI(CLHSUIBase ui)
		{
			LinkedListNode<CLHSUIBase> node = m_UIs.Find(ui);
			if (node == null)	return;
			m_UIs.Remove(node);
			m_UIs.AddLast(node);
		}

		protected void ProcessChildren()
		{
			for (LinkedListNode<CLHSUIBase> node = m_UIs.First; node != null; node = node.Next)
			{
				CLHSUIBase ui = node.Value;
				if (!ui.m_Visible) continue;

				bool bOldEnabled = GUI.enabled;
				Color oldcolor = GUI.color;
				bool bSelected = ui.Contains(CLHSUIBase.s_SelectedUI);
				bool bHovering = ui.Contains(CLHSUIBase.s_HoveringUI);
                GUI.color = ui.m_Enabled ? ((bSelected || bHovering) ? CLHSUIBase.s_SelectedColor : CLHSUIBase.s_NormalColor) : CLHSUIBase.s_DisabledColor;
				// A child is enabled only while it, or something inside it, is selected or
				// hovered, and a disabled child never is. Both GUI values are restored afterwards
				// so each sibling starts from the same state.
				GUI.enabled = (bSelected || bHovering) & ui.m_Enabled;

				ui.ProcessGUI();

				GUI.enabled = bOldEnabled;
				GUI.color = oldcolor;
			}
		}

		public override void ProcessGUI()
		{
            if (m_GUIStyle != null)
                GUI.Box(_DrawRect, string.Empty, m_GUIStyle);
            else
				GUI.Box(_DrawRect, string.Empty);

			GUI.BeginGroup(_DrawRect, m_Caption);
			ProcessChildren();
			GUI.EndGroup();
		}
	}

}
