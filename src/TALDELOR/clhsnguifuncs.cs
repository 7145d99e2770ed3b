/*
 * Provides static NGUI helpers that walk a GameObject hierarchy depth-first and run a per-object
 * callback on each node. The callbacks swap fonts, attach and configure GUIText subcomponents,
 * replace label text with mapped strings, hide or restore label text, and raise material render
 * queues. Each callback takes four untyped parameters, so every public entry point puts its
 * arguments in fixed slots that the matching callback casts back. Other helpers retarget anchors
 * and sprite atlases, choose a label's font from a named font info, and map world positions onto
 * UI space. A portrait class shows a placeholder sprite and fills a texture fetched by URL.
 */
using UnityEngine;

namespace TALDELOR {
    /// <summary>
    /// Provide additional NGUI style common functions;
    /// </summary>
    public class CLHSNGUIFuncs {
        /// <summary>
        /// Default font info used by SetupLabelFont when no font name is given or loading fails, so
        /// it must be set before that method runs.
        /// </summary>
        public static CLHSFontInfo s_CurrentGUIFont = null;
        public static UIAtlas s_LangAtlas = null;

        /// <summary>
        /// Looks up the scene object named "UI Root" and returns null when that object is missing
        /// or has no UIRoot component.
        /// </summary>
        public static UIRoot FindUIRoot() {
            GameObject uirootobj = GameObject.Find("UI Root");
            if(uirootobj == null) {
                return null;
            }
            return uirootobj.GetComponent(typeof(UIRoot)) as UIRoot;
        }

        /// <summary>
        /// Callback shape for ProcessUIRecursively; what each object slot holds is fixed by the
        /// public method and callback that are used together.
        /// </summary>
        public delegate void ProcessUIFunc(GameObject gobj, object param1,object param2, object param3, object param4);
        /// <summary>
        /// Pre-order traversal: the callback runs on a node before its children, and recursion goes
        /// through every descendant, including inactive ones, with stack depth equal to hierarchy
        /// depth.
        /// </summary>
        private static void ProcessUIRecursively(Transform transform, ProcessUIFunc func, object param1, object param2, object param3, object param4) {
            func(transform.gameObject, param1, param2, param3, param4);
            for(int tt=0;tt<transform.childCount;tt++) {
                ProcessUIRecursively(transform.GetChild(tt), func, param1, param2, param3, param4);
            }
        }

        private static void ProcessChangeFontFunc(GameObject gobj, object param1, object param2, object param3, object param4) {
            UILabel label = gobj.GetComponent(typeof(UILabel)) as UILabel;
            if(label != null) {
                // Slot one carries the font; an argument that is not a UIFont sets the label's
                // font to null.
                label.bitmapFont = param1 as UIFont;
            }
        }

        public static void ChangeAllFont(GameObject root, UIFont font) {
            if(font == null) {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "ChangeAllFont: Font is null.");
                return;
            }

            ProcessUIRecursively(root.transform, new ProcessUIFunc(ProcessChangeFontFunc), font, null, null, null);
        }

        // Add GUI Text component for all labels if it does not exist, otherwise change the font info;
        private static void ProcessAddOrChangeALLGUITextFunc(GameObject gobj, object param1, object param2, object param3, object param4) {
            UILabel label = gobj.GetComponent(typeof(UILabel)) as UILabel;
            if(label != null) {
                CLHSSubComponentManager subcomponents = label.gameObject.GetComponent<CLHSSubComponentManager>();
                if(subcomponents == null) {
                    subcomponents = label.gameObject.AddComponent<CLHSSubComponentManager>();
                }
                CLHSNGUISubComponent_GUIText guitext = subcomponents.GetOrAddSubComponent(new CLHSIndexedString("GUIText")) as CLHSNGUISubComponent_GUIText;
                CLHSFontInfo fontinfo = param2 as CLHSFontInfo;
                // The font size may change as scene switching, so only do it once;
                if(guitext.m_GUIStyle == null) {
                    // Scales the size by the font's Y factor and truncates toward zero, e.g. size
                    // 20 with factor 1.5 becomes 30, and with 0.9 becomes 18. A null style marks a
                    // label not yet configured, and the style is set below, so later calls skip
                    // this scaling and the position offset.
                    label.fontSize = (int) (label.fontSize * fontinfo.m_FontSizeFactor.y);
                    AdjustLabelPosWithOffsetFactor(fontinfo, label);
                }

                guitext.m_UICamera = param1 as UICamera;
                guitext.m_GUIStyle = fontinfo.m_GUISkin.label;
                label.bitmapFont = fontinfo.m_NGUIFont;
                label.keepCrispWhenShrunk = UILabel.Crispness.Never;
                // Slot three must hold a boxed Rect, because the unboxing cast throws on anything
                // else.
                guitext.m_Boundary = (Rect)param3;
            }
        }

