/*
 * Defines two effect types that animate an on-screen GUI sprite. The UI type's template stores
 * start and end scale and alpha, their durations and a texture name. Its instance interpolates
 * those values over m_CurrentTime and writes them into a CLHSBasicGUISprite placed at a fraction
 * of the screen size. The move type adds start and end positions to the template and overrides
 * UpdatePosition to move the sprite, overshooting near the end. An instance has to get its
 * template through the six-argument SetTemplate before Start, which registers it with m_Owner.
 */
namespace TALDELOR
{
	public class CLHSFrameworkEffectUIType : CLHSEffectTypeBase
	{
		public CLHSFrameworkEffectUIType(CLHSIndexedString name) : base(name)
		{
		}

		public override CLHSEffectTemplateBase _CreateTemplate(CLHSIndexedString name)
		{
			return new CTemplate(this,name);
		}
		
		public override CLHSEffectBase _CreateInstance(CLHSEffectManager effman)
		{
			return new CInstance(this,effman);
		}
		
		/// <summary>
		/// These types have no event parameters; the set and get methods report success without
		/// doing anything.
		/// </summary>
		public override CLHSTunableParameter[] CreateEventParameters()
		{
			return null;
		}

		public override bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
		{
			return true;
		}
		public override bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
		{
			return true;
		}
		
		public class CTemplate : CLHSEffectTemplateBase
		{
			/// <summary>
			/// By default scale and alpha stay at 1 with zero durations, so the end values apply as
			/// soon as m_CurrentTime is above zero.
			/// </summary>
			public UnityEngine.Vector2 m_StartScale=new UnityEngine.Vector2(1,1);
			public UnityEngine.Vector2 m_EndScale=new UnityEngine.Vector2(1,1);
			public float m_ScaleTime=0;

			public float m_StartAlpha=1;
			public float m_EndAlpha=1;
			public float m_AlphaTime=0;

			public CLHSIndexedString m_TextureName=null;
			public CLHSSpriteTemplate m_SpriteTemplate;
			

			public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type,name)
			{
			}

			/// <summary>
			/// The sprite template is built only when running inside the engine; outside it, only
			/// the name is kept, which is enough to serialize.
			/// </summary>
			public void SetTexture(CLHSIndexedString name)
			{
				m_TextureName=name;
				if(CLHSSerializerBase.s_IsUnity==true)
					m_SpriteTemplate=CLHSSpriteTemplate.CreateBasicSpriteTemplate(name);
			}

