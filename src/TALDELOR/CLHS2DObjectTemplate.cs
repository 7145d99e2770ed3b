/*
 * Keeps a static registry of 2D object templates keyed by the index of their indexed-string name.
 * GetOrLoad2DObjectTemplate returns a registered template or loads it from a file identified by
 * s_FileHeader. Each template holds named animations. Each animation lists its per-direction
 * sprite templates, which are serialized by name and resolved through CLHSSpriteTemplate on load.
 * Dispose removes a template from the registry again.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace TALDELOR
{
	public class CLHS2DObjectTemplate : IDisposable, ILHSIDObject, ILHSSerializable
	{
		private CLHSIndexedString	_Name;
		public CLHSIndexedString	m_Name
		{
			get { return _Name; }
		}
		private static	CLHSIDMap<CLHS2DObjectTemplate>	s_2DObjectTemplates	= new CLHSIDMap<CLHS2DObjectTemplate>();
		private static	byte[]	s_FileHeader	= {(byte)'2', (byte)'O', (byte)'B',  (byte)'J'};
		public class CNamedSpriteTemplate : ILHSSerializable
		{
			public CLHSIndexedString	m_Name;
			/// <summary>
			/// Slot order follows the direction sectors computed by CLHS2DObject. Slots may be
			/// null.
			/// </summary>
			public CLHSSpriteTemplate[]	m_aSpriteTemplates;
			public UnityEngine.Vector2	m_CenterOffset		= new UnityEngine.Vector2(0f, 0f);
			public UnityEngine.Rect		m_CollisionBox		= new UnityEngine.Rect(0f, 0f, 1f, 1f);
			public UnityEngine.Vector2	m_Size				= new UnityEngine.Vector2(1f, 1f);
			public CNamedSpriteTemplate()
			{
			}
			public string GetFullFileName(string name)
			{
				return string.Empty;
			}
			public bool _Serialize_DontCall_(CLHSSerializerBase ser)
			{
				ser.Add(ref m_Name);
				// Every field is written in a fixed order: name, count, one name per slot, then
				// center offset, collision box and size. Loading must read them in that same
				// order.
				if (ser.m_IsLoading)
				{
					int	NumSprites	= 0;
					ser.Add(ref NumSprites);
					if (NumSprites > 0)
					{
						this.m_aSpriteTemplates	= new CLHSSpriteTemplate[NumSprites];
						for (int i = 0; i < NumSprites; ++i)
						{
							CLHSIndexedString	SpriteName	= null;
							ser.Add(ref SpriteName);
							// Empty names restore null slots, which CLHS2DObject skips when
							// choosing a sprite.
							if (CLHSIndexedString.IsNullOrEmpty(SpriteName))
							{
								m_aSpriteTemplates[i]	= null;
							}
							else
							{
								m_aSpriteTemplates[i]	= CLHSSpriteTemplate.GetOrLoadSpriteTemplate(SpriteName);
							}
						}
					}
					else
					{
						// A count of zero loads as a null array rather than an empty one.
						this.m_aSpriteTemplates	= null;
					}
				}
				else
				{
					int	NumSprites	= this.m_aSpriteTemplates != null ? this.m_aSpriteTemplates.Length : 0;
					ser.Add(ref NumSprites);
					for (int i = 0; i < NumSprites; ++i)
					{
						CLHSIndexedString	SpriteName;
						if (this.m_aSpriteTemplates[i] == null)
						{
							// Null slots are written as the null string so the count and slot
							// positions survive a save.
							SpriteName	= CLHSIndexedString.s_NullString;
						}
						else
						{
							SpriteName	= this.m_aSpriteTemplates[i].m_Name;
						}
						ser.Add(ref SpriteName);
					}
				}
				ser.Add(ref this.m_CenterOffset).Add(ref this.m_CollisionBox).Add(ref this.m_Size);
				return true;
			}
		}
		public List<CNamedSpriteTemplate>	m_NamedSpriteTemplates	= new List<CNamedSpriteTemplate>();
		public UnityEngine.Vector2			m_Size					= new UnityEngine.Vector2(0.2f, 0.2f);
		public CLHS2DObjectTemplate(CLHSIndexedString name)
		{
			this._Name	= name;
			// The template registers itself before any file data is read, so the load path already
			// finds it in the map.
			s_2DObjectTemplates.Add(name.GetIndex(), this);
		}
		public static CLHS2DObjectTemplate							GetOrLoad2DObjectTemplate(CLHSIndexedString name)
		{
			if (CLHSIndexedString.IsNullOrEmpty(name))
			{
				return null;
			}

			CLHS2DObjectTemplate	t;
			if (s_2DObjectTemplates.TryGetValue(name.GetIndex(), out t))
			{
				return t;
			}
			return	Load(name);
		}
		public static void											ClearAll()
		{
			while (true)
			{
				// A fresh enumerator is taken on every pass because Dispose removes the entry from
				// the map. The loop ends only once the map is empty.
				Dictionary<uint, CLHS2DObjectTemplate>.Enumerator	e	= s_2DObjectTemplates.GetEnumerator();
				if (!e.MoveNext())
				{
					break;
				}
				e.Current.Value.Dispose();
			}
		}
		public string	GetFullFileName(string name)
		{
			// For example, the name "tree" gives "2DOBJECT/tree.2obj".
			return	"2DOBJECT/" + name + ".2obj";
		}
		public bool	_Serialize_DontCall_(CLHSSerializerBase ser)
		{
			if (!ser.SerializeList(this.m_NamedSpriteTemplates))
			{
				return	false;
			}
			ser.Add(ref m_Size);
			return	true;
		}
		private static CLHS2DObjectTemplate							Load(CLHSIndexedString name)
		{
			CLHS2DObjectTemplate	Ret	= new CLHS2DObjectTemplate(name);
			if (!CLHSLoadProcessor.Load(s_FileHeader, name.GetString(), Ret))
			{
				// A failed load removes the half-built template from the registry, so a later
				// request tries loading again.
				Ret.Dispose();
				return	null;
			}
			return	Ret;
		}
		public bool	Save()
		{
			if (CLHSIndexedString.IsNullOrEmpty(this._Name))
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Name is null."));
				return	false;
			}
			// Saving fails early with an error message when the name is null or empty.
			return CLHSSaveProcessor.Save(s_FileHeader, 1, this._Name.GetString(), this);
		}
		public	uint	GetID()
		{
			return	_Name.GetIndex();
		}
		public void	Dispose()
		{
			m_NamedSpriteTemplates.Clear();
			s_2DObjectTemplates.Remove(this);
		}
		/// <summary>
		/// The search is linear and returns the first animation whose name matches, or null when
		/// none does.
		/// </summary>
		public CNamedSpriteTemplate	GetNamedSpriteTemplate(CLHSIndexedString name)
		{
			for (int i = 0; i < m_NamedSpriteTemplates.Count; ++i)
			{
				if (m_NamedSpriteTemplates[i].m_Name == name)
				{
					return	m_NamedSpriteTemplates[i];
				}
			}
			return	null;
		}
	};
}
