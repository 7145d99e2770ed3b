/*
 * Runtime 2D object that owns one sprite and drives it from a shared template. SetTemplate creates
 * the sprite and SetAnimation picks a named animation. SetupSpriteDirIndex then chooses the
 * animation's sprite template that matches the facing direction. Setting m_Position places the
 * sprite with the animation's center offset and refreshes m_CurrentCollisionBox. Serialization
 * saves the template name, whether a sprite exists and its state, then the enabled flag. Loading
 * reads the same fields back in the same order.
 */
using System;

namespace TALDELOR
{
	public class CLHS2DObject : IDisposable, ILHSAvlObject, ILHSSerializable
	{
		private	CLHS2DObjectManager						m_Owner;
		private CLHSSprite								_Sprite;
		public bool	m_Enabled	= true;
		private	CLHS2DObjectTemplate					_Template;
		private	CLHS2DObjectTemplate.CNamedSpriteTemplate		_CurrentAnimation;
		public	UnityEngine.Rect		m_CurrentCollisionBox	= new UnityEngine.Rect(0f, 0f, 1f, 1f);
		
		public bool		m_NoCollision;

		// Movement

		protected	UnityEngine.Vector2	_Direction	= new UnityEngine.Vector2(0, 1);
		protected	int	_SpriteDirIndex;

		// Position

		private UnityEngine.Vector3	_Position	= new	UnityEngine.Vector3(0, 0, 0);

		public CLHS2DObject(CLHS2DObjectManager owner)
		{
			m_Owner	= owner;
		}

		public CLHSSprite								m_Sprite
		{
			get { return _Sprite; }
		}
		public CLHS2DObjectTemplate						m_Template
		{
			get { return	this._Template; }
		}
		public CLHS2DObjectTemplate.CNamedSpriteTemplate	m_CurrentAnimation
		{
			get { return this._CurrentAnimation; }
		}
		public UnityEngine.Vector2						m_Direction
		{
			get { return this._Direction; }
			set
			{
				// Only a real change re-picks the directional sprite, and it passes useOldPlayTime
				// so turning does not restart the animation.
				if (this._Direction != value)
				{
					this._Direction	= value;
					SetupSpriteDirIndex(false, true);
				}
				else
				{
					this._Direction	= value;
				}
			}
		}
		public int										m_SpriteDirIndex
		{
			get { return _SpriteDirIndex; }
		}
		public UnityEngine.Vector3						m_Position
		{
			get { return this._Position; }
			set
			{
				// The stored position stays unshifted; only the sprite receives the offset. For
				// example, a template size of 0.2 with a center offset of 0.5 moves the sprite 0.1
				// from the stored value.
				this._Position	= value;
				if (this._Sprite == null) return;
				UnityEngine.Vector3	position	= value;
				if (this._CurrentAnimation != null)
				{
					position.x	+= this._Template.m_Size.x * this._CurrentAnimation.m_CenterOffset.x;
					position.y	+= this._Template.m_Size.y * this._CurrentAnimation.m_CenterOffset.y;
				}
				this._Sprite.m_LocalPosition	= position;

				if (!this.m_NoCollision)
				{
					ComputeCurrentCollisionBox();
				}
			}
		}

		public string	GetFullFileName(string name)
		{
			return	string.Empty;
		}
		
