/*
 * Runs effect components that are attached to a master sprite and change it every frame. One
 * drifts the sprite at a constant velocity, one shifts its color at a constant rate, one moves it
 * to a target, waits, then moves it to an end point, and one stretches it across a camera's view
 * while fading alpha in, holding, and fading out. Each type class builds its template and instance
 * and copies instance fields to and from an ordered array of tunable event parameters. The index
 * order in CreateEventParameters must match SetToEventParameters and GetFromEventParameters. An
 * instance does work only while it is enabled, started, unpaused and has a master; it returns
 * false to end and true to keep running.
 */
using UnityEngine;

namespace TALDELOR
{
public abstract class CLHSSpriteComponentBase : CLHSEffectBase
{
	protected CLHSSprite				m_Master;
	
	public CLHSSpriteComponentBase(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman)
	{
	}
	
	/// <summary>
	/// Detaches from the master before dropping the reference, so the sprite no longer lists this
	/// component. With no master it only clears the field.
	/// </summary>
	public override void Reset()
	{
		if (m_Master != null) {
			m_Master.RemoveComponent(this);
		}
		m_Master = null;
	}
	
	/// <summary>
	/// Unlike Reset, neither SetMaster nor ResetMaster touches the sprite's component list; they
	/// only set or clear the reference.
	/// </summary>
	public void SetMaster(CLHSSprite sprite)
	{
		m_Master = sprite;
	}
	
	public void ResetMaster()
	{
		m_Master = null;
	}
	
	public abstract bool _UpdateInSprite();
	
	
	/// <summary>
	/// A disabled component reports false. One that is not started, is paused or has no master
	/// reports true without running the subclass step, so it stays alive but idle.
	/// </summary>
	public bool UpdateInSprite()
	{
		if (m_Enabled == false) {
			return false;
		}
		if (m_Started == false || m_Paused != false) {
			return true;
		}
		if (m_Master == null) {
			return true;
		}
		return _UpdateInSprite();
	}
	
	/// <summary>
	/// Same gating as UpdateInSprite, routed to the late step, which returns true unless a subclass
	/// overrides it.
	/// </summary>
	public bool LateUpdateInSprite()
	{
		if (m_Enabled == false) {
			return false;
		}
		if (m_Started == false || m_Paused != false) {
			return true;
		}
		if (m_Master == null) {
			return true;
		}
		return _LateUpdateInSprite();
	}
	
	/// <summary>
	/// The generic effect update is a no-op; component work happens only through the in-sprite
	/// update methods.
	/// </summary>
	protected override bool _Update()
	{
		return true;
	}
	
	public virtual bool _LateUpdateInSprite()
	{
		return true;
	}
}

public class CLHSSpriteComponentTypePositioning : CLHSEffectTypeBase
{
	public CLHSSpriteComponentTypePositioning(CLHSIndexedString name) : base(name)
	{}
	
	public override CLHSEffectTemplateBase	_CreateTemplate(CLHSIndexedString name)
	{
		return new CTemplate(this, name);
	}
	
	public override CLHSEffectBase	_CreateInstance(CLHSEffectManager effman)
	{
		return new CInstance(this, effman);
	}

	public override CLHSTunableParameter[] CreateEventParameters() {
		// Index 0 is LastingTime and index 1 is Velocity; SetToEventParameters and
		// GetFromEventParameters rely on this order.
		CLHSTunableParameter[] eventparams = new CLHSTunableParameter[2];
		eventparams[0] = new CLHSTunableParameter("LastingTime", CLHSTunableParameter.EParamType.TYPE_FLOAT);
		eventparams[1] = new CLHSTunableParameter("Velocity", CLHSTunableParameter.EParamType.TYPE_VECTOR3);
		return eventparams;
	}
	
	override public bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) {
		// The cast throws if the effect was created by a different type.
		CInstance		inst = (CInstance)effect;
		eventparams[0].SetFloatData(inst.m_LastingTime);
		eventparams[1].SetVector3Data(inst.m_Velocity);
		return true;
	}

