/*
 * Keeps the shared registry of animation info templates. Each constructor registers its instance
 * under its name index, replacing any earlier entry with that name. Dispose removes the instance
 * again, and lookups and ClearAll depend on that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
 public abstract class _TALDELORAnimInfoTemplateBase : IDisposable, ILHSIDObject
 {
  protected static CLHSIDMap<_TALDELORAnimInfoTemplateBase> s_AnimInfoTemplates = new CLHSIDMap<_TALDELORAnimInfoTemplateBase> ();

  protected CLHSIndexedString _Name;
  public CLHSIndexedString m_Name
  {
   get
   {
    return _Name;
   }
  }
  public _TALDELORAnimInfoTemplateBase ( CLHSIndexedString name )
  {
   _Name = name;
   s_AnimInfoTemplates [name.GetIndex ()] = this;
  }

  public virtual void Dispose ()
  {
   s_AnimInfoTemplates.Remove ( this );
  }

  public uint GetID ()
  {
   return _Name.GetIndex ();
  }
 }
}
