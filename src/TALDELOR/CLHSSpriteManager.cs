/*
 * Pools and runs sprites. CreateSprite takes a sprite from an AVL-backed pool that builds new ones
 * through CreateSpriteFunc, adds it to the running list, and resets its play state. The update
 * passes walk the running list and return sprites that have become disabled to the pool.
 * CLHSBasicGUISprite wraps one looping sprite sized from a GUI rectangle and a camera.
 * CLHSSpriteArrow lays a bar sprite and a head sprite along a start-to-end line.
 */
using System;
using UnityEngine;

namespace TALDELOR
{
public class CLHSSpriteManager
{
	private CLHSAvlList<CLHSSprite>								m_AvlSprites;
	private CLHSFastList<CLHSSprite>							m_RunningSprites;
	public CLHSSpriteManager()
	{
		m_RunningSprites = new CLHSFastList<CLHSSprite>();
		m_AvlSprites = new CLHSAvlList<CLHSSprite>();
		m_AvlSprites.SetCreateFunction(CreateSpriteFunc);
	}
	
	private CLHSSprite						CreateSpriteFunc(object obj)
	{
		return new CLHSSprite(this);
	}
	
	public CLHSSprite						CreateSprite()
	{
		// The argument reaches CreateSpriteFunc, which ignores it.
		CLHSSprite		ret = m_AvlSprites.CreateObject(null);
		AddRunningList(ret);
		ret.m_Enabled = true;
		ret.Show();
		ret.m_Paused = false;
		ret.m_PlayingTime = 0;
		return ret;
	}
	
	protected void							AddRunningList(CLHSSprite sprite)
	{
		// The duplicate check runs only while the global flag is set. Otherwise a duplicate entry
		// is accepted, and that sprite would then be updated twice per pass.
		if (CLHSCommonDatum.s_ListContainCheck && m_RunningSprites.Contains(sprite))
		{
			throw new CLHSThrowCommon("Add Running Sprite");
		}
		m_RunningSprites.Add(sprite);
	}
	
	/// <summary>
	/// Always empties the pool. With notClearRunningSprites false it also disposes every running
	/// sprite and empties the running list. With true, running sprites continue and return to the
	/// pool as they finish.
	/// </summary>
	public void							Clear(bool notClearRunningSprites)
	{
		m_AvlSprites.Clear();
		if (notClearRunningSprites == false)
		{
			foreach (var sprite in m_RunningSprites)
			{
				sprite.Dispose();
			}
			m_RunningSprites.Clear();
		}
	}
	
	/// <summary>
	/// Callers walk the running list from the end, so whatever fills the removed slot has already
	/// been visited this pass.
	/// </summary>
	private void							_RemoveSprite(int index)
	{
		CLHSSprite		sprite = m_RunningSprites[index];
		m_RunningSprites.RemoveFastAt(index);
		m_AvlSprites.AddObject(sprite);
	}
	
	/// <summary>
	/// A sprite goes back to the pool only if its own Update left it disabled; sprites disabled
	/// between passes are collected on the next pass.
	/// </summary>
	public void							UpdateAllSprites()
	{
		for (int idx = m_RunningSprites.Count - 1;idx >= 0;idx--)
		{
			var sprite = m_RunningSprites[idx];
			sprite.Update();
			if (sprite.m_Enabled == false)
			{
				_RemoveSprite(idx);
			}
		}
	}
	
	public void LateUpdateAllSprites()
	{
		for (int idx = m_RunningSprites.Count - 1;idx >= 0;idx--)
		{
			var sprite = m_RunningSprites[idx];
			sprite.LateUpdate();
			if (sprite.m_Enabled == false)
			{
				_RemoveSprite(idx);
			}
		}
	}
	