	override public bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) {
		CInstance		inst = (CInstance)effect;
		inst.m_LastingTime = eventparams[0].GetFloatData();
		inst.m_Velocity = eventparams[1].GetVector3Data();
		return true;
	}
	
	
	public class CTemplate : CLHSEffectTemplateBase
	{
		public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type, name)
		{
			m_Time = -1;
		}
		
		/// <summary>
		/// Serializes nothing beyond the base; the component's settings arrive through the event
		/// parameters instead.
		/// </summary>
		protected override bool			_SerializeBody(CLHSSerializerBase ser)
		{
			return true;
		}
	}

	
	public class CInstance : CLHSSpriteComponentBase
	{
		public float				m_LastingTime;
		public Vector3				m_Velocity = Vector3.zero;
		
		public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman)
		{
		}
		
		public override void	Show()
		{}
		public override void	Hide()
		{}
		public override bool	IsVisible()
		{
			return true;
		}
		
		/// <summary>
		/// LastingTime is compared with the effect's running clock, so the drift stops on the first
		/// update at or after that time. Example: Velocity (2,0,0) with a 0.5 delta moves x by 1
		/// per frame. A LastingTime of 0 ends the effect on its first update without moving.
		/// </summary>
		public override bool	_UpdateInSprite()
		{
			if (m_CurrentTime >= m_LastingTime) {
				return false;
			}
			m_Master.m_LocalPosition = m_Master.m_LocalPosition + m_Velocity * CLHSTime.s_DeltaTime;
			return true;
		}		
	}

}

public class CLHSSpriteComponentTypeColor : CLHSEffectTypeBase
{
	public CLHSSpriteComponentTypeColor(CLHSIndexedString name) : base(name)
	{}
	
	public override CLHSEffectTemplateBase	_CreateTemplate(CLHSIndexedString name)
	{
		return new CTemplate(this, name);
	}
	
	public override CLHSEffectBase	_CreateInstance(CLHSEffectManager effman)
	{
		return new CInstance(this, effman);
	}
	
	public override CLHSTunableParameter[] CreateEventParameters() {
		// Index order StartTime, LastingTime, ColorVelocity must match the Set and Get methods
		// below.
		CLHSTunableParameter[] eventparams = new CLHSTunableParameter[3];
		eventparams[0] = new CLHSTunableParameter("StartTime", CLHSTunableParameter.EParamType.TYPE_FLOAT);
		eventparams[1] = new CLHSTunableParameter("LastingTime", CLHSTunableParameter.EParamType.TYPE_FLOAT);
		eventparams[2] = new CLHSTunableParameter("ColorVelocity", CLHSTunableParameter.EParamType.TYPE_COLOR);
		return eventparams;
	}
	
	override public bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) {
		CInstance		inst = (CInstance)effect;
		eventparams[0].SetFloatData(inst.m_StartTime);
		eventparams[1].SetFloatData(inst.m_LastingTime);
		eventparams[2].SetColorData(inst.m_ColorVelocity);
		return true;
	}

	override public bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) {
		CInstance		inst = (CInstance)effect;
		inst.m_StartTime = eventparams[0].GetFloatData();
		inst.m_LastingTime = eventparams[1].GetFloatData();
		inst.m_ColorVelocity = eventparams[2].GetColorData();
		return true;
	}
	
	
	
	public class CTemplate : CLHSEffectTemplateBase
	{
		public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type, name)
		{
			m_Time = -1;
		}
		
		protected override bool			_SerializeBody(CLHSSerializerBase ser)
		{
			return true;
		}
	}

	
	public class CInstance : CLHSSpriteComponentBase
	{
		public float				m_StartTime;
		public float				m_LastingTime;
		/// <summary>
		/// Color.black is (0,0,0,1), so an unset velocity leaves RGB alone and raises alpha by one
		/// per second.
		/// </summary>
		public Color				m_ColorVelocity = Color.black;
		
		public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman)
		{
		}
		
		public override void	Show()
		{}
		public override void	Hide()
		{}
		public override bool	IsVisible()
		{
			return true;
		}
		
		/// <summary>
		/// StartTime and LastingTime are both points on the same clock, so LastingTime is an end
		/// time, not a duration. StartTime 1 with LastingTime 3 changes color for two seconds.
		/// Example: an alpha velocity of -0.5 with a 0.1 delta lowers alpha by 0.05 per frame.
		/// Components are not clamped here.
		/// </summary>
		public override bool	_UpdateInSprite()
		{
			if (m_CurrentTime < m_StartTime) {
				return true;
			}
			if (m_CurrentTime >= m_LastingTime) {
				return false;
			}
			m_Master.m_Color = m_Master.m_Color + m_ColorVelocity * CLHSTime.s_DeltaTime;
			return true;
		}		
	}
}



