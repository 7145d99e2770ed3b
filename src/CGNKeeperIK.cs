/*
 * Aims a goalkeeper avatar's hands and head at the ball through the IK data of CLHSAvatarIK.
 * ComputeIKData acts only on the keeper the stage is computing whose body is this object. While
 * play is on, it points the hands at dummy transforms moved onto the ball and the head at the
 * ball. It then gets each hand weight from ComputeIKWeight, which also moves the target it weighs,
 * and sets the look-at weight from the head target's depth.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CGNKeeperIK : CLHSAvatarIK
{
	public Transform m_HeadTarget;

	public Transform m_RightHandDummyTarget;
	public Transform m_LeftHandDummyTarget;
	
	/// <summary>
	/// The weight is a distance factor times a depth factor times bodyw, which is 1 on every path.
	/// A distance of 2 or less gives 1, over 5 gives 0, and between it falls linearly, so 3.5 gives
	/// 1 - 1.5/3 = 0.5. World z below 0 gives 1, 0 up to 0.5 gives 0, and above that the factor is
	/// 1 - 2z.
	/// </summary>
	float ComputeIKWeight(Transform transform, Transform target, GameObject body, Vector3 armcenter, bool right)
	{
		if (target == null) return 0;
		
		Vector3 worldtarget = target.position;
		
		Vector3 dirvec = worldtarget - transform.position;
		float distance = dirvec.magnitude;
		float maxdist = 2.0f;
		float standarddist = 5.0f;
	
		float distw;
		if (distance < maxdist)
			distw = 1.0f;
		else if (distance > standarddist)
			distw = 0.0f;
		else {
			distw = 1.0f - (distance - maxdist) / (standarddist - maxdist);
		}
			
		float zdistw;
		if (worldtarget.z < 0)
			zdistw = 1.0f;
		else if (worldtarget.z < 0.5f)
			zdistw = 0.0f;
		else {
			zdistw = 1 - worldtarget.z * 2;
		}
		
		// The target is written back with its world z capped at -0.15.
		if (worldtarget.z > -0.15f)
			worldtarget.z = -0.15f;
		
		float bodyw;
		Matrix4x4 rot = Matrix4x4.TRS(Vector3.zero, body.transform.rotation, Vector3.one);
		
		Vector3 armvec = Vector3.zero;
		if (right) {
			armvec.x = 1;
		}
		else {
			armvec.x = -1;
		}
		armvec = rot.MultiplyVector(armvec);
		
		Vector3 foravec = rot.MultiplyVector(Vector3.forward);

		// Targets deeper than -2 in world z keep their position.
		if (worldtarget.z < -2.0f) {
			bodyw = 1;
		}
		else {
			dirvec = target.position - armcenter;
			dirvec.Normalize();
			float foradot = Vector3.Dot(foravec, dirvec);
			if (foradot < 0)
				foradot = 0;
			float armdot = Vector3.Dot(armvec, dirvec);
			// A target further to the far side than the forward dot allows is replaced. The arm's
			// unit side vector is rotated by acos(-foradot), in degrees, about its cross product
			// with the direction, then placed at that arm's position; foradot 0 gives a 90° turn.
			if (armdot < -foradot) {
				Vector3 backvec = Vector3.Cross(armvec, dirvec);
				backvec.Normalize();
				Quaternion q = Quaternion.AngleAxis((float)System.Math.Acos(-foradot) * 180 / (float)System.Math.PI, backvec);
				Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
				Vector3 v = m.MultiplyVector(armvec);
				if (right) {
					worldtarget = v + m_RightArmTransform.position;
				}
				else {
					worldtarget = v + m_LeftArmTransform.position;
				}
			}
			bodyw = 1;
		}
		
		target.position = worldtarget;
		
		return distw * zdistw * bodyw;
	}
	
	protected override void ComputeIKData()
	{
		if (TALDELOR.CLHSThrowCommon.s_ExceptionThrowed) return;
		if (m_RightArmTransform == null || m_LeftArmTransform == null) return;
		
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st != null) {
			if (st.m_Computing.m_CurrentKeeper == null) return;
			// Only the keeper currently being computed, and only when its body is this object,
			// gets IK data.
			if (st.m_Computing.m_CurrentKeeper.m_BodyGameObject != gameObject) return;
			
			// A keeper that has not joined gets no targets, and the method stops before any weight
			// is computed.
			if (st.m_Computing.m_CurrentKeeper.m_Status == CGNKeeper.EStatus.STATUS_NOTJOIN) {
				m_RightHandObj = null;
				m_LeftHandObj = null;
				m_HeadTarget = null;
				m_RightFootWeight = 0;
				m_LeftFootWeight = 0;
				return;
			}
		
			m_RightFootWeight = 0;
			m_LeftFootWeight = 0;
			
			if (st.m_Ball != null && st.m_Computing.m_Status == CGNComputing.EStatus.STATUS_PLAYING) {
				m_RightHandObj = m_RightHandDummyTarget;
				m_LeftHandObj = m_LeftHandDummyTarget;
				m_HeadTarget = st.m_Ball.m_Resource.m_GameObject.transform;
			}
			else {
				m_RightHandObj = null;
				m_LeftHandObj = null;
				m_HeadTarget = null;
			}
			
			if (st.m_Ball != null) {
				// Both dummies are put back on the ball every frame, so the moves made by
				// ComputeIKWeight never build up.
				m_RightHandDummyTarget.transform.position = st.m_Ball.m_Resource.m_GameObject.transform.position;
				m_LeftHandDummyTarget.transform.position = st.m_Ball.m_Resource.m_GameObject.transform.position;
			}
		}
		else {
			m_RightFootWeight = 0;
			m_LeftFootWeight = 0;
		}
		
		Vector3 armcenter = (m_RightArmTransform.position + m_LeftArmTransform.position) / 2;
		
		m_RightHandWeight = ComputeIKWeight(m_RightArmTransform, m_RightHandObj, m_Body, armcenter, true);
		m_LeftHandWeight = ComputeIKWeight(m_LeftArmTransform, m_LeftHandObj, m_Body, armcenter, false);
		
		if (m_HeadTarget != null) {
			Vector3 localPos = m_HeadTarget.localPosition;
			float lookAtWeight;
			if (st != null && st.m_Computing.m_Status == CGNComputing.EStatus.STATUS_PLAYING) {
				// The look-at weight rises as the local z goes from 0 to -0.5, so -0.25 gives 0.5;
				// outside play it is 0. The look position's z is then capped at -0.2.
				if (localPos.z < -0.5) {
					lookAtWeight = 1.0f;
				}
				else if (localPos.z > 0) {
					lookAtWeight = 0;
				}
				else {
					lookAtWeight = -localPos.z * 2;
				}
			} else {
				lookAtWeight = 0;
			}
			m_Animator.SetLookAtWeight(lookAtWeight);
			
			if (localPos.z > -0.2f) {
				localPos.z = -0.2f;
			}
			m_Animator.SetLookAtPosition(localPos);
		}
	}
}
