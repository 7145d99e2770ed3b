/*
 * Text and value controls drawn with Unity's immediate-mode GUI: an editable text box, a check
 * box, an integer scroll bar, a list box drawn as a selection grid, and a combo box that opens
 * that list box under a button. Each ProcessGUI call redraws a control from its stored value and
 * writes back what the GUI returns. Change callbacks fire only when the stored value really
 * differs. The list box keeps its own hidden scroll bar and the combo box its own hidden list box,
 * and each draws that part from its own ProcessGUI.
 */
using UnityEngine;

namespace TALDELOR
{

    // 텍스트를 보여주는 UI들의 기본이 되는 클래스.
	public abstract class CLHSUIText : CLHSUIBase 
	{
		public delegate void EditChangedCallback(CLHSUIBase obj);
		public EditChangedCallback OnEditChanged;

		protected string _Text;

		public string m_Text
		{
			get { return _Text; }
		}

		public CLHSUIText(CLHSUIGroup owner) : base(owner)
		{
			_Text = string.Empty;
		}

		public abstract void SetText(string text);
		/// <summary>
		/// Removes one carriage return and one line feed per pass until a pass finds neither.
		/// Example: a, CR, LF, b, LF loses the CR and the first LF on pass one and the last LF on
		/// pass two, leaving ab.
		/// </summary>
		public static string RemoveEnterInfo(string text)
		{
			while (true)
			{
				int r_index = text.IndexOf('\r');
				if (r_index >= 0)
				{
					text = text.Remove(r_index, 1);
				}
				int n_index = text.IndexOf('\n');
				if (n_index >= 0)
				{
					text = text.Remove(n_index, 1);
				}
				if (r_index < 0 && n_index < 0)	break;
			}

			return text;
		}
	}

	public class CLHSUITextBox : CLHSUIText
	{
		public delegate void EditCompletedCallback(CLHSUIBase obj);
		/// <summary>
		/// One static slot shared by all text boxes: the manager fills it when a text box is
		/// clicked and CompleteEdit empties it.
		/// </summary>
		public static CLHSUITextBox s_CurrentEditingTextBox;
		public EditCompletedCallback OnEditCompleted;
		public bool m_ReadOnly = false;

		public CLHSUITextBox(CLHSUIGroup owner) : base(owner)
		{
            m_GUIStyle = (CLHSUIBase.s_DefaultSkin != null) ? CLHSUIBase.s_DefaultSkin.textField : null;
		}

		public void CompleteEdit()
		{
			if (OnEditCompleted != null)
				OnEditCompleted(this);

			s_CurrentEditingTextBox = null;
		}

		public override void ProcessGUI()
		{
            string text = (m_GUIStyle != null) ?
                GUI.TextArea(_DrawRect, _Text, m_GUIStyle) :
                GUI.TextArea(_DrawRect, _Text);

			if (m_ReadOnly) return;

			// Enter puts a newline into the area. The newline is checked before SetText strips
			// line breaks, and finding it ends the edit and clears the selection.
			bool complete = text.Contains("\n");
			SetText(text);
			if (complete)
			{
				CompleteEdit();
				s_SelectedUI = null;
			}
		}

		public override void SetText(string text)
		{
			text = RemoveEnterInfo(text);
			if (_Text != text)
			{
				_Text = text;
				if (OnEditChanged != null)
					OnEditChanged(this);
			}
		}

		public override bool IsTextBox()
		{
			return true;
		}
	}

	public class CLHSUICheckBox : CLHSUICaption
	{
		public delegate void CheckChangedCallback(CLHSUIBase obj);
		public CheckChangedCallback OnCheckChanged;

		private bool _Checked = false;
		/// <summary>
		/// Fires OnCheckChanged only on a real change, so the per-frame assignment in ProcessGUI
		/// stays silent while the toggle is untouched.
		/// </summary>
		public bool m_Checked
		{
			get { return _Checked; }
			set
			{
				if (_Checked != value)
				{
					_Checked = value;
					if (OnCheckChanged != null)
						OnCheckChanged(this);				
				}
			}
		}