public class CLHSSpriteComponentTypeSign : CLHSEffectTypeBase
{
	public CLHSSpriteComponentTypeSign(CLHSIndexedString name) : base(name)
	{}
	
	public override CLHSEffectTemplateBase	_CreateTemplate(CLHSIndexedString name)
	{
		return new CTemplate(this, name);
	}
	
	public override CLHSEffectBase	_CreateInstance(CLHSEffectManager effman)
	{
		return new CInstance(this, effman);
	}

	public override CLHSTunableParameter[] CreateEventParameters() {
		CLHSTunableParameter[] eventparams = new CLHSTunableParameter[5];
		eventparams[0] = new CLHSTunableParameter("TargetPosition", CLHSTunableParameter.EParamType.TYPE_VECTOR3);
		eventparams[1] = new CLHSTunableParameter("EndPosition", CLHSTunableParameter.EParamType.TYPE_VECTOR3);
		eventparams[2] = new CLHSTunableParameter("SignTime", CLHSTunableParameter.EParamType.TYPE_FLOAT);
		eventparams[3] = new CLHSTunableParameter("Speed1", CLHSTunableParameter.EParamType.TYPE_FLOAT);
		eventparams[4] = new CLHSTunableParameter("Speed2", CLHSTunableParameter.EParamType.TYPE_FLOAT);
		return eventparams;
	}
	
	override public bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) {
		CInstance		inst = (CInstance)effect;
		eventparams[0].SetVector3Data(inst.m_TargetPosition);
		eventparams[1].SetVector3Data(inst.m_EndPosition);
		eventparams[2].SetFloatData(inst.m_SignTime);
		eventparams[3].SetFloatData(inst.m_Speed1);
		eventparams[4].SetFloatData(inst.m_Speed2);
		return true;
	}

	override public bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) {
		CInstance		inst = (CInstance)effect;
		inst.m_TargetPosition = eventparams[0].GetVector3Data();
		inst.m_EndPosition = eventparams[1].GetVector3Data();
		inst.m_SignTime = eventparams[2].GetFloatData();
		inst.m_Speed1 = eventparams[3].GetFloatData();
		inst.m_Speed2 = eventparams[4].GetFloatData();
		return true;
	}
	
	public class CTemplate : CLHSEffectTemplateBase
	{
		public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type, name)
		{
			m_Time = -1;
		}
		
		protected override bool			_SerializeBody(CLHSSerializerBase ser)
		{
			return true;
		}
	}

	
	public class CInstance : CLHSSpriteComponentBase
	{
		/// <summary>
		/// Phase 0 travels to the target, phase 1 waits there, phase 2 travels to the end point.
		/// m_Phase1Time counts only the wait.
		/// </summary>
		private int					m_Phase = 0;
		private float				m_Phase1Time;
		public Vector3				m_TargetPosition;
		public Vector3				m_EndPosition;
		public float				m_SignTime;
		public float				m_Speed1;
		public float				m_Speed2;
		
		public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman)
		{
		}
		
		public override void	Show()
		{}
		public override void	Hide()
		{}
		public override bool	IsVisible()
		{
			return true;
		}
		
		/// <summary>
		/// Returns to the first phase. m_Phase1Time needs no reset because it is zeroed when phase
		/// 1 begins.
		/// </summary>
		public override void	Reset()
		{
			base.Reset();
			m_Phase = 0;
		}
		
		/// <summary>
		/// Each moving phase steps at most speed times delta toward its goal and snaps exactly onto
		/// the goal once the remaining distance fits in one step, so it never overshoots. Example:
		/// from the origin to target (3,0,0) with Speed1 2 and delta 0.5, x goes 1, then 2, then
		/// snaps to 3 and enters phase 1. The switching frame of phase 1 does no extra movement.
		/// Phase 2 returns false on the frame it snaps to the end.
		/// </summary>
		public override bool	_UpdateInSprite()
		{
			switch (m_Phase) {
			case 0:
				Vector3		targetdirection = m_TargetPosition - m_Master.m_LocalPosition;
				float		targetlength = targetdirection.magnitude;
				// A goal already reached (length 0) satisfies this test, so the phase advances
				// without normalizing a zero vector.
				if (m_Speed1 * CLHSTime.s_DeltaTime >= targetlength) {
					m_Phase = 1;
					m_Master.m_LocalPosition = m_TargetPosition;
					m_Phase1Time = 0;
				} else {
					targetdirection.Normalize();
					m_Master.m_LocalPosition = m_Master.m_LocalPosition + targetdirection * m_Speed1 * CLHSTime.s_DeltaTime;
				}
				break;
			case 1:
				m_Phase1Time += CLHSTime.s_DeltaTime;
				if (m_Phase1Time >= m_SignTime) {
					m_Phase = 2;
				}
				break;
			case 2:
				Vector3		enddirection = m_EndPosition - m_Master.m_LocalPosition;
				float		endlength = enddirection.magnitude;
				if (m_Speed2 * CLHSTime.s_DeltaTime >= endlength) {
					m_Master.m_LocalPosition = m_EndPosition;
					return false;
				} else {
					enddirection.Normalize();
					m_Master.m_LocalPosition = m_Master.m_LocalPosition + enddirection * m_Speed2 * CLHSTime.s_DeltaTime;
				}
				break;
			}
			return true;
		}		
	}
}


