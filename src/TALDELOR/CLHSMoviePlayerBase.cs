/*
 * Base class for movie players that drive a video component of type T on one GameObject, with
 * separate audio from an AudioSource on the same object. Subclasses supply the video operations.
 * Play, Stop, SetFileName and IsPlaying forward to them only when the T component was found, and
 * they handle the AudioSource unless m_AudioInVideo is set.
 */
using System;
using UnityEngine;

namespace TALDELOR
{
    public abstract class CLHSMoviePlayerBase<T> : IDisposable where T : Component
    {
        protected UnityEngine.GameObject m_GameObject;
        protected T m_Video = null;
        protected AudioSource m_Audio = null;
        protected bool m_AudioInVideo = false;

        protected abstract void SetVideoFileName(string name);
        protected abstract void VideoPlay();
        protected abstract void VideoStop();
        protected abstract bool IsVideoPlaying();
        protected abstract float GetVideoTime();

        public CLHSMoviePlayerBase(GameObject gobj)
        {
            m_GameObject = gobj;
            m_Video = gobj.GetComponent<T>();
            // At this point m_AudioInVideo still holds its field initializer value, because a
            // subclass constructor body runs only after this one.
            if (!m_AudioInVideo)
                m_Audio = gobj.GetComponent<AudioSource>();
        }
        public void Dispose()
        {
            m_Video = null;
            m_Audio = null;
            // Destroys the GameObject passed to the constructor, so the player owns it and it must
            // not be used after Dispose.
            CLHSUtilFuncs.DestroyGameObject(ref m_GameObject);
        }
        public void SetFileName(string video, string audio)
        {
            if (m_Video != null)
                SetVideoFileName( video);
            if (!m_AudioInVideo)
            {
                if (m_Audio != null)
                    m_Audio.clip = (AudioClip)Resources.Load(audio, typeof(AudioClip));
            }
        }
        /////// Player's Control /////////////
        public void Play()
        {
            if (m_Video != null)
                VideoPlay();
            if (!m_AudioInVideo)
            {
                if (m_Audio != null)
                    m_Audio.Play();
            }
        }
        public void Stop()
        {
            if(m_Video != null)
                VideoStop();
            if (!m_AudioInVideo)
            {
                if (m_Audio != null)
                    m_Audio.Stop();
            }
        }
        public bool IsPlaying()
        {
            // When a video component exists, its state alone decides the result. The AudioSource
            // is checked only when there is no video component.
            if (m_Video != null)
                return IsVideoPlaying();
            else if (!m_AudioInVideo)
            {
                if (m_Audio != null)
                    return m_Audio.isPlaying;
            }
            return false;
        }
    }
}