		public CLHSUICheckBox(CLHSUIGroup owner) : base(owner)
		{
            m_GUIStyle = (CLHSUIBase.s_DefaultSkin != null) ? CLHSUIBase.s_DefaultSkin.toggle : null;
		}

		public override void SetRect(Rect rect)
		{
            float minwidth = (m_GUIStyle != null) ? m_GUIStyle.normal.background.width : 15;
            float minheight = (m_GUIStyle != null) ? m_GUIStyle.normal.background.height : 15;
			if (rect.width < minwidth) rect.width = minwidth;
			if (rect.height < minheight) rect.height = minheight;
			base.SetRect(rect);
		}

		public override void ProcessGUI()
		{
			m_Checked = (m_GUIStyle != null) ?
				(GUI.Toggle(_DrawRect, _Checked, m_Caption, m_GUIStyle)) :
				(GUI.Toggle(_DrawRect, _Checked, m_Caption));
		}
	}

	public class CLHSUIScrollbar : CLHSUIBase
	{
		public delegate void ValueChanged(CLHSUIBase obj);
		public ValueChanged OnValueChanged;

		protected bool _Vertical = false;
		protected int _Value, _MinValue, _MaxValue;

		public CLHSUIScrollbar(CLHSUIGroup owner) : base(owner)
		{
			m_GUIStyle = (CLHSUIBase.s_DefaultSkin != null) ? CLHSUIBase.s_DefaultSkin.horizontalScrollbar : null;
			_MinValue = 0;
			_MaxValue = 9;
			_Value = 0;
		}

		public bool m_Vertical
		{
			get { return _Vertical; }
			set 
			{
				_Vertical = value;
                // Swaps between the skin's horizontal and vertical styles only when the current
                // style is the skin's default one, so a custom style is kept. The rect is then
                // refitted to the new thickness.
                if (value && CLHSUIBase.s_DefaultSkin != null && m_GUIStyle == CLHSUIBase.s_DefaultSkin.horizontalScrollbar)
				    m_GUIStyle = CLHSUIBase.s_DefaultSkin.verticalScrollbar;
                else if (!value && CLHSUIBase.s_DefaultSkin != null && m_GUIStyle == CLHSUIBase.s_DefaultSkin.verticalScrollbar)
			        m_GUIStyle = CLHSUIBase.s_DefaultSkin.horizontalScrollbar;
				RecomputeRect();
			}
		}

		public int m_Value
		{
			get { return _Value; }
			set
			{
				// The new value is clamped before the comparison, so OnValueChanged fires only for
				// the clamped result. Example: with a range of 0 to 9 and a value of 3, assigning
				// 12 stores 9 and fires.
				int oldval = _Value;
				_Value = value;
				CheckValue(false);
				if (_Value != oldval && OnValueChanged != null)
					OnValueChanged(this);
			}
		}

		public int m_MinValue
		{
			get { return _MinValue; }
			set
			{
				_MinValue = value;
				CheckValue(true);
			}
		}

		public int m_MaxValue
		{
			get { return _MaxValue; }
			set
			{
				_MaxValue = value;
				CheckValue(true);
			}
		}

		/// <summary>
		/// Keeps the minimum no greater than the maximum by lowering the minimum. With callback
		/// true, out-of-range values are clamped through m_Value so listeners hear about range
		/// changes. With false they are clamped in place, which the m_Value setter relies on.
		/// </summary>
		protected void CheckValue(bool callback)
		{
			if (_MinValue > _MaxValue)
				_MinValue = _MaxValue;
			if (callback)
			{
				if (_Value < _MinValue)
					m_Value = _MinValue;
				if (_Value > _MaxValue)
					m_Value = _MaxValue;
			}
			else
			{
				if (_Value < _MinValue)
					_Value = _MinValue;
				if (_Value > _MaxValue)
					_Value = _MaxValue;
			}
		}

