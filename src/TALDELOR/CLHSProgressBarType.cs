/*
 * Draws a progress bar from two sprites, a background and a bar, taken from the owner's sprite
 * manager. The template stores both sprite names and the gap fractions, and this type has no event
 * parameters. An instance creates its sprites on the first Start and destroys them on Stop. Each
 * update re-applies position, size and colours, then shows progress by moving the bar's UV offset
 * within a UV window half the texture wide.
 */
using UnityEngine;

namespace TALDELOR
{
    /// <summary>
    /// CLHSProgressBarType class.
    /// </summary>
    public  class CLHSProgressBarType : CLHSEffectTypeBase
    {
        public CLHSProgressBarType(CLHSIndexedString name) : base(name) { }

        public override CLHSEffectTemplateBase _CreateTemplate(CLHSIndexedString name) { return new CTemplate(this, name); }
        public override CLHSEffectBase _CreateInstance(CLHSEffectManager effman) { return new CInstance(this, effman); }

        /// <summary>
        /// No tunable event data: null parameters, and both copy methods return false.
        /// </summary>
        override public CLHSTunableParameter[] CreateEventParameters() { return null; }
        override public bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) { return false; }
        override public bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) { return false; }

        /// <summary>
        /// CTemplate class.
        /// </summary>
        public new class CTemplate : CLHSEffectTemplateBase
        {
            public CLHSIndexedString m_BackSpriteName;
            public CLHSIndexedString m_BarSpriteName;
            public float m_GapX;
            public float m_GapY;

            public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type, name) {}
            protected override bool _SerializeBody(CLHSSerializerBase ser)
            {
                ser.Add(ref m_BackSpriteName);
                ser.Add(ref m_BarSpriteName);
                // The gaps are fractions of the bar size removed from each side; see
                // _UpdateInternel.
                ser.Add(ref m_GapX);
                ser.Add(ref m_GapY);

                return true;
            }
        };

        /// <summary>
        /// CInstance class.
        /// </summary>
        public new class CInstance : CLHSEffectBase
        {
            /// <summary>
            /// Both sprites are created together in Start and destroyed together in Stop, so they
            /// are both null or both set.
            /// </summary>
            private CLHSSprite m_BackSprite = null;
            private CLHSSprite m_BarSprite = null;
            public Vector3 m_LocalPosition;
            public Color m_BGColor;
            public Color m_BarColor;
            public Vector2 m_Size;
            /// <summary>
            /// Expected in 0..1 by the UV offset formula in SetProgress.
            /// </summary>
            public float m_Progress;

            public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman) { }

            public void SetProgress(float data)
            {
                // Before Start, or after Stop, only the value is stored; it reaches the sprite on
                // the next _UpdateInternel.
                m_Progress = data;
                if (m_BarSprite != null)
                {
                    var off = m_BarSprite.m_UVOffset;
                    // Offset = 0.5 - p / 2: p = 1 gives 0, p = 0.5 gives 0.25, p = 0 gives 0.5,
                    // matching the 0.5 UV scale set in _UpdateInternel.
                    off.x = 0.5f - m_Progress / 2f;
                    m_BarSprite.m_UVOffset = off;
                }
            }

            /// <summary>
            /// Assumes both sprites exist, that is, it runs only after Start has created them.
            /// </summary>
            private void _UpdateInternel()
            {
                var template = m_Template as CTemplate;

                m_BackSprite.m_LocalPosition = m_LocalPosition;
                m_BackSprite.SetLocalScale(m_Size.x, m_Size.y);

                m_BackSprite.m_Color = m_BGColor;

                Vector3 barPos = m_LocalPosition;
                // The bar sits 0.01 toward -z from the background so the two sprites never share
                // one depth.
                barPos.z -= 0.01f;

                m_BarSprite.m_LocalPosition = barPos;
                // Example: size 2 × 1 with gapX 0.1 and gapY 0.1 gives a bar of 2 - 0.4 = 1.6 by 1
                // - 0.2 = 0.8, removing 10% from each side.
                m_BarSprite.SetLocalScale(m_Size.x - m_Size.x * template.m_GapX * 2f, m_Size.y - m_Size.y * template.m_GapY * 2f);
                var uvScale = m_BarSprite.m_UVScale;
                uvScale.x = 0.5f;
                m_BarSprite.m_UVScale = uvScale;

                m_BarSprite.m_Color = m_BarColor;

                SetProgress(m_Progress);
            }

            public override void Start()
            {
                base.Start();

                var sm = m_Owner.GetSpriteManager();
                var t = m_Template as CTemplate;

                // Sprites are created once and reused over repeated Starts; the parent transform
                // is re-applied each time in case it changed.
                if (m_BackSprite == null)
                {
                    m_BackSprite = sm.CreateSprite();
                    m_BackSprite.SetTemplate(t.m_BackSpriteName);
                    m_BackSprite.m_Loop = true;
                }
                m_BackSprite.m_ParentTransform = this.m_ParentTransform;

                if (m_BarSprite == null)
                {
                    m_BarSprite = sm.CreateSprite();
                    m_BarSprite.SetTemplate(t.m_BarSpriteName);
                    m_BarSprite.m_Loop = true;
                }
                m_BarSprite.m_ParentTransform = this.m_ParentTransform;

                _UpdateInternel();
            }
            public override void Stop()
            {
                base.Stop();

                if (m_BackSprite != null)
                {
                    m_BackSprite.Destroy();
                }
                // Cleared after destroying so the next Start builds fresh sprites.
                m_BackSprite = null;

                if (m_BarSprite != null)
                {
                    m_BarSprite.Destroy();
                }
                m_BarSprite = null;
            }
            public override void Pause()
            {
                base.Pause();
                // Checking the background alone covers both sprites, since they exist together.
                if (m_BackSprite == null) return;
                m_BackSprite.Pause();
                m_BarSprite.Pause();
            }
            public override void Resume()
            {
                base.Resume();
                if (m_BackSprite == null) return;
                m_BackSprite.Resume();
                m_BarSprite.Resume();
            }

            protected override bool _Update()
            {
                _UpdateInternel();
                return true;
            }

            public override void Show()
            {
                if (m_BackSprite == null) return;
                m_BackSprite.Show();
                m_BarSprite.Show();
            }
            public override void Hide()
            {
                if (m_BackSprite == null) return;
                m_BackSprite.Hide();
                m_BarSprite.Hide();
            }
            public override bool IsVisible()
            {
                // Visibility follows the background sprite only; with no sprites the bar counts as
                // hidden.
                return m_BackSprite != null && m_BackSprite.m_Visible;
            }

        };


    }   //  class CLHSProgressBarType

}   //  namespace TALDELOR
