/*
 * Holds one voice playback node: the caster, the sound template, its play code, a delay, the code
 * to play next, and a selection weight.
 */
using UnityEngine;
using System;

using TALDELOR;

public class CGNVoiceNodeTemplate : IDisposable
{
  public int                            m_CasterID;
  public CLHSSoundObjectTemplate        m_VoiceTemplate;
  public CLHSIndexedString              m_PlayCode;
  public float                          m_DelayTime;
  public CLHSIndexedString              m_NextPlayCode;
  public float                          m_Weight = 1.0f;

  public void Dispose()
  {
    m_VoiceTemplate = null;
  }
}