		protected void RecomputeRect()
		{
			if (_Vertical)
				_Rect.width = (m_GUIStyle != null) ? m_GUIStyle.fixedWidth : 15f;
			else
				_Rect.height = (m_GUIStyle != null) ? m_GUIStyle.fixedHeight : 15f;
			base.SetRect(_Rect);
		}

		/// <summary>
		/// The bar length divided by the number of positions, but never thinner than the bar.
		/// Example: a vertical bar 200 high and 15 wide over a range of 0 to 9 gives max(200 / 10,
		/// 15) = 20.
		/// </summary>
		public float GetKnotSize()
		{
            return (_Vertical) ? Mathf.Max(_Rect.height / (m_MaxValue + 1 - m_MinValue), _Rect.width) : Mathf.Max(_Rect.width / (m_MaxValue + 1 - m_MinValue), _Rect.height);
		}

		public override void SetRect(Rect rect)
		{
			_Rect = rect;
			RecomputeRect();
		}

		public override void ProcessGUI()
		{
			if (_Vertical)
			{
                // The GUI bar gets an end of _MaxValue + 1 and a thumb size of 1, so the thumb can
                // reach _MaxValue. The float result is truncated and then clamped by m_Value.
                if (m_GUIStyle != null)
                    m_Value = (int)GUI.VerticalScrollbar(_DrawRect, _Value, 1f, _MinValue, _MaxValue + 1, m_GUIStyle);
                else
					m_Value = (int)GUI.VerticalScrollbar(_DrawRect, _Value, 1f, _MinValue, _MaxValue + 1);
			}
			else
			{
                if (m_GUIStyle != null)
                    m_Value = (int)GUI.HorizontalScrollbar(_DrawRect, _Value, 1f, _MinValue, _MaxValue + 1, m_GUIStyle);
                else
					m_Value = (int)GUI.HorizontalScrollbar(_DrawRect, _Value, 1f, _MinValue, _MaxValue + 1);
			}
		}
	}

	public class CLHSUIListBox : CLHSUIBase
	{
		public delegate void SelectedCallback(CLHSUIBase obj);
		public SelectedCallback OnSelected;
		public delegate void SelectChangedCallback(CLHSUIBase obj);
		public SelectChangedCallback OnSelectChanged;
		public delegate bool ChangingSelectCallback(CLHSUIBase obj, int changingindex);
		public ChangingSelectCallback OnChangingSelect;

		/// <summary>
		/// Set by a mouse down inside the grid and consumed by the next mouse up, which commits
		/// m_ChangingIndex, the highlighted absolute index, as the selection.
		/// </summary>
		protected bool m_SelectDowned;
		/// <summary>
		/// m_aShownItems caches the visible page while scrolling. It is set to null whenever the
		/// items, cell size, columns or height change, which forces a rebuild on the next draw.
		/// </summary>
		protected GUIContent[] m_aItems, m_aShownItems;
		protected CLHSUIScrollbar m_Scrollbar;
		protected int _CellHeight, _GridWidth, _SelectedIndex = -1;
		protected bool m_ScrollbarShown;
		protected int m_ChangingIndex;

		public CLHSUIListBox(CLHSUIGroup owner) : base(owner)
		{
            m_GUIStyle = (CLHSUIBase.s_DefaultSkin != null) ? CLHSUIBase.s_DefaultSkin.scrollView : null;
			_CellHeight = 0;
			_GridWidth = 1;
			m_Scrollbar = new CLHSUIScrollbar(owner);
			m_Scrollbar.m_Vertical = true;
			m_Scrollbar.m_MinValue = 0;
			m_Scrollbar.Hide();

			ResetSelected();
		}

		public int m_CellHeight
		{
			get { return _CellHeight; }
			set 
			{ 
				if (_CellHeight != value)
					m_aShownItems = null;
				_CellHeight = value; 
			}
		}