        public static void AddOrChangeALLGUIText(GameObject root, UICamera uicamera, CLHSFontInfo fontinfo) {
            // Uses the full-screen rect as the boundary.
            AddOrChangeALLGUIText(root, uicamera, fontinfo, CLHSCommonDatum.s_FullScreenRect);
        }

        public static void AddOrChangeALLGUIText(GameObject root, UICamera uicamera, CLHSFontInfo fontinfo, Rect boundary) {
            if(fontinfo == null) {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "AddOrChangeALLGUIText: FontInfo is null.");
                return;
            }

            // Slots are camera, font info and boxed boundary, read by the callback in that order.
            ProcessUIRecursively(root.transform, new ProcessUIFunc(ProcessAddOrChangeALLGUITextFunc), uicamera, fontinfo, (object)boundary, null);
        }

        private static string GetOutString(string str) {
            // Looks up the label's current text in the string manager under an indexed-string key.
            return CLHSOutStringManager.s_Singleton.GetOutString(new CLHSIndexedString(str));
        }
        private static void ProcessChangeStringFunc(GameObject gobj, object param1, object param2, object param3, object param4) {
            UILabel label = gobj.GetComponent(typeof(UILabel)) as UILabel;
            if(label != null) {
                string outstring = GetOutString(label.text);
                // Null means no mapping exists, so the label keeps its current text.
                if(outstring != null) {
                    label.text = outstring;
                }
            }
        }

        public static void ChangeAllStringsWithOutStrings(GameObject root) {
            ProcessUIRecursively(root.transform, new ProcessUIFunc(ProcessChangeStringFunc), null, null, null, null);
        }

        // Note: It can work only when it is initialized, otherwise the GUI text may be overriding this.
        private static void ProcessShowOrHideAllLabels(GameObject gobj, object param1, object param2, object param3, object param4) {
            UILabel label = gobj.GetComponent(typeof(UILabel)) as UILabel;
            if(label == null) {
                return;
            }
            CLHSSubComponentManager mancpnt = gobj.GetComponent(typeof(CLHSSubComponentManager)) as CLHSSubComponentManager;
            if(mancpnt == null) {
                return;
            }
            CLHSNGUISubComponent_GUIText guitext = mancpnt.GetSubComponent(new CLHSIndexedString("GUIText")) as CLHSNGUISubComponent_GUIText;
            if(guitext == null) {
                return;
            }
            // Hiding stores the text in the subcomponent and blanks the label, and showing puts it
            // back. A non-null m_Text acts as the hidden flag, so hiding twice keeps the first
            // stored text and showing twice does nothing.
            bool show = (bool)param1;
            if(show) {
                if(guitext.m_Text != null) {
                    label.text = guitext.m_Text;
                    guitext.m_Text = null;
                }
            } else {
                if(guitext.m_Text == null) {
                    guitext.m_Text = label.text;
                    label.text = string.Empty;
                }
            }
        }

        public static void ShowOrHideAllLabels(GameObject root, bool show) {
            // A null root means the tree under the "UI Root" object; when that object cannot be
            // found, nothing happens.
            if(root == null) {
                UIRoot uiroot = FindUIRoot();
                if(uiroot == null) {
                    return;
                }
                root = uiroot.gameObject;
            }
            ProcessUIRecursively(root.transform, new ProcessUIFunc(ProcessShowOrHideAllLabels), show, null, null, null);
        }

        public static void SetUICameraToAllAnchors(GameObject gobj, UICamera uicamera) {
            // Includes inactive children; every anchor receives the Camera component of the passed
            // UICamera, so uicamera must be non-null whenever any anchor exists.
            UIAnchor[] anchors = gobj.GetComponentsInChildren<UIAnchor>(true);
            if(anchors == null || anchors.Length == 0) {
                return;
            }

            for(int ii=0;ii<anchors.Length;ii++) {
                anchors[ii].uiCamera = uicamera.camera;
            }
        }

        public static void ChangeAllAtlas(GameObject gobj, string srcatlasname, UIAtlas dstatlas) {
            if(dstatlas == null) {
                return;
            }
            UISprite[] sprites = gobj.GetComponentsInChildren<UISprite>(true);
            if(sprites == null || sprites.Length == 0) {
                return;
            }

            for(int ii=0;ii<sprites.Length;ii++) {
                if(sprites[ii].atlas == null) {
                    continue;
                }
                // Matches by atlas name, so sprites on other atlases and sprites without an atlas
                // are left unchanged.
                if(sprites[ii].atlas.name == srcatlasname) {
                    sprites[ii].atlas = dstatlas;
                }
            }
        }

        /// <summary>
        /// Takes the GUI style and bitmap font from the named font info, or from s_CurrentGUIFont
        /// when the name is empty or the info cannot be loaded, and assigns each only when it
        /// differs. Labels without a GUIText subcomponent are left unchanged.
        /// </summary>
        public static void SetupLabelFont(UILabel label, CLHSIndexedString fontname) {
            CLHSNGUISubComponent_GUIText sub_gui_text = CLHSSubComponentManager.GetSubComponent(label.gameObject, new CLHSIndexedString("GUIText")) as CLHSNGUISubComponent_GUIText;
            if(sub_gui_text == null) {
                return;
            }

            GUIStyle newguistyle;
            UIFont uifont;
            if(CLHSIndexedString.IsNullOrEmpty(fontname)) {
                // Restore default value;
                newguistyle = CLHSNGUIFuncs.s_CurrentGUIFont.m_GUISkin.label;
                uifont = CLHSNGUIFuncs.s_CurrentGUIFont.m_NGUIFont;
            } else {
                CLHSFontInfo fontinfo = CLHSFontInfo.GetOrLoadFontInfo(fontname);
                if(fontinfo == null) {
                    // Restore default value;
                    newguistyle = CLHSNGUIFuncs.s_CurrentGUIFont.m_GUISkin.label;
                    uifont = CLHSNGUIFuncs.s_CurrentGUIFont.m_NGUIFont;
                } else {
                    newguistyle = fontinfo.m_GUISkin.label;
                    uifont = fontinfo.m_NGUIFont;
                }
            }

            if(sub_gui_text.m_GUIStyle != newguistyle) {
                sub_gui_text.m_GUIStyle = newguistyle;
            }

            UIFont uilabelfont = uifont.GetComponent<UIFont>();
            if(label.bitmapFont != uilabelfont) {
                label.bitmapFont = uilabelfont;
            }
        }

        public static void AdjustLabelPosWithOffsetFactor(CLHSFontInfo fontinfo, UILabel label) {
            Vector3 v3 = label.gameObject.transform.localPosition;
            // Adds factor times label height to local y, e.g. factor 0.1 and height 40 add 4.
            v3.y += fontinfo.m_YOffsetFactor * label.height;
            label.gameObject.transform.localPosition = v3;
        }

        private static void AddRenderQueueParticleFunc(GameObject gobj, object param1, object param2, object param3, object param4) {
            ParticleRenderer pr = gobj.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
            if(pr != null) {
                for(int i = 0;i < pr.renderer.materials.Length;i++) {
                    // Slot one is a boxed int added to each material's queue, e.g. queue 3000 plus
                    // 10 becomes 3010.
                    pr.renderer.materials[i].renderQueue = pr.renderer.materials[i].renderQueue + (int)param1;
                }
            }
        }
        /// <summary>
        /// Add render queue number for all particles except 2d gui;
        /// Note it will change the RenderQueue of the material, so use another material instance if needed for two layers;
        /// </summary>
        /// <param name="root"></param>
        /// <param name="rqueuenum"></param>
        public static void AddRenderQueueForAllParticles(GameObject root, int rqueuenum) {
            ProcessUIRecursively(root.transform, new ProcessUIFunc(AddRenderQueueParticleFunc), rqueuenum, null, null, null);
        }

        private static void AddRenderQueueMeshFunc(GameObject gobj, object param1, object param2, object param3, object param4) {
            MeshRenderer mr = gobj.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
            if(mr != null) {
                for(int i = 0;i < mr.renderer.materials.Length;i++) {
                    mr.renderer.materials[i].renderQueue = mr.renderer.materials[i].renderQueue + (int)param1;
                }
            }
            // Checked separately from MeshRenderer, so an object with either kind of renderer gets
            // its queues raised.
            SkinnedMeshRenderer smr = gobj.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
            if(smr != null) {
                for(int i = 0;i < smr.renderer.materials.Length;i++) {
                    smr.renderer.materials[i].renderQueue = smr.renderer.materials[i].renderQueue + (int)param1;
                }
            }
        }
        /// <summary>
        /// Uses the same traversal as the particle version but applies to MeshRenderer and
        /// SkinnedMeshRenderer materials.
        /// </summary>
        public static void AddRenderQueueForAllMeshes(GameObject root, int rqueuenum) {
            ProcessUIRecursively(root.transform, new ProcessUIFunc(AddRenderQueueMeshFunc), rqueuenum, null, null, null);
        }

        // Move to UIButton.cs；
        public static void UpdateAllButtonColorsImmediately(GameObject root) {
        }

        // Set ui position from world position: remain local position of z-axis;
        public static void SetUIPositionFromWorldPosition(GameObject uiroot, GameObject uicamera, GameObject maincamera, GameObject gobj, Vector3 worldpos, bool xset, bool yset) {
            // Saves the local position so that z, and any axis not selected, can be put back
            // afterwards.
            Vector3 org_v3 = gobj.transform.localPosition;
            // Projects through the main camera to screen pixels and then back through the UI
            // camera, which reuses the screen point's z (its depth from the main camera) as its
            // own depth.
            Vector3 scr_v3 = maincamera.camera.WorldToScreenPoint(worldpos);
            gobj.transform.position = uicamera.camera.ScreenToWorldPoint(scr_v3);

            Vector3 new_v3 = gobj.transform.localPosition;
            if(!xset) {
                new_v3.x = org_v3.x;
            }
            if(!yset) {
                new_v3.y = org_v3.y;
            }
            // z is always restored, so the object keeps its local depth in the UI.
            new_v3.z = org_v3.z;
            gobj.transform.localPosition = new_v3;
        }
    }



    /// <summary>
    /// Holds a placeholder sprite and a texture for a portrait image loaded by URL, and starts with
    /// the sprite shown and the texture hidden.
    /// </summary>
    public class CLHSNGUIPortrait {
        protected MonoBehaviour m_CoroutineBehavior = null;
        public UISprite m_UISprite;
        public UITexture m_UITexture;
        protected Texture2D m_DefaultPortrait;
        /// <summary>
        /// One request object is reused for every URL, and its callback is set once in the
        /// constructor.
        /// </summary>
        protected CLHSURLImageManager.CResultTexture m_ResultTexture = new CLHSURLImageManager.CResultTexture();

        public CLHSNGUIPortrait(MonoBehaviour behavior, UISprite uisprite, UITexture uitexture, Texture2D defaultPortrait) {
            m_CoroutineBehavior = behavior;
            m_UISprite = uisprite;
            m_UITexture = uitexture;
            m_DefaultPortrait = defaultPortrait;
            
            ShowSprite();
            
            m_ResultTexture.OnImageGet = OnImageGet;
        }

        /// <summary>
        /// Reads the texture from the shared request instead of the argument, and falls back to the
        /// default portrait when no texture was produced. The texture stays disabled until a caller
        /// invokes ShowTexture.
        /// </summary>
        void OnImageGet(CLHSURLImageManager.CResultTexture rtexture) {
            Texture2D tex = m_ResultTexture.m_Texture;
            if(tex == null) {
                tex = m_DefaultPortrait;
            }
            m_UITexture.mainTexture = tex;
        }

        public void SetURL(string url) {
            m_ResultTexture.m_URL = url;

            // Queues the shared request with the URL image manager; the result arrives later
            // through OnImageGet.
            CLHSURLImageManager.s_Singleton.m_Value.QueueURLTexture(m_ResultTexture);
        }

        public void ShowSprite() {
            if(m_UISprite != null) {
                m_UISprite.enabled = true;
            }
            if(m_UITexture != null) {
                m_UITexture.enabled = false;
            }
        }

        public void ShowTexture() {
            if(m_UISprite != null) {
                m_UISprite.enabled = false;
            }
            if(m_UITexture != null) {
                m_UITexture.enabled = true;
            }
        }
    }
}
