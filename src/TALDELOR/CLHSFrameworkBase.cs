/*
 * Keeps a static list of frameworks, each owning its own sprite, effect, sound and 2D/3D object
 * managers, and drives them from per-frame static calls. The list is ordered oldest first. Update
 * and late update walk it from the newest back, so the newest modal framework decides whether
 * older ones run in modal mode or are skipped. Render walks it oldest first, and GUI drawing
 * starts from the newest modal framework. StopFramework and RemoveFrameworksThatAndAfter only
 * clear m_Enabled; the update passes unlink disabled nodes afterwards. LoadScene marks the loading
 * framework so every update pass pauses until LevelWasLoaded hands control back through
 * SceneIsLoaded, and s_MasterBehaviour must be set before any load or FrameworkCoroutine.
 */
using UnityEngine;
using TALDELOR;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace TALDELOR
{
public abstract class CLHSFrameworkBase : CLHSModuleBase {
    /// <summary>
    /// Ordered oldest first; AddAndEnableFramework appends, and disabled entries stay listed until
    /// the next UpdateAllFrameworks or LateUpdateAllFrameworks unlinks them.
    /// </summary>
    protected static LinkedList<CLHSFrameworkBase> s_FrameworkList = new LinkedList<CLHSFrameworkBase>();
    public static CLHSFrameworkBase s_CurrentLoadSceneFramework 
    { get { return _CurrentLoadSceneFramework; } }
    /// <summary>
    /// Non-null from the start of _LoadScene until LevelWasLoaded; while set, the update passes
    /// skip every framework and a second load throws.
    /// </summary>
    private static CLHSFrameworkBase _CurrentLoadSceneFramework = null;

    public static AsyncOperation s_LoadLevelOperation 
    {get { return _LoadLevelOperation; } }
    /// <summary>
    /// Set for the duration of the async load and cleared after it completes; _LoadScene refuses to
    /// start while it is non-null.
    /// </summary>
    private static AsyncOperation _LoadLevelOperation = null;

    public static MonoBehaviour s_MasterBehaviour = null;
    public static Texture2D s_CommonLoadingTexture = null;
    /// <summary>
    /// Counts FrameworkCoroutine calls that show the handheld activity indicator, so overlapping
    /// calls start it on the first and stop it on the last.
    /// </summary>
    private static int s_IndicatorCount = 0;
    public static int s_NumRunningCoroutines { get; private set; }

    /// <summary>
    /// Ordered so &gt;= comparisons work: TIMER_ANIM advances only the animation timer, TIMER_ALL
    /// also advances the frame timer and runs the framework update, and TIMER_ALLSTOP does neither.
    /// </summary>
    public enum ETimerStatus {
        TIMER_ALLSTOP,
        TIMER_ANIM,
        TIMER_ALL,
    }

    public ETimerStatus m_TimeStatus;
    protected float m_FrameTimer;
    protected float m_AnimTimer;
    public bool m_Modal;
    public bool m_NoCameraSpriteRotation;
    public Camera m_MainCamera;
    public CLHSSpriteManager m_SpriteManager;
    public CLHSEffectManager m_EffectManager;
    public CLHSSoundManager m_SoundManager;
    public CLHS2DObjectManager m_2DObjectManager;
    public CLHS3DObjectManager m_3DObjectManager;
    public bool m_Enabled {get; protected set;}

    /// <summary>
    /// Walks from the newest end, so it returns the most recently added framework that is still
    /// enabled, or null when none is.
    /// </summary>
    public static CLHSFrameworkBase GetLastFramework() {
        for (LinkedListNode<CLHSFrameworkBase> node = s_FrameworkList.Last; node != null; node = node.Previous) {
            if (node.Value.m_Enabled) return node.Value;
        }

        return null;
    }

    /// <summary>
    /// Sets the status of every framework added before the given one; that one and later ones keep
    /// theirs. A framework not in the list makes this a no-op, while null is never met in the loop,
    /// so every framework gets the status.
    /// </summary>
    public static void SetTimeStatusBefore(CLHSFrameworkBase framework, ETimerStatus data) {
        if (framework != null && !s_FrameworkList.Contains(framework)) return;
        for (LinkedListNode<CLHSFrameworkBase> head = s_FrameworkList.First; head != null; head = head.Next) {
            CLHSFrameworkBase work = head.Value;
            if (work == framework) break;
            work.SetTimeStatus(data);
        }
    }

    /// <summary>
    /// Escape reaches only the newest enabled framework.
    /// </summary>
    public static void EscapeClicked() {
        if (GetLastFramework() != null) GetLastFramework().ProcessEscape();
    }

    /// <summary>
    /// Global input is sampled here once before anything reads it. A fresh escape release while no
    /// modal window is open goes to EscapeClicked and ends this call, skipping both the framework
    /// updates and the cleanup pass.
    /// </summary>
    public static void UpdateAllFrameworks() {
        if (CLHSCommonDatum.IsExpired()) return;

        CLHSInputManager.UpdateGlobalInput();
        CLHSNGUIMessageBox.UpdateAllMessageBoxes();

        if (CLHSNGUIModalWindowBase.s_CurrentModalWindow == null
            && CLHSInputManager.IsEscapeUpedNewly()) {
            EscapeClicked();
            return;
        }

        bool inmodal = (CLHSNGUIModalWindowBase.s_CurrentModalWindow != null);
        // Nothing updates while a level is loading or a LoadScene is pending; the check repeats
        // inside the loop because a framework's Update can start a load.
        if (!Application.isLoadingLevel && s_CurrentLoadSceneFramework == null) {
            for (LinkedListNode<CLHSFrameworkBase> node = s_FrameworkList.Last; node != null; node = node.Previous) {
                if (Application.isLoadingLevel || s_CurrentLoadSceneFramework != null) return;
                CLHSFrameworkBase work = node.Value;
                if (work.m_Enabled) work.Update(inmodal);
                // Once a modal framework has run, every older one is updated with inmodal true and
                // runs UpdateInModalFramework instead of UpdateFramework. Example: list A,
                // B(modal), C with no modal window is visited C, B, A; C and B get false, A gets
                // true.
                if (work.m_Modal) inmodal = true;
            }
        }

        // Disabled frameworks are unlinked only after the update walk; the next node is saved
        // first because Remove detaches the current one.
        LinkedListNode<CLHSFrameworkBase> nextremovenode = null;
        for (LinkedListNode<CLHSFrameworkBase> removenode = s_FrameworkList.First; removenode != null; removenode = nextremovenode) {
            nextremovenode = removenode.Next;
            if (!removenode.Value.m_Enabled) {
                s_FrameworkList.Remove(removenode);
            }
        }
    }

    public static void LateUpdateAllFrameworks() {
        if (CLHSCommonDatum.IsExpired()) return;

        // Late update is skipped entirely while a modal window is open, cleanup included.
        if (CLHSNGUIModalWindowBase.s_CurrentModalWindow != null) return;
        if (!Application.isLoadingLevel && s_CurrentLoadSceneFramework == null) {
            for (LinkedListNode<CLHSFrameworkBase> node = s_FrameworkList.Last; node != null; node = node.Previous) {
                if (Application.isLoadingLevel || s_CurrentLoadSceneFramework != null) return;
                CLHSFrameworkBase work = node.Value;
                if (work.m_Enabled) work.LateUpdate();
                // Unlike Update, a modal framework stops the walk, so older frameworks get no late
                // update at all.
                if (work.m_Modal) break;
            }
        }

        LinkedListNode<CLHSFrameworkBase> nextremovenode = null;
        for (LinkedListNode<CLHSFrameworkBase> removenode = s_FrameworkList.First; removenode != null; removenode = nextremovenode) {
            nextremovenode = removenode.Next;
            if (!removenode.Value.m_Enabled) {
                s_FrameworkList.Remove(removenode);
            }
        }
    }

    public static void RenderAllFrameworks() {
        if (CLHSCommonDatum.IsExpired()) return;
        // Oldest first, so newer frameworks draw over older ones; modal flags do not limit
        // rendering.
        for (LinkedListNode<CLHSFrameworkBase> node = s_FrameworkList.First; node != null; node = node.Next) {
            CLHSFrameworkBase work = node.Value;
            if (work.m_Enabled) work.Render();
        }
    }
    
    public static void DrawGUIAllFrameworks() {
        // Tooltips draw before the expiry and modal checks, so they show even when the rest of the
        // GUI is skipped.
        if (CLHSTooltipManagerBase.s_Singleton.m_Value != null) {
            CLHSTooltipManagerBase.s_Singleton.m_Value.OnGUI();
        }

        if (CLHSCommonDatum.IsExpired()) {
            // An expired app replaces the whole GUI with one full-screen button that quits when
            // pressed.
            if (GUI.Button(CLHSCommonDatum.s_FullScreenRect,
                  "I am sorry.\r\n\r\nThis is expired app.")) {
                Application.Quit();
            }
            return;
        }
    
        if (CLHSNGUIModalWindowBase.s_CurrentModalWindow != null) return;

        // Drawing starts at the newest modal framework, or at the first one when none is modal,
        // and runs forward to the newest, so frameworks behind a modal get no GUI.
        LinkedListNode<CLHSFrameworkBase> begindrawnode = s_FrameworkList.First;
        for (LinkedListNode<CLHSFrameworkBase> node = s_FrameworkList.Last; node != null; node = node.Previous) {
            if (node.Value.m_Modal) {
                begindrawnode = node;
                break;
            }
        }
        for (LinkedListNode<CLHSFrameworkBase> node = begindrawnode; node != null; node = node.Next) {
            CLHSFrameworkBase work = node.Value;
            if (work.m_Enabled) work.DrawGUI();
        }
    }

    public static void ScreenResizedAllFrameworks() {
        for (LinkedListNode<CLHSFrameworkBase> node = s_FrameworkList.First; node != null; node = node.Next) {
            CLHSFrameworkBase work = node.Value;
            if (work.m_Enabled) work.ScreenResized();
        }
    }

    /// <summary>
    /// A framework already listed is not appended again; it keeps its position and is only
    /// re-enabled.
    /// </summary>
    public static void AddAndEnableFramework(CLHSFrameworkBase framework) {
        if (s_FrameworkList.Find(framework) == null) s_FrameworkList.AddLast(framework);
        framework.m_Enabled = true;
    }

    /// <summary>
    /// Disables the given framework and every one added after it; null disables all of them, and a
    /// framework not in the list changes nothing. The update passes unlink the nodes later.
    /// </summary>
    public static void RemoveFrameworksThatAndAfter(CLHSFrameworkBase framework) {
        if (framework == null) {
            for (LinkedListNode<CLHSFrameworkBase> node = s_FrameworkList.First; node != null; node = node.Next) {
                node.Value.m_Enabled = false;
            }
            return;
        }

        LinkedListNode<CLHSFrameworkBase> findframework = s_FrameworkList.Find(framework);
        if (findframework == null) return;
        for (LinkedListNode<CLHSFrameworkBase> node = findframework; node != null; node = node.Next) {
            node.Value.m_Enabled = false;
        }
    }

    /// <summary>
    /// The pending-load marker is cleared before SceneIsLoaded runs, so the update passes resume
    /// even if that callback throws.
    /// </summary>
    public static void LevelWasLoaded() {
        CLHSFrameworkBase loadframework = _CurrentLoadSceneFramework;
        _CurrentLoadSceneFramework = null;
        if (loadframework != null) loadframework.SceneIsLoaded();
    }

    public static void DrawCommonLoadingTexture() {
        if (s_CommonLoadingTexture != null) {
            GUI.DrawTexture(CLHSCommonDatum.s_FullScreenRect, s_CommonLoadingTexture, ScaleMode.ScaleAndCrop, false);
        }
        if (CLHSCommonDatum.s_ExpiringTime != DateTime.MinValue) {
            // Arguments are given as year, month, day, and the format places them month, day,
            // year.
            GUI.Label(new Rect(20,20,300,100),
                      string.Format("Expiring Date: {1}, {2}, {0}",
                      CLHSCommonDatum.s_ExpiringTime.Year, CLHSCommonDatum.s_ExpiringTime.Month,CLHSCommonDatum.s_ExpiringTime.Day));
        }
    }

    /// <summary>
    /// Tracks the running count and, unless dontshowindicator is set, the shared activity indicator
    /// around a coroutine started on s_MasterBehaviour. The caller must run this as a coroutine
    /// itself; it yields until the inner one finishes, and if the inner one never finishes the
    /// counts stay raised.
    /// </summary>
    public static IEnumerator FrameworkCoroutine(IEnumerator func, bool dontshowindicator = false) {
        if (!dontshowindicator) {
            if (s_IndicatorCount == 0) Handheld.StartActivityIndicator();
            ++s_IndicatorCount;
        }

        ++s_NumRunningCoroutines;
        yield return s_MasterBehaviour.StartCoroutine(func);
        --s_NumRunningCoroutines;

        if (!dontshowindicator) {
            --s_IndicatorCount;
            if (s_IndicatorCount == 0) Handheld.StopActivityIndicator();
        }
    }
    

    // Class
    private void _Init() {
        // Timers start stopped; StartFramework switches to TIMER_ALL.
        m_FrameTimer = m_AnimTimer = 0;
        m_TimeStatus = ETimerStatus.TIMER_ALLSTOP;
        // 매니저 인스턴스 생성
        m_SpriteManager = new CLHSSpriteManager();
        // The effect, 2D and 3D managers receive this framework; the sprite and sound managers do
        // not.
        m_EffectManager = new CLHSEffectManager(this);
        m_SoundManager = new CLHSSoundManager();
        m_2DObjectManager = new CLHS2DObjectManager(this);
        m_3DObjectManager = new CLHS3DObjectManager(this);
    }
    /// <summary>
    /// The parameterless constructor uses the empty name, index 0.
    /// </summary>
    public CLHSFrameworkBase() : base((CLHSIndexedString)string.Empty)
    {
        _Init();
    }
    public CLHSFrameworkBase(CLHSIndexedString name) : base(name)
    {
        _Init();
    }
    
    /// <summary>
    /// Registers and enables this framework and resets both timers before Start runs, so Start
    /// already sees it as the newest enabled framework.
    /// </summary>
    public virtual void StartFramework() {
        AddAndEnableFramework(this);
        m_FrameTimer = m_AnimTimer = 0;
        m_TimeStatus = ETimerStatus.TIMER_ALL;
        Start();
    }

    /// <summary>
    /// notClearRunningSprites reaches only the sprite manager; the object managers always clear
    /// with false. m_MainCamera is dropped, so sprites get no camera from this framework until
    /// SceneIsLoaded sets it again.
    /// </summary>
    public virtual void ClearAllSceneResources(bool notClearRunningSprites) {
        m_SpriteManager.Clear(notClearRunningSprites);
        m_3DObjectManager.Clear(false);
        m_2DObjectManager.Clear(false);
        m_EffectManager.Clear();
        m_SoundManager.Clear();

        m_MainCamera = null;

        // Runs after the managers have released their references, so their assets can be freed.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Dispose runs first, unregistering the module from CLHSModuleManager; then resources are
    /// freed and this framework and every later one are disabled.
    /// </summary>
    public virtual void StopFramework() {
        Dispose();
        ClearAllSceneResources(false);
        m_TimeStatus = ETimerStatus.TIMER_ALLSTOP;
        RemoveFrameworksThatAndAfter(this);
    }

    public void LoadEmptyScene() {
        // When that scene is already loaded, SceneIsLoaded is called at once instead of reloading.
        if (Application.loadedLevelName == "Empty") {
            SceneIsLoaded();
            return;
        }
        LoadScene(new CLHSIndexedString("Empty"));
    }

    /// <summary>
    /// TIMER_ANIM or higher advances the animation timer; only TIMER_ALL also runs the effect
    /// check, the frame timer and the framework update.
    /// </summary>
    public virtual void Update(bool inmodal) {
        if (m_TimeStatus >= ETimerStatus.TIMER_ANIM) {
            m_AnimTimer += CLHSTime.s_DeltaTime;
        }
        if (m_TimeStatus >= ETimerStatus.TIMER_ALL) {
            // A false result skips the rest of this frame's update, frame timer included.
            if (!m_EffectManager.UpdateAllFrameworkEffects()) return;

            m_FrameTimer += CLHSTime.s_DeltaTime;
            
            // カメラ設定
            if (!m_NoCameraSpriteRotation && m_MainCamera != null) {
                CLHSSpriteMesh.SetCamera(m_MainCamera);
            }
            
            // The managers update only when the chosen method returns true; the base
            // UpdateInModalFramework returns false, so a modal-covered framework freezes unless it
            // overrides that.
            bool updateall = false;
            if (inmodal) {
                updateall = UpdateInModalFramework();
            }
            else {
                updateall = UpdateFramework();
            }

            if (updateall) {
                m_EffectManager.UpdateAllEffects();
                m_SpriteManager.UpdateAllSprites();
                m_SoundManager.UpdateAllSounds();
                m_2DObjectManager.UpdateAll2DObjects();
                m_3DObjectManager.UpdateAll3DObjects();
            }
        }
    }

    public virtual void LateUpdate() {
        // Sprite late update runs only when LateUpdateFramework returns true, which the base
        // version never does.
        if (m_TimeStatus >= ETimerStatus.TIMER_ALL && LateUpdateFramework()) {
            m_SpriteManager.LateUpdateAllSprites();
        }
    }

    public virtual void SetTimeStatus(ETimerStatus data) {
        m_TimeStatus = data;
    }

    // Load Scene
    public void LoadScene(CLHSIndexedString scenename) {
        s_MasterBehaviour.StartCoroutine(_LoadScene(scenename));
    }
    /// <summary>
    /// Throws if a load is already pending. Every framework clears its scene resources, keeping
    /// running sprites, before this one is marked as the loader. Only the file-name part of the
    /// name is loaded, so "Scenes/Title" loads "Title".
    /// </summary>
    private IEnumerator _LoadScene(CLHSIndexedString scenename) {
        if (_CurrentLoadSceneFramework != null || _LoadLevelOperation != null) throw new CLHSThrowCommon("Double load scene.");

        LinkedListNode<CLHSFrameworkBase> node = s_FrameworkList.First;
        while (node != null) {
            node.Value.ClearAllSceneResources(true);
            node = node.Next;
        }
        _CurrentLoadSceneFramework = this;

        try {
            _LoadLevelOperation = Application.LoadLevelAsync(Path.GetFileName(scenename.GetString()));
        }
        catch (Exception excep) {
            // On failure the loader mark is cleared, the error is shown and recorded, and the
            // exception is rethrown.
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Load scene " + scenename.GetString() + " failed: " + excep.Message);
            _CurrentLoadSceneFramework = null;
            CLHSThrowCommon.Set(excep);
            throw excep;
        }

        yield return _LoadLevelOperation;
        // Cleared once the operation completes; the loader mark stays until LevelWasLoaded.
        _LoadLevelOperation = null;
    }

    /// <summary>
    /// Reached through LevelWasLoaded or directly from LoadEmptyScene. Samples global input, then
    /// takes the object tagged MainCamera; if it or its camera is missing, an error is shown and
    /// m_MainCamera stays null.
    /// </summary>
    public virtual void SceneIsLoaded() {
        CLHSInputManager.UpdateGlobalInput();
        
        //get Actual MainCamera
        GameObject gobj = GameObject.FindWithTag("MainCamera");
        if (gobj == null || gobj.camera == null) {
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "MainCamera is not found.");
            return;
        }
        m_MainCamera = gobj.camera;
    }

    /// <summary>
    /// Drops sprites, sounds and effects bound to the object; the 2D and 3D object managers are not
    /// told.
    /// </summary>
    private void _GameObjectIsDestroyed(GameObject gobj)
    {
        m_SpriteManager.RemoveAllSpritesUsingGameObject(gobj);
        m_SoundManager.RemoveAllSoundsUsingGameObject(gobj);
        m_EffectManager.RemoveAllEffectsUsingGameObject(gobj);
    }
    public void GameObjectIsDestroyed(GameObject gobj)
    {
        _GameObjectIsDestroyed(gobj);
    }

    // virtual
    public virtual void ScreenResized() {
    }

    public virtual bool LateUpdateFramework()
    {
        return false;
    }
    public virtual bool UpdateInModalFramework()
    {
        return false;
    }
    public virtual void ProcessEscape() {
    }

    // abstract
    protected abstract void Start();
    public abstract bool UpdateFramework();
    public abstract void Render();
    public abstract void DrawGUI();

    // CLHSModule virtual
    protected override void FirstRun(ILHSModuleParam param) {
        // The first module run starts the framework; later runs do nothing.
        StartFramework();
    }
    protected override void Run(ILHSModuleParam param) {
    }
}
}
