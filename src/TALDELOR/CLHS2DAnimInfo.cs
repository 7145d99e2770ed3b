/*
 * Fires animation events for a 2D object by supplying sprite playback time to the base event
 * scanner. SetTemplate and Set2DObject must be called before SetAnimation. SetAnimation takes the
 * named event list from the info template and the named sprite template from the object's own
 * template, and it clears both unless both exist. The base class's Update then reads loop count
 * and in-loop position from the overrides here. Reset, which Dispose also calls, drops all three
 * references.
 */
using System ;
using UnityEngine ;

namespace TALDELOR
{
 public class CLHS2DAnimInfo : CLHSAnimEventListBase<CLHS2DAnimEventTemplate>
  , IDisposable, ILHSAvlObject
 {
  protected CLHS2DAnimInfoTemplate m_2DInfoTemplate;
  public CLHS2DObject m_2DObject;

  protected CLHS2DObjectTemplate.CNamedSpriteTemplate m_CurrentAnimation;

  public CLHS2DAnimInfo ( CLHSFrameworkBase framework )
   : base ( framework )
  {
  }

  public void SetTemplate ( CLHS2DAnimInfoTemplate templ )
  {
   m_2DInfoTemplate = templ;
  }

  public void Reset ()
  {
   m_2DInfoTemplate = null;
   m_2DObject = null;
   m_CurrentAnimation = null;
  }

  public void Dispose ()
  {
   Reset ();
  }

  public void Set2DObject ( CLHS2DObject obj )
  {
   m_2DObject = obj;
  }

  public void SetAnimation ( CLHSIndexedString name )
  {
   m_AnimEventTemplateList = null;
   m_CurrentAnimation = null;
   // Without both, the list stays null, so the base Update returns at once and no events fire.
   if ( m_2DInfoTemplate == null || m_2DObject == null )
    return;
   m_AnimEventTemplateList = m_2DInfoTemplate.GetAnimEventTemplList ( name );
   if ( m_AnimEventTemplateList == null )
    return;

   m_CurrentAnimation = m_2DObject.m_Template.GetNamedSpriteTemplate ( name );
   if ( m_CurrentAnimation == null )
   {
    m_AnimEventTemplateList = null;
    return;
   }
  }

  public override int GetAnimLoops ()
  {
   // Whole loops elapsed. For example, a playing time of 2.5 with an anim time of 1.0 gives 2. It
   // is 0 when there is no sprite or sprite template.
   return m_2DObject.m_Sprite != null && m_2DObject.m_Sprite.m_Template != null ? (int)(m_2DObject.m_Sprite.m_PlayingTime / m_2DObject.m_Sprite.m_Template.m_AnimTime) : 0;
  }

  public override float GetAnimPos ()
  {
   // Position inside the current loop. Continuing the example, 2.5 % 1.0 gives 0.5, which is
   // compared against each event's m_Time.
   return m_2DObject.m_Sprite != null && m_2DObject.m_Sprite.m_Template != null ? m_2DObject.m_Sprite.m_PlayingTime % m_2DObject.m_Sprite.m_Template.m_AnimTime : 0;
  }

  public override GameObject GetGameObject ()
  {
   return m_2DObject.m_Sprite != null && m_2DObject.m_Sprite.m_SpriteMesh != null ? m_2DObject.m_Sprite.m_SpriteMesh.m_Object : null;
  }
 }
}
