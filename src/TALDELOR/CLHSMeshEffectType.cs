/*
 * Defines the mesh effect: the type object creates its templates and instances and moves four
 * event parameters (position, rotation, scale and fade time, in that index order) into and out of
 * an instance. When data is loaded under Unity, the template loads the named game object. Each
 * instance binds its own CLHSGameObject to that template object and hides it until Start. Every
 * update re-parents the object, offsets its transform by the template object's local transform,
 * and fades renderer alpha over the last m_FadeTime seconds of the template's m_Time. Reset puts
 * the alpha back to 1 before the cached renderers are dropped.
 */
using UnityEngine;

namespace TALDELOR
{
    /// <summary>
    /// CLHSMeshEffectType class.
    /// </summary>
    public  class CLHSMeshEffectType : CLHSEffectTypeBase
    {
        public CLHSMeshEffectType(CLHSIndexedString name) : base(name) { }
        public override CLHSEffectTemplateBase _CreateTemplate(CLHSIndexedString name) { return new CTemplate(this, name); }
        public override CLHSEffectBase _CreateInstance(CLHSEffectManager effman) { return new CInstance(this, effman); }

        override public CLHSTunableParameter[] CreateEventParameters()
        {
            // Indices 0 to 3 here must match the indices read and written in SetToEventParameters
            // and GetFromEventParameters.
            var arEventParam = new CLHSTunableParameter[4];
            arEventParam[0] = new CLHSTunableParameter("Position",  CLHSTunableParameter.EParamType.TYPE_VECTOR3);
            arEventParam[1] = new CLHSTunableParameter("Rotation",  CLHSTunableParameter.EParamType.TYPE_QUATERNION);
            arEventParam[2] = new CLHSTunableParameter("Scale",     CLHSTunableParameter.EParamType.TYPE_FLOAT);
            arEventParam[3] = new CLHSTunableParameter("FadeTime",  CLHSTunableParameter.EParamType.TYPE_FLOAT);

            arEventParam[0].SetVector3Data(Vector3.zero);
            arEventParam[1].SetQuaternionData(Quaternion.identity);
            arEventParam[2].SetFloatData(1f);

            return arEventParam;
        }
        override public bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
        {
            // The effect must be this type's CInstance; for any other type the as-cast yields null
            // and the first field access throws.
            var instance = effect as CInstance;
            eventparams[0].SetVector3Data(instance.m_LocalPosition);
            eventparams[1].SetQuaternionData(instance.m_LocalRotation);
            eventparams[2].SetFloatData(instance.m_Scale);
            eventparams[3].SetFloatData(instance.m_FadeTime);
            return true;
        }
        override public bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
        {
            // Copies edited event values back into the instance with the same fixed index layout.
            var instance = effect as CInstance;
            instance.m_LocalPosition = eventparams[0].GetVector3Data();
            instance.m_LocalRotation = eventparams[1].GetQuaternionData();
            instance.m_Scale = eventparams[2].GetFloatData();
            instance.m_FadeTime = eventparams[3].GetFloatData();
            return true;
        }

        /// <summary>
        /// CTemplate class.
        /// </summary>
        public new class CTemplate : CLHSEffectTemplateBase
        {
            public CLHSIndexedString m_MeshName;
            public CLHSGameObjectTemplate m_GameObjectTemplate = new CLHSGameObjectTemplate();

            public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type, name) { }

            private bool _CreateMeshInstance()
            {
                // A missing object is reported and makes _SerializeBody return false, which ends
                // the template body load early.
                if( ! m_GameObjectTemplate.LoadGameObject( m_MeshName.GetString() ) )
                {
                    CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR,
                        string.Format("Mesh effect {0} not found.", m_MeshName.GetString()));
                    return false;
                }
                return true;
            }

            protected override bool _SerializeBody(CLHSSerializerBase ser)
            {
                // The mesh name is the only serialized field of this body, so nothing else shifts
                // if loading stops after it.
                ser.Add(ref m_MeshName);

                // The object is loaded only while loading inside Unity; saving, or serializing
                // outside Unity, reads or writes only the name.
                if( ser.m_IsLoading && CLHSSerializerBase.s_IsUnity)
                {
                    if( ! _CreateMeshInstance() ) return false;
                }
                return true;
            }

            public override void ClearAvlObjects()
            {
                m_GameObjectTemplate.ClearAvlObjects();
            }

