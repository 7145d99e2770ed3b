/*
 * Animates two groups of audience materials under "ground_etc" by switching each material's
 * texture row at random, more often while the crowd cheers. Init must run before Update, because
 * the group arrays are null until then.
 */
using UnityEngine;
using System;

public class CGNCrowdControl : IDisposable
{
	/// <summary>
	/// Index 0 holds materials whose names contain "Seat_audience_01", and index 1 those containing
	/// "seat_audience_02". Init sizes each array exactly.
	/// </summary>
	Material[][]	m_a2CrowdMaterials		= new Material[2][];

	float			m_CrowdSetTime;

	public CGNCrowdControl()
	{
	}

	public void Init()
	{
		// GameObject.Find returns null when no active object has this name, and Init then throws.
		GameObject groundEtc			= GameObject.Find("ground_etc");
		Renderer[] pRenderers			= groundEtc.GetComponentsInChildren<Renderer>();
		int[] AllCntAudience			= new int[2];
		for(int i = 0; i < pRenderers.Length; ++i) {
			Renderer rd					= pRenderers[i];
			for(int j = 0; j < rd.materials.Length; ++j) {
				Material mat			= rd.materials[j];
				if(mat.name.Contains("Seat_audience_01")) {
					AllCntAudience[0]++;
				} else if(mat.name.Contains("seat_audience_02")) {
					AllCntAudience[1]++;
				}
			}
		}

		// Allocates each group at its counted size, then zeroes the counter so the second pass can
		// reuse it as a write index.
		for(int i = 0; i < m_a2CrowdMaterials.Length; ++i) {
			m_a2CrowdMaterials[i] = new Material[AllCntAudience[i]];
			AllCntAudience[i] = 0;
		}

		for(int i = 0; i < pRenderers.Length; ++i) {
			Renderer rd					= pRenderers[i];
			for(int j = 0; j < rd.materials.Length; ++j) {
				Material mat			= rd.materials[j];
				if(mat.name.Contains("Seat_audience_01")) {
					m_a2CrowdMaterials[0][AllCntAudience[0]++] = mat;
				} else if(mat.name.Contains("seat_audience_02")) {
					m_a2CrowdMaterials[1][AllCntAudience[1]++] = mat;
				}
			}
		}
	}

	public void Dispose()
	{
		for(int i = 0; i < m_a2CrowdMaterials.Length; ++i) {
			m_a2CrowdMaterials[i] = null;
		}
	}

	public void Update( bool crowdcheer )
	{
		bool bUpdateCrowd		= false;
		float gameTime			= CGNGame.s_Singleton.m_Value.m_GameTime;
		if(crowdcheer) {////        함성
			// Cheering refreshes every 0.1 s of game time and calm every 0.3 s. m_CrowdSetTime
			// starts at 0.
			bUpdateCrowd		= gameTime - m_CrowdSetTime > 0.1f;
		} else {
			bUpdateCrowd		= gameTime - m_CrowdSetTime > 0.3f;
		}
		if(bUpdateCrowd) {
			for(int i = 0; i < m_a2CrowdMaterials.Length; ++i) {////     0번 ~ 1번
				for(int j = 0; j < m_a2CrowdMaterials[i].Length; ++j) {////    계속 돌면서 검사한다.
					int crowdnewcheer;
					if(crowdcheer) {
						crowdnewcheer = UnityEngine.Random.value > 0.5 ? -2
															: -3;
					} else {
						crowdnewcheer = UnityEngine.Random.value > 0.5 ? 0
															: -1;
					}
					Material mat		= m_a2CrowdMaterials[i][j];
					// Recovers the current row by truncating toward zero: y = -0.5 gives -2.04, so
					// -2, and y = -0.75 gives -3.06, so -3.
					int oldcrowd		= (int)(mat.mainTextureOffset.y / 0.245f);
					// The offset is written only when the row changes; for example, row -3 sets y
					// to -0.75.
					if(crowdnewcheer != oldcrowd) {
						Vector2 vOffset			= Vector2.zero;
						vOffset.x				= 0.0f;
						vOffset.y				= crowdnewcheer * 0.25f;
						mat.mainTextureOffset	= vOffset;
					}
				}
			}
			m_CrowdSetTime = gameTime;
		}
	}
}
