/*
 * Animates a notice widget by holding it at a start position and size during a wait time,
 * optionally blinking a sprite's alpha, then interpolating the owner's local position and the
 * widget's width and height to the end values over the move time. After that it snaps to the end
 * state and reports completion. _Update chooses a phase from the base class's m_Time, and Start,
 * also called by the show command, resets position, size and sprite colour. The owner is cast to
 * MonoBehaviour for its transform and game object.
 */
using System;
using UnityEngine;

namespace TALDELOR
{
	/// <summary>
	/// アイデア：使用側がStartで呼ぶ、Updateで処理ができる
	/// </summary>
	public class CLHSNGUISubComponent_NoticeAnimation : CLHSSubComponentBase
	{
		// NGUI WIDGET
		public UIWidget	m_Target;		// 動かす対象

		// パラメータ
		public Vector3	m_StartPos = Vector3.zero;	// 始まる場所
		public Vector3	m_EndPos = Vector3.zero;	// 終わる場所
		public Vector2	m_StartScale = Vector2.one;	// 始まるサイズ
		public Vector2	m_EndScale = Vector2.one;	// 終わるサイズ
		public float	m_WaitTime;					// 待ち時間
		/// <summary>
		/// With 0 the end branch is taken as soon as the wait ends, so the move phase's division by
		/// this value is never reached.
		/// </summary>
		public float	m_MoveTime = 1.0f;			// 動く時間（この時間経過後にコンポーネント終了）

		// スプライト
		private UISprite			m_Sprite;				// 点滅対象のスプライト
		private Color				m_OriginalSpriteColor;	// 元々のスプライトの色
		public float				m_WaitBlinkCycle;		// WaitTimeの間、点滅させる周期（0,=点滅しない）

		#region INITIALIZE
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="owner"></param>
		public CLHSNGUISubComponent_NoticeAnimation(CLHSSubComponentManager owner)
			: base(owner, "NoticeAnimation")
		{
			m_PauseWhenEnd = true;	// 動作終了時に自動Pause

			// スプライト（自分になければ子供から探す）
			if( owner != null )
			{
				// The sprite is looked up on the owner's own object, then its children, and its
				// colour is saved once here so later phases can restore it after blinking.
				m_Sprite = ((MonoBehaviour)m_Owner).gameObject.GetComponent<UISprite>();
				if( m_Sprite == null )
				{
					m_Sprite = ((MonoBehaviour)m_Owner).gameObject.GetComponentInChildren<UISprite>();
				}
				if( m_Sprite != null )
				{
					m_OriginalSpriteColor = m_Sprite.color;
				}
			}
		}

		//------------------------------------------------------------------------------
		//	機		能：自分自身を生成し返す
		//	引		数：owner	オーナーのコンポーネント
		//	戻	り	値：新しいインスタンス
		//------------------------------------------------------------------------------
		public override CLHSSubComponentBase CreateThis(CLHSSubComponentManager owner)
		{
			return new CLHSNGUISubComponent_NoticeAnimation(owner);
		}

		//------------------------------------------------------------------------------
		//	機		能：開始処理
		//	引		数：
		//	戻	り	値：なし
		//------------------------------------------------------------------------------
		public override void Start()
		{
			base.Start();

			// 開始位置、サイズへ移動
			((MonoBehaviour)m_Owner).transform.localPosition = m_StartPos;
			// NGUI widget sizes are ints, so fractional scale components are truncated.
			m_Target.width = (int)m_StartScale.x;
			m_Target.height = (int)m_StartScale.y;

			if( m_Sprite != null )
			{
				// 色を戻す
				m_Sprite.color = m_OriginalSpriteColor;
			}
		}
		#endregion
		#region Update
		//------------------------------------------------------------------------------
		//	機		能：更新処理
		//	引		数：なし
		//	戻	り	値：true : 継続 , false : 動作終了
		//------------------------------------------------------------------------------
		public override bool _Update()
		{
			// Tested first so the exact end state is applied even when a frame overshoots the
			// total time.
			if( m_Time >= m_WaitTime + m_MoveTime )
			{
				// 終了
				((MonoBehaviour)m_Owner).transform.localPosition = m_EndPos;
				m_Target.width = (int)m_EndScale.x;
				m_Target.height = (int)m_EndScale.y;
				if( m_Sprite != null )
				{
					// 色を戻す
					m_Sprite.color = m_OriginalSpriteColor;
				}

				return false;
			}
			else if( m_Time < m_WaitTime )
			{
				// A cycle of 0 disables blinking and also avoids dividing by zero below.
				if( m_WaitBlinkCycle > 0.0f && m_Sprite != null )
				{
					// 待っている時の処理
					Color c = m_OriginalSpriteColor;
					// Alpha is cos rescaled to 0..1, so it starts at 1; for example with a 0.5
					// cycle at time 0.25, cos(π) = -1 gives alpha 0.
					c.a = (float)(Math.Cos(2 * Math.PI * m_Time / m_WaitBlinkCycle) / 2 + 0.5f);
					m_Sprite.color = c;
				}

				return true;
			}
			else
			{
				// 動いている時の処理

				// 相対時間
				float t = m_Time - m_WaitTime;

				// 座標（XYZ全部補間）
				((MonoBehaviour)m_Owner).transform.localPosition = (m_StartPos * (m_MoveTime - t) + m_EndPos * t) / m_MoveTime;

				// サイズ
				Vector2 s = (m_StartScale * (m_MoveTime - t) + m_EndScale * t) / m_MoveTime;
				// s is a time-weighted average: at t = 0 it equals the start scale, at t =
				// m_MoveTime the end scale; halfway from 100 to 51 gives 75.5, stored as 75.
				m_Target.width = (int)s.x;
				m_Target.height = (int)s.y;

				// The wait phase may have left alpha mid-blink, so full colour is restored every
				// move frame.
				if( m_Sprite != null )
				{
					// 色を戻す
					m_Sprite.color = m_OriginalSpriteColor;
				}

				return true;
			}
		}
		#endregion
		#region Other
		public override void OnGUI()
		{
		}
		#endregion
		#region INTERFACE
		public override void RunCommand(CLHSIndexedString command)
		{
			if( command == CLHSSubComponentManager.s_CommandShow )
			{
				// 最初から
				Start();
			}
		}
		#endregion
	}
}
