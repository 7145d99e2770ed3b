/*
 * Owns one Unity GameObject with a MeshFilter, a MeshRenderer, a quad mesh and a transparent
 * vertex-lit material, and draws a sprite cell on it. The sprite selects the cell through
 * SetupMaterialUV, which sets the material's texture offset and scale. It applies the texture
 * through SetTexture and orients the object through SetupRotation or SetupRotationWithDirection.
 * The static camera rotation set by SetCamera is shared by every mesh. The constructor,
 * SetupMaterial and InitMesh must run before the UV or rotation calls.
 */
using UnityEngine;

namespace TALDELOR
{
    // Class CLHSSpriteMesh : Cells sprite mesh
    public class CLHSSpriteMesh
    {
        /// <summary>
        /// Objects are named Sprites1, Sprites2 and so on; the pre-increment makes the first one 1.
        /// </summary>
        private static uint s_NameCount = 0;
        
        // General
        protected int m_NumAllocedInstances;
        protected int _NumInstances;
        
        /// <summary>
        /// Controls whether InitMesh allocates and uploads per-vertex colour arrays and whether
        /// SetupRectWithSprite fills them.
        /// </summary>
        protected bool m_UseColor;
        
        // Unlit
        private bool _Unlit;

        // Mesh object
        public GameObject m_Object;
        protected MeshFilter m_ObjectMeshFilter;                // cache
        public MeshRenderer m_ObjectRenderer;
        protected Mesh m_Mesh;                                  // cache
        protected Material m_Material;

        // Data arrays
        protected Vector3[] m_aVertices;
        protected Vector3[] m_aNormals;
        protected Vector2[] m_aUVs;
        protected Color[] m_aColors;
        protected int[] m_aIndices;

        // camera rotation
        public static Quaternion s_SpriteRotation = Quaternion.identity;
        /// <summary>
        /// Set by SetCamera together with s_SpriteRotation, and used to rotate quad corners and the
        /// up hint for directional sprites.
        /// </summary>
        public static Matrix4x4 s_SpriteRotationMatrix = new Matrix4x4();

        // other things
        private static Color s_EmptyColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        // Set camera
        public static void SetCamera(Camera camera)
        {
            // Each CLHSSprite detects the change in Update by comparing it with the rotation it
            // last applied.
            s_SpriteRotation = camera.transform.rotation;
            s_SpriteRotationMatrix.SetTRS(Vector3.zero, s_SpriteRotation, Vector3.one);
        }

        // Constructor
        public CLHSSpriteMesh()
        {
            // Create a quad
            m_Object = new GameObject(string.Format("Sprites{0}", ++s_NameCount));
            // The object survives scene loads, so it lives until Dispose destroys it.
            GameObject.DontDestroyOnLoad(m_Object);

            // Assign necessary components
            m_Object.AddComponent(typeof(MeshFilter));
            m_Object.AddComponent(typeof(MeshRenderer));

            // Initialize fast accessors
            m_ObjectMeshFilter = (MeshFilter)m_Object.GetComponent(typeof(MeshFilter));
            m_Mesh = m_ObjectMeshFilter.mesh;
            m_ObjectRenderer = (MeshRenderer)m_Object.GetComponent(typeof(MeshRenderer));

            // receive shadow / cast shadow off settings
            m_ObjectRenderer.receiveShadows = false;
            m_ObjectRenderer.castShadows = false;
        }

        public int m_NumInstances
        {
            get { return _NumInstances; }
        }

        public bool m_Unlit
        {
            get { return _Unlit; }
            set
            {
                // Only a real change re-applies SetUnlit.
                if (_Unlit != value)
                {
                    _Unlit = value;
                    SetUnlit(_Unlit);
                }
            }
        }
        public void SetupMaterial(string shadername)
        {
            // A new material is created only when none exists or the shader name differs;
            // otherwise the existing one keeps its colours and UVs.
            if (m_Material == null || m_Material.shader.name != shadername)
            {
                m_Material = new Material(Shader.Find(shadername));
                m_ObjectRenderer.material = m_Material;
                // The specular colour is zeroed.
                m_ObjectRenderer.material.SetColor("_SpecColor", s_EmptyColor);
            }
        }

        string _TranCutoutShaderName = "Transparent/Cutout/VertexLit";
        string _TranShaderName = "Transparent/VertexLit";

        // setup material
        public void SetupMaterial(bool instancing, bool useAlphaTest)
        {
            string shadername = null;
            // useAlphaTest selects the cutout shader; otherwise the plain transparent shader is
            // used.
            if (useAlphaTest)
                shadername = _TranCutoutShaderName;
            else
                shadername = _TranShaderName;

            SetupMaterial(shadername);
            
            // Re-applied because a newly created material starts without the lit or unlit colour
            // setup.
            SetUnlit(_Unlit);
        }
       
        // set render queue of material
        public void SetRenderQueue(int rqueue)
        {
            if (m_ObjectRenderer != null)
                m_ObjectRenderer.material.renderQueue = rqueue;
        }