		public int m_GridWidth
		{
			get { return _GridWidth; }
			set 
			{ 
				if (_GridWidth != value)
					m_aShownItems = null;
				_GridWidth = value; 
			}
		}
		
		/// <summary>
		/// OnChangingSelect can veto a change, and then no callback fires. An accepted change also
		/// moves the highlight and fires OnSelectChanged. OnSelected fires on every assignment that
		/// is not vetoed, even with the same index, so re-clicking the current item still reports a
		/// selection.
		/// </summary>
		public int m_SelectedIndex
		{
			get { return _SelectedIndex; }
			set
			{
				if (_SelectedIndex != value)
				{
					if (OnChangingSelect != null)
					{
						if (!OnChangingSelect(this, value))
						{
							return;
						}
					}
					m_ChangingIndex = _SelectedIndex = value;
					if (OnSelectChanged != null)
						OnSelectChanged(this);
				}
				if (OnSelected != null)
					OnSelected(this);
			}
		}
		
		protected void ResetSelected()
		{
			m_SelectedIndex = -1;
		}
		
		public void CreateItems(int num)
		{
			m_aItems = new GUIContent[num];
			m_aShownItems = null;
			ResetSelected();
		}
		
		protected static int s_ListBoxHash = "ListBox".GetHashCode();
		public int GetItemCount()
		{
			return (m_aItems != null) ? m_aItems.Length : 0;
		}

		/// <summary>
		/// Writes into the array sized by CreateItems, which must run first. Each change also
		/// clears the selection through the setter.
		/// </summary>
		public void SetItem(int index, GUIContent item)
		{
			m_aItems[index] = item;
			m_aShownItems = null;
			ResetSelected();
		}
		
		public void SetString(int index, string str)
		{
			m_aItems[index] = new GUIContent(str);
			m_aShownItems = null;
			ResetSelected();
		}
		
		public GUIContent GetItem(int index)
		{
			return m_aItems[index];
		}
		
		public int GetStringIndex(string data)
		{
			if (m_aItems == null) {	return -1;	}
			for (int i = 0; i < m_aItems.Length; i++)
			{
				if (m_aItems[i].text == data)	return i;
			}
			return -1;
		}
		
		public int GetActualCellHeight()
		{
			if (_CellHeight > 0) {	return _CellHeight;	}
            // Without a fixed height, the cell height is the style's height for the first item.
            // With no style or no item it is 20.
            return (m_GUIStyle != null && GetItemCount() > 0) ? (int)m_GUIStyle.CalcHeight(m_aItems[0], 1f) : 20;
		}

		public override void SetRect(Rect rect)
		{
			if (_Rect.height != rect.height)
				m_aShownItems = null;
			base.SetRect(rect);
		}

