/*
 * Animates one on-screen sprite. A template supplies the cells, the texture and the total
 * animation time. Update advances a playing time each frame, maps it to a cell index and pushes
 * that cell's UV offset and scale into the material of an owned CLHSSpriteMesh. Property setters
 * cache their values in fields and forward them to the mesh's GameObject only when a mesh exists,
 * so values set before SetTemplate or InitSpriteMesh are applied when the mesh is created.
 * Rotation is kept relative to the shared camera rotation in CLHSSpriteMesh, and Update re-applies
 * it whenever that rotation or the parent's rotation changes. Attached components are ticked in
 * Update and LateUpdate and dropped when they return false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALDELOR
{
    // Class CLHSSprite : Main program (sprite on the screen)
    public class CLHSSprite : IDisposable, ILHSAvlObject, ILHSSerializable
    {
        // Owner
        private CLHSSpriteManager m_Owner;

        // Parent transform
        private Transform _ParentTransform;

        // 2D Mesh Handling
        private CLHSSpriteMesh _SpriteMesh;

        // Current state
        private float _PlayingTime;                 // Playing time

        // Template
        private CLHSSpriteTemplate _Template;       // Sprite Template

        // Current cell index
        private int _CurrentCellIndex;              // Current Cell Index

        // Local position/size
        private Vector3 _LocalPosition;
        private Vector3 _LocalScale;

        // Rotation value
        private float _RotationValue;

        // rotation
        private Quaternion _ParentRotation = Quaternion.identity;
        /// <summary>
        /// Camera rotation last applied to the mesh; Update compares it with
        /// CLHSSpriteMesh.s_SpriteRotation to detect that the camera has turned.
        /// </summary>
        private Quaternion _MyCameraRotation = Quaternion.identity;
        private Quaternion _LocalRotation = Quaternion.identity;

        /// <summary>
        /// When true, the mesh faces along _Direction via ComputeDirectionalRotation instead of
        /// using _LocalRotation, and the local-rotation setters then only store their value.
        /// </summary>
        private bool _IsDirectionSprite;
        private Vector3 _Direction;

        // Color
        private Color _Color;

        // UV Handling
        private Vector2 _UVOffset;
        /// <summary>
        /// Together with _UVOffset this is measured in cell units, not texture units:
        /// SetupMaterialUV multiplies both by the current cell's UV size.
        /// </summary>
        private Vector2 _UVScale;

        // Enabled flag (false means destroyed)
        public bool m_Enabled;

        // Visible falg ( for displaying )
        private bool _Visible;

        // settings
        public bool m_Loop;
        /// <summary>
        /// m_Paused stops the time advance in Update, but components and rotation still update.
        /// m_PauseAtEnd makes a non-looping animation freeze on its last cell instead of destroying
        /// the sprite. m_Inverse plays the cells in reverse through the m_CurrentCellIndex mapping.
        /// m_Speed scales the per-frame time step.
        /// </summary>
        public bool m_Paused;
        public bool m_PauseAtEnd;
        public bool m_Inverse;
        public float m_Speed;   

        // usually lit
        private bool _Unlit = true;

        // Components
        protected List<CLHSSpriteComponentBase> m_Components = new List<CLHSSpriteComponentBase>();

        // Constructor
        public CLHSSprite(CLHSSpriteManager owner)
        {
            m_Owner = owner;
            // Reset runs while no mesh exists yet, so the property setters here only fill the
            // cached fields.
            Reset();
        }

        // Compute directional rotation
        static Quaternion s_DirectionalSpriteRotation = Quaternion.Euler(90.0f, 270.0f, 0.0f);
        /// <summary>
        /// Builds a world rotation that points the quad along dir. The up hint is the negated
        /// camera forward, and the fixed Euler(90, 270, 0) is applied after LookRotation.
        /// </summary>
        public static Quaternion ComputeDirectionalRotation(Vector3 dir)
        {
            // create up
            Vector3 up = -(CLHSSpriteMesh.s_SpriteRotationMatrix.MultiplyVector(Vector3.forward));
            // If dir is almost parallel to the up hint (|dot| above 0.9999), LookRotation would
            // have no usable up axis, so the camera's up vector is used instead.
            if (Math.Abs(Vector3.Dot(up, dir)) > 0.9999f)
            {
                up = CLHSSpriteMesh.s_SpriteRotationMatrix.MultiplyVector(Vector3.up);
            }

            // create q
            return Quaternion.LookRotation(dir, up) * s_DirectionalSpriteRotation;
        }

        /****************************************************************************************/
        // Attributes
        /****************************************************************************************/
        public Transform m_ParentTransform                  // Get/Set Parent transform
        {
            get { return _ParentTransform; }
            set
            {
                // Acts only on a real change; assigning the same parent again does nothing.
                if (_ParentTransform != value)
                {
                    // set sprite mesh parent
                    if (_SpriteMesh != null)
                    {
                        // Reparenting keeps the object's world placement, so the cached local
                        // position and scale are written again to place it relative to the new
                        // parent.
                        _SpriteMesh.m_Object.transform.parent = value;
                        _SpriteMesh.m_Object.transform.localPosition = _LocalPosition;
                        _SpriteMesh.m_Object.transform.localScale = _LocalScale;

                        _SpriteMesh.SetupRotation(ref _LocalRotation);
                        // Recording the camera rotation here keeps Update from applying the same
                        // rotation again on the next frame.
                        _MyCameraRotation = CLHSSpriteMesh.s_SpriteRotation;
                    }

                    // set parent rotation
                    _ParentRotation = (value != null ? value.rotation : Quaternion.identity);

                    _ParentTransform = value;
                }
            }
        }

        public CLHSSpriteMesh m_SpriteMesh                  // Get Sprite Mesh
        {
            get { return _SpriteMesh; }
        }

        public float m_PlayingTime                          // Get/Set Playing Time
        {
            get { return _PlayingTime; }
            set 
            { 
                // Setting the time jumps the animation and recomputes the cell at once, though
                // SetupCellIndex does nothing while the sprite is hidden or has no template.
                _PlayingTime = value;
                SetupCellIndex();
            }
        }

        public CLHSSpriteTemplate m_Template                // Get Sprite Template
        {
            get { return _Template; }
        }

        public int m_CurrentCellIndex                       // Get/Set Current Cell Index
        {
            // The stored index is in forward order, and with m_Inverse the public index is
            // mirrored. Example with 4 cells: stored 0 reads as 3.
            get { return m_Inverse ? _Template.m_aCells.Length - 1 - _CurrentCellIndex : _CurrentCellIndex; }
            set 
            {
                // Out-of-range values are silently ignored. A template must be set, since
                // _Template is read here without a null check.
                if (value < 0 || value >= _Template.m_aCells.Length)
                    return;

                // Mirror the value back to storage order, e.g. 4 cells, inverse, value 1 stores 2.
                // The UV is sent again only when the stored index changes.
                int ind = m_Inverse ? _Template.m_aCells.Length - 1 - value : value;
                if (ind != _CurrentCellIndex)
                {
                    _CurrentCellIndex = ind;
                    SetupUVWithCellIndex();
                }
                else
                {
                    _CurrentCellIndex = ind;
                }
            }
        }

        public Vector3 m_LocalPosition                  // Get/Set Position
        {
            get { return _LocalPosition; }
            set
            {
                if (_LocalPosition != value)
                {
                    if (_SpriteMesh != null)
                    {
                        _SpriteMesh.m_Object.transform.localPosition = value;
                    }
                    _LocalPosition = value;
                }
            }
        }                     

        public Vector3 m_LocalScale                     // Get/Set Scale
        {
            get { return _LocalScale; }
            set
            {
                if (_LocalScale != value)
                {
                    if (_SpriteMesh != null)
                    {
                        _SpriteMesh.m_Object.transform.localScale = value;
                    }

                    _LocalScale = value;
                }
            }
        }     

        // Rotation value based on z-axis
        public float m_RotationValue
        {
            get { return _RotationValue; }
            set
            {
                // The z angle replaces the whole local rotation, e.g. 90 gives Euler(0, 0, 90).
                // Setting m_LocalRotation directly afterwards does not update _RotationValue.
                _RotationValue = value;
                m_LocalRotation = Quaternion.Euler(0.0f, 0.0f, value);
            }
        }        

        public bool m_IsDirectionSprite                 // Get/Set Direction sprite
        {
            get { return _IsDirectionSprite; }
            set
            {
                if (_IsDirectionSprite != value)
                {
                    _IsDirectionSprite = value;
                    // Switching on uses the current _Direction; switching off restores the
                    // camera-relative local rotation.
                    if (value)
                    {
                        // setup rotation by direction
                        if (_SpriteMesh != null)
                        {
                            _SpriteMesh.SetupRotationWithDirection(ref _Direction);
                        }
                    }
                    else
                    {
                        // setup rotation by local rotation
                        SetupRotation();
                    }
                }
            }
        }

        public Vector3 m_Direction                      // Get/Set Direction
        {
            get { return _Direction; }
            set
            {
                if (_Direction != value)
                {
                    _Direction = value;
                    if (_IsDirectionSprite && _SpriteMesh != null)
                    {
                        _SpriteMesh.SetupRotationWithDirection(ref _Direction);
                    }
                }
            }
        }

        public Quaternion m_LocalRotation                   // Get/Set Rotation
        {
            get { return _LocalRotation; }
            set
            {
                if (_LocalRotation != value)
                {
                    _LocalRotation = value;
                    // In direction mode the new rotation is only stored, and it takes effect when
                    // m_IsDirectionSprite is turned off.
                    if (!_IsDirectionSprite)
                    {
                        SetupRotation();
                    }
                }                
            }
        }

        public Color m_Color                                // get/set Color
        {
            get { return _Color; }
            set
            {
                if (_Color != value)
                {
                    if (_SpriteMesh != null)
                    {
                        // Unlit materials get their tint through emission, as the colour times
                        // grey (0.5), so white gives the same grey that SetUnlit sets. Only the
                        // alpha goes into the base colour, whose RGB stays as SetUnlit left it.
                        if (_Unlit)
                        {
                            _SpriteMesh.m_ObjectRenderer.material.SetColor("_Emission", value * Color.grey);
                            Color c = _SpriteMesh.m_ObjectRenderer.material.color;
                            c.a = value.a;
                            _SpriteMesh.m_ObjectRenderer.material.color = c;
                        }
                        else
                        {
                            // Lit materials take the colour directly as their base colour.
                            _SpriteMesh.m_ObjectRenderer.material.color = value;
                        }
                    }
                    // The colour is stored even without a mesh, so InitSpriteMesh can apply it
                    // later.
                    _Color = value;
                }
            }
        }     

        public Vector2 m_UVOffset                           // Get/Set UV Offset
        {
            get { return _UVOffset; }
            set
            {
                if (_UVOffset != value)
                {
                    _UVOffset = value;
                    // UV offset and scale changes are pushed straight to the material for the
                    // current cell.
                    SetupUVWithCellIndex();
                }
            }
        }

        public Vector2 m_UVScale                            // Get/Set UV Scale
        {
            get { return _UVScale; }
            set
            {
                if (_UVScale != value)
                {
                    _UVScale = value;
                    SetupUVWithCellIndex();
                }
            }
        }

        public bool m_Visible                               // Get Visible State
        {
            get { return _Visible; }
        }

        public bool m_Unlit
        {
            get { return _Unlit; }
            set
            {
                if (_Unlit != value)
                {
                    // The mesh switches its material between the lit and unlit colour setup.
                    if (m_SpriteMesh != null)
                        m_SpriteMesh.m_Unlit = value;

                    _Unlit = value;
                    m_Color = m_Color;
                }
            }
        }

        /****************************************************************************************/
        // Resource management
        /****************************************************************************************/
        public string GetFullFileName(string name)          // Get full file name
        {
            return string.Empty;
        }


        /****************************************************************************************/
        // Implementation
        /****************************************************************************************/
        public bool _Serialize_DontCall_(CLHSSerializerBase ser)
        {
            // Load and save share one sequence of ser.Add calls, so the field order here is the
            // stored format, and both directions must stay identical.
            if (ser.m_IsLoading)
            {
                CLHSIndexedString templname = CLHSIndexedString.s_NullString;
                ser.Add(ref templname);

                // Loading the template first resets the time and cell index and creates the mesh,
                // so the values read next overwrite those defaults.
                SetTemplate(templname);
            }
            else    // for saving
            {
                CLHSIndexedString templname = _Template != null ? _Template.m_Name : CLHSIndexedString.s_NullString;
                ser.Add(ref templname);
            }
            // Time and the raw cell index go straight into fields. The UV is refreshed only by the
            // UV setters below, and only if their values differ.
            ser.Add(ref _PlayingTime).Add(ref _CurrentCellIndex);
            // Position, scale, UV and colour are read into locals and then assigned through their
            // properties so the mesh receives the loaded values. When saving, the same value is
            // written back, and the setter's change check makes that a no-op.
            Vector3 v = _LocalPosition;
            ser.Add(ref v);
            this.m_LocalPosition = v;     // must set with variable for SetupUVWithCellIndex
            v = _LocalScale;
            ser.Add(ref v);
            this.m_LocalScale = v;       
            Vector2 uv = _UVOffset;
            ser.Add(ref uv);
            this.m_UVOffset = uv;
            uv = _UVScale;
            ser.Add(ref uv);
            this.m_UVScale = uv;       
            // Flags and speed are read directly into fields; _Visible is restored without showing
            // or hiding the mesh.
            ser.Add(ref m_Enabled).Add(ref _Visible).Add(ref m_Loop).Add(ref m_Paused).Add(ref m_PauseAtEnd);
            ser.Add(ref m_Inverse).Add(ref m_Speed);
            Color color = _Color;
            ser.Add(ref color);
            this.m_Color = color;

            return true;
        }

        // Release all components
        protected void RemoveAllComponents()
        {
            // Each component is stopped and detached before the list is emptied.
            for (int i = 0; i < m_Components.Count; ++i)
            {
                CLHSSpriteComponentBase cp = m_Components[i];
                cp.Stop();

                cp.ResetMaster();
            }

            m_Components.Clear();
        }

        /****************************************************************************************/
        // Main procedure
        /****************************************************************************************/
        public void Dispose()
        {
            // Components go first, then the mesh's GameObject is destroyed. The sprite needs
            // SetTemplate or InitSpriteMesh before it can draw again.
            RemoveAllComponents();

            if (_SpriteMesh != null)
                _SpriteMesh.Dispose();

            _SpriteMesh = null;
            _Template = null;
        }

        // Reset
        public void Reset()
        {
            // The template is cleared first so the UV setters below skip SetupUVWithCellIndex. The
            // other values go through property setters so that an existing mesh is updated too.
            _Template = null;

            // Direction mode is turned off before rotation is set, so m_LocalRotation takes effect
            // through SetupRotation.
            m_IsDirectionSprite = false;
            m_ParentTransform = null;
            m_LocalScale = Vector3.one;
            m_RotationValue = 0.0f;
            m_LocalRotation = Quaternion.identity;
            _PlayingTime = 0.0f;
            m_UVScale = Vector2.one;
            m_UVOffset = Vector2.zero;
            m_Speed = 1.0f;
            m_Color = Color.white;
            m_Loop = false;
            m_Paused = false;
            m_PauseAtEnd = false;
            m_Inverse = false;
            m_Unlit = true;

            // An existing mesh is kept for reuse but hidden; _Visible itself is not changed here.
            if (_SpriteMesh != null)
                _SpriteMesh.Hide();

            _CurrentCellIndex = 0;
            RemoveAllComponents();
        }

        // SetTemplate
        public void SetTemplate(CLHSSpriteTemplate templ)
        {
            // Restarts time and cell, then creates the mesh if needed and applies the template's
            // texture and first cell.
            _Template = templ;
            _CurrentCellIndex = 0;
            _PlayingTime = 0.0f;

            InitSpriteMesh();

        }

        public void SetTemplate(CLHSIndexedString templname)
        {
            // Looks the template up by name, loading it if needed.
            SetTemplate(CLHSSpriteTemplate.GetOrLoadSpriteTemplate(templname));
        }

        public void SetLocalScale(float sx, float sy)
        {
            // The z scale is fixed to 1.
            m_LocalScale = new Vector3(sx, sy, 1.0f);
        }

        // set render queue
        public void SetRenderQueue(int rqueue)
        {
            if (m_SpriteMesh != null)
                m_SpriteMesh.SetRenderQueue(rqueue);
        }

        // Check sprite mesh
        private void CheckSpriteMesh()
        {
            // Unity reports a destroyed GameObject as null. A wrapper whose object was destroyed
            // elsewhere is therefore dropped, and the next InitSpriteMesh recreates it.
            if (_SpriteMesh != null && _SpriteMesh.m_Object == null)
            {
                _SpriteMesh.Dispose();
                _SpriteMesh = null;
            }
        }

        // Destroy
        public void Destroy()
        {
            // Marks the sprite finished, so Update and LateUpdate then return at once. The mesh is
            // detached from its parent and hidden but not disposed.
            m_Enabled = false;

            m_ParentTransform = null;
            Hide();
        }

        // Setup rotation
        public void SetupRotation()
        {
            // setup rotation
            if (_SpriteMesh != null)
            {
                _SpriteMesh.SetupRotation(ref _LocalRotation);
            }

            // Recorded even without a mesh, so Update stops reporting a camera change.
            _MyCameraRotation = CLHSSpriteMesh.s_SpriteRotation;
        }

        // Force set rotation
        public void ForceSetRotation(Quaternion rotation)
        {
            // SetupRotation puts the camera rotation in front, so storing inverse(camera) *
            // rotation makes the world rotation equal rotation for the current camera. After the
            // camera moves, Update re-applies it relative to the new camera.
            m_LocalRotation = Quaternion.Inverse(CLHSSpriteMesh.s_SpriteRotation) * rotation;
        }

        // Show
        public void Show()
        {
            // The visible flag is set before SetupCellIndex, which skips hidden sprites.
            _Visible = true;

            CheckSpriteMesh();
            if (_SpriteMesh != null)
                _SpriteMesh.Show();

            // paused sprites get no later update, so catch up the cell now
            if (m_Paused)
                SetupCellIndex();
        }

        // Hide
        public void Hide()
        {
            _Visible = false;

            CheckSpriteMesh();
            if (_SpriteMesh != null)
                _SpriteMesh.Hide();
        }

        // Pause
        public void Pause()
        {
            // compute current cell index for pause
            if (!m_Paused)
                SetupCellIndex();

            m_Paused = true;
        }

        // Resume
        public void Resume()
        {
            // Time continues from where it stopped, and the cell is not recomputed until the next
            // Update.
            m_Paused = false;
        }

        // Init Sprite mesh
        public void InitSpriteMesh()
        {
            CheckSpriteMesh();

            // init sprite mesh
            if (_SpriteMesh == null)
            {
                // A fresh mesh gets its material, a single unit quad, the parent and all cached
                // transform, rotation and colour values, because those setters skipped the mesh
                // while it was null.
                _SpriteMesh = new CLHSSpriteMesh();

                _SpriteMesh.m_Unlit = m_Unlit;
                _SpriteMesh.SetupMaterial(m_Unlit, false);

                _SpriteMesh.InitMesh(1, true);
                _SpriteMesh.m_Object.transform.parent = _ParentTransform;

                // set parent rotation
                _ParentRotation = (_ParentTransform != null ? _ParentTransform.rotation : Quaternion.identity);

                _SpriteMesh.m_Object.transform.localPosition = _LocalPosition;
                _SpriteMesh.m_Object.transform.localScale = _LocalScale;
                _SpriteMesh.SetupRotation(ref _LocalRotation);
                _MyCameraRotation = CLHSSpriteMesh.s_SpriteRotation;
                // Reapplying the colour pushes the cached tint into the new material. The stored
                // value is altered first so the setter always runs.
                Color cachedColor = _Color;
                _Color = new Color(cachedColor.r, cachedColor.g, cachedColor.b, cachedColor.a + 1.0f);
                m_Color = cachedColor;

                // Mesh visibility follows _Visible, which Show or Hide may have set before the
                // mesh existed.
                if (_Visible)
                    _SpriteMesh.Show();
                else
                    _SpriteMesh.Hide();
            }
            // Runs for both new and existing meshes. With no template the texture is cleared;
            // otherwise the template's texture and the stored cell are applied.
            if (_Template == null)
            {
                _SpriteMesh.SetTexture(null);
            }
            else        // Update sprite mehsh
            {
                _SpriteMesh.SetTexture(_Template.m_Texture);
                _SpriteMesh.SetupMaterialUV(ref _Template.m_aCells[_CurrentCellIndex], this);
            }
        }

        // same as m_CurrentCellIndex set but for fast
        protected void SetupUVWithCellIndex()
        {
            // Uses the stored forward-order index directly, and does nothing without a template or
            // a mesh.
            if (_Template != null && _SpriteMesh != null)
            {
                _SpriteMesh.SetupMaterialUV(ref _Template.m_aCells[_CurrentCellIndex], this);
            }
        }

        protected void SetupCellIndex()
        {
            if (_Template == null)
                return;

            // Hidden sprites keep their old cell. Show catches up paused sprites, and Update
            // catches up running ones.
            if (!_Visible)
                return;

            int newind = 0;
            // Time is wrapped into one animation period and scaled to cells. Example: m_AnimTime
            // 1.0, 4 cells, time 1.3 gives 0.3 / 1.0 * 4 = 1.2, so cell 1. Zero or negative time
            // gives cell 0.
            if (_PlayingTime > 0.0f)
            {
                newind = (int)((_PlayingTime % _Template.m_AnimTime) / _Template.m_AnimTime * _Template.m_aCells.Length);
            }
            // The clamp guards the top end of the float scaling.
            if (newind >= _Template.m_aCells.Length)
                newind = _Template.m_aCells.Length - 1;

            // Set through the property so m_Inverse mirrors the index and the UV updates only on a
            // change.
            m_CurrentCellIndex = newind;
        }

        // Update
        public virtual void Update()
        {
            if (!m_Enabled)
                return;

            // A component that returns false is stopped and removed, and i is stepped back so the
            // element that shifted into slot i is not skipped.
            for (int i = 0; i < m_Components.Count; ++i)
            {
                CLHSSpriteComponentBase cp = m_Components[i];
                if (!cp.UpdateInSprite())
                {
                    cp.Stop();

                    RemoveComponent(cp);
                    i--;
                }
            }

            // camera rotation handling to adjust sprite directions
            if (m_ParentTransform != null && m_ParentTransform.rotation != _ParentRotation || _MyCameraRotation != CLHSSpriteMesh.s_SpriteRotation)
            {
                // Re-applied when the parent's rotation changed since it was last recorded (when
                // there is a parent), or when the shared camera rotation differs from the one last
                // applied.
                SetupRotation();
                if (m_ParentTransform != null)
                    _ParentRotation = m_ParentTransform.rotation;
            }

            // pause check
            if (m_Paused)
                return;

            // Without a template, or with no cells, the time does not advance.
            if (_Template == null || _Template.m_aCells.Length == 0)
                return;

            // Time advances by the frame delta times m_Speed, so a speed of 2 plays twice as fast.
            _PlayingTime += CLHSTime.s_DeltaTime * m_Speed;

            // check time out
            if (!m_Loop && _PlayingTime >= _Template.m_AnimTime)
            {
                // At the end of a non-looping run, PauseAtEnd parks time in the middle of the last
                // cell, e.g. with 4 cells (4 - 0.5) / 4 = 0.875 of m_AnimTime, which
                // SetupCellIndex maps to cell 3. Leaving the time at m_AnimTime would wrap to cell
                // 0. Without PauseAtEnd the sprite is destroyed.
                if (m_PauseAtEnd)
                {
                    float n = _Template.m_aCells.Length;
                    _PlayingTime = (n - 0.5f) / n * _Template.m_AnimTime;
                    // Pause computes that last cell, because m_Paused is still false at this
                    // point.
                    Pause();
                }
                else
                {
                    Destroy();
                }
                return;
            }

            SetupCellIndex();
        }

        // Update late
        public void LateUpdate()
        {
            if (!m_Enabled)
                return;

            // Same removal rule as in Update, using LateUpdateInSprite.
            for (int i = 0; i < m_Components.Count; ++i)
            {
                CLHSSpriteComponentBase cp = m_Components[i];
                if (!cp.LateUpdateInSprite())
                {
                    cp.Stop();

                    RemoveComponent(cp);
                    i--;
                }
            }
        }

        // Set position
        public void SetPosSizeFromGUIPosSize(Camera camera, ref Rect rect, float zoffset)
        {
            // GUI rects measure y in pixels from the top, while viewport y runs 0..1 from the
            // bottom, so y is flipped. Only the rect's top-left corner becomes the position.
            Vector3 pos = new Vector3(
                rect.x / Screen.width,
                1.0f - rect.y / Screen.height,
                0.0f);



            Vector3 wpos = camera.ViewportToWorldPoint(pos);
            // zoffset is added in world z after the conversion.
            wpos.z += zoffset;

            m_LocalPosition = wpos;

            // World units per pixel for an orthographic camera, whose orthographicSize is half the
            // view height. Example: height 600 and size 5 give 10 / 600, so a 120-pixel-wide rect
            // gets an x scale of 2.
            float kscale = 1.0f / Screen.height * camera.orthographicSize * 2.0f;
            m_LocalScale = new Vector3(rect.width * kscale,
                rect.height * kscale, 1.0f);
        }

        // <summary>
        // Components handling
        // <summary>
        public void ClearAllComponents()
        {
            // Stops and detaches every component, then empties the list.
            for (int i = 0; i < m_Components.Count; ++i)
            {
                CLHSSpriteComponentBase cp = m_Components[i];
                cp.Stop();

                cp.ResetMaster();
            }

            m_Components.Clear();
        }

        public void AddComponent(CLHSSpriteComponentBase component)
        {
            // There is no duplicate check, so adding the same component twice puts it in the list
            // twice.
            component.SetMaster(this);
            m_Components.Add(component);
        }

        public void RemoveComponent(CLHSSpriteComponentBase component)
        {
            component.ResetMaster();
            // List.Remove drops only the first matching entry.
            m_Components.Remove(component);
        }

        public CLHSSpriteComponentBase GetComponent(CLHSIndexedString name)
        {
            // Returns the first component whose type name matches, or null if none does.
            for (int i = 0; i < m_Components.Count; ++i)
            {
                CLHSSpriteComponentBase cp = m_Components[i];
                if (cp.m_Type.m_Name == name)
                    return cp;
            }

            return null;
        }
     }
}