			protected override bool _SerializeBody(CLHSSerializerBase ser)
			{
				// The field order here is the stored format, so loading and saving must use the
				// same order; the move template appends its own fields after these.
				ser.Add(ref m_StartScale).Add(ref m_EndScale).Add(ref m_ScaleTime);
				ser.Add(ref m_StartAlpha).Add(ref m_EndAlpha).Add(ref m_AlphaTime);
				// On load only the texture name is stored. The sprite template is rebuilt from it,
				// and inside the engine the load fails if that does not produce one.
				if(ser.m_IsLoading==true)
				{
					CLHSIndexedString texname=null;
					ser.Add(ref texname);
					SetTexture(texname);
					if(CLHSSerializerBase.s_IsUnity==true && m_SpriteTemplate==null)
					{
						TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR,string.Format("SprTemplate {0} load failed.",texname.GetString()));
						return false;
					}
				}
				else
				{
					// A save is refused without a texture name, so every stored template carries a
					// name the loader can rebuild the sprite from.
					if(CLHSIndexedString.IsNullOrEmpty(m_TextureName)==true)
					{
						TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR,string.Format("m_TextureName is null."));
						return false;
					}
					ser.Add(ref m_TextureName);
				}
				return true;
			}
		}	
		
		public class CInstance : CLHSFrameworkEffectBase
		{
			protected UnityEngine.Vector2 m_CurrentScale;
			protected UnityEngine.Vector2 m_CurrentPosition;
			protected float m_CurrentAlpha;

			public CLHSBasicGUISprite m_GUISprite=null;
			
			public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type,effman)
			{
			}
			
			/// <summary>
			/// The one-argument form does nothing. The template is attached only by the
			/// six-argument overload, which calls base.SetTemplate itself.
			/// </summary>
			public sealed override void SetTemplate(CLHSEffectTemplateBase templ)
			{
			}
			public void SetTemplate(CLHSEffectTemplateBase templ, CLHSSpriteManager sman, UnityEngine.Camera camera, UnityEngine.Rect rect, float zoffset, float alpha)
			{
				if(templ==null)
					return;
				base.SetTemplate(templ);
				// The cast throws if the template was made by another effect type.
				CLHSFrameworkEffectUIType.CTemplate templ2=(CLHSFrameworkEffectUIType.CTemplate)templ;
				m_GUISprite=new CLHSBasicGUISprite(templ2.m_SpriteTemplate,sman,camera,rect,zoffset,alpha);
				// The sprite is first drawn in its final state; Start later resets it to the start
				// values.
				SetupWithEndData();
				UpdateSprite();
			}

			public virtual void SetupWithEndData()
			{
				if(m_Template==null)
					return;
				CLHSFrameworkEffectUIType.CTemplate templ=(CLHSFrameworkEffectUIType.CTemplate)m_Template;
				m_CurrentScale=templ.m_EndScale;
				m_CurrentAlpha=templ.m_EndAlpha;
			}

			public override void Start()
			{
				Start(false);
			}
			
			public virtual void Start(bool delayeffect)
			{
				if(m_Template==null)
					return;
				m_Enabled=true;
				m_Started=true;
				m_Paused=false;
				// While this flag is set and the effect is still listed, UpdateAllFrameworkEffects
				// returns false.
				m_DelayEffect=delayeffect;
				// Start appends on every call, so calling it again while the effect is still
				// listed throws when the duplicate check is on.
				m_Owner.AppendEffect(this);
				CLHSFrameworkEffectUIType.CTemplate templ=(CLHSFrameworkEffectUIType.CTemplate)m_Template;
				m_CurrentTime=0;
				m_CurrentScale=templ.m_StartScale;
				m_CurrentAlpha=templ.m_StartAlpha;
				if(m_GUISprite!=null)
					m_GUISprite.Show();
				UpdateSprite();
			}
			
			public override void Stop()
			{
				base.Stop();
				if(m_GUISprite!=null)
					m_GUISprite.Stop();
				// Once the sprite is dropped, Show, Hide, IsVisible and UpdateSprite do nothing
				// until SetTemplate makes a new sprite.
				m_GUISprite=null;
			}
			
			public override void Show()
			{
				if(m_GUISprite!=null)
					m_GUISprite.Show();
			}
			
			public override void  Hide()
			{
				if(m_GUISprite!=null)
					m_GUISprite.Hide();
			}
			
			public override bool IsVisible()
			{
				if(m_GUISprite!=null)
					return m_GUISprite.IsVisible();
				return false;
			}
			
			protected void UpdateSprite()
			{
				if(m_GUISprite==null)
					return;
				// Position is a fraction of the screen: (0.5, 0.25) on an 800x600 screen gives
				// x=400 and y=150. Width and height keep their values.
				m_GUISprite.m_Rect.Set(m_CurrentPosition.x*UnityEngine.Screen.width,m_CurrentPosition.y*UnityEngine.Screen.height,m_GUISprite.m_Rect.width,m_GUISprite.m_Rect.height);
				m_GUISprite.m_GUIScale=m_CurrentScale;
				UnityEngine.Color col=m_GUISprite.m_Sprite.m_Color;
				col.a=m_CurrentAlpha;
				m_GUISprite.m_Sprite.m_Color=col;
				m_GUISprite.Update();
			}

			protected override bool _Update()
			{
				if(m_Template==null)
					return false;
				CLHSFrameworkEffectUIType.CTemplate templ=(CLHSFrameworkEffectUIType.CTemplate)m_Template;
				// With ScaleTime 2 and time 0.5, t is 0.25, so the scale is the start value plus a
				// quarter of the way to the end value.
				if(m_CurrentTime>templ.m_ScaleTime)
					m_CurrentScale=templ.m_EndScale;
				else
					m_CurrentScale=UnityEngine.Vector2.Lerp(templ.m_StartScale,templ.m_EndScale,m_CurrentTime/templ.m_ScaleTime);
					
				if(m_CurrentTime>templ.m_AlphaTime)
					m_CurrentAlpha=templ.m_EndAlpha;
				else
				{
					// For example, start alpha 1, end alpha 0, AlphaTime 1.2 and time 0.3 give
					// inter 0.25 and alpha 0.75.
					float inter=m_CurrentTime/templ.m_AlphaTime;
					m_CurrentAlpha=templ.m_StartAlpha*(1-inter)+templ.m_EndAlpha*inter;
				}
				UpdatePosition();
				UpdateSprite();
				
				// Once a template is set, this method never ends the effect itself; after the
				// durations pass, the sprite stays at its end values.
				return true;
			}
			
			protected virtual void	UpdatePosition()
			{
			}
		}

	}

	public class CLHSFrameworkEffectUIMoveType : CLHSEffectTypeBase
	{
		public CLHSFrameworkEffectUIMoveType(CLHSIndexedString name) : base(name)
		{
		}

		public override CLHSEffectTemplateBase _CreateTemplate(CLHSIndexedString name)
		{
			return new CTemplate(this,name);
		}
		
		public override CLHSEffectBase _CreateInstance(CLHSEffectManager effman)
		{
			return new CInstance(this,effman);
		}
		
		public override CLHSTunableParameter[] CreateEventParameters()
		{
			return null;
		}

		public override bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
		{
			return true;
		}
		public override bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams)
		{
			return true;
		}
		
		public class CTemplate : CLHSFrameworkEffectUIType.CTemplate
		{
			public UnityEngine.Vector2 m_StartPos;
			public UnityEngine.Vector2 m_EndPos;
			public float m_MoveTime;
			public float m_MoveEndingTime;

			public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type,name)
			{
			}

			protected override bool _SerializeBody(CLHSSerializerBase ser)
			{
				if(base._SerializeBody(ser)==false)
					return false;
				ser.Add(ref m_StartPos).Add(ref m_EndPos);
				ser.Add(ref m_MoveTime).Add(ref m_MoveEndingTime);
				return true;
			}
		}	
		
		public class CInstance : CLHSFrameworkEffectUIType.CInstance
		{
			public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type,effman)
			{
			}
			
			public override void SetupWithEndData()
			{
				if(m_Template==null)
					return;
				CLHSFrameworkEffectUIMoveType.CTemplate templ=(CLHSFrameworkEffectUIMoveType.CTemplate)m_Template;
				// The base sets scale and alpha to their end values; only the position comes from
				// this template.
				base.SetupWithEndData();
				m_CurrentPosition=templ.m_EndPos;
			}

			public override void Start(bool delayedeffect)
			{
				if(m_Template==null)
					return;
				CLHSFrameworkEffectUIMoveType.CTemplate templ=(CLHSFrameworkEffectUIMoveType.CTemplate)m_Template;
				// The position is set before base.Start because base.Start calls UpdateSprite, and
				// the first frame would otherwise be drawn at the old position.
				m_CurrentPosition=templ.m_StartPos;
				base.Start(delayedeffect);
			}

			protected override void UpdatePosition()
			{
				if(m_Template==null)
					return;
				CLHSFrameworkEffectUIMoveType.CTemplate templ=(CLHSFrameworkEffectUIMoveType.CTemplate)m_Template;
				if(m_CurrentTime>=templ.m_MoveTime)
					m_CurrentPosition=templ.m_EndPos;
				else
				{
					// The movement reaches EndPos at MoveTime minus MoveEndingTime. During the
					// first half of the ending time it keeps going past EndPos, and in the second
					// half it comes back by the same amount. With MoveTime 1.2 and ending 0.4, the
					// normal time is 0.8. Time 0.4 gives t=0.5, time 0.9 gives t=1.125, the peak
					// at time 1.0 gives t=1.25, time 1.1 gives t=1.125 again, and time 1.2 snaps
					// to EndPos.
					float totalnormaltime=templ.m_MoveTime-templ.m_MoveEndingTime;
					if(m_CurrentTime<totalnormaltime)
						m_CurrentPosition=UnityEngine.Vector2.Lerp(templ.m_StartPos,templ.m_EndPos,m_CurrentTime/totalnormaltime);
					else
					{
						float timeremain=m_CurrentTime-totalnormaltime;
						if(timeremain<templ.m_MoveEndingTime/2)
							m_CurrentPosition=CLHSUtilFuncs.LerpWithoutClamp(templ.m_StartPos,templ.m_EndPos,m_CurrentTime/totalnormaltime);
						else
						{
							float newremaintotal=totalnormaltime+(templ.m_MoveEndingTime-timeremain);
							m_CurrentPosition=CLHSUtilFuncs.LerpWithoutClamp(templ.m_StartPos,templ.m_EndPos,newremaintotal/totalnormaltime);
						}
					}
				}
			}
		}

	}
}