		public override void ProcessGUI()
		{
			bool setSelect = false;
			if (m_aItems == null) return;
			
			// The rows needed are the item count divided by the columns, rounded up, then capped
			// at the whole cells that fit in the height. The scroll bar shows only if those rows
			// cannot hold every item. Example: 10 items, 2 columns, 20-pixel cells and a height of
			// 70 need 5 rows but fit 3, and 6 < 10, so it scrolls.
			int gw = (_GridWidth > 0) ? _GridWidth : 1;
			int gh = m_aItems.Length / gw;
			if (m_aItems.Length % gw != 0)
				gh += 1;
			int actualheight = GetActualCellHeight();
            if (gh * actualheight > _Rect.height)
                gh = (int)(_Rect.height / actualheight);
			m_ScrollbarShown = (gw*gh < m_aItems.Length);
			
			m_Scrollbar.SetRect(_DrawRect);
			Rect rectScrollbar = new Rect(
				_DrawRect.x + _DrawRect.width - m_Scrollbar.m_Rect.width, 
				_DrawRect.y,
				m_Scrollbar.m_Rect.width,
                gh * actualheight);
			m_Scrollbar.SetRect(rectScrollbar);
			
			Rect rectGrid = _DrawRect;
			if (m_ScrollbarShown)
				rectGrid.width -= rectScrollbar.width;
            rectGrid.height = rectScrollbar.height;

			int id = GUIUtility.GetControlID(s_ListBoxHash, FocusType.Passive);
			switch (Event.current.GetTypeForControl(id))
			{
			// A click counts only if it starts inside the grid while the GUI is enabled. It is
			// committed on the next mouse up, wherever that happens.
			case EventType.MouseDown:
				if (GUI.enabled && rectGrid.Contains(Event.current.mousePosition))
				{
					m_SelectDowned = true;
				}
				break;
			case EventType.MouseUp:
				if (m_SelectDowned)
				{
					setSelect = true;
					m_SelectDowned = false;
				}
				break;
			}

			if (m_aItems != null && m_aItems.Length > 0 && m_aItems[0] != null)
			{
				GUI.Box(rectGrid, string.Empty);
				
				GUIContent[] tobeShownList;

				if (m_ScrollbarShown)
				{
					if (m_Scrollbar.m_Value * gw >= m_aItems.Length)
					{
						m_Scrollbar.m_Value = 0;
						m_aShownItems = null;
					}
					// The last scroll position shows the final gh rows. Example: 10 items in 2
					// columns with 3 visible rows make 5 rows in all, so the maximum is 2, which
					// shows items 4 to 9.
					int scrollmax = m_aItems.Length / gw - gh;
					if (m_aItems.Length % gw != 0)
						scrollmax++;
					m_Scrollbar.m_MaxValue = scrollmax;
					
					int oldSV = m_Scrollbar.m_Value;
					m_Scrollbar.ProcessGUI();
					int newSV = m_Scrollbar.m_Value;
					// The page is rebuilt only when the cache is empty or the position has moved.
					// It holds at most gw * gh items, starting from the top visible row.
					if (m_aShownItems == null || newSV != oldSV)
					{
						int startIndex = gw * newSV;
						int remainNum = m_aItems.Length - startIndex;
						if (remainNum > gw * gh)
							remainNum = gw * gh;
						m_aShownItems = new GUIContent[remainNum];
						for (int i=0; i < remainNum; i++)
						{
							m_aShownItems[i] = m_aItems[startIndex + i];
						}
					}
					tobeShownList = m_aShownItems;
				}
				else
				{
					tobeShownList = m_aItems;
				}
				
				// The grid works in page positions, so the absolute highlight is shifted by the
				// scrolled cells before drawing and shifted back afterwards. A highlight above the
				// page, or -1, shows as the first cell.
				int rowAccumulator = m_ScrollbarShown ? (gw * m_Scrollbar.m_Value) : 0;
				int tempChangeIndex = System.Math.Max(m_ChangingIndex - rowAccumulator, 0);
				if (m_GUIStyle == null)
					m_ChangingIndex = GUI.SelectionGrid(rectGrid, tempChangeIndex, tobeShownList, gw);
				else
					m_ChangingIndex = GUI.SelectionGrid(rectGrid, tempChangeIndex, tobeShownList, gw, m_GUIStyle);
				m_ChangingIndex += rowAccumulator;
				if (setSelect)
					m_SelectedIndex = m_ChangingIndex;
			}
		}
	}

	public class CLHSUIComboBox : CLHSUICaption
	{
		public delegate void SelectChangedCallback(CLHSUIBase obj);
		public SelectChangedCallback OnSelectChanged;
		public delegate bool ChangingSelectCallback(CLHSUIBase obj, int changingindex);
		public ChangingSelectCallback OnChangingSelect;

		protected CLHSUIListBox _ListBox;
		protected bool m_ListShown;
		protected Rect m_OriginalActualRect, m_ButtonRect;

		public CLHSUIListBox m_ListBox
		{
			get { return _ListBox; }
		}

