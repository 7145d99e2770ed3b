/*
 * Defines sprite templates, each made of one shared texture, an array of pixel cells inside it and
 * an animation time. Named templates are cached by name index: the named constructor registers
 * them and Dispose unregisters them. Templates are read from and written to "SPRITE/<name>.spr"
 * files with an SPRT header. Only pixel rectangles are stored, and on loading or setup each cell's
 * UVs and the template's cell ratio are recomputed from them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALDELOR
{
	public class CLHSSpriteTemplate : IDisposable,	ILHSIDObject,ILHSSerializable
	{
		static private CLHSIDMap<CLHSSpriteTemplate> s_SpriteTemplates = new CLHSIDMap<CLHSSpriteTemplate>();

		/// <summary>
		/// A cell is a pixel rectangle with Y measured from the top of the texture; it also holds
		/// the texture size used to turn it into UVs.
		/// </summary>
		public class CSpriteCell : ILHSSerializable
		{
			public CSpriteCell() { }
			
			public int	m_TextureWidth;
			public int	m_TextureHeight;
			public int	m_X;
			public int	m_Y;
			public int	m_Width;
			public int	m_Height;

			public	Vector2	m_UVPos;
			public	Vector2	m_UVSize;

			public string GetFullFileName(string name) { return string.Empty; }
			/// <summary>
			/// UV fields are not written; they are rebuilt by ComputeUV.
			/// </summary>
			public bool	_Serialize_DontCall_(CLHSSerializerBase ser)
			{
				ser.Add(ref m_TextureWidth).Add(ref m_TextureHeight);
				ser.Add(ref m_X).Add(ref m_Y).Add(ref m_Width).Add(ref m_Height);
				return true;
			}
			public void ComputeUV()
			{
				// Y is flipped because UV v runs from the bottom. For a 256x256 texture with x=64,
				// y=0 and a 32x32 cell, UVPos is (0.25, 0.875) and UVSize is (0.125, 0.125).
				m_UVPos.Set((float)m_X/(float)m_TextureWidth, (float)(m_TextureHeight-m_Y-m_Height)/(float)m_TextureHeight);
				m_UVSize.Set((float)m_Width/(float)m_TextureWidth, (float)m_Height/(float)m_TextureHeight);
			}
		}

		static private byte[]	s_FileHeader = new byte[]{(byte)'S', (byte)'P', (byte)'R', (byte)'T'};

		/// <summary>
		/// Returns null for an empty name or when loading fails.
		/// </summary>
		static public CLHSSpriteTemplate GetOrLoadSpriteTemplate(CLHSIndexedString name)
		{
			if ( CLHSIndexedString.IsNullOrEmpty(name) )
				return null;

			CLHSSpriteTemplate spritetemplate;

			if ( s_SpriteTemplates.TryGetValue(name.GetIndex(), out spritetemplate) )
				return spritetemplate;

			return Load(name);
		}

		static public void	ClearAll()
		{
			while ( true )
			{
				// A fresh enumerator is taken on every pass because each Dispose removes its entry
				// through s_SpriteTemplates.Remove. The loop ends only when the map yields no
				// entry.
				Dictionary< uint, CLHSSpriteTemplate >.Enumerator it = s_SpriteTemplates.GetEnumerator();
				if (!it.MoveNext() )
					break;
				it.Current.Value.Dispose();
			}
		}

		/// <summary>
		/// Does not register in the cache, so templates built this way, such as those from
		/// CreateBasicSpriteTemplate, are never found by name.
		/// </summary>
		public CLHSSpriteTemplate()
		{
			m_AnimTime = 1.0f;
		}
		public CLHSSpriteTemplate(CLHSIndexedString name)
		{
			_Name = name;
			m_AnimTime = 1.0f;
			// The template is cached before its file is read, so Load must dispose it when reading
			// fails.
			s_SpriteTemplates[m_Name.GetIndex()] = this;
		}
		public CLHSIndexedString m_Name { get { return _Name; } }
		public float	m_CellRatio { get { return _CellRatio; } }
		private CLHSIndexedString _Name;
		private float _CellRatio = 1.0f;
		public CLHSSpriteTexture m_Texture;
		public CSpriteCell[] m_aCells;
		public float m_AnimTime;

		public string GetFullFileName(string name) { return "SPRITE/" + name + ".spr"; }
		public bool _Serialize_DontCall_(CLHSSerializerBase ser)
		{
			if ( ser.m_IsLoading )
			{
				CLHSIndexedString texname = null;
				// The texture is stored by name only and resolved through the shared texture
				// cache; an unknown texture aborts the load.
				ser.Add(ref texname);

				m_Texture = CLHSSpriteTexture.GetOrLoadTexture(texname);
				if ( m_Texture == null )
				{
					CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Texture {0} Load failed.", texname.GetString()) );
					return false;
				}
			}
			else
			{
				if ( m_Texture == null )
				{
					CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Texture is null.") );
					return false;
				}
				CLHSIndexedString texname = m_Texture.m_Name;
				ser.Add(ref texname);
			}
			
			if ( !ser.SerializeArray(ref m_aCells) ) return false;

			if ( ser.m_IsLoading )
			{
				// ComputeCellRatio reads cell 0, so it runs after all cells have their UVs.
				for ( int i=0;i<m_aCells.Length;++i )
				{
					m_aCells[i].ComputeUV();
				}
				ComputeCellRatio();
			}

			// Animation time comes last in the file; templates built in code keep the
			// constructor's 1.0 default.
			ser.Add(ref m_AnimTime);

			return true;
		}
		static private CLHSSpriteTemplate Load(CLHSIndexedString name)
		{
			CLHSSpriteTemplate spr = new CLHSSpriteTemplate(name);

			if ( !CLHSLoadProcessor.Load(s_FileHeader, name.GetString(), spr) )
			{
				spr.Dispose();
				return null;
			}

			return spr;
		}

		/// <summary>
		/// Builds an unregistered template with a single cell covering the whole texture. For a
		/// 512x256 texture, its cell ratio is 2.
		/// </summary>
		static public CLHSSpriteTemplate CreateBasicSpriteTemplate(CLHSIndexedString texname)
		{
			CLHSSpriteTemplate spr = new CLHSSpriteTemplate();
			spr.m_Texture = CLHSSpriteTexture.GetOrLoadTexture(texname);
			spr.m_aCells = new CSpriteCell[1];
			spr.m_aCells[0] = new CSpriteCell();
			CSpriteCell cell = spr.m_aCells[0];
			cell.m_TextureWidth = spr.m_Texture.m_Texture.width;
			cell.m_TextureHeight = spr.m_Texture.m_Texture.height;
			cell.m_X = cell.m_Y = 0;
			cell.m_Width = cell.m_TextureWidth;
			cell.m_Height = cell.m_TextureHeight;
			cell.ComputeUV();
			spr.ComputeCellRatio();
			return spr;
		}
		public bool	Save()
		{
			if ( CLHSIndexedString.IsNullOrEmpty(_Name) )
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Name is null.") );
				return false;
			}
			
			return CLHSSaveProcessor.Save(s_FileHeader, 1, _Name.GetString(), this);
		}

		public void Dispose()
		{
			s_SpriteTemplates.Remove(this);
		}

//ILHSIDObject
		public uint GetID() { return _Name.GetIndex(); }

		/// <summary>
		/// Places cells left to right, advancing by cellwidth plus gap, and wraps to x=0 (not
		/// startx) on the next row. For example, on a 128-wide texture with startx 0, width 48 and
		/// gap 4, the cells sit at x=0 and x=52. The third cell wraps to x=0 and moves down by 52.
		/// Returns false as soon as a row would pass the bottom edge.
		/// </summary>
		public bool	SetupCells(int numCells, int startx, int starty, int cellwidth, int cellheight, int gap)
		{
			if ( m_Texture == null || m_Texture.m_Texture == null )
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Texture is null.") );
				return false;
			}

			int texwidth = m_Texture.m_Texture.width;
			int texheight = m_Texture.m_Texture.height;
			int xpos = startx;
			int ypos = starty;
			m_aCells = new CSpriteCell[numCells];
			for ( int i=0;i<numCells;++i )
			{
				m_aCells[i] = new CSpriteCell();
				if ( xpos + cellwidth > texwidth )
				{
					xpos = 0;
					ypos += cellheight+gap;
				}
				if ( ypos + cellheight > texheight )
				{
					CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Texture {0} is too small.", m_Texture.m_Name) );
					return false;
				}

				m_aCells[i].m_TextureWidth = texwidth;
				m_aCells[i].m_TextureHeight = texheight;
				m_aCells[i].m_X = xpos;
				m_aCells[i].m_Y = ypos;
				m_aCells[i].m_Width = cellwidth;
				m_aCells[i].m_Height = cellheight;
				m_aCells[i].ComputeUV();

				xpos += cellwidth+gap;
			}

			ComputeCellRatio();
			return true;
		}

		public void	ComputeCellRatio()
		{
			// The ratio is taken in UV units, so it includes the texture's proportions. A 32x32
			// cell on a 256x128 texture gives 0.125/0.25 = 0.5.
			_CellRatio = m_aCells[0].m_UVSize.x / m_aCells[0].m_UVSize.y;
		}
	};
}
