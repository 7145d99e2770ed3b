/*
 * Base classes for the UI controls. Each control registers with its owning group on construction,
 * falling back to CLHSUIManager.s_Singleton when none is given, and unregisters on Dispose.
 * SetRect turns the requested rectangle into two others: a draw rectangle relative to the owner
 * that applies horizontal and vertical alignment, and an absolute rectangle offset by the owner's
 * own absolute position, which GetUI uses for hit testing. Changing alignment re-runs SetRect, and
 * changing the dock type asks the owner to lay out again.
 */
using System;
using UnityEngine;


namespace TALDELOR
{
    public abstract class CLHSUIBase : IDisposable
    {
        public enum EDockType
        {
            DOCK_NONE = 0,
            DOCK_TOP,
            DOCK_BOTTOM,
            DOCK_LEFT,
            DOCK_RIGHT,

            DOCK_CLIENT,
        }
        public enum EPosXType
        {
            POSX_LEFT,
            POSX_RIGHT,
            POSX_CENTER,
        }
        public enum EPosYType
        {
            POSX_TOP,
            POSY_BOTTOM,
            POSY_CENTER,
        }
        public delegate void MouseDownCallback(CLHSUIBase obj);

		public static CLHSUIBase		s_SelectedUI = null;
		public static CLHSUIBase		s_HoveringUI = null;
		public static Color				s_SelectedColor = new Color( 1,1,1,1);
		public static Color				s_NormalColor = new Color( 1,1,1,2);
		public static Color				s_DisabledColor = new Color( 1,1,1,1);
        public static GUISkin           s_DefaultSkin = null;


        public MouseDownCallback        OnMouseDown;

        protected EDockType             _DockType = EDockType.DOCK_NONE;
		protected EPosXType				_PosXType = EPosXType.POSX_LEFT;
		protected EPosYType				_PosYType = EPosYType.POSX_TOP;
		private CLHSUIGroup			    _Owner = null;
		/// <summary>
		/// _Rect keeps the caller's values, _DrawRect is relative to the owner after alignment, and
		/// _ActualRect adds the owner's absolute offset.
		/// </summary>
		protected Rect					_Rect = new Rect();
		protected Rect					_ActualRect = new Rect();
		protected Rect					_DrawRect = new Rect();
		protected bool							_Visible = false;
		protected bool							_Enabled = false;

		public object							m_UserData = null;
		public GUIStyle							m_GUIStyle = null;

        public EDockType m_DockType
        {
            get { return _DockType; }
            set { _DockType = value; DockChanged(); }
        }
		public EPosXType m_PosXType
		{
			get { return _PosXType; }
			set { _PosXType = value; SetRect(); }
		}
		public EPosYType m_PosYType
		{
			get { return _PosYType; }
			set { _PosYType = value; SetRect(); }
		}
		public CLHSUIGroup m_Owner
		{
			get { return _Owner; }
		}
		public Rect m_Rect
		{
			get { return _Rect; }
		}
		public Rect m_ActualRect
		{
			get { return _ActualRect; }
		}
		public bool m_Visible
		{
			get { return _Visible; }
			set { _Visible = value; }
		}

		public bool m_Enabled
		{
			// A control counts as enabled only if both it and its owner do.
			get { return m_Owner != null ? m_Owner.m_Enabled && _Enabled : _Enabled; }
		}

		/// <summary>
		/// Visible and enabled both start true once construction finishes.
		/// </summary>
		public CLHSUIBase( CLHSUIGroup owner)
		{
			_Owner = owner;
			if( owner == null) _Owner = CLHSUIManager.s_Singleton;
			if( _Owner != null) _Owner.AddUI( this);
			
			_Visible = true;
			_Enabled = true;
		}
		~CLHSUIBase()
		{
			Dispose();
		}
		public virtual void Dispose()
		{
			if (m_Owner != null) m_Owner.RemoveUI( this);
		}

        public void SendToBack()
        {
            if (_Owner != null)
            {
                _Owner.SendToBackUI(this);
            }
        }
        public void BringToFront()
        {
            if (_Owner != null)
            {
                _Owner.BringToFrontUI(this);
            }
        }

        public abstract void ProcessGUI();
        protected virtual void DockChanged()
        {
			if (m_Owner != null) m_Owner.SetRect();
        }
		/// <summary>
		/// Alignment applies only to undocked controls that have an owner. Example with owner width
		/// 400 and rect x 10, width 100: centre gives draw x 10 + (400 - 100) / 2 = 160, and right
		/// gives 400 - 10 = 390. With right or bottom alignment, rect.x or rect.y is therefore a
		/// distance back from the owner's right or bottom side.
		/// </summary>
		public virtual void SetRect( Rect rect)
		{
			_Rect = _DrawRect = rect;

			if ((_DockType == EDockType.DOCK_NONE) && (m_Owner != null))
			{
				switch(_PosXType)
				{
					case EPosXType.POSX_CENTER:
						_DrawRect.x += (m_Owner.m_Rect.width - rect.width) / 2;
						break;
					case EPosXType.POSX_RIGHT:
						_DrawRect.x = (m_Owner.m_Rect.width - rect.x);
						break;
				}
				switch(_PosYType)
				{
					case EPosYType.POSY_CENTER:
						_DrawRect.y += (m_Owner.m_Rect.height - rect.height) / 2;
						break;
					case EPosYType.POSY_BOTTOM:
						_DrawRect.y = (m_Owner.m_Rect.height - rect.y);
						break;
				}
			}
			// Uses the owner's current ActualRect, so if the owner later moves, this control's
			// SetRect must run again to follow it.
			_ActualRect = _DrawRect;
			if (m_Owner != null)
			{
				_ActualRect.x += m_Owner.m_ActualRect.x;
				_ActualRect.y += m_Owner.m_ActualRect.y;
			}
		}
		public virtual void SetRect()
		{
			SetRect( _Rect);
		}

		public virtual CLHSUIBase GetUI(ref Vector2 pos)
		{
			// Checks only this control's own enabled flag, not the owner's, then tests the point
			// against the absolute rectangle.
			if (!_Enabled) return null;

			if (!_ActualRect.Contains(pos)) return null;
			return this;
		}
		public virtual bool Contains(CLHSUIBase ui)
		{
			return ui == this;
		}
		public virtual void Show()
		{
			_Visible = true;
		}
		public virtual void Hide()
		{
			_Visible = false;
		}
        public virtual void SetEnabled(bool data)
        {
            _Enabled = data;
        }
        public virtual bool IsTextBox()
        {
            return false;
        }
    }

    public abstract class CLHSUICaption : CLHSUIBase
    {
        public string m_Caption;

        public CLHSUICaption(CLHSUIGroup owner) : base(owner)
        {
            m_Caption = string.Empty;
        }
    }
}