		public CLHSUIComboBox(CLHSUIGroup owner) : base(owner)
		{
            m_GUIStyle = (CLHSUIBase.s_DefaultSkin != null) ? CLHSUIBase.s_DefaultSkin.button : null;
			_ListBox = new CLHSUIListBox(owner);
			_ListBox.OnChangingSelect += OnListboxChangingSelect;
			_ListBox.OnSelected += OnListboxSelected;
			_ListBox.OnSelectChanged += OnListboxSelectChanged;
			_ListBox.Hide();
		}

		/// <summary>
		/// Closes the list and restores the saved rect before the base resizes. It then saves the
		/// new rects and places the list box directly under the button at the same width, keeping
		/// the list's height.
		/// </summary>
		public override void SetRect(Rect rect)
		{
			m_ListShown = false;
			
			RestoreRect();
			base.SetRect(rect);
			m_ButtonRect = _DrawRect;
			m_OriginalActualRect = _ActualRect;
			
			Rect listrect = _ListBox.m_Rect;
			listrect.x = _DrawRect.x;
			listrect.y = _DrawRect.y + rect.height;
			listrect.width = rect.width;
			_ListBox.SetRect(listrect);
			
			m_ListShown = false;
		}

		/// <summary>
		/// A height of 0 fits every item; for example, 6 items with 20-pixel cells give 120.
		/// </summary>
		public void SetListBoxHeight(int height)
		{
			Rect rect = _ListBox.m_Rect;
			rect.height = (height == 0) ? (_ListBox.GetItemCount() * _ListBox.GetActualCellHeight()) : height;
			_ListBox.SetRect(rect);
		}

		/// <summary>
		/// Goes through the list's setter, so unless the change is vetoed the callbacks run, the
		/// caption empties and the list closes.
		/// </summary>
		public void Reset()
		{
			m_ListBox.m_SelectedIndex = -1;
		}

		private void RestoreRect()
		{
			m_ButtonRect = _DrawRect;
			_ActualRect = m_OriginalActualRect;
		}

		// While the list is shown the actual rect also covers the list box under the button.
		private void AdjustRect(ref Rect actualrect, ref Rect originalrect)
		{
			actualrect = originalrect;
			actualrect.height += _ListBox.m_Rect.height;
		}
	
		public override void ProcessGUI()
		{
            bool clicked = (m_GUIStyle != null) ?
                GUI.Button(m_ButtonRect, m_Caption, m_GUIStyle) :
                GUI.Button(m_ButtonRect, m_Caption);
			// Clicking the button toggles the list. Opening it grows the actual rect by the list
			// height, so the area under the button counts as part of this control.
			if (clicked)	// listbox
			{
				if (m_ListShown)
				{
					m_ListShown = false;
					RestoreRect();
				}
				else
				{
					m_ListShown = true;
					AdjustRect(ref _ActualRect, ref m_OriginalActualRect);
					m_ButtonRect = _DrawRect;
					m_ButtonRect.width = _Rect.width;
					BringToFront();
				}
			}
			
			if (m_ListShown)
			{
				_ListBox.ProcessGUI();
			}
		}
		
		private void OnListboxSelected(CLHSUIBase obj)
		{
			m_ListShown = false;
			RestoreRect();
		}
		
		private void OnListboxSelectChanged(CLHSUIBase obj)
		{
			if (_ListBox.GetItemCount() > 0)
                m_Caption = (_ListBox.m_SelectedIndex >= 0) ?
					_ListBox.GetItem(_ListBox.m_SelectedIndex).text :
					string.Empty;
			else
				m_Caption = string.Empty;

			if (OnSelectChanged != null)
				OnSelectChanged(this);
		}

		private bool OnListboxChangingSelect(CLHSUIBase obj, int changingindex)
		{
			if (OnChangingSelect != null)
				return OnChangingSelect(obj, changingindex);
			return true;
		}
	}
}
