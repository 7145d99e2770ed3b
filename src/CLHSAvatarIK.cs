/*
 * Drives Unity's humanoid IK for both hands and both feet during the animator's IK pass. Each
 * pass, OnAnimatorIK first calls the ComputeIKData hook, which subclasses can override to move
 * targets or change weights. It then sets position and rotation weights for each limb and, where a
 * target transform is assigned, the goal position. Feet take only the body's yaw, and hands are
 * turned to face from the body toward their target.
 */
using UnityEngine;

[RequireComponent(typeof (Animator))]

public class CLHSAvatarIK : MonoBehaviour {

	protected Animator				m_Animator;

	public GameObject				m_Body;

	public Transform				m_RightArmTransform;
	public Transform				m_LeftArmTransform;

	public Transform				m_RightHandObj;
	public Transform				m_LeftHandObj;

	public Transform				m_RightFootObj;
	public Transform				m_LeftFootObj;

	public float					m_RightHandWeight					= 1.0f;
	public float					m_LeftHandWeight					= 1.0f;
	public float					m_RightFootWeight					= 1.0f;
	public float					m_LeftFootWeight					= 1.0f;

	void Start ()
	{
		m_Animator = GetComponent<Animator>();
	}

	private void	SetIKWeight( AvatarIKGoal part, Transform obj, float weight, bool foot )
	{
		m_Animator.SetIKPositionWeight( part, weight );
		m_Animator.SetIKRotationWeight( part, weight );

		if( obj != null )
		{
			m_Animator.SetIKPosition( part, obj.position );

			if( foot )
			{
				Quaternion					iQuaternion					= gameObject.transform.rotation;
				Vector3						iNewRotation				= iQuaternion.eulerAngles;
				// Zeroing pitch and roll keeps the foot level while it still turns with the body.
				iNewRotation.x = iNewRotation.z = 0;

				m_Animator.SetIKRotation( part, Quaternion.Euler( iNewRotation ) );
			}
			else
			{
				Vector3						iForward					= obj.transform.position - gameObject.transform.position;
				iForward.Normalize();
				Matrix4x4					iTransformMatrix			= Matrix4x4.TRS( Vector3.zero, gameObject.transform.rotation, Vector3.one );
				Vector3						iDefaultUpVector			= iTransformMatrix.MultiplyVector( Vector3.up );

				// LookRotation needs an up vector that is not parallel to the look direction. When
				// the direction is within about 8 degrees of the body's up axis, the body's
				// backward axis is used as up instead.
				if( System.Math.Abs( Vector3.Dot( iForward, iDefaultUpVector ) ) < 0.99f )
				{
					m_Animator.SetIKRotation( part, Quaternion.LookRotation( iForward, iDefaultUpVector ) );
				}
				else
				{
					iDefaultUpVector = iTransformMatrix.MultiplyVector( -Vector3.forward );
					m_Animator.SetIKRotation( part, Quaternion.LookRotation( iForward, iDefaultUpVector ) );
				}
			}
		}
	}

	protected virtual void ComputeIKData()
	{
	}

	void OnAnimatorIK()
	{
		if( m_Animator )
		{
			ComputeIKData();

			SetIKWeight( AvatarIKGoal.RightHand, m_RightHandObj, m_RightHandWeight, false );
			SetIKWeight( AvatarIKGoal.LeftHand, m_LeftHandObj, m_LeftHandWeight, false );
			SetIKWeight( AvatarIKGoal.RightFoot, m_RightFootObj, m_RightFootWeight, true );
			SetIKWeight( AvatarIKGoal.LeftFoot, m_LeftFootObj, m_LeftFootWeight, true );
		}
	}
}
