/*
 * Holds one timed animation event and its tunable parameters. Serialization handles the time, type
 * and resource name, the custom parameter from version 2 on, then a parameter count and each
 * parameter. On load, CreateParameters first resolves the named sprite, effect or sound template
 * and builds the default parameter array, so the stored count must match it; custom events then
 * bind their handler from the manager singleton. InvokeEvent spawns a sprite, effect or sound
 * under the given object's transform using those parameters.
 */
using UnityEngine;

namespace TALDELOR
{
 public class CLHSAnimEventTemplateBase : ILHSSerializable
 {
  /// <summary>
  /// Signature for custom handlers; sender is whatever the caller passes to
  /// CLHSAnimEventListBase.Update.
  /// </summary>
  public delegate void AnimEventHandler ( object sender, CLHSAnimEventTemplateBase ev );

  /// <summary>
  /// Offset within one animation loop, compared against the in-loop position.
  /// </summary>
  public float m_Time;
  public CLHSAnimEventTemplateBase.EEventType m_EventType;
  public CLHSIndexedString m_EventResourceName;
  /// <summary>
  /// Its layout depends on m_EventType and is built by CreateParameters.
  /// </summary>
  public CLHSTunableParameter[] m_aParameters;

  public CLHSSpriteTemplate m_SpriteTemplate;
  public CLHSEffectTemplateBase m_EffectTemplate;
  public CLHSSoundObjectTemplate m_SoundTemplate;
  public CLHSAnimEventTemplateBase.AnimEventHandler OnCustomEvent;
  /// <summary>
  /// Only read or written when the serializer version is 2 or higher.
  /// </summary>
  public int m_CustomEventParameter;

  public string GetFullFileName ( string name )
  {
   return string.Empty;
  }

  public virtual bool _Serialize_DontCall_ ( CLHSSerializerBase ser )
  {
   ser.Add ( ref m_Time );
   // The enum passes through an int local and is copied back, so the same code writes the type on
   // save and sets it on load.
   int eType = (int)m_EventType;
   ser.Add ( ref eType );
   m_EventType = (CLHSAnimEventTemplateBase.EEventType)eType;
   ser.Add ( ref m_EventResourceName );

   // Version 1 data has no custom parameter, so the field keeps its current value.
   if ( ser.m_Version >= 2 )
   {
    ser.Add ( ref m_CustomEventParameter );
   }

   {
    int numParams = 0;

    if ( ser.m_IsLoading )
    {
     // The array must exist before the count check, because elements are deserialized into its
     // existing slots.
     if ( !CreateParameters () )
      return false;
     int numParamsR = m_aParameters != null ? m_aParameters.Length : 0;

     ser.Add ( ref numParams );
     // For example, a sound event saved with 4 parameters matches the 4 built here, while any
     // other count aborts loading by throwing.
     if ( numParams != numParamsR )
      throw new CLHSThrowCommon ( "Invalid numParams" );

     if ( m_EventType == EEventType.EVENT_CUSTOM )
     {
      // The handler is resolved once at load, which requires the manager singleton to have been
      // constructed.
      OnCustomEvent = CLHSAnimEventManager.s_Singleton.m_Value.GetEventHandler ( m_EventResourceName );
     }
    }
    else
    {
     numParams = m_aParameters != null ? m_aParameters.Length : 0;
     ser.Add ( ref numParams );
    }
    for ( int i = 0; i < numParams; ++i )
    {
     ser.Serialize<CLHSTunableParameter> ( ref m_aParameters [i] );
    }
   }

   return true;
  }

