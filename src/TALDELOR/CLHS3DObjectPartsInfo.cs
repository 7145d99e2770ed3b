/*
 * Makes one bone hierarchy follow another. Setup pairs every transform under the master with a
 * same-named transform under the copy, and LateUpdate copies world position, rotation and local
 * scale along each pair every frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TALDELOR
{
	public class CLHS3DObjectPartsInfo : MonoBehaviour
	{
		public class CBoneInfo {
			public Transform	m_MasterBone;
			public Transform	m_MyBone;

			public CBoneInfo ( Transform master, Transform my )
			{
				m_MasterBone = master;
				m_MyBone = my;
			}

			public void CopyFromMaster ()
			{
				m_MyBone.position = m_MasterBone.position;
				m_MyBone.rotation = m_MasterBone.rotation;
				// Scale is copied only when the master's x scale is a number; a NaN leaves this
				// bone's current scale.
				if ( !float.IsNaN(m_MasterBone.localScale.x) ) {
					m_MyBone.localScale = m_MasterBone.localScale;
				}
			}
		}
		
		Transform	m_MasterTransform;
		Transform	m_MyTransform;

		List<CBoneInfo> m_BoneInfos = new List<CBoneInfo>();

		private void MatchBone ( Transform master )
		{
			Transform my = CLHSUtilFuncs.FindTransformRecursively( m_MyTransform, master.name );
			if ( my != null ) {
				CBoneInfo info = new CBoneInfo( master, my );
				m_BoneInfos.Add( info );
			}

			// Children are searched even when the parent had no match.
			for ( int i = 0; i < master.childCount; i++ ) {
				Transform child = master.GetChild(i);
				MatchBone( child );
			}
		}

		public void Setup ( Transform master, Transform my )
		{
			m_MasterTransform = master;
			m_MyTransform = my;

			m_BoneInfos.Clear();

			MatchBone( m_MasterTransform );
		}

		public void LateUpdate ()
		{
			for ( int i = 0; i < m_BoneInfos.Count; i++ ) {
				m_BoneInfos[i].CopyFromMaster();
			}
		}
	}
}