        // set unlit
        private void SetUnlit(bool unlit)
        {
            if (m_ObjectRenderer == null || m_ObjectRenderer.material == null)
                return;

            // Unlit sets the base colour to black so lighting adds nothing and the grey emission
            // carries the appearance. Lit sets the base colour to white and turns emission off.
            if (unlit)
            {
                m_ObjectRenderer.material.color = Color.black;
                m_ObjectRenderer.material.SetColor("_Emission", Color.grey);
            }
            else
            {
                m_ObjectRenderer.material.color = Color.white;
                m_ObjectRenderer.material.SetColor("_Emission", Color.black);
            }

        }

        public void Dispose()
        {
            // The caches are dropped and then the GameObject is destroyed, so the instance can't
            // be used afterwards.
            m_ObjectMeshFilter = null;
            m_ObjectRenderer = null;
            m_Mesh = null;
            m_Material = null;
            m_aVertices = null;
            m_aNormals = null;
            m_aUVs = null;
            m_aColors = null;
            m_aIndices = null;

            CLHSUtilFuncs.DestroyGameObject(ref m_Object);
        }

        // InitMesh
        public void InitMesh(int numinstances, bool setupwhen1instance)
        {
            // The arrays only grow, so a smaller count reuses the existing ones. Normals are built
            // only for a single instance, all facing -z, and colours only when m_UseColor is set.
            if (numinstances > m_NumAllocedInstances)
            {
                Vector3[] varray = new Vector3[numinstances * 4];
                Vector3[] narray = null;
                if (numinstances == 1)
                {
                    narray = new Vector3[numinstances * 4];
                    for (int i = 0; i < numinstances; ++i)
                    {
                        for (int j = 0; j < 4; ++j)
                        {
                            narray[i * 4 + j].Set(0.0f, 0.0f, -1.0f);
                        }
                    }
                }

                Vector2[] uvarray = new Vector2[numinstances * 4];
                Color[] carray = null;
                if (m_UseColor)
                {
                    carray = new Color[numinstances * 4];
                }

                m_aVertices = varray;
                m_aNormals = narray;
                m_aUVs = uvarray;
                m_aColors = carray;

                m_NumAllocedInstances = numinstances;
            }
            if (numinstances != _NumInstances)
            {
                if (numinstances > 0)
                {
                    // Each quad gets two triangles, (0,1,2) and (2,1,3), relative to its first
                    // vertex. Example: instance 1 uses vertices 4-7 and indices 4,5,6,6,5,7.
                    m_aIndices = new int[numinstances * 6];
                    for (int i = 0; i < numinstances; ++i)
                    {
                        m_aIndices[i * 6 + 0] = i * 4 + 0;
                        m_aIndices[i * 6 + 1] = i * 4 + 1;
                        m_aIndices[i * 6 + 2] = i * 4 + 2;
                        m_aIndices[i * 6 + 3] = i * 4 + 2;
                        m_aIndices[i * 6 + 4] = i * 4 + 1;
                        m_aIndices[i * 6 + 5] = i * 4 + 3;
                    }
                }

                // release triangles from mesh
                m_Mesh.triangles = null;
            }

            // A single instance becomes a unit quad centred on the origin in the xy plane, with
            // vertex 0 top-left, 1 top-right, 2 bottom-left and 3 bottom-right. Its UVs cover the
            // full texture, and the cell is picked later through the texture offset and scale.
            if (setupwhen1instance && numinstances == 1)
            {
                if (m_UseColor)
                {
                    for (int i = 0; i < 4; ++i)
                    {
                        // Vertex colours start at mid grey, fully opaque.
                        m_aColors[i].r = m_aColors[i].g = m_aColors[i].b = 0.5f;
                        m_aColors[i].a = 1.0f;
                    }
                }

                m_aVertices[0].Set(-0.5f, 0.5f, 0.0f);
                m_aVertices[1].Set(0.5f, 0.5f, 0.0f);
                m_aVertices[2].Set(-0.5f, -0.5f, 0.0f);
                m_aVertices[3].Set(0.5f, -0.5f, 0.0f);

                m_aUVs[0].Set(0.0f, 1.0f);
                m_aUVs[1].Set(1.0f, 1.0f);
                m_aUVs[2].Set(0.0f, 0.0f);
                m_aUVs[3].Set(1.0f, 0.0f);

                m_Mesh.vertices = m_aVertices;
                m_Mesh.normals = m_aNormals;
                m_Mesh.uv = m_aUVs;

                if (m_UseColor)
                {
                    m_Mesh.colors = m_aColors;
                }
                else
                {
                    m_Mesh.colors = null;
                }

                // Triangles are assigned last, after the vertices they index.
                m_Mesh.triangles = m_aIndices;
            }

            _NumInstances = numinstances;
        }

        // Show
        public void Show()
        {
            m_Object.SetActive(true);
        }

        // Hide
        public void Hide()
        {
            m_Object.SetActive(false);
        }