public class CLHSSpriteComponentTypeScreenChange : CLHSEffectTypeBase
{
	public CLHSSpriteComponentTypeScreenChange(CLHSIndexedString name) : base(name)
	{}
	
	public override CLHSEffectTemplateBase	_CreateTemplate(CLHSIndexedString name)
	{
		return new CTemplate(this, name);
	}
	
	public override CLHSEffectBase	_CreateInstance(CLHSEffectManager effman)
	{
		return new CInstance(this, effman);
	}
	
	public override CLHSTunableParameter[] CreateEventParameters() {
		CLHSTunableParameter[] eventparams = new CLHSTunableParameter[3];
		eventparams[0] = new CLHSTunableParameter("FadeInTime", CLHSTunableParameter.EParamType.TYPE_FLOAT);
		eventparams[1] = new CLHSTunableParameter("DelayTime", CLHSTunableParameter.EParamType.TYPE_FLOAT);
		eventparams[2] = new CLHSTunableParameter("FadeOutTime", CLHSTunableParameter.EParamType.TYPE_FLOAT);
		return eventparams;
	}
	
	override public bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) {
		CInstance		inst = (CInstance)effect;
		eventparams[0].SetFloatData(inst.m_FadeInTime);
		eventparams[1].SetFloatData(inst.m_DelayTime);
		eventparams[2].SetFloatData(inst.m_FadeOutTime);
		return true;
	}

	override public bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams) {
		CInstance		inst = (CInstance)effect;
		inst.m_FadeInTime = eventparams[0].GetFloatData();
		inst.m_DelayTime = eventparams[1].GetFloatData();
		inst.m_FadeOutTime = eventparams[2].GetFloatData();
		return true;
	}
	
	
	public class CTemplate : CLHSEffectTemplateBase
	{
		public CTemplate(CLHSEffectTypeBase type, CLHSIndexedString name) : base(type, name)
		{
			m_Time = -1;
		}
		
		protected override bool			_SerializeBody(CLHSSerializerBase ser)
		{
			return true;
		}
	}

	
	public class CInstance : CLHSSpriteComponentBase
	{
		/// <summary>
		/// Holds the most recently started instance. Reset and Stop clear it only when this
		/// instance is the one held, so stopping an older instance does not unregister a newer one.
		/// </summary>
		public static CLHSSingleton<CInstance>	s_Singleton = new CLHSSingleton<CInstance>();
		public Camera				m_Camera;
		public float				m_FadeInTime;
		public float				m_DelayTime;
		public float				m_FadeOutTime;
		public int					m_Phase {
			get; private set; }
		public float				m_PhaseTime {
			get; private set; }
		
		public CInstance(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman)
		{
		}
		
		public override void	Show()
		{}
		public override void	Hide()
		{}
		public override bool	IsVisible()
		{
			return true;
		}
		
		public override void	Reset()
		{
			base.Reset();
			m_Phase = 0;
			m_PhaseTime = 0.0f;
			if (s_Singleton.m_Value == this) {
				s_Singleton.Reset();
			}
		}
		
		public override void	Start()
		{
			base.Start();
			if (s_Singleton.m_Value != this) {
				s_Singleton.Set(this);
			}
		}
		/// <summary>
		/// Stopping also destroys the master sprite, tearing down the quad this component drives.
		/// </summary>
		public override void	Stop()
		{
			base.Stop();
			if (s_Singleton.m_Value == this) {
				s_Singleton.Reset();
			}
			if (m_Master != null) {
				m_Master.Destroy();
			}
		}
		
		public override bool	_UpdateInSprite()
		{
			return true;
		}
		
		/// <summary>
		/// Every late frame re-fits the master to the camera, so it follows camera moves. m_Camera
		/// must be assigned beforehand because it is dereferenced unchecked.
		/// </summary>
		public override bool	_LateUpdateInSprite()
		{
			const float		dz = 0.01f;
			// The extra 0.01 keeps the quad just beyond the near clip plane so it is not clipped.
			float			distance = m_Camera.nearClipPlane + dz;
			
			Matrix4x4		mat;
			// A rotation-only matrix makes MultiplyVector return the camera's forward axis.
			mat = Matrix4x4.TRS(Vector3.zero, m_Camera.transform.rotation, Vector3.one);
			Vector3			direction = mat.MultiplyVector(Vector3.forward);
			Vector3			pos = m_Camera.transform.position + direction * distance;
			m_Master.m_LocalPosition = pos;
			m_Master.ForceSetRotation(m_Camera.transform.rotation);
			float			scale;
			// View height at the quad's distance is 2×orthographicSize for orthographic cameras.
			// For perspective it is 2×tan(fov/2)×distance: fieldOfView is in degrees, and ×PI/360
			// gives the half-angle in radians. Example: fov 60 and near plane 0.3 give distance
			// 0.31 and height ≈ 0.358.
			if (m_Camera.orthographic) {
				scale = m_Camera.orthographicSize * 2;
			} else {
				scale = (float)System.Math.Tan(m_Camera.fieldOfView * System.Math.PI / 360.0f) * 2 * distance;
			}
			// Both axes get a further ×2 over the computed view size, and width is also multiplied
			// by s_ScreenRatio.
			m_Master.m_LocalScale = new Vector3(scale * CLHSCommonDatum.s_ScreenRatio * 2.0f, scale * 2, 1.0f);
			
			Color		color = m_Master.m_Color;
			// m_PhaseTime is reset to 0 on each phase change, so time left over in the switching
			// frame is dropped.
			m_PhaseTime += CLHSTime.s_DeltaTime;
			switch (m_Phase) {
			case 0:
				// Example: FadeInTime 0.5 with delta 0.1 gives alpha 0.2, 0.4, and so on until
				// full. A FadeInTime of 0 jumps straight to full alpha without dividing by zero.
				if (m_PhaseTime >= m_FadeInTime) {
					color.a = 1.0f;
					m_Master.m_Color = color;
					m_Phase = 1;
					m_PhaseTime = 0;
				} else {
					color.a = m_PhaseTime / m_FadeInTime;
					m_Master.m_Color = color;
				}
				break;
			case 1:
				// A negative DelayTime holds full cover indefinitely, until the component is
				// stopped or reset.
				if (m_DelayTime >= 0 && m_PhaseTime >= m_DelayTime) {
					m_Phase = 2;
					m_PhaseTime = 0;
				}
				break;
			case 2:
				// Once the fade-out completes, the master sprite is destroyed here as well as the
				// component returning false.
				if (m_PhaseTime >= m_FadeOutTime) {
					color.a = 0.0f;
					m_Master.m_Color = color;
					m_Master.Destroy();
					return false;
				} else {
					color.a = 1.0f - m_PhaseTime / m_FadeOutTime;
					m_Master.m_Color = color;
				}
				break;
			}
			return true;
		}
	}

}
}