  /// <summary>
  /// Resolves the named resource and builds default parameters. It shows an error and returns false
  /// when the resource is missing. Custom events match no case, so nothing is created and the
  /// result is true.
  /// </summary>
  public bool CreateParameters ()
  {
   switch ( m_EventType )
   {
    case EEventType.EVENT_SPRITE:
     m_SpriteTemplate = CLHSSpriteTemplate.GetOrLoadSpriteTemplate ( m_EventResourceName );
     if ( m_SpriteTemplate == null )
     {
      CLHSErrorManager.ShowMessage ( CLHSErrorManager.EType.MSG_ERROR,
                                     string.Format ( "Sprite {0} not found.", m_EventResourceName.GetString () ) );
      return false;
     }

     // Sprite layout is 0 position, 1 scale, 2 color and 3 speed. InvokeEvent reads by these
     // indices, so the order must stay aligned.
     m_aParameters = new CLHSTunableParameter [ 4 ];
     m_aParameters [0] = new CLHSTunableParameter ( "Position", CLHSTunableParameter.EParamType.TYPE_VECTOR3 );
     m_aParameters [1] = new CLHSTunableParameter ( "Scale", CLHSTunableParameter.EParamType.TYPE_VECTOR2 );
     m_aParameters [2] = new CLHSTunableParameter ( "Color", CLHSTunableParameter.EParamType.TYPE_COLOR );
     m_aParameters [3] = new CLHSTunableParameter ( "Speed", CLHSTunableParameter.EParamType.TYPE_FLOAT );
     m_aParameters [1].SetVector2Data ( new Vector2 ( 1, 1 ) );
     m_aParameters [2].SetColorData ( new Color ( 1, 1, 1, 1 ) );
     m_aParameters [3].SetFloatData ( 1.0f );
     break;

    case EEventType.EVENT_EFFECT:
     m_EffectTemplate = CLHSEffectTemplateBase.GetOrLoadEffectTemplate ( m_EventResourceName );
     if ( m_EffectTemplate == null )
     {
      CLHSErrorManager.ShowMessage ( CLHSErrorManager.EType.MSG_ERROR,
                                     string.Format ( "Effect {0} not found.", m_EventResourceName.GetString () ) );
      return false;
     }

     // The effect type decides this layout and reads it back later in GetFromEventParameters.
     m_aParameters = m_EffectTemplate.m_Type.CreateEventParameters ();
     break;

    case EEventType.EVENT_SOUND:
     m_SoundTemplate = CLHSSoundObjectTemplate.GetOrLoadObject ( m_EventResourceName );
     if ( m_SoundTemplate == null )
     {
      CLHSErrorManager.ShowMessage ( CLHSErrorManager.EType.MSG_ERROR,
                                     string.Format ( "Sound {0} not found.", m_EventResourceName.GetString () ) );
      return false;
     }

     // Sound layout is 0 position, 1 volume, 2 min distance and 3 max distance. Both distances
     // default to 1000.
     m_aParameters = new CLHSTunableParameter [ 4 ];
     m_aParameters [0] = new CLHSTunableParameter ( "Position", CLHSTunableParameter.EParamType.TYPE_VECTOR3 );
     m_aParameters [1] = new CLHSTunableParameter ( "Volume", CLHSTunableParameter.EParamType.TYPE_FLOAT );
     m_aParameters [2] = new CLHSTunableParameter ( "MinDistance", CLHSTunableParameter.EParamType.TYPE_FLOAT );
     m_aParameters [3] = new CLHSTunableParameter ( "MaxDistance", CLHSTunableParameter.EParamType.TYPE_FLOAT );
     m_aParameters [1].SetFloatData ( 1.0f );
     m_aParameters [2].SetFloatData ( 1000.0f );
     m_aParameters [3].SetFloatData ( 1000.0f );
     break;
   }

   return true;
  }

  /// <summary>
  /// Returns false only when the resolved template is missing. Custom events match no case and
  /// return true without doing anything.
  /// </summary>
  public bool InvokeEvent ( CLHSFrameworkBase framework, GameObject gobj )
  {
   switch ( m_EventType )
   {
    case EEventType.EVENT_SPRITE:
     if ( m_SpriteTemplate == null )
      return false;

     {
      CLHSSprite spr = framework.m_SpriteManager.CreateSprite ();
      spr.SetTemplate ( m_SpriteTemplate );
      spr.m_ParentTransform = gobj.transform;
      spr.m_LocalPosition = m_aParameters [0].GetVector3Data ();
      Vector2 sc = m_aParameters [1].GetVector2Data ();
      // Z scale is fixed at 1; only X and Y are tunable.
      spr.m_LocalScale = new Vector3 ( sc.x, sc.y, 1 );
      spr.m_Color = m_aParameters [2].GetColorData ();
      spr.m_Speed = m_aParameters [3].GetFloatData ();
      // Spawned sprites play once.
      spr.m_Loop = false;
     }
     break;

    case EEventType.EVENT_EFFECT:
     if ( m_EffectTemplate == null )
      return false;

     {
      CLHSEffectBase effect = m_EffectTemplate.m_Type.CreateInstance ( framework.m_EffectManager );
      // A null instance is skipped, but the call still returns true.
      if ( effect != null )
      {
       effect.SetTemplate ( m_EffectTemplate );
       m_EffectTemplate.m_Type.GetFromEventParameters ( effect, m_aParameters );
       effect.m_ParentTransform = gobj.transform;
       effect.Start ();
      }
     }
     break;

    case EEventType.EVENT_SOUND:
     if ( m_SoundTemplate == null )
      return false;

     {
      CLHSSoundObject sound = framework.m_SoundManager.CreateSoundObject ();
      sound.SetTemplate ( m_SoundTemplate );
      sound.m_ParentTransform = gobj.transform;
      sound.m_LocalPosition = m_aParameters [0].GetVector3Data ();
      sound.m_Volume = m_aParameters [1].GetFloatData ();
      sound.SetMinMaxDistance ( m_aParameters [2].GetFloatData (), m_aParameters [3].GetFloatData () );
      sound.Play ();
     }
     break;
   }

   return true;
  }

  /// <summary>
  /// Saved as an int, so reordering members changes how existing files load.
  /// </summary>
  public enum EEventType : int
  {
   EVENT_SPRITE,
   EVENT_EFFECT,
   EVENT_SOUND,
   EVENT_CUSTOM,
  };
 }
}
