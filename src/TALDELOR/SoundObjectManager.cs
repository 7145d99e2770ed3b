/*
 * Plays named audio clips through reusable sound objects. CLHSSoundObjectTemplate.GetOrLoadObject
 * builds one inactive GameObject with an AudioSource per clip name and caches it in a static map.
 * CLHSSoundObject binds its m_Resource to a template, activates the instance, and holds the
 * volume, position, parent, delay and pause state it applies to the bound AudioSource.
 * CLHSSoundManager hands objects out through m_AvlSounds and keeps them in m_PlayingSounds.
 * UpdateAllSounds calls each object's Update once per frame, which drives delayed starts and
 * pause-at-end, and moves objects whose Update returns false back to m_AvlSounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{

    // 리소스의 사운드를 말한다. 프리팹같은 것.
    public class CLHSSoundObjectTemplate : IDisposable, ILHSIDObject
    {
        CLHSIndexedString _Name;
        public CLHSGameObjectTemplate m_ResourceTemplate;
        static CLHSIDMap<CLHSSoundObjectTemplate> s_Objects 
            = new CLHSIDMap<CLHSSoundObjectTemplate>();
        public AudioSource m_AudioSource;

        public CLHSSoundObjectTemplate(CLHSIndexedString name,
            GameObject gobj)
        {
            _Name = name;
            s_Objects[name.GetIndex()] = this;
            m_ResourceTemplate = new CLHSGameObjectTemplate(gobj);
        }

        /// <summary>
        /// Only walks the map and clears each template's resource objects without removing entries,
        /// so a single enumerator is enough here, unlike ClearAll.
        /// </summary>
        public static void ClearAllAvlObjects()
        {
            var enm = s_Objects.GetEnumerator();
            while (enm.MoveNext())
            {
                var p = enm.Current;
                var t = p.Value;
                t.m_ResourceTemplate.ClearAvlObjects();
            }
        }
        // 팩토리, 싱글톤
        public static CLHSSoundObjectTemplate GetOrLoadObject(CLHSIndexedString name)
        {
            CLHSSoundObjectTemplate templ;
            if (s_Objects.TryGetValue(name.GetIndex(), out templ))
                return templ;

            // No prefab is loaded. A new GameObject named after the resource is created, kept
            // across scene loads and left inactive, and it gets an AudioSource holding the clip.
            GameObject gobj = new GameObject(name.GetString());
            GameObject.DontDestroyOnLoad(gobj);
            gobj.SetActive(false);
            gobj.AddComponent(typeof(AudioSource));
            var audio = (AudioSource)gobj.GetComponent(typeof(AudioSource));
            audio.clip = CLHSUtilFuncs.LoadResource<AudioClip>(name.GetString());
            if (audio.clip == null)
            {
                CLHSErrorManager.ShowMessage(
                    CLHSErrorManager.EType.MSG_ERROR, 
                    string.Format("SoundObject {0} load failed.", 
                    name.GetString()));

                // On a missing clip the new GameObject is destroyed and no template is cached, so
                // a later call tries the load again.
                CLHSUtilFuncs.DestroyGameObject(ref gobj);
                return null;
            }
            // Instances are activated in CLHSSoundObject.SetTemplate. With playOnAwake off they
            // stay silent until Play is called.
            audio.playOnAwake = false;


            templ = new CLHSSoundObjectTemplate(name, gobj);
            templ.m_AudioSource = audio;
            return templ;

        }
        public static void ClearAll() 
        {
            // Dispose removes each template from s_Objects, so a fresh enumerator is taken on each
            // pass and the loop stops once the map is empty.
            while (true)
            {
                var enm = s_Objects.GetEnumerator();
                if (!enm.MoveNext())
                    break;
                enm.Current.Value.Dispose();
            }
        }
        public CLHSIndexedString m_Name
        {
            get { return _Name; }
        }

        public void Dispose()
        {
            this.m_AudioSource = null;
            m_ResourceTemplate.DisposeAndDestroy();
            s_Objects.Remove(this);
        }

        public uint GetID() { return _Name.GetIndex(); }
    }

    // 사운드 객체
    public class CLHSSoundObject : IDisposable, ILHSAvlObject
    {
        /// <summary>
        /// Dispose releases the resource binding but does not take the object out of the manager's
        /// playing list.
        /// </summary>
        public static void DisposeObject(ref CLHSSoundObject obj)
        {
            if (obj != null)
                obj.Dispose();
            obj = null;
        }

        public static void PlaySound(ref CLHSSoundObject sobj,
            CLHSSoundManager sman, CLHSIndexedString soundresname,
            float volume, bool loop = false, bool pauseWhenEnd = false, float delay = 0f, float pan = 0f)
        {
            // An existing object is rebound to the named template, which stops and replaces its
            // AudioSource, and is then configured again. Without one, a new object is taken from
            // sman and written back through the ref parameter.
            if (sobj != null)
            {
                // 기존에 객체가 있는 경우
                var templ = CLHSSoundObjectTemplate.GetOrLoadObject(soundresname);
                if (templ == null)
                    return;
                sobj.SetTemplate(templ);
                sobj.m_Volume = volume;
                sobj.SetLoop(loop);
                sobj.m_PauseWhenEnd = pauseWhenEnd;
                // panLevel 0 makes the source fully 2D, so pan sets the left-right balance. Both
                // are set after SetTemplate so they land on the newly bound AudioSource.
                sobj.m_AudioSource.panLevel = 0;
                sobj.m_AudioSource.pan = pan;
                sobj.Play(delay);
            }
            else
            {
                sobj = _CreateSoundObject(sman, soundresname, volume, loop, pauseWhenEnd);
                if (sobj == null)
                    return;
                sobj.m_AudioSource.panLevel = 0;
                sobj.m_AudioSource.pan = pan;
                sobj.Play(delay);   // 플레이!
            }
        }

        public static void PlaySound(ref CLHSSoundObject sobj,
            CLHSSoundManager sman, CLHSIndexedString soundresname,
            float volume, bool loop, bool pauseWhenEnd, float delay, Vector3 position)
        {

            // Unlike the pan overload, an existing object keeps its current template here, so
            // soundresname is used only when a new object is created.
            if (sobj != null)
            {
                // 기존에 객체가 있는 경우
                sobj.m_Volume = volume;
                sobj.SetLoop(loop);
                sobj.m_PauseWhenEnd = pauseWhenEnd;
                // panLevel 1 makes the source fully 3D with linear distance rolloff, placed at
                // position relative to its parent transform.
                sobj.m_AudioSource.panLevel = 1;
                sobj.m_AudioSource.rolloffMode = AudioRolloffMode.Linear;
                sobj.m_AudioSource.transform.localPosition = position;
                sobj.Play(delay);
            }
            else
            {
                sobj = _CreateSoundObject(sman, soundresname, volume, loop, pauseWhenEnd);
                if (sobj == null)
                    return;
                sobj.m_AudioSource.panLevel = 1;
                sobj.m_AudioSource.rolloffMode = AudioRolloffMode.Linear;
                sobj.m_AudioSource.transform.localPosition = position;
                sobj.Play(delay);   // 플레이!
            }
        }

        private static CLHSSoundObject _CreateSoundObject(CLHSSoundManager sman,
            CLHSIndexedString soundresname, float volume, bool loop, bool pauseWhenEnd)
        {
            // The template is loaded first, so a failure returns null before any object is taken
            // from sman and nothing is added to the playing list.
            var templ = CLHSSoundObjectTemplate.GetOrLoadObject(soundresname);
            if (templ == null)
                return null;
            var sobj = sman.CreateSoundObject();
            // SetTemplate must come before SetLoop, because SetLoop does nothing while no
            // AudioSource is bound.
            sobj.SetTemplate(templ);
            sobj.SetLoop(loop);
            sobj.m_PauseWhenEnd = pauseWhenEnd;
            sobj.m_Volume = volume;
            return sobj;
        }

        /// <summary>
        /// Creates and configures a 2D sound without starting it. The Vector3 overload below does
        /// the same for a positioned 3D sound.
        /// </summary>
        public static CLHSSoundObject CreateSoundObject(CLHSSoundManager sman,
            CLHSIndexedString soundresname, float volume, bool loop, bool pauseWhenEnd, float pan)
        {
            var sobj = _CreateSoundObject(sman, soundresname, 
                volume, loop, pauseWhenEnd);
            if (sobj != null)
            {
                sobj.m_AudioSource.panLevel = 0;
                sobj.m_AudioSource.pan = pan;
            }
            return sobj;
        }

        public static CLHSSoundObject CreateSoundObject(CLHSSoundManager sman,
            CLHSIndexedString soundresname, float volume, bool loop, bool pauseWhenEnd, Vector3 position)
        {
            var sobj = _CreateSoundObject(sman, soundresname,
                volume, loop, pauseWhenEnd);
            if (sobj != null)
            {
                sobj.m_AudioSource.panLevel = 1;
                sobj.m_AudioSource.rolloffMode = AudioRolloffMode.Linear;
                sobj.m_AudioSource.transform.localPosition = position;
            }
            return sobj;
        }

        CLHSSoundManager m_Owner;
        CLHSSoundObjectTemplate _Template;
        CLHSGameObject m_Resource = new CLHSGameObject();
        AudioSource m_AudioSource;
        public Transform m_ParentTransform;
        /// <summary>
        /// _LocalPosition and _Volume are cached so that SetTemplate can apply them to each newly
        /// bound AudioSource.
        /// </summary>
        Vector3 _LocalPosition;
        float _Volume;

        /// <summary>
        /// Seconds left before a delayed Play starts the source. Update counts this down by
        /// CLHSTime.s_DeltaTime.
        /// </summary>
        public float m_Delay;

        /// <summary>
        /// While true, Update keeps the object in the playing list even though its source is
        /// silent.
        /// </summary>
        public bool m_Paused;

        /// <summary>
        /// When set, a source that finishes is paused by Update instead of being released.
        /// </summary>
        public bool m_PauseWhenEnd;

        public CLHSSoundObject(CLHSSoundManager owner)
        {
            this.m_Owner = owner;
            // Reset runs before any AudioSource is bound, so its m_Volume of 1.0 only sets _Volume
            // for the first SetTemplate.
            Reset();
        }
        public CLHSSoundObjectTemplate m_Template
        {
            get { return _Template; }
        }

        public Vector3 m_LocalPosition
        {
            get { return _LocalPosition; }
            set
            {
                // Writes through only on a change. The value is stored even without a bound
                // source, so a later SetTemplate applies it.
                if (_LocalPosition != value)
                {
                    if (m_AudioSource != null)
                    {
                        m_AudioSource.transform.localPosition = value;
                    }
                    _LocalPosition = value;
                }
            }
        }
        public float m_Volume 
        {
            get { return _Volume; }
            set 
            {
                if (_Volume != value)
                {
                    if (m_AudioSource != null)
                    {
                        m_AudioSource.volume = value;
                    }
                    _Volume = value;
                }
            }
        }

        public void Dispose()
        {
            m_AudioSource = null;
            m_Resource.Dispose();
            _Template = null;
        }

        public void Reset()
        {
            _Template = null;
            m_ParentTransform = null;
            m_Resource.Reset();
            m_Delay = 0;
            m_Volume = 1.0f;
            m_PauseWhenEnd = false;
        }
        public void SetTemplate(CLHSSoundObjectTemplate templ)
        {
            // The old binding is cleared with Dispose, not Reset, so m_ParentTransform, position,
            // volume, delay and pause flags survive a template switch.
            Dispose();
            _Template = templ;
            m_Resource.SetTemplate(templ.m_ResourceTemplate);
            m_Resource.m_GameObject.SetActive(true);
            m_AudioSource = (AudioSource)m_Resource.m_GameObject.GetComponent(typeof(AudioSource));
            // Stops the bound instance in case it was still playing, leaving the start to the
            // caller.
            m_AudioSource.Stop();
            m_AudioSource.transform.parent = this.m_ParentTransform;
            m_AudioSource.transform.localPosition = _LocalPosition;
            m_AudioSource.volume = _Volume;
        }

        public void SetLoop(bool loop)
        {
            if (m_AudioSource != null)
            {
                m_AudioSource.loop = loop;
            }
        }

        public bool GetLoop()
        {
            return m_AudioSource != null ? m_AudioSource.loop : false;
        }

        public void Play()
        {
            this.Play(0);
        }

        public void Play(float delay)
        {
            if (m_AudioSource == null)
                return;

            m_Paused = false;
            m_Delay = delay;
            // Setting time to 0 restarts from the beginning even if the source was part way
            // through the clip.
            m_AudioSource.time = 0;
            // With a positive delay, Update starts the source later. For example, delay 0.5 with
            // 0.2-second frames counts down to 0.3, then 0.1, then -0.1, and the source starts on
            // the third Update.
            if(m_Delay <= 0)
                m_AudioSource.Play();
        }

        public void Stop()
        {
            if (m_AudioSource == null)
                return;

            m_Paused = false;
            m_Delay = 0;
            // With the pause flags cleared, the next Update returns false and the manager drops
            // the object from its playing list.
            m_PauseWhenEnd = false;
            m_AudioSource.Stop();
        }

        public void Pause()
        {
            if (m_AudioSource == null)
                return;

            if (m_AudioSource.isPlaying || !m_Paused)
            {
                m_AudioSource.Pause();
            }
            // Cancels any pending delayed start. m_Paused keeps the object alive in Update while
            // it is silent.
            m_Delay = 0;
            m_Paused = true;
        }

        public void PauseButPlayOnce()
        {
            if (m_AudioSource == null)
                return;

            // Turning looping off lets the current pass play to its end, because Update re-pauses
            // only looping sources. m_Paused then keeps the finished object in the list instead of
            // releasing it.
            m_Paused = true;
            m_PauseWhenEnd = false;
            m_AudioSource.loop = false;
        }

        public void Resume()
        {
            if (m_AudioSource == null)
                return;

            m_Paused = false;

            if (!m_AudioSource.isPlaying)
            {
                m_AudioSource.Play();
            }
        }
        public bool IsPlaying()
        {
            // A pending delay counts as playing, so a sound still waiting to start is not reported
            // as idle.
            return m_Delay > 0 || (m_AudioSource != null ? m_AudioSource.isPlaying : false);
        }

        public void SetMinMaxDistance(float mindist, float maxdist)
        {
            if (m_AudioSource == null)
                return;

            m_AudioSource.minDistance = mindist;
            m_AudioSource.maxDistance = maxdist;
        }
        // 매 프레임 호출.
        public bool Update()
        {
            // Returning false tells UpdateAllSounds the sound is finished. An object with no bound
            // source always returns true and is kept.
            if (m_AudioSource == null)
                return true;

            if (!m_AudioSource.isPlaying)
            {
                // Counts down the delay from Play(delay) and starts the source on the frame it
                // reaches zero or below.
                if (m_Delay > 0)
                {
                    m_Delay -= CLHSTime.s_DeltaTime;
                    if (m_Delay <= 0)
                        m_AudioSource.Play();
                }
                else
                {
                    // A finished sound with m_PauseWhenEnd set is paused rather than released, so
                    // it can be resumed later.
                    if (m_PauseWhenEnd)
                        Pause();

                    if (!m_Paused)
                        return false;
                }
            }
            else
            {
                // A looping source that was resumed or started elsewhere while marked paused is
                // paused again here; a non-looping one is left to finish its current pass.
                if (m_Paused && m_AudioSource.loop)
                    m_AudioSource.Pause();
            }

            // Checked every frame, so changing m_ParentTransform takes effect on the source
            // without rebinding.
            if (m_AudioSource.transform.parent != m_ParentTransform)
                m_AudioSource.transform.parent = m_ParentTransform;
            return true;

        }



    }

	public class CLHSSoundManager
	{
        CLHSAvlList<CLHSSoundObject> m_AvlSounds = new CLHSAvlList<CLHSSoundObject>();

        /// <summary>
        /// A linked list, so nodes can be removed while it is being walked, as UpdateAllSounds
        /// does.
        /// </summary>
        LinkedList<CLHSSoundObject> m_PlayingSounds = new LinkedList<CLHSSoundObject>();

        public CLHSSoundManager()
        {
            m_AvlSounds.SetCreateFunction(this.CreateSoundObjectFunction);

        }

        private CLHSSoundObject CreateSoundObjectFunction(object param)
        {
            return new CLHSSoundObject(this);
        }

        public CLHSSoundObject CreateSoundObject()
        {
            var sobj = m_AvlSounds.CreateObject(null);
            AddSoundObject(sobj);
            return sobj;
        }

        public void Clear()
        {
            m_AvlSounds.Clear();
            foreach (var obj in m_PlayingSounds)
            {
                obj.Dispose();
            }
            m_PlayingSounds.Clear();

            // After the objects, also clears the resource objects of every cached template. The
            // templates themselves stay in the cache.
            CLHSSoundObjectTemplate.ClearAllAvlObjects();
        }

        public void RemoveAllNonLookSounds()
        {
            LinkedListNode<CLHSSoundObject> it = null;
            for (var node = m_PlayingSounds.First; node != null; node = it)
            {
                var sob = node.Value;
                it = node.Next;
                // Looping sounds are kept. The others are disposed and dropped from the list
                // without being handed back to m_AvlSounds.
                if (!sob.GetLoop())
                {
                    sob.Dispose();
                    m_PlayingSounds.Remove(node);
                }
            }

        }
        protected void AddSoundObject(CLHSSoundObject sobj)
        {
            if (CLHSCommonDatum.s_ListContainCheck)
                if (m_PlayingSounds.Contains(sobj))
                    throw new CLHSThrowCommon("Add Sound");
            m_PlayingSounds.AddLast(sobj);
        }

        // 사운드는 모두 주인이 과거의 주소를 계속 갖고 있을 수 없기에 바로 Dispose들어간다. Busy에서 바로 avl로 이동.
        private void _RemoveSound(LinkedListNode<CLHSSoundObject> node)
        {
            var sobj = node.Value;
            m_PlayingSounds.Remove(node);
            m_AvlSounds.AddObject(sobj);
        }
        public void UpdateAllSounds()
        {
            // 메모: 반복 중 while/index 참조는 탈락, 반복중 RemoveBusyObject는 쉽지 않다.
            LinkedListNode<CLHSSoundObject>
                node;
            for (node = m_PlayingSounds.First; node != null; )
            {
                var obj = node.Value;
                // Next is read before a possible removal, because LinkedList clears a removed
                // node's Next.
                var it = node.Next;
                if (!obj.Update())
                    _RemoveSound(node);

                node = it;
            }

        }

        public void RemoveAllSoundsUsingGameObject(GameObject gobj)
        {
            LinkedListNode<CLHSSoundObject>
                node;
            for (node = m_PlayingSounds.First; node != null; )
            {
                var obj = node.Value;
                var it = node.Next;
                // Matches on parent transform only. Matching sounds are moved to m_AvlSounds
                // through _RemoveSound.
                if (obj.m_ParentTransform == gobj.transform)
                    _RemoveSound(node);

                node = it;
            }

        }
    }
}