		public bool		_Serialize_DontCall_(CLHSSerializerBase ser)
		{
			if (ser.m_IsLoading)
			{
				CLHSIndexedString	name	= CLHSIndexedString.s_NullString;
				ser.Add(ref name);
				// SetTemplate may already create a sprite here, so the branch below reuses it
				// instead of making a second one.
				SetTemplate(CLHS2DObjectTemplate.GetOrLoad2DObjectTemplate(name));
				bool	SpriteLoaded	= false;
				ser.Add(ref SpriteLoaded);
				if (SpriteLoaded)
				{
					if (this._Sprite == null)
					{
						this._Sprite	= m_Owner.GetSpriteManager().CreateSprite();
					}
					// This reads the sprite state into the existing instance, so the sprite must
					// exist before the call.
					ser.Serialize(ref this._Sprite);
				}
				else
				{
					DelSprite();
				}
			}
			else
			{
				// Saving writes the same sequence that loading reads: name, sprite flag, optional
				// sprite, then m_Enabled.
				CLHSIndexedString	name	= (this._Template != null ? this._Template.m_Name : CLHSIndexedString.s_NullString);
				ser.Add(ref name);
				bool	SpriteLoaded	= (this._Sprite != null);
				ser.Add(ref SpriteLoaded);
				if (this._Sprite != null)
				{
					ser.Serialize(ref this._Sprite);
				}
			}
			ser.Add(ref	this.m_Enabled);
			return	true;
		}
		public void					SetTemplate(CLHS2DObjectTemplate templ)
		{
			// An animation belongs to its template, so a new template drops the old current
			// animation.
			if (this._Template != templ) this._CurrentAnimation	= null;
			this._Template	= templ;
			if (this._Template != null)
			{
				if (this._Sprite == null)
				{
					this._Sprite			= m_Owner.GetSpriteManager().CreateSprite();
					this._Sprite.m_Loop		= true;
					this._Sprite.m_LocalScale	= new UnityEngine.Vector3(this._Template.m_Size.x, this._Template.m_Size.y, 1f);
				}

				ComputeCurrentCollisionBox();

				// With the animation just cleared, this only resets _SpriteDirIndex to 0 until
				// SetAnimation runs.
				SetupSpriteDirIndex(true, false);
			}
			else
			{
				DelSprite();
			}
		}
		public void					DelSprite()
		{
			if (this._Sprite != null)
			{
				this._Sprite.Destroy();
			}
			this._Sprite			= null;
		}
		public void					Dispose()
		{
			DelSprite();
		}
		public void					Reset()
		{
			this._Template		= null;
			this.m_NoCollision	= false;
			DelSprite();
		}
		/// <summary>
		/// Direction index 0 means no directional sprite. Values from 1 to Length select
		/// m_aSpriteTemplates[index - 1].
		/// </summary>
		protected void				SetupSpriteDirIndex(bool force, bool	useOldPlayTime)
		{
			if (this._Sprite == null)	return;
			if (this._CurrentAnimation == null || _CurrentAnimation.m_aSpriteTemplates == null || _CurrentAnimation.m_aSpriteTemplates.Length == 0)
			{
				_SpriteDirIndex	= 0;
				return;
			}
			int	dirIndex;
			if (_CurrentAnimation.m_aSpriteTemplates.Length == 1)
			{
				dirIndex	= 1;
			}
			else
			{
				// The arguments (x, y) measure the angle from +y toward +x. A direction of (0,1)
				// gives 0, and (1,0) gives π/2.
				float	dir	= (float)System.Math.Atan2(_Direction.x, _Direction.y);
				if (dir < 0) dir += 6.283185307f;// 원래는 -Pi ~ Pi의 범위를 가지게 되어있다. 그래서 범위를 0~6.28로 수정.
				// The angle is rounded to the nearest of Length equal sectors. With 8 sprites and
				// direction (1,0): 1.5708*8/6.2832 = 2, plus 0.5 gives 2.5, which truncates to 2,
				// then +1 gives 3. An angle near 2π rounds to Length+1, which wraps to 1 below.
				dirIndex	= ((int)((dir * _CurrentAnimation.m_aSpriteTemplates.Length) / 6.283185307179586 + 0.5)) + 1;
				if (dirIndex > this._CurrentAnimation.m_aSpriteTemplates.Length)
				{
					dirIndex	= 1;
				}
			}
			if (force || dirIndex != this._SpriteDirIndex)
			{
				this._SpriteDirIndex	= dirIndex;
				CLHSSpriteTemplate	spriteTempl	= this._CurrentAnimation.m_aSpriteTemplates[dirIndex - 1];
				// A null slot keeps the sprite's previous template, but the index is still
				// recorded.
				if (spriteTempl == null) return;
				float	oldPlayTime	= this._Sprite.m_PlayingTime;
				this._Sprite.SetTemplate(spriteTempl);
				if (useOldPlayTime)
				{
					this._Sprite.m_PlayingTime	= oldPlayTime;
				}
			}
		}
		public virtual void			Update()
		{
		}
		public void					SetAnimation(CLHSIndexedString animname, bool loop)
		{
			// An unknown animation name leaves the current animation untouched.
			if (this._Template == null || this._Sprite == null) return;
			
			CLHS2DObjectTemplate.CNamedSpriteTemplate	newAnim	= this._Template.GetNamedSpriteTemplate(animname);
			if (newAnim == null) return;

			this._CurrentAnimation		= newAnim;
			SetupSpriteDirIndex(true, false);
			
			// 애니메이션과는 관계없이 이동시켜준다.
			if (loop)
			{
				this._Sprite.m_Loop		= true;
			}
			else
			{
				// A non-looping animation stops on its last frame. Once it pauses,
				// IsAnimationPlaying reports false.
				this._Sprite.m_Loop		= false;
				this._Sprite.m_PauseAtEnd	= true;
			}
			
			this._Sprite.m_LocalScale	= new UnityEngine.Vector3(this._Template.m_Size.x * this._CurrentAnimation.m_Size.x, this._Template.m_Size.y * this._CurrentAnimation.m_Size.y, 1f);
			this._Sprite.Resume();
			// Reassigning the position reapplies the new animation's center offset and rebuilds
			// the collision box.
			this.m_Position	= this._Position;
		}
		public void					SetRandomAnimTime()
		{
			if (this._Sprite == null || this._Sprite.m_Template == null) return;
			// The start is a random time between 0 and the sprite template's animation length, so
			// several objects do not animate in step.
			this._Sprite.m_PlayingTime	= UnityEngine.Random.value * this._Sprite.m_Template.m_AnimTime;
		}
		public bool					IsAnimationPlaying()
		{
			return this._Sprite != null && (this._Sprite.m_Loop || !this._Sprite.m_Paused);
		}
		public void					ComputeCurrentCollisionBox()
		{
			if (this._Sprite == null)	return;
			// The box is measured from the sprite's bottom-left corner. The animation's collision
			// rectangle is given in units of the template size.
			float	left	= this._Sprite.m_LocalPosition.x - this._Sprite.m_LocalScale.x / 2f;
			float	bottom	= this._Sprite.m_LocalPosition.y - this._Sprite.m_LocalScale.y / 2f;
			if (this._CurrentAnimation != null)
			{
				this.m_CurrentCollisionBox.Set(this._Template.m_Size.x * this._CurrentAnimation.m_CollisionBox.x + left, this._Template.m_Size.y * this._CurrentAnimation.m_CollisionBox.y + bottom, this._Template.m_Size.x * this._CurrentAnimation.m_CollisionBox.width, this._Template.m_Size.y * this._CurrentAnimation.m_CollisionBox.height);
			}
			else
			{
				this.m_CurrentCollisionBox.Set(left, bottom, this._Template.m_Size.x, this._Template.m_Size.y);
			}
		}
	};
};
