/*
 * Caches Texture2D resources by name index. GetOrLoadTexture returns the cached entry, or loads
 * the resource, sets clamp wrapping and a mip bias, and registers it through the constructor.
 * Dispose destroys the texture and unregisters it, and ClearAll disposes entries until the cache
 * is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALDELOR
{
public class	CLHSSpriteTexture : IDisposable, ILHSIDObject
{
	static private CLHSIDMap<CLHSSpriteTexture>	s_Textures = new CLHSIDMap<CLHSSpriteTexture>();

	static public CLHSSpriteTexture GetOrLoadTexture(CLHSIndexedString name)
	{
		if ( CLHSIndexedString.IsNullOrEmpty(name) )
			return null;

		CLHSSpriteTexture tex;

		if ( s_Textures.TryGetValue(name.GetIndex(), out tex) )
			return tex;

		Texture2D texture = CLHSUtilFuncs.LoadResource<Texture2D>(name.GetString());
		if ( texture == null )
			return null;
		texture.wrapMode = TextureWrapMode.Clamp;
		// A negative bias makes sampling pick sharper mip levels.
		texture.mipMapBias = -0.5f;

		tex = new CLHSSpriteTexture(name);
		tex.m_Texture = texture;
		return tex;
	}


	static public void	ClearAll()
	{
		while ( true )
		{
			Dictionary< uint, CLHSSpriteTexture >.Enumerator it = s_Textures.GetEnumerator();
			if (!it.MoveNext() )
				break;
			it.Current.Value.Dispose();
		}
	}

	public CLHSSpriteTexture(CLHSIndexedString name)
	{
		_Name = name;
		s_Textures[name.GetIndex()] = this;
	}
	public CLHSIndexedString m_Name { get { return _Name; } }
	private CLHSIndexedString _Name;
	public Texture2D	m_Texture;
	
	public void Dispose()
	{
		CLHSUtilFuncs.DestroyTexture(ref m_Texture);
		s_Textures.Remove(this);
	}

	//ILHSIDObject
	public uint GetID() { return _Name.GetIndex(); }
}
}
