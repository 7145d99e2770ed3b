/*
 * Fires animation events for a 3D mesh object by reading a Unity Animation component's state.
 * SetTemplate and Set3DObject must be called before SetAnimation. SetAnimation takes the named
 * event list and the AnimationState of the same name on the object's GameObject, and it clears
 * both unless both exist. Loop count and in-loop position come from that state's time and length
 * and feed the base class's Update.
 */
using System ;
using UnityEngine ;

namespace TALDELOR
{
 public class CLHSMeshAnimInfo : CLHSAnimEventListBase<CLHSMeshAnimEventTemplate>
  , IDisposable, ILHSAvlObject
 {
  protected CLHSMeshAnimInfoTemplate m_MeshInfoTemplate;
  public CLHS3DObject m_MeshObject;

  protected AnimationState m_CurrentAnimState;

  public CLHSMeshAnimInfo ( CLHSFrameworkBase framework )
   : base ( framework )
  {
  }

  public void SetTemplate ( CLHSMeshAnimInfoTemplate templ )
  {
   m_MeshInfoTemplate = templ;
  }

  public void Reset ()
  {
   m_MeshInfoTemplate = null;
   m_MeshObject = null;
   m_CurrentAnimState = null;
  }

  public void Dispose ()
  {
   Reset ();
  }

  public void Set3DObject ( CLHS3DObject obj )
  {
   m_MeshObject = obj;
  }

  public void SetAnimation ( CLHSIndexedString name )
  {
   m_AnimEventTemplateList = null;
   m_CurrentAnimState = null;
   if ( m_MeshInfoTemplate == null || m_MeshObject == null )
    return;
   m_AnimEventTemplateList = m_MeshInfoTemplate.GetAnimEventTemplList ( name );
   if ( m_AnimEventTemplateList == null )
    return;

   m_CurrentAnimState = m_MeshObject.m_Resource.m_GameObject.animation [name.GetString ()];
   if ( m_CurrentAnimState == null )
   {
    m_AnimEventTemplateList = null;
    return;
   }
  }

  public override int GetAnimLoops ()
  {
   // For example, a time of 3.5 with a length of 1.5 gives 2 loops, and the next method gives a
   // position of 0.5.
   return m_CurrentAnimState != null ? (int)(m_CurrentAnimState.time / m_CurrentAnimState.length) : 0;
  }

  public override float GetAnimPos ()
  {
   return m_CurrentAnimState != null ? m_CurrentAnimState.time % m_CurrentAnimState.length : 0;
  }

  public override GameObject GetGameObject ()
  {
   return m_MeshObject.m_Resource.m_GameObject;
  }
 }
}
