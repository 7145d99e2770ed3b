/*
 * Builds a scrollable NGUI list from a child orthographic camera that looks at a grid of content
 * objects, clipped to a rectangle of a source UI camera and dragged along one axis. The caller
 * adds contents, then calls AddContentsEnded so the grid repositions them. Update keeps the
 * optional scroll bars in step with the camera by measuring the content block in the camera's
 * viewport coordinates, and moves the camera when a bar is changed. LateUpdate pins the background
 * to the camera and, once the grid has laid out, caches each content's world rectangle and toggles
 * contents active by whether they overlap the camera's view. ClearContents and Dispose dispose the
 * contents and reset the scroll state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
    public class CLHSNGUIListView : IDisposable
    {
        /// <summary>
        /// Construction settings, read only by the constructor; m_ViewTopLeft and m_ViewBottomRight
        /// must be set, since the viewport and the view size both come from their local positions.
        /// </summary>
        public class CParam
        {
            public GameObject m_ParentObject;

            public Vector3 m_Position;
            /// <summary>
            /// Depth given to the list camera; because it clears only depth, a higher depth than
            /// the source camera draws the list over what that camera rendered.
            /// </summary>
            public float m_CameraDepth = -10.0f;
            public Vector3 m_GridOffset;

            public bool m_SpringControl;
            public float m_Momentum = 35.0f;

            /// <summary>
            /// Cells per grid line; 0 leaves lines unlimited, and the view-capacity and
            /// content-extent math then treat all contents as a single line.
            /// </summary>
            public int m_ContentsPerLine;
            /// <summary>
            /// True makes the list scroll along x: dragging is limited to x and the grid fills
            /// columns (Vertical arrangement); false scrolls along y and fills rows.
            /// </summary>
            public bool m_Horizental;
            
            public Transform m_ViewTopLeft;
            public Transform m_ViewBottomRight;
            /// <summary>
            /// Size of one grid cell in local units; also the divisor for how many cells fit in the
            /// view.
            /// </summary>
            public Vector2 m_ContentSize = new Vector2(100.0f, 100.0f);

            public UIScrollBar m_HorizentalScrollBar;
            public UIScrollBar m_VerticalScrollBar;

            /// <summary>
            /// Resource name of the texture shown behind the list, loaded once in the constructor.
            /// </summary>
            public string m_BGTextureName;
        };

        /// <summary>
        /// Creates a master object holding the list camera, the contents grid with a hidden helper
        /// child, a background mesh and a background UITexture; uicamera supplies the source camera
        /// whose orthographic size and projection place the viewport.
        /// </summary>
        public CLHSNGUIListView(string name, UICamera uicamera, CParam param)
        {
            // -1 means nothing is selected.
            m_SelectedIndex = -1;

            m_SourceCamera = uicamera.camera;

            m_MasterGameObject = new GameObject(name);
            if (param.m_ParentObject != null)
            {
                CLHSUtilFuncs.AttachToParentWithoutTransformChange(param.m_ParentObject, m_MasterGameObject);
            }
            m_MasterGameObject.transform.localPosition = param.m_Position;
            CLHSNGUIListViewComponent component = m_MasterGameObject.AddComponent<CLHSNGUIListViewComponent>();
            component.m_Owner = this;

            GameObject viewGO = new GameObject(name + "ListViewCamera");
            CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_MasterGameObject, viewGO);

            m_ListViewCamera = viewGO.AddComponent<Camera>();
            m_ListViewCamera.orthographic = true;
            // A clip range of -10 to 10 around the camera keeps both the contents and the
            // background at local z 1 in view.
            m_ListViewCamera.nearClipPlane = -10.0f;
            m_ListViewCamera.farClipPlane = 10.0f;
            // Clearing only depth leaves whatever the source camera drew visible around and behind
            // the list.
            m_ListViewCamera.clearFlags = CameraClearFlags.Depth;
            m_ListViewCamera.depth = param.m_CameraDepth;

            UICamera uiCamera = viewGO.AddComponent<UICamera>();
            uiCamera.touchClickThreshold = 10.0f;
            uiCamera.touchDragThreshold = 10.0f;
            uiCamera.allowMultiTouch = false;

            // UIViewport sets this camera's screen rect from the two corner transforms as seen by
            // the source camera, so the list draws only inside that rectangle.
            UIViewport viewport = viewGO.AddComponent<UIViewport>();
            viewport.sourceCamera = m_SourceCamera;
            viewport.topLeft = param.m_ViewTopLeft;
            viewport.bottomRight = param.m_ViewBottomRight;
            viewport.fullSize = m_SourceCamera.orthographicSize;

            m_DraggableCamera = viewGO.AddComponent<UIDraggableCamera>();
            m_DraggableCamera.rootForBounds = m_MasterGameObject.transform;
            // Zeroing one axis of the drag scale confines dragging to the scroll direction; the
            // other axis gets the source camera's orthographic size.
            if (param.m_Horizental)
            {
                m_DraggableCamera.scale = new Vector2(viewport.fullSize, 0);
            }
            else
            {
                m_DraggableCamera.scale = new Vector2(0, viewport.fullSize);
            }
            
            m_DraggableCamera.enabled = true;

            m_DraggableCamera.smoothDragStart = false;
            // With spring enabled the camera springs back inside the bounds of rootForBounds after
            // a drag; the scroll handlers do nothing while that SpringPosition runs.
            m_DraggableCamera.dragEffect = param.m_SpringControl ? UIDragObject.DragEffect.MomentumAndSpring : UIDragObject.DragEffect.Momentum;
            m_DraggableCamera.momentumAmount = param.m_Momentum;
        
            GameObject listGO = new GameObject(name + "Contents");
            CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_MasterGameObject, listGO);
            listGO.transform.localPosition = param.m_GridOffset;

            m_ListGrid = listGO.AddComponent<UIGrid>();
            
            m_ListGrid.sorted = false;
            m_ListGrid.maxPerLine = param.m_ContentsPerLine;
            // A horizontally scrolling list fills columns and a vertical one fills rows, so the
            // content grows along the drag axis.
            m_ListGrid.arrangement = param.m_Horizental ? UIGrid.Arrangement.Vertical : UIGrid.Arrangement.Horizontal;
            m_ListGrid.cellWidth = param.m_ContentSize.x;
            m_ListGrid.cellHeight = param.m_ContentSize.y;

            UIPanel panel = listGO.AddComponent<UIPanel>();
            panel.depth = 0;

            // Hidden helper under the grid; ComputeContentsRect moves it to grid-local points to
            // read their world position, and ContentsIsRealigned re-parents it after detaching the
            // grid's children.
            m_InternalUpdateObject = new GameObject("dummy");
            m_InternalUpdateObject.transform.parent = m_ListGrid.transform;
            m_InternalUpdateObject.SetActive(false);

            m_HorizentalScrollBar = param.m_HorizentalScrollBar;
            m_VerticalScrollBar = param.m_VerticalScrollBar;
            m_LastHorizentalScrollValue = m_LastVerticalScrollValue = 0.0f;

            // View size comes from the corner transforms' local positions, with x growing to the
            // right and y growing upward.
            float listViewWidth = param.m_ViewBottomRight.localPosition.x - param.m_ViewTopLeft.localPosition.x;
            float listViewHeight = param.m_ViewTopLeft.localPosition.y - param.m_ViewBottomRight.localPosition.y;

            // Cells that fit in the view: full lines across the scroll axis times cells per line,
            // or, with unlimited lines, the cells along the single line. Example: a vertical list
            // with a 300×400 view, 100×100 cells and 3 per line holds (int)(400/100)×3 = 12.
            if (m_ListGrid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                if (m_ListGrid.maxPerLine > 0)
                {
                    m_NumContentsInView = (int)(listViewHeight / param.m_ContentSize.y)
                        * m_ListGrid.maxPerLine;
                }
                else
                {
                    m_NumContentsInView = (int)(listViewWidth / param.m_ContentSize.x);
                }
            }
            else
            {
                if (m_ListGrid.maxPerLine > 0)
                {
                    m_NumContentsInView = (int)(listViewWidth / param.m_ContentSize.x)
                        * m_ListGrid.maxPerLine;
                }
                else
                {
                    m_NumContentsInView = (int)(listViewHeight / param.m_ContentSize.y);
                }
            }

            // A one-sprite mesh at local z 1, scaled to the view size plus 20 units in each
            // dimension, shows the background texture; LateUpdate keeps it centered on the camera.
            m_BGMesh = new CLHSSpriteMesh();
            m_BGMesh.InitMesh(1, true);
            m_BGMesh.SetupMaterial(false, false);

            CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_MasterGameObject, m_BGMesh.m_Object);
            m_BGMesh.m_ObjectRenderer.material.mainTexture = 
                CLHSUtilFuncs.LoadResource<Texture2D>(param.m_BGTextureName);
            m_BGMesh.m_Object.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
            m_BGMesh.m_Object.transform.localScale = new Vector3(listViewWidth + 20, listViewHeight + 20, 1.0f);

            // A second background as a UITexture sized to the view with the same texture, fixed at
            // the master's origin rather than following the camera.
            m_VirtualBG = new GameObject(name + "BG");
            CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_MasterGameObject, m_VirtualBG);
            m_VirtualBG.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
            UITexture uiTexture = m_VirtualBG.AddComponent<UITexture>();
            uiTexture.width = (int)listViewWidth;
            uiTexture.height = (int)listViewHeight;
            uiTexture.mainTexture = m_BGMesh.m_ObjectRenderer.material.mainTexture;
        }

        /// <summary>
        /// Drops the references, disposes the background mesh and the contents, then destroys the
        /// master object with its children. ClearContents runs before the master is destroyed
        /// because its Update call reads m_MasterGameObject; with the camera and scroll bars
        /// already null it only clears the contents.
        /// </summary>
        public virtual void Dispose()
        {
            m_ListViewCamera = null;
            m_DraggableCamera = null;
            m_ListGrid = null;
            m_InternalUpdateObject = null;
            m_VirtualBG = null;

            if (m_BGMesh != null)
            {
                m_BGMesh.Dispose();
            }
            m_BGMesh = null;
            m_HorizentalScrollBar = m_VerticalScrollBar = null;

            ClearContents();

            CLHSUtilFuncs.DestroyGameObject(ref m_MasterGameObject);
        }

        /// <summary>
        /// Stops any spring animation on the drag camera so it cannot pull the camera back, then
        /// returns the camera to local y 0; x is left to the caller.
        /// </summary>
        public void ResetListViewCamera()
        {
            if (m_DraggableCamera != null)
            {
                SpringPosition sp = m_DraggableCamera.GetComponent<SpringPosition>();
                if (sp != null)
                {
                    sp.enabled = false;
                }
            }
    
            if (m_ListViewCamera != null)
            {
                Vector3 pos = m_ListViewCamera.transform.localPosition;
                pos.y = 0.0f;
                m_ListViewCamera.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// Disposes every content, clears the selection, returns the camera to local x and y 0,
        /// then runs Update so that, while the list is active, the scroll bars show full size at
        /// value 1.
        /// </summary>
        public void ClearContents()
        {
            for (int i = 0; i < m_Contents.Count; ++i)
            {
                m_Contents[i].Dispose();
            }
            m_Contents.Clear();
            m_SelectedIndex = -1;

            // リストビューのスクロールを初期化
            ResetListViewCamera();
            if (m_ListViewCamera != null)
            {
                Vector3 pos = m_ListViewCamera.transform.localPosition;
                pos.x = 0.0f;
                m_ListViewCamera.transform.localPosition = pos;
            }

            Update();
        }

        public int GetNumContents()
        {
            return m_Contents.Count;
        }

        public CLHSNGUIListContentBase GetContent(int index)
        {
            // An out-of-range index returns null instead of throwing.
            if (index < 0 || index >= m_Contents.Count)
                return null;

            return m_Contents[index];
        }

        /// <summary>
        /// Gives the content a UIDragCamera aimed at this list's drag camera, so dragging the
        /// content scrolls the list, and parents it under the grid. The grid is not repositioned
        /// here; call AddContentsEnded after adding.
        /// </summary>
        public void AddContent(CLHSNGUIListContentBase content)
        {
            GameObject contentGO = content.GetContentGameObject();

            UIDragCamera uiDragStub = contentGO.GetComponent<UIDragCamera>();
            if (uiDragStub == null)
            {
                uiDragStub = contentGO.AddComponent<UIDragCamera>();
            }
            uiDragStub.draggableCamera = m_DraggableCamera;

            CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_ListGrid.gameObject, contentGO);

            m_Contents.Add(content);
        }

        public void SetActive(bool data)
        {
            m_MasterGameObject.SetActive(data);
        }

        /// <summary>
        /// ビューの指定のインデックスを選択する
        /// </summary>
        /// <param name="index">指定のインデックス</param>
        public virtual void ChangeSelectedIndex(int index)
        {
            // Any out-of-range index, including any index on an empty list, sets the selection to
            // -1 instead of failing.
            if (index < 0 || index >= m_Contents.Count)
            {
                m_SelectedIndex = -1;
                return;
            }

            m_SelectedIndex = index;
        }

        #region Update 関連
        /// <summary>
        /// Returns the corners of the whole content block in the list camera's viewport
        /// coordinates, where 0 to 1 is the visible range on each axis. Needs at least one content,
        /// whose local position is taken as the center of the first cell. Lines = ceil(count /
        /// maxPerLine), each maxPerLine cells long; 7 contents at 3 per line give 3 lines of 3.
        /// With no limit it is one line of count cells. In the Vertical arrangement lines become
        /// columns, so the two counts swap axes.
        /// </summary>
        void ComputeContentsRect(out Vector3 topleft, out Vector3 bottomright)
        {
            Vector3 topLeftPosition = m_Contents[0].GetContentGameObject().transform.localPosition;
            topLeftPosition.x -= m_ListGrid.cellWidth / 2.0f;
            topLeftPosition.y += m_ListGrid.cellHeight / 2.0f;
            // The helper turns the grid-local corner into a world position that the camera can
            // project.
            m_InternalUpdateObject.transform.localPosition = topLeftPosition;
            topleft = m_ListViewCamera.WorldToViewportPoint(m_InternalUpdateObject.transform.position);

            int numX, numY;
            if (m_ListGrid.maxPerLine > 0)
            {
                numY = m_Contents.Count / m_ListGrid.maxPerLine;
                if (m_Contents.Count % m_ListGrid.maxPerLine != 0)
                {
                    ++numY;
                }
                numX = m_ListGrid.maxPerLine;
            }
            else
            {
                numY = 1;
                numX = m_Contents.Count;
            }

            if (m_ListGrid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                topLeftPosition.x += m_ListGrid.cellWidth * numX;
                topLeftPosition.y -= m_ListGrid.cellHeight * numY;
            }
            else
            {
                topLeftPosition.x += m_ListGrid.cellWidth * numY;
                topLeftPosition.y -= m_ListGrid.cellHeight * numX;
            }

            m_InternalUpdateObject.transform.localPosition = topLeftPosition;
            bottomright = m_ListViewCamera.WorldToViewportPoint(m_InternalUpdateObject.transform.position);
        }

        /// <summary>
        /// Runs only while the list is active in the hierarchy. A bar value that differs from the
        /// one recorded last time was changed elsewhere, so momentum is stopped and the camera is
        /// moved to match. The bars are then recomputed from where the contents sit in the
        /// viewport, and the new values are recorded.
        /// </summary>
        public virtual void Update()
        {
            if (!m_MasterGameObject.activeInHierarchy) return;

            if (m_HorizentalScrollBar != null && m_LastHorizentalScrollValue != m_HorizentalScrollBar.value)
            {
                // 強制的に移動を止める
                m_DraggableCamera.currentMomentum = Vector2.zero;
                HorizentalScrollValueChanged();
            }

            if (m_VerticalScrollBar != null && m_LastVerticalScrollValue != m_VerticalScrollBar.value)
            {
                // 強制的に移動を止める
                m_DraggableCamera.currentMomentum = Vector2.zero;
                VerticalScrollValueChanged();
            }

            // コンテンツ無しの場合は処理を行わない
            if (m_Contents.Count == 0)
            {
                if (m_HorizentalScrollBar != null)
                {
                    m_HorizentalScrollBar.barSize = 1.0f;
                    m_HorizentalScrollBar.value = 1.0f;
                    m_LastHorizentalScrollValue = m_HorizentalScrollBar.value;
                }

                if (m_VerticalScrollBar != null)
                {
                    m_VerticalScrollBar.barSize = 1.0f;
                    m_VerticalScrollBar.value = 1.0f;
                    m_LastVerticalScrollValue = m_VerticalScrollBar.value;
                }

                return;
            }

            Vector3 topleft, bottomright;
            ComputeContentsRect(out topleft, out bottomright);
            if (m_HorizentalScrollBar != null)
            {
                // The extent is measured in view widths: the view always spans 0 to 1, widened by
                // content past either side. Bar size is its inverse, and value is 1 with the left
                // edge shown and 0 at the right end. Example: content from -0.5 to 1.5 gives size
                // 1/2 and value 1 + (-0.5)/(2 - 1) = 0.5; content from -1 to 1 gives 0.
                float left = Math.Min(0.0f, topleft.x);
                float right = Math.Max(1.0f, bottomright.x);

                float barSize = 1.0f / (right - left);
                // Content that fits the view (extent 1) shows a full bar at value 1; this branch
                // also keeps the value formula from dividing by zero at that extent.
                if (barSize >= 1.0f)
                {
                    m_HorizentalScrollBar.barSize = 1.0f;
                    m_HorizentalScrollBar.value = 1.0f;
                }
                else
                {
                    m_HorizentalScrollBar.barSize = barSize;
                    m_HorizentalScrollBar.value = 1.0f + (left / (right - left - 1.0f));
                }

                m_LastHorizentalScrollValue = m_HorizentalScrollBar.value;
            }

            if (m_VerticalScrollBar != null)
            {
                // Vertical counterpart using the bottom edge: value is 1 when the content's bottom
                // is in view and 0 when its top edge is at the top of the view; content from -1 to
                // 1 gives 1 + (-1)/(2 - 1) = 0.
                float bottom = Math.Min(0.0f, bottomright.y);
                float top = Math.Max(1.0f, topleft.y);
                
                float barSize = 1.0f / (top - bottom);
                if (barSize >= 1.0f)
                {
                    m_VerticalScrollBar.barSize = 1.0f;
                    m_VerticalScrollBar.value = 1.0f;
                }
                else
                {
                    m_VerticalScrollBar.barSize = barSize;
                    m_VerticalScrollBar.value = 1.0f + (bottom / (top - bottom - 1.0f));
                }

                m_LastVerticalScrollValue = m_VerticalScrollBar.value;
            }
        }

        /// <summary>
        /// Culls contents outside the camera's view by toggling their active state. World
        /// rectangles, one cell around each content's origin, are computed once the grid has
        /// finished repositioning and reused until AddContentsEnded invalidates them; scrolling
        /// moves the camera rather than the contents, so they stay valid. The view is the world
        /// rectangle between the screen corners projected through the list camera.
        /// </summary>
        public void UpdateContentsVisible()
        {
            // Waits while the grid still has a reposition pending, so the rectangles come from
            // final positions.
            if (!m_WorldRectComputed && !m_ListGrid.repositionNow)
            {
                for (int i = 0; i < m_Contents.Count; ++i)
                {
                    CLHSNGUIListContentBase item = m_Contents[i];
                    GameObject contentGO = item.GetContentGameObject();

                    // The corners are built in the content's local space and transformed, so the
                    // content's own scale and its parents' transforms size the rectangle.
                    Vector3 localLt = Vector3.zero;
                    localLt.x -= m_ListGrid.cellWidth / 2.0f;
                    localLt.y -= m_ListGrid.cellHeight / 2.0f;
                    Vector3 localRb = Vector3.zero;
                    localRb.x += m_ListGrid.cellWidth / 2.0f;
                    localRb.y += m_ListGrid.cellHeight / 2.0f;

                    localLt = contentGO.transform.localToWorldMatrix.MultiplyPoint(localLt);
                    localRb = contentGO.transform.localToWorldMatrix.MultiplyPoint(localRb);

                    item.m_WorldRect = new Rect(localLt.x, localLt.y, localRb.x - localLt.x, localRb.y - localLt.y);
                }
                m_WorldRectComputed = true;
            }

            if (m_WorldRectComputed)
            {
                Vector3 pos1 = m_ListViewCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
                Vector3 pos2 = m_ListViewCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

                Rect scissior = new Rect(pos1.x, pos1.y, pos2.x - pos1.x, pos2.y - pos1.y);

                for (int i = 0; i < m_Contents.Count; ++i)
                {
                    CLHSNGUIListContentBase item = m_Contents[i];
                    GameObject contentGO = item.GetContentGameObject();

                    bool nowVisible;
                    if (CLHSUtilFuncs.IsIntersect(ref scissior, ref item.m_WorldRect))
                    {
                        nowVisible = true;
                    }
                    else
                    {
                        nowVisible = false;
                    }

                    // SetActive is called only when the state changes.
                    if (nowVisible != contentGO.activeSelf)
                    {
                        contentGO.SetActive(nowVisible);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the background mesh to the camera's x and y, keeping its z, so it stays behind the
        /// view wherever the list has scrolled, then updates content visibility.
        /// </summary>
        public virtual void LateUpdate()
        {
            // 背景の transform をカメラにあわせる
            Vector3 bgpos = m_BGMesh.m_Object.transform.position;
            bgpos.x = m_ListViewCamera.transform.position.x;
            bgpos.y = m_ListViewCamera.transform.position.y;
            m_BGMesh.m_Object.transform.position = bgpos;

            UpdateContentsVisible();
        }

        public void OnRenderObject()
        {
        }
        #endregion

        #region Scroll 関連
        /// <summary>
        /// Moves the camera so the content sits where the horizontal bar's value puts it, the
        /// inverse of Update's mapping. Does nothing with no contents, no bar, a running spring, or
        /// content that fits the view. The wanted left edge is (value - 1) × (extent - 1), and the
        /// viewport center shifts by its difference from the current left edge. Example: at the
        /// start (left 0, extent 2), value 0 wants left -1, so the center moves to viewport x 1.5,
        /// one view width right.
        /// </summary>
        protected void HorizentalScrollValueChanged()
        {
            // コンテンツ無い場合はなにも行わない
            if (m_Contents.Count == 0)
                return;

            if (m_HorizentalScrollBar == null)
                return;

            SpringPosition sp = m_DraggableCamera.GetComponent<SpringPosition>();
            if (sp != null && sp.enabled)
                return;

            Vector3 topleft, bottomright;
            ComputeContentsRect(out topleft, out bottomright);
            float offsetMin = Math.Min(0.0f, topleft.x);
            float offsetMax = Math.Max(1.0f, bottomright.x);

            float left = offsetMin;
            float width = offsetMax - offsetMin;
            if (width <= 1.0f)
                return;


            offsetMin = (m_HorizentalScrollBar.value - 1.0f) * (width - 1.0f);
            Vector3 pos = new Vector3(0.5f - (offsetMin - left), 0.5f, 0.0f);
            float newx = m_ListViewCamera.ViewportToWorldPoint(pos).x;
            Vector3 re = m_ListViewCamera.transform.position;
            re.x = newx;
            m_ListViewCamera.transform.position = re;
        }

        /// <summary>
        /// Vertical counterpart using the bottom edge: the wanted bottom is (value - 1) × (extent -
        /// 1). Example: content from -1 to 1 with the bar set to 1 wants bottom 0, so the center
        /// moves to viewport y -0.5 and the camera moves one view height down.
        /// </summary>
        protected void VerticalScrollValueChanged()
        {
            // コンテンツ無い場合はなにも行わない
            if (m_Contents.Count == 0)
                return;

            if (m_VerticalScrollBar == null)
                return;

            SpringPosition sp = m_DraggableCamera.GetComponent<SpringPosition>();
            if (sp != null && sp.enabled)
                return;

            Vector3 topleft, bottomright;
            ComputeContentsRect(out topleft, out bottomright);
            float offsetMin = Math.Min(0.0f, bottomright.y);
            float offsetMax = Math.Max(1.0f, topleft.y);

            float bottom = offsetMin;
            float height = offsetMax - offsetMin;
            if (height <= 1.0f)
                return;

            offsetMin = (m_VerticalScrollBar.value - 1.0f) * (height - 1.0f);
            Vector3 pos = new Vector3(0.5f, 0.5f - (offsetMin - bottom), 0.0f);
            float newy = m_ListViewCamera.ViewportToWorldPoint(pos).y;
            Vector3 re = m_ListViewCamera.transform.position;
            re.y = newy;
            m_ListViewCamera.transform.position = re;
        }
        #endregion

        /// <summary>
        /// スクロールビューを初期化
        /// </summary>
        public void InitScrollValue()
        {
            // Writes back the values Update last recorded, discarding any change made to the bars
            // since, then lets Update recompute them; because the values match the recorded ones,
            // the camera is not moved.
            if (m_HorizentalScrollBar != null)
            {
                m_HorizentalScrollBar.value = m_LastHorizentalScrollValue;
            }

            if (m_VerticalScrollBar != null)
            {
                m_VerticalScrollBar.value = m_LastVerticalScrollValue;
            }
            
            Update();
        }

        #region UIGrid へのアクセス
        /// <summary>
        /// Rebuilds the grid's children: all are detached, the helper goes back first, then each
        /// content in list order, made active in case culling hid it. This way the unsorted grid
        /// lays them out in m_Contents order when AddContentsEnded requests a reposition.
        /// </summary>
        protected void ContentsIsRealigned()
        {
            this.m_ListGrid.transform.DetachChildren();
            m_InternalUpdateObject.transform.parent = m_ListGrid.transform;

            for (int i = 0; i < m_Contents.Count; ++i)
            {
                GameObject item = m_Contents[i].GetContentGameObject();
                item.SetActive(true);
                item.transform.parent = m_ListGrid.gameObject.transform;
            }

            AddContentsEnded();
        }

        /// <summary>
        /// Requests a grid reposition and invalidates the cached content rectangles;
        /// UpdateContentsVisible rebuilds them once the grid has cleared repositionNow.
        /// </summary>
        public void AddContentsEnded()
        {
            m_ListGrid.repositionNow = true;

            // リピジションを反映したいお
            m_WorldRectComputed = false;
        }
        #endregion

        /// <summary>
        /// Projects the view's corner transforms through the source camera to get the view's screen
        /// rectangle, with y measured from the top of the screen. It passes that rectangle, the
        /// list's UICamera and the current font to AddOrChangeALLGUIText for everything under the
        /// master object.
        /// </summary>
        public void AddOrChangeALLGUITextForListView()
        {
            // リストビューのサイズの取得
            UIViewport v = m_ListViewCamera.gameObject.GetComponent<UIViewport>();
            Rect bounds;
            {
                Vector3 p = m_SourceCamera.WorldToScreenPoint(v.topLeft.position);
                Vector3 q = m_SourceCamera.WorldToScreenPoint(v.bottomRight.position);

                // ビューポートのスクリーン座標の計算
                bounds = new Rect(p.x, Screen.height - p.y, q.x - p.x, p.y - q.y);
            }

            CLHSNGUIFuncs.AddOrChangeALLGUIText(m_MasterGameObject, m_ListViewCamera.GetComponent<UICamera>(),
                CLHSNGUIFuncs.s_CurrentGUIFont, bounds);
        }

        /// <summary>
        /// Camera that renders and scrolls the list; its position is the scroll state.
        /// </summary>
        public Camera m_ListViewCamera { get; protected set; }

        /// <summary>
        /// Selected index, -1 for none.
        /// </summary>
        public int m_SelectedIndex { get; protected set; }

        protected GameObject m_MasterGameObject;

        protected Camera m_SourceCamera;
        protected GameObject m_VirtualBG;
        protected CLHSSpriteMesh m_BGMesh;

        protected UIDraggableCamera m_DraggableCamera;
        protected UIGrid m_ListGrid;

        protected UIScrollBar m_HorizentalScrollBar;
        protected UIScrollBar m_VerticalScrollBar;

        protected GameObject m_InternalUpdateObject;
        /// <summary>
        /// Contents in insertion order; ClearContents disposes them.
        /// </summary>
        protected List<CLHSNGUIListContentBase> m_Contents = new List<CLHSNGUIListContentBase>();

        /// <summary>
        /// Cells that fit in the view, computed once in the constructor.
        /// </summary>
        protected int m_NumContentsInView;

        /// <summary>
        /// True while each content's m_WorldRect matches the current layout; cleared by
        /// AddContentsEnded.
        /// </summary>
        bool m_WorldRectComputed;

        /// <summary>
        /// Bar values written by the last Update; a bar value that differs means the bar was
        /// changed elsewhere.
        /// </summary>
        protected float m_LastHorizentalScrollValue;
        protected float m_LastVerticalScrollValue;
    }
}