	/// <summary>
	/// Matching sprites are pooled directly, without a final Update or Dispose. A null gobj throws
	/// on gobj.transform.
	/// </summary>
	public void	RemoveAllSpritesUsingGameObject(GameObject gobj)
	{
		for (int i = m_RunningSprites.Count - 1;i >= 0;i--)
		{
			CLHSSprite			sprite = m_RunningSprites[i];
			if (sprite.m_ParentTransform == gobj.transform)
			{
				_RemoveSprite(i);
			}
		}
	}
}


public class CLHSBasicGUISprite
{
	public Vector2 m_GUIScale = new Vector2(1.0f, 1.0f);
	private Camera						m_Camera;
	public CLHSSprite					m_Sprite;
	public Rect							m_Rect;
	public float						m_ZOffset;

	public CLHSBasicGUISprite(CLHSIndexedString texturename, CLHSSpriteManager sman, Camera camera, Rect rect, float zoffset, float alpha)
	{
		var templ = CLHSSpriteTemplate.CreateBasicSpriteTemplate(texturename);
		Init(templ, sman, camera, rect, zoffset, alpha);
	}

	public CLHSBasicGUISprite(CLHSSpriteTemplate templ, CLHSSpriteManager sman, Camera camera, Rect rect, float zoffset, float alpha)
	{
		Init(templ, sman, camera, rect, zoffset, alpha);
	}

	/// <summary>
	/// The template must be set before SetRect, which reads the texture size and returns early
	/// without a template. Update runs once to place the sprite, which then starts hidden until
	/// Show. The alpha argument replaces only the alpha channel of the sprite's color.
	/// </summary>
	private void Init(CLHSSpriteTemplate templ, CLHSSpriteManager sman, Camera camera, Rect rect, float zoffset, float alpha)
	{
		m_Sprite = sman.CreateSprite();
		m_Sprite.SetTemplate(templ);
		m_Sprite.m_Loop = true;
		m_Camera = camera;
		
		SetRect(rect);
		m_ZOffset = zoffset;
		Color		color = m_Sprite.m_Color;
		color.a = alpha;
		m_Sprite.m_Color = color;
		Update();
		m_Sprite.Hide();
	}

	public void SetRect(Rect rect)
	{
		if (m_Sprite == null || m_Sprite.m_Template == null)
		{
			return;
		}
		// A negative width means the texture's pixel size is used and x,y are kept as given.
		// Otherwise x,y move from the corner to the centre: (10,20,100,50) becomes (60,45,100,50).
		if (rect.width < 0)
		{
			rect.Set(rect.x, rect.y,
				m_Sprite.m_Template.m_Texture.m_Texture.width, m_Sprite.m_Template.m_Texture.m_Texture.height
				);
		} else
		{
			rect.Set(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f, rect.width, rect.height);
		}
		
		m_Rect = rect;
	}

	/// <summary>
	/// m_GUIScale multiplies the x and y scale after the rect-derived size is applied, then the
	/// sprite is updated immediately.
	/// </summary>
	public void Update()
	{
		if (m_Sprite == null)
		{
			return;
		}
		m_Sprite.SetPosSizeFromGUIPosSize(m_Camera, ref m_Rect, m_ZOffset);
		Vector3		localscale = m_Sprite.m_LocalScale;
		localscale.x *= m_GUIScale.x;
		localscale.y *= m_GUIScale.y;
		m_Sprite.m_LocalScale = localscale;
		m_Sprite.Update();
	}

	public void Show()
	{
		if (m_Sprite != null) {
			m_Sprite.Show();
		}
	}

	public void Hide()
	{
		if (m_Sprite != null) {
			m_Sprite.Hide();
		}
	}

	public bool IsVisible()
	{
		return m_Sprite != null && m_Sprite.m_Visible;
	}
	
	/// <summary>
	/// Clearing the reference turns later Show, Hide, IsVisible and Update calls into no-ops.
	/// </summary>
	public void Stop()
	{
		if (m_Sprite != null) {
			m_Sprite.Destroy();
		}
		m_Sprite = null;
	}
}

public class CLHSSpriteArrow : System.IDisposable
{
	private CLHSSpriteManager		m_SpriteManager;
	private CLHSSprite				m_BarSprite;
	private CLHSSprite				m_HeadSprite;
	private float					_BarSize = 1.0f;
	private float					_ArrowSize = 1.0f;
	private Vector3					_StartPosition;
	private Vector3					_EndPosition;
	