        // Setup Rect With sprite
        protected void SetupRectWithSprite(int rectindex, CLHSSprite sprite, ref Vector3 offset)
        {
            // Uses the sprite's public, inverse-mapped cell index.
            CLHSSpriteTemplate.CSpriteCell acell = sprite.m_Template.m_aCells[sprite.m_CurrentCellIndex];

            // Four vertices per rect, so rect 2 starts at vertex 8.
            int vi = rectindex << 2;        // vertex index for rectindex

            m_aVertices[vi    ].Set(-0.5f * sprite.m_LocalScale.x, 0.5f * sprite.m_LocalScale.y, 0.0f);
            m_aVertices[vi + 1].Set(0.5f * sprite.m_LocalScale.x, 0.5f * sprite.m_LocalScale.y, 0.0f);
            m_aVertices[vi + 2].Set(-0.5f * sprite.m_LocalScale.x, -0.5f * sprite.m_LocalScale.y, 0.0f);
            m_aVertices[vi + 3].Set(0.5f * sprite.m_LocalScale.x, -0.5f * sprite.m_LocalScale.y, 0.0f);

            // Corners are scaled, turned by the camera rotation so the quad faces the camera, then
            // moved to the sprite's local position plus offset.
            m_aVertices[vi] = s_SpriteRotationMatrix.MultiplyVector(m_aVertices[vi]) + sprite.m_LocalPosition + offset;
            m_aVertices[vi + 1] = s_SpriteRotationMatrix.MultiplyVector(m_aVertices[vi + 1]) + sprite.m_LocalPosition + offset;
            m_aVertices[vi + 2] = s_SpriteRotationMatrix.MultiplyVector(m_aVertices[vi + 2]) + sprite.m_LocalPosition + offset;
            m_aVertices[vi + 3] = s_SpriteRotationMatrix.MultiplyVector(m_aVertices[vi + 3]) + sprite.m_LocalPosition + offset;

            // UV corners follow the vertex order: top-left uses pos.y + size.y, and bottom-left is
            // m_UVPos itself.
            m_aUVs[vi    ].Set(acell.m_UVPos.x, acell.m_UVPos.y + acell.m_UVSize.y);
            m_aUVs[vi + 1].Set(acell.m_UVPos.x + acell.m_UVSize.x, acell.m_UVPos.y + acell.m_UVSize.y);
            m_aUVs[vi + 2] = acell.m_UVPos;
            m_aUVs[vi + 3].Set(acell.m_UVPos.x + acell.m_UVSize.x, acell.m_UVPos.y);

            if (m_UseColor)
            {
                for (int i = 0; i < 4; ++i)
                {
                    m_aColors[vi + i] = sprite.m_Color;
                }
            }
        }

        // Update material with UV and offsets
        public void SetupMaterialUV(ref CLHSSpriteTemplate.CSpriteCell cell, CLHSSprite sprite)
        {
            // The texture offset selects the cell, and the sprite's UV offset and scale are in
            // cell units. Example: cell pos (0.25, 0), size (0.25, 0.5), sprite offset (0.5, 0)
            // and scale (1, 1) give offset (0.375, 0) and scale (0.25, 0.5). Each value is written
            // only when it differs.
            Vector2 uvoffset = new Vector2(
                cell.m_UVPos.x + cell.m_UVSize.x * sprite.m_UVOffset.x,
                cell.m_UVPos.y + cell.m_UVSize.y * sprite.m_UVOffset.y);
            if (m_ObjectRenderer.material.mainTextureOffset != uvoffset)
            {
                m_ObjectRenderer.material.mainTextureOffset = uvoffset;
            }
            Vector2 uvscale = new Vector2(
                cell.m_UVSize.x * sprite.m_UVScale.x,
                cell.m_UVSize.y * sprite.m_UVScale.y);
            if (m_ObjectRenderer.material.mainTextureScale != uvscale)
            {
                m_ObjectRenderer.material.mainTextureScale = uvscale;
            }
            
        }

        // Set Texture
        public void SetTexture(CLHSSpriteTexture texture)
        {
            // A null sprite texture clears the material's texture.
            Texture tex = texture != null ? texture.m_Texture : null;

            string texname = tex != null ? tex.name : string.Empty;
            // Textures are compared by name, so a texture whose name matches the current one is
            // not assigned.
            if (m_ObjectRenderer.material.mainTexture == null || m_ObjectRenderer.material.mainTexture.name != texname)
                m_ObjectRenderer.material.mainTexture = tex;
        }
        
        // Setup rotation
        public void SetupRotation(ref Quaternion rot)
        {
            // The world rotation is the camera rotation followed by the sprite's own rotation.
            m_Object.transform.rotation = s_SpriteRotation * rot;
        }

        public void SetupRotationWithDirection(ref Vector3 dir)
        {
            m_Object.transform.rotation = CLHSSprite.ComputeDirectionalRotation(dir);
        }
    }
}