            public override void Dispose()
            {
                m_GameObjectTemplate.Dispose();
                base.Dispose();
            }
        };

        /// <summary>
        /// CInstance class.
        /// </summary>
        public new class CInstance : CLHSEffectBase
        {
            public Vector3 m_LocalPosition;
            public Quaternion m_LocalRotation;
            /// <summary>
            /// Uniform scale: all three axes of localScale are set from this one value.
            /// </summary>
            public float m_Scale = 1f;
            /// <summary>
            /// Seconds before the template's m_Time at which alpha starts falling; 0 or less means
            /// no gradual fade.
            /// </summary>
            public float m_FadeTime;
            CLHSGameObject m_GameObject = new CLHSGameObject();

            /// <summary>
            /// Both arrays are filled in SetTemplate and cleared in Reset and Dispose, so they are
            /// null whenever no template is bound.
            /// </summary>
            ParticleEmitter[] m_aParticleEmitters = null;
            Renderer[] m_aRenderers = null;

            public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman) { }
            public override void Dispose()
            {
                base.Dispose();
                m_aParticleEmitters = null;
                m_aRenderers = null;
                m_GameObject.Dispose();
            }
            public override void Stop()
            {
                base.Stop();
                // Detaching keeps the stopped object from following its old parent;
                // _UpdateInternel re-parents it to m_ParentTransform on the next update.
                if(m_GameObject.m_GameObject != null) m_GameObject.m_GameObject.transform.parent = null;
            }

            public override void Reset()
            {
                m_GameObject.Reset();

                // 렌더러 처리
                var t = m_Template as CLHSMeshEffectType.CTemplate;
                // Alpha is restored only when it may have been changed: with a positive fade time,
                // or once the template duration has passed, when alpha is forced to 0. This must
                // run before 168 clears the renderer list.
                if (m_FadeTime > 0.0f || (t != null && t.m_Time > 0f && m_CurrentTime > t.m_Time))
                {
                    if (m_aRenderers != null)
                    {
                        for (int i = 0; i < m_aRenderers.Length; i++)
                        {
                            Color col = m_aRenderers[i].material.color;
                            col.a = 1.0f;
                            m_aRenderers[i].material.color = col;
                        }
                    }
                }

                m_aParticleEmitters = null;
                m_aRenderers = null;
                base.Reset();

                m_LocalPosition = Vector3.zero;
                m_LocalRotation = Quaternion.identity;
                m_Scale = 1f;
            }
            public override void SetTemplate(CLHSEffectTemplateBase templ)
            {
                if (templ == null) return;
                base.SetTemplate(templ);
                
                //  Will be activated by CEffectManager
                var t = templ as CLHSMeshEffectType.CTemplate;
                // templ must be this type's CTemplate; any other type gives null here and the next
                // call throws.
                m_GameObject.SetTemplate(t.m_GameObjectTemplate);

                // 파티클 이미터와 랜더러 정보를 따로 담아둔다
                m_aParticleEmitters = m_GameObject.m_GameObject.GetComponentsInChildren<ParticleEmitter>(true);
                // Passing true also collects inactive children, which matters because the object
                // is hidden right below.
                m_aRenderers        = m_GameObject.m_GameObject.GetComponentsInChildren<Renderer>(true);

                // Stays hidden until Start has positioned it and calls Show.
                this.Hide();
            }

            
            private void _UpdateInternel()
            {
                var obj = m_GameObject.m_GameObject;
                if (obj == null || m_Template == null ) return;

                var t = m_Template as CLHSMeshEffectType.CTemplate;
                //  Update object hierarchy & transform
                if ( obj.transform.parent != m_ParentTransform)
                {
                    obj.transform.parent = m_ParentTransform;
                }

                // The template object's local position is a base offset, and the event position
                // adds to it: template (0,1,0) plus event (2,0,0) gives (2,1,0).
                var newpos = m_LocalPosition + t.m_GameObjectTemplate.m_GameObject.transform.localPosition;
                if ( obj.transform.localPosition != newpos)
                {
                    obj.transform.localPosition = newpos;
                }

                // The event rotation is applied on top of the template object's own local
                // rotation.
                var newrot = m_LocalRotation * t.m_GameObjectTemplate.m_GameObject.transform.localRotation;
                if ( obj.transform.localRotation != newrot)
                {
                    obj.transform.localRotation = newrot;
                }

                // Only x is compared, which is enough because scale is always written as
                // Vector3.one * m_Scale.
                if ( obj.transform.localScale.x != m_Scale)
                {
                    obj.transform.localScale = Vector3.one * m_Scale;
                }

                // Fade window example: m_Time 2 and m_FadeTime 0.5 start the fade after 1.5
                // seconds; at 1.75, alpha = 1 - (1.75 - 1.5) / 0.5 = 0.5. With no fade time, alpha
                // jumps to 0 once m_Time has passed.
                if ( t.m_Time > 0f && m_CurrentTime > t.m_Time - m_FadeTime &&
                     m_aRenderers != null)
                {
                    float fAlpha = (m_FadeTime <= 0.0f ? 0f :
                                   (1f - ((m_CurrentTime - (t.m_Time - m_FadeTime)) / m_FadeTime)));
                    for( int i = 0;  i < m_aRenderers.Length; ++i)
                    {
                        Color col = m_aRenderers[i].material.color;
                        col.a = fAlpha;
                        m_aRenderers[i].material.color = col;
                    }
                }
            }

            public override void Start()
            {
                base.Start();
                // Transform is applied before Show so the object never appears for a frame at a
                // stale place or under a stale parent.
                _UpdateInternel();
                Show();
            }
            public override void Pause()
            {
                // The guard keeps a repeated Pause from reaching base.Pause again; emitters stop
                // emitting while paused.
                if(m_Paused) return;
                base.Pause();
                if( m_aParticleEmitters != null)
                {
                    for( int i = 0; i < m_aParticleEmitters.Length; ++i)
                    {
                        m_aParticleEmitters[i].emit = false;
                    }
                }
            }
            public override void Resume()
            {
                // Mirrors Pause: it acts only if paused and re-enables emission on every cached
                // emitter.
                if(!m_Paused) return;

                base.Resume();
                if( m_aParticleEmitters != null)
                {
                    for( int i = 0; i < m_aParticleEmitters.Length; ++i)
                    {
                        m_aParticleEmitters[i].emit = true;
                    }
                }
            }
            public override void Show()
            {
                var obj = m_GameObject.m_GameObject;
                if (obj != null) obj.SetActive(true);
            }
            public override void Hide()
            {
                var obj = m_GameObject.m_GameObject;
                if (obj != null) obj.SetActive(false);
            }
            public override bool IsVisible()
            {
                var obj = m_GameObject.m_GameObject;
                // activeInHierarchy is also false when an inactive ancestor hides an object that
                // is itself active.
                return (obj != null) ? obj.activeInHierarchy : false;
            }

            protected override bool _Update()
            {
                // Per-frame work is only the transform and fade pass; returning true does not end
                // the effect here.
                _UpdateInternel();
                return true;
            }

        };


    }
}