	public CLHSSpriteArrow(CLHSSpriteManager sprman)
	{
		m_SpriteManager = sprman;
	}
	
	/// <summary>
	/// Every setter rebuilds the geometry at once. Nothing happens until SetupSprite has created
	/// both sprites.
	/// </summary>
	public float	m_BarSize
	{
		get { return _BarSize; }
		set { _BarSize = value; SetupArrow(); }
	}
	
	public float	m_ArrowSize
	{
		get { return _ArrowSize; }
		set { _ArrowSize = value; SetupArrow(); }
	}
	
	public Vector3	m_StartPosition
	{
		get { return _StartPosition; }
		set { _StartPosition = value; SetupArrow(); }
	}
	
	public Vector3	m_EndPosition
	{
		get { return _EndPosition; }
		set { _EndPosition = value; SetupArrow(); }
	}
	
	public void		Dispose()
	{
		if (m_BarSprite != null) {
			m_BarSprite.Destroy();
		}
		m_BarSprite = null;
		if (m_HeadSprite != null) {
			m_HeadSprite.Destroy();
		}
		m_HeadSprite = null;
	}
	
	/// <summary>
	/// Sprites are created only on the first call; later calls just swap templates, so it can be
	/// called again to restyle the arrow.
	/// </summary>
	public void		SetupSprite(CLHSSpriteTemplate barsprtempl, CLHSSpriteTemplate headsprtempl)
	{
		if (m_BarSprite == null) {
			m_BarSprite = m_SpriteManager.CreateSprite();
			m_BarSprite.m_Loop = true;
			m_BarSprite.m_IsDirectionSprite = true;
		}
		m_BarSprite.SetTemplate(barsprtempl);
		
		if (m_HeadSprite == null) {
			m_HeadSprite = m_SpriteManager.CreateSprite();
			m_HeadSprite.m_Loop = true;
			m_HeadSprite.m_IsDirectionSprite = true;
		}
		m_HeadSprite.SetTemplate(headsprtempl);
		SetupArrow();
	}
	
	public void		Show()
	{
		if (m_BarSprite != null) {
			m_BarSprite.Show();
		}
		if (m_HeadSprite != null) {
			m_HeadSprite.Show();
		}
	}
	
	public void		Hide()
	{
		if (m_BarSprite != null) {
			m_BarSprite.Hide();
		}
		if (m_HeadSprite != null) {
			m_HeadSprite.Hide();
		}
	}
	
	/// <summary>
	/// Bar length is the line length after s_SpriteRotationMatrix, minus the head size, clamped at
	/// 0. The bar is centered half its length from the start and the head half its size back from
	/// the end, so they meet. Example: start at origin, end (5,0,0), ArrowSize 1 and a
	/// length-preserving matrix give a 4-long bar centered at x=2 and a head at 4.5. Positions use
	/// the unrotated direction.
	/// </summary>
	private void	SetupArrow()
	{
		if (m_BarSprite == null || m_HeadSprite == null) {
			return;
		}
		Vector3			playerdirection = _EndPosition - _StartPosition;
		Vector3			direction = playerdirection;
		direction.Normalize();
		
		playerdirection = CLHSSpriteMesh.s_SpriteRotationMatrix.MultiplyVector(playerdirection);
		float			length = playerdirection.magnitude;

		var				arrowsize = length - _ArrowSize;
		if (arrowsize < 0) {
			arrowsize = 0;
		}
		
		m_BarSprite.m_LocalScale = new Vector3(arrowsize, _BarSize, 1.0f);
		m_BarSprite.m_LocalPosition = _StartPosition + direction * arrowsize * 0.5f;
		m_BarSprite.m_Direction = direction;
		
		m_HeadSprite.m_LocalScale = new Vector3(_ArrowSize, _ArrowSize, 1.0f);
		m_HeadSprite.m_LocalPosition = _EndPosition - direction * _ArrowSize * 0.5f;
		m_HeadSprite.m_Direction = direction;
	}
}

}
