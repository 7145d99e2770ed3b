/*
 * Defines the particle effect: the type object creates templates and instances and moves two event
 * parameters, position and scale, into and out of an instance. When data is loaded under Unity,
 * the template loads the named particle object, and it also stores an emit time. An instance binds
 * its CLHSGameObject to that template object and pauses emission until Start. Start resets the
 * emit timer, places and shows the object, and turns emission on with sizes and velocities taken
 * from the template's emitter times m_Scale. Each update re-places the object and turns emission
 * off once the emit time is reached.
 */
using UnityEngine;

namespace TALDELOR
{
    /// <summary>
    /// CLHSParticleEffectType class.
    /// </summary>
    public  class CLHSParticleEffectType : CLHSEffectTypeBase
    {
        public CLHSParticleEffectType(CLHSIndexedString name) : base(name) { }
        public override CLHSEffectTemplateBase _CreateTemplate(CLHSIndexedString name) { return new CTemplate(this, name); }
        public override CLHSEffectBase _CreateInstance(CLHSEffectManager effman) { return new CInstance(this, effman); }

        override public CLHSTunableParameter[] CreateEventParameters()
        {
            // Indices 0 and 1 must match those used in SetToEventParameters and
            // GetFromEventParameters.
            var arEventParam = new CLHSTunableParameter[2];
            arEventParam[0] = new CLHSTunableParameter("Position",  CLHSTunableParameter.EParamType.TYPE_VECTOR3);
            arEventParam[1] = new CLHSTunableParameter("Scale",     CLHSTunableParameter.EParamType.TYPE_FLOAT);

            arEventParam[0].SetVector3Data(Vector3.zero);
            arEventParam[1].SetFloatData(1f);

            return arEventParam;
        }
        override public bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
        {
            // The effect must be this type's CInstance; otherwise the as-cast gives null and the
            // field access throws.
            var instance = effect as CInstance;
            eventparams[0].SetVector3Data( instance.m_LocalPosition );
            eventparams[1].SetFloatData( instance.m_Scale );
            return true;
        }
        override public bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
        {
            var instance = effect as CInstance;
            instance.m_LocalPosition = eventparams[0].GetVector3Data();
            instance.m_Scale = eventparams[1].GetFloatData();
            return true;
        }

        /// <summary>
        /// CTemplate class.
        /// </summary>
        public new class CTemplate : CLHSEffectTemplateBase
        {
            public CLHSIndexedString m_ParticleName;
            public float m_EmitTime;

            public CLHSGameObjectTemplate m_GameObjectTemplate = new CLHSGameObjectTemplate();


            public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type, name) { }

            private bool _CreateParticle()
            {
                // A missing particle object is reported, and _SerializeBody then returns false.
                if( ! m_GameObjectTemplate.LoadGameObject( m_ParticleName.GetString() ) )
                {
                    CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR,
                        string.Format("Particle {0} not found.", m_ParticleName.GetString()));
                    return false;
                }
                return true;
            }

            protected override bool _SerializeBody(CLHSSerializerBase ser)
            {
                ser.Add(ref m_ParticleName);

                // The object is loaded between the name and m_EmitTime, so a failed load returns
                // before m_EmitTime is read. Field order must match the order of the stored data.
                if( ser.m_IsLoading && CLHSSerializerBase.s_IsUnity)
                {
                    if( ! _CreateParticle() ) return false;
                }

                // A negative m_EmitTime never stops emission in _UpdateInternel; zero or more
                // stops it after that many seconds.
                ser.Add(ref m_EmitTime);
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
            /// <summary>
            /// Accumulated in _UpdateInternel and set back to 0 in Start, not in Reset.
            /// </summary>
            public float m_CurrentEmitTime;
            public float m_Scale = 1f;
            CLHSGameObject m_GameObject = new CLHSGameObject();

            public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman) { }
            public override void Dispose()
            {
                base.Dispose();
                m_GameObject.Dispose();
            }
            public override void Stop()
            {
                base.Stop();
                // Detaching stops the object from following its old parent; the next update
                // re-parents it.
                if(m_GameObject.m_GameObject != null) m_GameObject.m_GameObject.transform.parent = null;
            }

