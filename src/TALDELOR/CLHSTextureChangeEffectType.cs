/*
 * Swaps the main texture of one material on the object under the parent transform in a single
 * step. The texture name and the index come from two event parameters, and the template holds no
 * data. Start gathers MeshRenderers and then SkinnedMeshRenderers under the parent, inactive ones
 * included, and picks one material by index across that combined list. It then loads the named
 * texture resource and assigns it. The material and texture are cached until Reset, which destroys
 * the loaded texture.
 */
using UnityEngine;

namespace TALDELOR
{
    /// <summary>
    /// CLHSTextureChangeEffect takes no time.
    /// update always return false.
    /// only used in framework effect event.
    /// </summary>
    public  class CLHSTextureChangeEffectType : CLHSEffectTypeBase
    {
        public CLHSTextureChangeEffectType(CLHSIndexedString name) : base(name) { }

        public override CLHSEffectTemplateBase _CreateTemplate(CLHSIndexedString name) { return new CTemplate(this, name); }
        public override CLHSEffectBase _CreateInstance(CLHSEffectManager effman) { return new CInstance(this, effman); }

        override public CLHSTunableParameter[] CreateEventParameters()
        {
            var eventparams = new CLHSTunableParameter[2];
            eventparams[0] = new CLHSTunableParameter("Texture", CLHSTunableParameter.EParamType.TYPE_STRING);
            eventparams[1] = new CLHSTunableParameter("Index", CLHSTunableParameter.EParamType.TYPE_INT);
            return eventparams;
        }
        override public bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
        {
            var instance = effect as CInstance;
            // m_TextureName must be set before this call; Reset and Dispose set it to null.
            eventparams[0].SetStringData( instance.m_TextureName.GetString() );
            eventparams[1].SetIntData( instance.m_TextureIndex );
            return true;
        }
        override public bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
        {
            var instance = effect as CInstance;
            // The string from the parameter is turned into a CLHSIndexedString by an explicit
            // conversion.
            instance.m_TextureName = (CLHSIndexedString)eventparams[0].GetStringData();
            instance.m_TextureIndex = eventparams[1].GetIntData();
            return true;
        }

        /// <summary>
        /// CTemplate class.
        /// </summary>
        public new class CTemplate : CLHSEffectTemplateBase
        {
            public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type, name) { }
            /// <summary>
            /// The template serializes nothing; all data comes in through event parameters.
            /// </summary>
            protected override bool _SerializeBody(CLHSSerializerBase ser) { return true; }
        };

        /// <summary>
        /// CInstance class.
        /// </summary>
        public new class CInstance : CLHSEffectBase
        {
            public CLHSIndexedString m_TextureName = null;
            public Texture2D m_Texture;
            public Material m_Material;
            public int m_TextureIndex;

            public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman) { }
            public override void Dispose()
            {
                base.Dispose();
                m_TextureName = null;
                m_Texture = null;
                m_Material = null;
            }

            public override void Reset()
            {
                base.Reset();
                m_TextureName = null;
                // The loaded texture is destroyed here, so the next Start loads it again.
                CLHSUtilFuncs.DestroyTexture( ref m_Texture );
                m_Material = null;
            }

            public override void Start()
            {
                base.Start();

                // With no texture name or no parent, Start changes nothing.
                if(CLHSIndexedString.IsNullOrEmpty(m_TextureName)) return;

                if (m_ParentTransform == null)
                {
                    return;
                }
                
                // The chosen material is cached, so later Starts skip the renderer search until
                // Reset clears it.
                if (m_Material == null)
                {
                    int MeshCount = 0;

                    MeshRenderer[] meshRenderers = m_ParentTransform.gameObject.GetComponentsInChildren<MeshRenderer>(true);

                    if (meshRenderers != null)
                        MeshCount += meshRenderers.Length;

                    SkinnedMeshRenderer[] smeshRenderers = m_ParentTransform.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);

                    if (smeshRenderers != null)
                        MeshCount += smeshRenderers.Length;

                    // Index bounds example: 2 MeshRenderers and 1 SkinnedMeshRenderer give
                    // MeshCount 3, so indices 0 and 1 pick the mesh renderers, 2 picks the skinned
                    // one, and 3 or more returns with no change.
                    if (MeshCount == 0 || m_TextureIndex >= MeshCount)
                    {
                        return;
                    }

                    // Combined order is all MeshRenderers first, then all SkinnedMeshRenderers;
                    // m_TextureIndex counts across both.
                    Material[] mats = new Material[MeshCount];

                    int MeshVar = 0;
                    if (meshRenderers != null)
                    {
                        for (int i = 0; i < meshRenderers.Length; i++)
                        {
                            mats[MeshVar] = meshRenderers[i].material;
                            MeshVar++;
                        }
                    }

                    if (smeshRenderers != null)
                    {
                        for (int i = 0; i < smeshRenderers.Length; i++)
                        {
                            mats[MeshVar] = smeshRenderers[i].material;
                            MeshVar++;
                        }
                    }

                    // Only this one material is kept; the texture change affects the renderer it
                    // came from.
                    m_Material = mats[m_TextureIndex];
                }

                if (m_Texture == null)
                {
                    // The texture is loaded by resource name only on the first Start after a
                    // Reset.
                    m_Texture = CLHSUtilFuncs.LoadResource<Texture2D>(m_TextureName.GetString());
                }

                // If the resource is not found, the material keeps its current texture.
                if (m_Texture == null)
                {
                    return;
                }

                m_Material.mainTexture = m_Texture;
            }
            protected override bool _Update()
            {
                return false;   //  nothing to do, finish effect.
            }

            /// <summary>
            /// There is nothing to draw, so Show and Hide do nothing and IsVisible always reports
            /// true.
            /// </summary>
            public override void Show() { }
            public override void Hide() { }
            public override bool IsVisible() { return true; }
        
        };


    }   //  class CLHSTextureChangeEffectType

}   //  namespace TALDELOR
