/*
 * Provides two helpers for NGUI objects. CLHSNGUIEvent turns button clicks into queued calls to
 * CLHSNGUIMessageBox.OnClick with a modal result; these run on FixedUpdate and are dropped on
 * pause or destroy. CLHSSubComponentManager owns a list of small per-object behaviours derived
 * from CLHSSubComponentBase, created by name from a static template map that the first manager
 * fills. It updates each one every frame until it finishes and forwards Show and Hide commands to
 * them. The shown subclasses animate a window open and closed, fade a label with its button, hide
 * a target while the object is shrunk, move toward a point, count a number and time particle
 * emission.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TALDELOR
{
	public class CLHSNGUIEvent : MonoBehaviour
	{
		/// <summary>
		/// Clicks are not handled inside the button callback; they wait here until the next
		/// FixedUpdate.
		/// </summary>
		private CLHSEventFuncQueue		m_Queue				= new CLHSEventFuncQueue();

		public void FixedUpdate()
		{
			m_Queue.Update();
		}

		/// <summary>
		/// This is called on both pause and resume, and either way any pending clicks are discarded
		/// without running.
		/// </summary>
		public void OnApplicationPause( bool paused )
		{
			m_Queue.ClearQueue();
		}

		public void OnDestroy()
		{
			m_Queue.ClearQueue();
		}

		public	void	OnConfirmClick()
		{
			// UIButton.current is read when the click arrives, so the queued call keeps the
			// clicked button's object. Confirm and OK both report MR_OK.
			m_Queue.Add( CLHSNGUIMessageBox.OnClick, UIButton.current.gameObject, CLHSUIDialog.EModalResult.MR_OK );
		}

		public	void	OnOKClick()
		{
			m_Queue.Add( CLHSNGUIMessageBox.OnClick, UIButton.current.gameObject, CLHSUIDialog.EModalResult.MR_OK );
		}

		public	void	OnCancelClick()
		{
			m_Queue.Add( CLHSNGUIMessageBox.OnClick, UIButton.current.gameObject, CLHSUIDialog.EModalResult.MR_CANCEL );
		}

		public	void	OnYesClick()
		{
			m_Queue.Add( CLHSNGUIMessageBox.OnClick, UIButton.current.gameObject, CLHSUIDialog.EModalResult.MR_YES );
		}

		public	void	OnNoClick()
		{
			m_Queue.Add( CLHSNGUIMessageBox.OnClick, UIButton.current.gameObject, CLHSUIDialog.EModalResult.MR_NO );
		}
	}

	public class CLHSSubComponentManager : MonoBehaviour
	{
		/// <summary>
		/// Constructing each subclass with a null owner makes the base constructor register it as a
		/// template under its name in s_SubComponentTemplates.
		/// </summary>
		private class CSubComponentsRegister
		{
			public CSubComponentsRegister()
			{
				new CLHSSubComponent_ShowAndHideWindow	( null );

				new CLHSNGUISubComponent_GUIText		( null );
				new CLHSNGUISubComponent_SizeChecker	( null );
				new CLHSSubComponent_Mover				( null );
				new CLHSNGUISubComponent_PointCounter	( null );
				new CLHSNGUISubComponent_ParticleLifetime( null );
				new CLHSNGUISubComponent_NoticeAnimation( null );
			}
		}
		/// <summary>
		/// This is shared by all managers, so the registration above runs once, inside the first
		/// manager constructed.
		/// </summary>
		private static CSubComponentsRegister			s_SubCompoentsRegister				= null;

		public static CLHSIndexedString					s_CommandShow						= new CLHSIndexedString( "Show" );
		public static CLHSIndexedString					s_CommandHide						= new CLHSIndexedString( "Hide" );

		private List<CLHSSubComponentBase>									m_aSubComponents						= new List<CLHSSubComponentBase>();

		public CLHSSubComponentManager()
		{
			if( s_SubCompoentsRegister == null )
			{
				s_SubCompoentsRegister					= new CSubComponentsRegister();
			}
		}

		/// <summary>
		/// Returns null when the object carries no manager or no component of that name.
		/// </summary>
		public static	CLHSSubComponentBase GetSubComponent( GameObject gobj, CLHSIndexedString name )
		{
			CLHSSubComponentManager			iManager									= gobj.GetComponent<CLHSSubComponentManager>();
			if( iManager == null )
			{
				return null;
			}
			return iManager.GetSubComponent( name );
		}

		public void Start()
		{
		}
		public void OnDestroy()
		{
			for( int ii=0; ii<m_aSubComponents.Count; ii++ )
			{
				m_aSubComponents[ii].Dispose();
			}
			m_aSubComponents.Clear();
		}
		/// <summary>
		/// A component whose Update returns false is removed and disposed. ii is stepped back so
		/// that the element shifted into its slot is not skipped. Paused components stay in the
		/// list but are not updated.
		/// </summary>
		public void Update()
		{
			for( int ii=0; ii<m_aSubComponents.Count; ii++ )
			{
				CLHSSubComponentBase			iSubComponent					= m_aSubComponents[ii];
				if( iSubComponent.m_Paused )
				{
					continue;
				}
				if( !iSubComponent.Update() )
				{
					m_aSubComponents.RemoveAt(ii);
					iSubComponent.Dispose();
					ii--;
				}
			}
		}
		public void OnGUI()
		{
			for( int ii=0; ii<m_aSubComponents.Count; ii++ )
			{
				CLHSSubComponentBase			iSubComponent					= m_aSubComponents[ii];
				if( iSubComponent.m_Paused )
				{
					continue;
				}
				iSubComponent.OnGUI();
			}
		}

		/// <summary>
		/// Returns the first component with a matching name, or null.
		/// </summary>
		public	CLHSSubComponentBase	GetSubComponent( CLHSIndexedString name )
		{
			for( int ii=0; ii<m_aSubComponents.Count; ii++ )
			{
				CLHSSubComponentBase			iSubComponent					= m_aSubComponents[ii];
				if( iSubComponent.m_Name == name )
				{
					return iSubComponent;
				}
			}
			return null;
		}

		/// <summary>
		/// Removes and disposes only the first component with that name; nothing happens if none
		/// matches.
		/// </summary>
		public	void	DelSubComponent( CLHSIndexedString name )
		{
			for( int ii=0; ii<m_aSubComponents.Count; ii++ )
			{
				CLHSSubComponentBase			iSubComponent					= m_aSubComponents[ii];
				if( iSubComponent.m_Name == name )
				{
					m_aSubComponents.RemoveAt(ii);
					iSubComponent.Dispose();
					return;
				}
			}
		}

		/// <summary>
		/// Returns the existing component of that name, or clones the registered template for this
		/// manager through CreateThis. It returns null when the name is unregistered or the clone
		/// reports a different name. Adding a component does not start it.
		/// </summary>
		public CLHSSubComponentBase GetOrAddSubComponent( CLHSIndexedString name )
		{
			CLHSSubComponentBase			iSubComponent					= GetSubComponent( name );
			if( iSubComponent != null )
			{
				return iSubComponent;
			}

			CLHSSubComponentBase			iSubComponentDefine				= CLHSSubComponentBase.s_SubComponentTemplates.GetIDObject( name.GetIndex() );
			if( iSubComponentDefine == null )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Invalid NGUISubComponent {0}", name.GetString() );
				return null;
			}

			iSubComponent									= iSubComponentDefine.CreateThis( this );
			if( iSubComponent.m_Name != name )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_EXCEPTION, "NGUISubComponent mismatch: {0} vs {1}", name.GetString(), iSubComponent.m_Name.GetString() );
				return null;
			}

			m_aSubComponents.Add( iSubComponent );
			
			return iSubComponent;
		}

		public	void	StartSubComponent( CLHSIndexedString name )
		{
			// Start resets the clock and unpauses, so calling this on an existing or finished
			// component replays it.
			CLHSSubComponentBase			iSubComponent					= GetOrAddSubComponent( name );
			if( iSubComponent != null )
			{
				iSubComponent.Start();
			}
		}
		/// <summary>
		/// Each component decides for itself whether a command concerns it; GUIText, SizeChecker,
		/// Mover and PointCounter ignore all commands.
		/// </summary>
		public	void	RunCommand( CLHSIndexedString command )
		{
			for( int ii=0; ii<m_aSubComponents.Count; ii++ )
			{
				CLHSSubComponentBase			iSubComponent					= m_aSubComponents[ii];
				iSubComponent.RunCommand( command );
			}
		}
	}

	/// <summary>
	/// Base of the per-object behaviours. An instance with a null owner serves as a template in
	/// s_SubComponentTemplates, keyed by its name's index. Instances with an owner are cloned from
	/// that template through CreateThis.
	/// </summary>
	public abstract class CLHSSubComponentBase : System.IDisposable, ILHSIDObject
	{
		public static				CLHSIDMap<CLHSSubComponentBase> s_SubComponentTemplates		= new CLHSIDMap<CLHSSubComponentBase>();
		
		public readonly				CLHSSubComponentManager		m_Owner;
		public readonly				CLHSIndexedString			m_Name;

		public						bool						m_Paused			{ get; protected set; }
		public						float						m_Time				{ get; protected set; }

		public						bool						m_PauseWhenEnd;
		
		public	uint GetID()
		{
			return m_Name.GetIndex();
		}

		public abstract CLHSSubComponentBase	CreateThis( CLHSSubComponentManager owner );

		public abstract	bool		_Update();
		public abstract void		OnGUI();

		public abstract void		RunCommand( CLHSIndexedString command );

		public	CLHSSubComponentBase( CLHSSubComponentManager owner, CLHSIndexedString name )
		{
			m_Owner													= owner;
			m_Name													= name;

			m_Time													= 0;
			// Only the first template for a name is kept; later null-owner instances with the same
			// name are not registered.
			if( owner == null )
			{
				CLHSSubComponentBase				iTestTemplate		= s_SubComponentTemplates.GetIDObject( name.GetIndex() );
				if( iTestTemplate == null )
				{
					s_SubComponentTemplates.AddIDObject( this );
				}
			}
		}

		public virtual void		Start()
		{
			m_Time														= 0;
			m_Paused													= false;
		}
		public virtual void		Pause()
		{
			m_Paused													= true;
		}
		/// <summary>
		/// Advances m_Time and then runs the subclass step. When the step reports it is finished,
		/// m_PauseWhenEnd keeps the component in the manager but paused. Otherwise this returns
		/// false, and the manager removes and disposes the component.
		/// </summary>
		public virtual	bool		Update()
		{
			m_Time														+= CLHSTime.s_DeltaTime;
			if( !_Update() )
			{
				if( m_PauseWhenEnd )
				{
					m_Paused = true;
					return true;
				}

				return false;
			}

			return true;
		}
		public virtual void		Dispose()
		{
		}

	}

	/// <summary>
	/// Scales the owner open on Show by first widening x from zero to its original width and then
	/// growing y. On Hide it runs the same animation in reverse and deactivates the object once
	/// progress is back at zero.
	/// </summary>
	public class CLHSSubComponent_ShowAndHideWindow : CLHSSubComponentBase
	{
		protected	CLHSIndexedString		m_CurrentCommand;

		public		Vector3					m_MinSize							= Vector3.zero;
		protected	Vector3					m_OriginalSize						= Vector3.zero;
		/// <summary>
		/// Seconds of progress along the animation. It stays at -1 until the first Show, which
		/// starts it from zero.
		/// </summary>
		protected	float					m_ShowHideProgress					= -1;
		protected	float					m_Speed								= 5;

		public CLHSSubComponent_ShowAndHideWindow( CLHSSubComponentManager owner ) : base( owner, "ShowAndHideWindow" )
		{
			m_PauseWhenEnd												= true;
			if( m_Owner != null )
			{
				m_OriginalSize											= m_Owner.transform.localScale;
			}
		}

		public override CLHSSubComponentBase CreateThis(CLHSSubComponentManager owner)
		{
			return new CLHSSubComponent_ShowAndHideWindow( owner );
		}

		public override	bool		_Update()
		{
			// With no current command the step ends; because m_PauseWhenEnd is set, the component
			// is paused rather than removed.
			if( m_CurrentCommand == CLHSSubComponentManager.s_CommandShow )
			{
				m_ShowHideProgress											+= CLHSTime.s_DeltaTime;
			}
			else if( m_CurrentCommand == CLHSSubComponentManager.s_CommandHide )
			{
				m_ShowHideProgress											-= CLHSTime.s_DeltaTime;
			}
			else
			{
				return false;
			}

			if( m_ShowHideProgress < 0.0f )
			{
				m_ShowHideProgress											= 0;

				if( m_CurrentCommand == CLHSSubComponentManager.s_CommandHide )
				{
					m_Owner.gameObject.SetActive( false );
					m_CurrentCommand										= null;

					return false;
				}
			}

			// Each phase lasts the original x scale divided by m_Speed, in seconds. For example, x
			// scale 2 and speed 5 give 0.4 s per phase. At progress 0.2, x is 1 and y sits at
			// m_MinSize.y; at 0.6, x is 2 and y is half its original size.
			float				iXAnimTime									= m_OriginalSize.x / m_Speed;
			float				iYAnimTime									= iXAnimTime;
			Vector3				iNewSize									= m_OriginalSize;

			if( m_ShowHideProgress >= iXAnimTime )
			{
				iNewSize.x													= m_OriginalSize.x;

				if( m_ShowHideProgress >= iXAnimTime + iYAnimTime )
				{
					iNewSize.y												= m_OriginalSize.y;

					// Show finishes once both axes are full, while Hide keeps running until
					// progress reaches zero.
					if( m_CurrentCommand == CLHSSubComponentManager.s_CommandShow )
					{
						m_CurrentCommand									= null;
					}
				}
				else
				{
					iNewSize.y												= m_OriginalSize.y * ( m_ShowHideProgress - iXAnimTime ) / iYAnimTime;
				}
			}
			else
			{
				iNewSize.x													= m_OriginalSize.x * m_ShowHideProgress / iXAnimTime;
				iNewSize.y													= m_MinSize.y;
			}

			// Clamping keeps both axes at or above m_MinSize.
			if( iNewSize.x <= m_MinSize.x )
			{
				iNewSize.x = m_MinSize.x;
			}
			if( iNewSize.y <= m_MinSize.y )
			{
				iNewSize.y = m_MinSize.y;
			}

			m_Owner.transform.localScale									= iNewSize;

			return m_CurrentCommand != null;
		}

		public override	void		OnGUI()
		{
		}

		public override	void		RunCommand( CLHSIndexedString command )
		{
			if( command == CLHSSubComponentManager.s_CommandShow )
			{
				m_Paused													= false;
				m_CurrentCommand											= command;
				m_Owner.gameObject.SetActive( true );

				// Only the very first Show starts progress at zero and runs one Update straight
				// away, so scaling begins in this call rather than on the manager's next update.
				if( m_ShowHideProgress < 0.0f )
				{
					m_ShowHideProgress										= 0.0f;
					Update();
				}
			}
			else if( command == CLHSSubComponentManager.s_CommandHide )
			{
				// Hide runs backward from the current progress, so a Hide issued during a Show
				// shrinks the window from its present size.
				m_Paused													= false;
				m_CurrentCommand											= command;
			}
		}

	}

	/// <summary>
	/// Dims the owner's UILabel to 0.3 alpha while the parent button is disabled and restores full
	/// alpha when it is enabled. Its step always returns true, so it never finishes on its own.
	/// </summary>
	public class CLHSNGUISubComponent_GUIText : CLHSSubComponentBase
	{
		private	UIButton			m_ParentButton							= null;
		private	UIInput				m_ParentInput							= null;
		private	UILabel				m_UILabel								= null;
		
		public	UnityEngine.GUIStyle	m_GUIStyle							= null;
		public	string					m_Text								= null;
		public	UnityEngine.Rect		m_Boundary							= new Rect();
		public	UICamera				m_UICamera							= null;

		public CLHSNGUISubComponent_GUIText( CLHSSubComponentManager owner ) : base( owner, "GUIText" )
		{
			m_PauseWhenEnd												= true;
			if( owner != null )
			{
				m_UILabel												= owner.gameObject.GetComponent<UILabel>();
				// The button and input are looked up on the label's parent object.
				if( m_UILabel != null && m_UILabel.transform.parent != null )
				{
					m_ParentButton										= m_UILabel.transform.parent.gameObject.GetComponent<UIButton>();
					m_ParentInput										= m_UILabel.transform.parent.gameObject.GetComponent<UIInput>();
				}
			}
		}

		public override CLHSSubComponentBase CreateThis(CLHSSubComponentManager owner)
		{
			return new CLHSNGUISubComponent_GUIText( owner );
		}

		public override bool _Update ()
		{
			if( m_ParentButton != null && m_UILabel != null )
			{
				Color				iColor								= m_UILabel.color;
				if( m_ParentButton.isEnabled )
				{
					iColor.a 												= 1.0f;
				}
				else
				{
					iColor.a 												= 0.3f;
				}
				m_UILabel.color												= iColor;
			}

			return true;
		}

		public override void OnGUI ()
		{
		}

		public override void RunCommand(CLHSIndexedString command)
		{
		}

	}

	/// <summary>
	/// Hides m_TargetObject while any axis of the owner's scale is below 98% of the scale recorded
	/// at creation, and shows it otherwise. For example, with an original scale of 1, a current x
	/// of 0.97 hides the target.
	/// </summary>
	public class CLHSNGUISubComponent_SizeChecker : CLHSSubComponentBase
	{
		public			GameObject					m_TargetObject						= null;

		private			Vector3						m_OriginalScale						= Vector3.one;

		public CLHSNGUISubComponent_SizeChecker( CLHSSubComponentManager owner ) : base( owner, "SizeChecker" )
		{
			m_PauseWhenEnd												= true;
			if( owner != null )
			{
				m_OriginalScale										= owner.transform.localScale;
			}
		}

		public override CLHSSubComponentBase CreateThis(CLHSSubComponentManager owner)
		{
			return new CLHSNGUISubComponent_SizeChecker( owner );
		}

		public override bool _Update ()
		{
			// Without a target the step ends, and the component pauses because m_PauseWhenEnd is
			// set.
			if( m_TargetObject == null )
			{
				return false;
			}

			Vector3				iScale								= m_Owner.transform.localScale;
			float				U0									= 0.98f;

			if( iScale.x < m_OriginalScale.x * U0 ||
				iScale.y < m_OriginalScale.y * U0 ||
				iScale.z < m_OriginalScale.z * U0 )
			{
				m_TargetObject.SetActive( false );
			}
			else
			{
				m_TargetObject.SetActive( true );
			}

			return true;
		}

		public override void OnGUI ()
		{
		}

		public override void RunCommand(CLHSIndexedString command)
		{
		}

	}

	/// <summary>
	/// Moves the owner's local position in a straight line toward m_TargetPosition at m_Speed units
	/// per second.
	/// </summary>
	public class CLHSSubComponent_Mover : CLHSSubComponentBase
	{
		public Vector3			m_TargetPosition			= new Vector3();
		public float			m_Speed						= 10.0f;

		public CLHSSubComponent_Mover( CLHSSubComponentManager owner ) : base( owner, "Mover" )
		{
			m_PauseWhenEnd												= true;
		}

		public override CLHSSubComponentBase CreateThis(CLHSSubComponentManager owner)
		{
			return new CLHSSubComponent_Mover( owner );
		}

		public override bool _Update ()
		{
			Vector3			iDir ;
			iDir												= m_TargetPosition - m_Owner.transform.localPosition;
			float			iDist								= iDir.magnitude;
			// When the remaining distance fits within this frame's step, the owner snaps onto the
			// target and the step ends. For example, speed 10 and a delta of 0.02 give a step of
			// 0.2.
			if( iDist <= m_Speed * CLHSTime.s_DeltaTime )
			{
				m_Owner.transform.localPosition							= m_TargetPosition;
				return false;
			}
			m_Owner.transform.localPosition							+= iDir / iDist * m_Speed* CLHSTime.s_DeltaTime;

			return true;
		}

		public override void OnGUI ()
		{
		}

		public override void RunCommand(CLHSIndexedString command)
		{
		}
	}

	/// <summary>
	/// Counts the label's number toward m_TargetNumber, adding one step every m_TimeGap seconds.
	/// </summary>
	public class CLHSNGUISubComponent_PointCounter : CLHSSubComponentBase
	{
		public	UILabel				m_TargetLabel							= null;
		public	int					m_CurrentNumber							= 0;
		public	int					m_TargetNumber							= 0;
		public	float				m_TimeGap								= 0.1f;

		private float				m_RemainedGap							= 0;

		public CLHSNGUISubComponent_PointCounter( CLHSSubComponentManager owner ) : base( owner, "PointCounter" )
		{
			m_PauseWhenEnd												= true;
			if( owner != null )
			{
				m_TargetLabel											= owner.gameObject.GetComponent<UILabel>();
			}
		}

		public override CLHSSubComponentBase CreateThis(CLHSSubComponentManager owner)
		{
			return new CLHSNGUISubComponent_PointCounter( owner );
		}

		public override bool _Update ()
		{
			if( m_TargetLabel == null )
			{
				return false;
			}

			int						iAmount						= m_TargetNumber - m_CurrentNumber;
			if( iAmount == 0 )
			{
				return false;
			}

			int						iAbsAmount					= System.Math.Abs( iAmount );
			int						iSteps						= 1;
			// The step is the largest power of ten not above the remaining difference. Counting
			// from 0 to 250 goes 100, 200, then 210, 220 and so on up to 250. The sign is flipped
			// below when counting down.
			for( int iSeek=10;;iSeek*=10 )
			{
				iSteps = iSeek/10;
				if( iSeek > iAbsAmount )
				{
					break;
				}
			}
			if( iSteps > iAbsAmount )
			{
				iSteps = iAbsAmount;
			}

			if( iAmount < 0 )
			{
				iSteps = -iSteps;
			}

			// Leftover time carries over between frames. For example, a 0.25 s frame with a 0.1 s
			// gap applies two steps of the same size and keeps 0.05 s.
			m_RemainedGap								+= CLHSTime.s_DeltaTime;
			for(;;)
			{
				if( m_RemainedGap < m_TimeGap )
				{
					break;
				}

				m_CurrentNumber							+= iSteps;
				m_TargetLabel.text						= m_CurrentNumber.ToString();

				m_RemainedGap							-= m_TimeGap;
			}

			return true;
		}

		public override void OnGUI ()
		{
		}

		public override void RunCommand(CLHSIndexedString command)
		{
		}
	}

	/// <summary>
	/// Keeps every ParticleEmitter under the owner, including inactive ones, switched off until
	/// m_PreDelayTime seconds after Start. It then lets them emit for m_Lifetime seconds before
	/// switching them off and ending.
	/// </summary>
	public class CLHSNGUISubComponent_ParticleLifetime : CLHSSubComponentBase
	{
		public	float							m_PreDelayTime							= 0;
		public	float							m_Lifetime								= 0;

		ParticleEmitter[]						m_Emitters								= null;

		public CLHSNGUISubComponent_ParticleLifetime( CLHSSubComponentManager owner ) : base( owner, "ParticleLifetime" )
		{
			m_PauseWhenEnd												= true;
			if( owner != null )
			{
				m_Emitters												= owner.gameObject.GetComponentsInChildren<ParticleEmitter>( true );
				// Emitters are switched off as soon as the component is created.
				EmittersOnOff( false );
			}
		}

		public override CLHSSubComponentBase CreateThis(CLHSSubComponentManager owner)
		{
			return new CLHSNGUISubComponent_ParticleLifetime( owner );
		}

		private void	EmittersOnOff( bool onoff )
		{
			for( int ii=0; ii<m_Emitters.Length; ii++ )
			{
				m_Emitters[ii].emit												= onoff;
			}
		}
		
		public override bool _Update ()
		{
			// For example, a delay of 1 and a lifetime of 2 emit from m_Time 1 until 3. Because
			// the end check runs first, a zero lifetime never turns emission on.
			if( m_Time >= m_PreDelayTime + m_Lifetime )
			{
				EmittersOnOff( false );
				return false;
			}
			if( m_Time < m_PreDelayTime )
			{
				return true;
			}

			EmittersOnOff( true );

			return true;
		}

		public override void OnGUI ()
		{
		}

		public override void RunCommand(CLHSIndexedString command)
		{
			if( command == CLHSSubComponentManager.s_CommandShow )
			{
				// Start resets m_Time and unpauses, so a paused, finished component runs its delay
				// and lifetime again.
				Start();
			}
		}
	}
}
