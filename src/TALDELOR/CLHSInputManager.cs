/*
 * Tracks press state for named on-screen buttons and for global screen touch and escape, turning
 * raw Unity input into pressed, newly pressed and newly released results. Each state keeps an old
 * and a new flag; per-frame updates move new into old and resample, and the edge queries compare
 * the two. The edge queries also copy new into old, so only the first caller after a change sees
 * the edge. UpdateGlobalInput must run once a frame before the static queries, and
 * UpdateAllKeyStatuses once a frame before a manager's buttons are read.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TALDELOR
{
    public class CLHSKeyStatus
    {
        private CLHSInputManager m_InputManager;
        private string _Name;
        private string _KeyName;
        public bool m_Enabled;
        public bool m_OldStatus;
        public bool m_NewStatus;
        public Rect m_TouchRect;
        public Rect m_TouchRectGUI;
        /// <summary>
        /// Where the last hit landed inside the touch rectangle, 0 to 1 on each axis, set by
        /// GetContainedKeyStatus.
        /// </summary>
        public float m_InnerDownX, m_InnerDownY;
        public float m_DownPixelX, m_DownPixelY;

        public string m_Name { get { return _Name; } }
        public string m_KeyName { get { return _KeyName; } }

        /// <summary>
        /// m_TouchRect is in Unity's bottom-up screen pixels, as touch and mouse positions are, and
        /// m_TouchRectGUI flips y for top-down GUI space. Example: on an 800-pixel-high screen, a
        /// rect at y 100 with height 50 gets GUI y 650.
        /// </summary>
        public CLHSKeyStatus(CLHSInputManager inputman, string name, string keyname, float x, float y, float width, float height)
        {
            m_InputManager = inputman;
            _Name = name;
            _KeyName = keyname;
            m_Enabled = true;
            m_TouchRect.Set(CLHSUtilFuncs.GetPixelXPos(x), CLHSUtilFuncs.GetPixelYPos(y), CLHSUtilFuncs.GetPixelWidth(width), CLHSUtilFuncs.GetPixelHeight(height));
            m_TouchRectGUI = m_TouchRect;
            m_TouchRectGUI.y = Screen.height - m_TouchRect.y - m_TouchRect.height;
        }
        public bool GetStatus()
        {
            return m_NewStatus;
        }
        public bool IsDownedNewly()
        {
            // Reading an edge consumes it: a second call in the same frame returns false.
            bool result = (!m_OldStatus && m_NewStatus);
            m_OldStatus = m_NewStatus;
            return result;
        }
        public bool IsUpedNewly()
        {
            bool result = (m_OldStatus && !m_NewStatus);
            m_OldStatus = m_NewStatus;
            return result;
        }
        public void Reset()
        {
            // Old takes the last frame's state and new starts unpressed, until Update or a touch
            // hit sets it again.
            m_OldStatus = m_NewStatus;
            m_NewStatus = false;
        }
        public void Update()
        {
            // A disabled status keeps the false from Reset; with no key name, only touch or mouse
            // hits can press it.
            if (!m_Enabled) return;
            if (!string.IsNullOrEmpty(_KeyName))
            {
                m_NewStatus = Input.GetButton(_KeyName);
            }
        }
    }

    public class CLHSInputManager
    {
        public CLHSInputManager()
        {}

        private LinkedList<CLHSKeyStatus> m_KeyStatuses = new LinkedList<CLHSKeyStatus>();

        private static bool s_IsScreenPushedOld;
        public static bool s_IsScreenPushed;
        public static Vector2 s_ScreenPushPixelPosition = Vector2.zero;
        private static bool s_IsEscapePushedOld;
        private static bool s_IsEscapePushed;

        /// <summary>
        /// Moves the current screen and escape flags into the old ones, then resamples. On phones
        /// any touch that has not ended or been canceled counts as pressed, and the last such touch
        /// sets the position; otherwise the left mouse button is used.
        /// </summary>
        public static void UpdateGlobalInput()
        {
            s_IsScreenPushedOld = s_IsScreenPushed;
            s_IsScreenPushed = false;
            s_IsEscapePushedOld = s_IsEscapePushed;
            s_IsEscapePushed = false;
            if (CLHSSerializerBase.s_IsSmartPhone)
            {
                for (int i = 0; i < Input.touches.Length; ++i)
                {
                    var touch = Input.touches[i];
                    if (touch.phase == TouchPhase.Canceled
                        || touch.phase == TouchPhase.Ended) continue;
                    s_ScreenPushPixelPosition = touch.position;
                    s_IsScreenPushed = true;
                }
            }
            else
            {
                if (Input.GetMouseButton(0))
                {
                    s_ScreenPushPixelPosition = Input.mousePosition;
                    s_IsScreenPushed = true;
                }
            }
    
            if (Input.GetKey(KeyCode.Escape))
            {
                s_IsEscapePushed = true;
            }
        }

        public static bool IsScreenDownedNewly()
        {
            // These consume their edge in the same way as the per-button queries.
            bool result = (!s_IsScreenPushedOld && s_IsScreenPushed);
            s_IsScreenPushedOld = s_IsScreenPushed;
            return result;
        }

        public static bool IsScreenUpedNewly()
        {
            bool result = (s_IsScreenPushedOld && !s_IsScreenPushed);
            s_IsScreenPushedOld = s_IsScreenPushed;
            return result;
        }

        public static bool IsEscapeDownedNewly()
        {
            bool result = (!s_IsEscapePushedOld && s_IsEscapePushed);
            s_IsEscapePushedOld = s_IsEscapePushed;
            return result;
        }

        public static bool IsEscapeUpedNewly()
        {
            // UpdateAllFrameworks reads the escape release every frame no modal window is open, so
            // a later caller in that frame sees no edge.
            bool result = (s_IsEscapePushedOld && !s_IsEscapePushed);
            s_IsEscapePushedOld = s_IsEscapePushed;
            return result;
        }

        public CLHSKeyStatus GetKeyStatus(string name)
        {
            foreach (CLHSKeyStatus status in m_KeyStatuses)
            {
                if (status.m_Name == name) return status;
            }
            return null;
        }

        /// <summary>
        /// Searches from the end, so the status brought to front most recently wins where
        /// rectangles overlap; disabled statuses and rectangles without area are skipped. Example:
        /// a 100 by 50 rect at (200,100) hit at (250,110) gives inner 0.5 and 0.2.
        /// </summary>
        public CLHSKeyStatus GetContainedKeyStatus(ref Vector2 pos)
        {
            for (LinkedListNode<CLHSKeyStatus> removenode = m_KeyStatuses.Last; removenode != null; removenode = removenode.Previous)
            {
                CLHSKeyStatus work = removenode.Value;

                if (!work.m_Enabled) continue;
                if (work.m_TouchRect.width <= 0 || work.m_TouchRect.height <= 0) continue;

                if (work.m_TouchRect.Contains(pos))
                {
                    work.m_InnerDownX = (pos.x - work.m_TouchRect.x) / work.m_TouchRect.width;
                    work.m_InnerDownY = (pos.y - work.m_TouchRect.y) / work.m_TouchRect.height;
                    work.m_DownPixelX = pos.x; work.m_DownPixelY = pos.y;
                    return work;
                }

            }
            return null;
        }

        public void SendToBack(CLHSKeyStatus keystatus)
        {
            // SendToBack moves the status first, where hit tests reach it last; BringToFront moves
            // it last, where they reach it first.
            var node = m_KeyStatuses.Find(keystatus);
            m_KeyStatuses.Remove(node);
            m_KeyStatuses.AddFirst(node);
        }

        public void BringToFront(CLHSKeyStatus keystatus)
        {
            var node = m_KeyStatuses.Find(keystatus);
            m_KeyStatuses.Remove(node);
            m_KeyStatuses.AddLast(node);
        }

        public CLHSKeyStatus GetOrCreateKeyStatus(string name, string keyname, float x, float y, float width, float height)
        {
            // An existing status with this name is returned as it is, ignoring the new key name
            // and rectangle.
            CLHSKeyStatus status = GetKeyStatus(name);
            if (status != null) return status;

            status = new CLHSKeyStatus(this, name, keyname, x, y, width, height);
            m_KeyStatuses.AddLast(status);
            return status;
        }

        public void UpdateAllKeyStatuses()
        {
            // Every status is reset before any is updated, then hits are applied on top, so a
            // button is pressed if its virtual button or a touch or click inside it is down. Each
            // touch presses at most one status, the topmost one hit.
            foreach (CLHSKeyStatus status in m_KeyStatuses)
            {
                status.Reset();
            }
            foreach (CLHSKeyStatus status in m_KeyStatuses)
            {
                status.Update();
            }

            if (CLHSSerializerBase.s_IsSmartPhone)
            {
                for (int i = 0; i < Input.touches.Length; ++i)
                {
                    var touch = Input.touches[i];
                    Vector2 touchpos = touch.position;
                    if (touch.phase == TouchPhase.Canceled
                        || touch.phase == TouchPhase.Ended) continue;
                    CLHSKeyStatus hitStatus = GetContainedKeyStatus(ref touchpos);

                    if (hitStatus != null) hitStatus.m_NewStatus = true;
                }
            }
            else
            {
                if (Input.GetMouseButton(0))
                {
                    m_DownX = Input.mousePosition.x; m_DownY = Input.mousePosition.y;
                    Vector2 mousepos = new Vector2(m_DownX, m_DownY);
                    m_CurrentDownedStatus = GetContainedKeyStatus(ref mousepos);

                    if (m_CurrentDownedStatus != null) m_CurrentDownedStatus.m_NewStatus = true;
                }
            }
        }

        private CLHSKeyStatus m_CurrentDownedStatus;
        private float m_DownX, m_DownY;
    }
}