            public override void Reset()
            {
                m_GameObject.Reset();
                base.Reset();

                m_LocalPosition = Vector3.zero;
                m_Scale = 1f;
            }
            public override void SetTemplate(CLHSEffectTemplateBase templ)
            {
                if (templ == null) return;
                base.SetTemplate(templ);

                var t = templ as CLHSParticleEffectType.CTemplate;
                // templ must be this type's CTemplate for this call not to throw.
                m_GameObject.SetTemplate(t.m_GameObjectTemplate);

                //  Will be activated by CEffectManager
                this.Pause();
            }

            private void _UpdateInternel()
            {
                var obj = m_GameObject.m_GameObject;
                if (obj == null || m_Template == null ) return;

                var t = m_Template as CLHSParticleEffectType.CTemplate;

                //  Update object hierarchy & transform
                if ( obj.transform.parent != m_ParentTransform)
                {
                    obj.transform.parent = m_ParentTransform;
                }

                // The template object's local position is a base offset that the event position
                // adds to.
                var newval = m_LocalPosition + t.m_GameObjectTemplate.m_GameObject.transform.localPosition;
                if ( obj.transform.localPosition != newval)
                {
                    obj.transform.localPosition = newval;
                }

                //  Update particle euimter
                m_CurrentEmitTime += CLHSTime.s_DeltaTime;
                // Example: with m_EmitTime 1.5, emission turns off on the first update whose
                // running total reaches 1.5. Start runs this pass before it sets emit to true, so
                // an emit time of 0 takes hold only on the following update.
                if( t.m_EmitTime >= 0f && m_CurrentEmitTime >= t.m_EmitTime )
                {
                    obj.particleEmitter.emit = false;
                }
            }

            public override void Start()
            {
                base.Start();
                // Resetting the timer before _UpdateInternel restarts the emit window on each
                // Start.
                m_CurrentEmitTime = 0f;
                _UpdateInternel();
                Show();

                var obj = this.m_GameObject.m_GameObject;

                if ( obj != null && m_Template != null)
                {
                    var templ = m_Template as CLHSParticleEffectType.CTemplate;

                    var emitter = obj.particleEmitter;
                    var emitterTemplate = templ.m_GameObjectTemplate.m_GameObject.particleEmitter;

                    // Sizes and velocities are computed from the template's emitter, not from this
                    // emitter's current values, so repeated Starts do not compound the scale:
                    // scale 2 on a template maxSize of 3 always gives 6.
                    emitter.emit = true;
                    emitter.minSize = emitterTemplate.minSize * m_Scale;
                    emitter.maxSize = emitterTemplate.maxSize * m_Scale;

                    emitter.localVelocity = emitterTemplate.localVelocity * m_Scale;
                    emitter.rndVelocity   = emitterTemplate.rndVelocity   * m_Scale;
                    emitter.worldVelocity = emitterTemplate.worldVelocity * m_Scale;
                }
            }
            public override void Pause()
            {
                // Unlike Resume, Pause does not check the emit timer; it only switches emission
                // off.
                base.Pause();

                var obj = this.m_GameObject.m_GameObject;
                if ( obj != null)
                {
                    obj.particleEmitter.emit = false;
                }
            }
            public override void Resume()
            {
                // Resume turns emission back on without checking whether m_EmitTime has already
                // passed; the next update turns it off again if it has.
                base.Resume();

                var obj = this.m_GameObject.m_GameObject;
                if ( obj != null)
                {
                    obj.particleEmitter.emit = true;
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
            /// <summary>
            /// activeInHierarchy is false if an ancestor is inactive, even when the object itself
            /// is active.
            /// </summary>
            public override bool IsVisible()
            {
                var obj = m_GameObject.m_GameObject;
                return (obj != null) ? obj.activeInHierarchy : false;
            }

            protected override bool _Update()
            {
                _UpdateInternel();
                return true;
            }

        };


    }   //  class CLHSParticleEffectType

}   //  namespace TALDELOR
