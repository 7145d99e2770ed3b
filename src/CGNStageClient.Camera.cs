/*
 * Drives the main camera for a penalty-kick stage. Each frame UpdateCamera picks a position,
 * rotation and field of view from the side of the pitch the local keeper stands on and from its
 * team's status, then writes them and calls SetupLight to switch lights by facing direction.
 * SetupResultCamera and SetupLastReplayCamera fill values through ref parameters, and
 * UpdateCamera's updaterotation flag can still override the rotation afterwards. A shake adds a
 * sinusoidal x offset whose strength SetVibrationForce raises and UpdateVibrationForce decays.
 * SetupCameraForTotalResult frames the final result screen against a UI panel.
 */
using System;
using UnityEngine;
using TALDELOR;

public partial class CGNStageClient : CGNStageBase,IDisposable {

	void UpdateCamera() {
		// With no keeper assigned, only the lights, the stored rotation and the field of view are
		// refreshed, and the position is left untouched.
		if (m_MyKeeper == null) {
			SetupLight();
			SetCameraRotation(m_Owner.m_MainCamera.transform.localRotation);
			m_Owner.m_MainCamera.fieldOfView = 35.0f;
			return;
		}
		else if (m_Status == EStatus.STATUS_TOTALRESULT && m_TotalResultPanel.activeInHierarchy) {
			// While the total-result panel is active in the hierarchy, the camera is not moved at
			// all.
			return;
		}
		m_Owner.m_MainCamera.nearClipPlane = 2f;
		m_Owner.m_MainCamera.fieldOfView = 35.0f;
		Vector3 cameraposition = m_Owner.m_MainCamera.transform.localPosition;
		Quaternion camerarotation = m_Owner.m_MainCamera.transform.localRotation;
		
		Vector3 keeperposition = m_MyKeeper.m_BodyGameObject.transform.localPosition;
		bool transparent = false;

		// Height defaults to 1, and any branch below may overwrite it.
		cameraposition.y = 1.0f;
		
		// A keeper z below -5 selects the kick-side views, which face +z; otherwise the camera
		// stands on the far side and faces 180 degrees.
		if (keeperposition.z < -5) {
			// If this flag is still true after the switch, the rotation is reset to identity and x
			// is centred; cases that set their own rotation clear it.
			bool updaterotation = true;
		
			float zoomedfov = 20.0f;
			float normalfov = 35.0f;
			
			// Setup from behind keeper
			Vector3 btkcameraposition = new Vector3(0, 0.75f, -20);
			Vector3 normalcameraposition = new Vector3(0, 1.0f, -17);

			switch(m_MyKeeper.m_Owner.m_Status) {
			case CGNTeam.EStatus.STATUS_INTROKICK:
			case CGNTeam.EStatus.STATUS_BEFORE_KICKSCENE:
				// 始まったばかりは背後からキーパーを見る
				m_Owner.m_MainCamera.fieldOfView = zoomedfov;
				cameraposition = btkcameraposition;
				camerarotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
				updaterotation = false;
				break;
			case CGNTeam.EStatus.STATUS_KICKSCENE:
				float bk_kicksceneDuration = 1.0f;
				float bk_kicksceneDuration2 = 1.0f;
				// The shot holds the zoomed view from behind the keeper for one second, then
				// blends linearly over the next second. For example, a status time of 1.5 gives
				// ratio 0.5, a fov of 27.5 and a position of (0, 0.875, -18.5).
				if (m_MyKeeper.m_Owner.m_StatusTime < bk_kicksceneDuration) {
					m_Owner.m_MainCamera.fieldOfView = zoomedfov;
					cameraposition = btkcameraposition;
				}
				else if (m_MyKeeper.m_Owner.m_StatusTime < bk_kicksceneDuration + bk_kicksceneDuration2) {
					float ratio = (m_MyKeeper.m_Owner.m_StatusTime - bk_kicksceneDuration) / bk_kicksceneDuration2;
					m_Owner.m_MainCamera.fieldOfView = zoomedfov * (1 - ratio) + normalfov * ratio;
					cameraposition = btkcameraposition * (1 - ratio) + normalcameraposition * ratio;
				} else {
					m_Owner.m_MainCamera.fieldOfView = normalfov;
					cameraposition = normalcameraposition;
				}
				break;
			case CGNTeam.EStatus.STATUS_SETUPKICK:
			case CGNTeam.EStatus.STATUS_KICKSTANDBY:
				m_Owner.m_MainCamera.fieldOfView = zoomedfov;
				cameraposition = btkcameraposition;
				camerarotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
				updaterotation = false;
				break;
			case CGNTeam.EStatus.STATUS_COMPUTE:
			case CGNTeam.EStatus.STATUS_RESULTWAITING:
			case CGNTeam.EStatus.STATUS_DEFENCEWAITING:
			case CGNTeam.EStatus.STATUS_RESULSENT:
				cameraposition = normalcameraposition;
				camerarotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
				updaterotation = false;
				// In a non-last replay the camera follows the ball's x and sits 6 units behind it
				// on z.
				if (m_Replaying) {
					if (!m_LastReplaying) {
						cameraposition.x = (float)m_Computing.m_Ball.m_Position.x;
						cameraposition.z = (float)m_Computing.m_Ball.m_Position.z - (m_LastReplaying ? 4 : 6);
					} else {
						SetupLastReplayCamera(ref cameraposition, ref camerarotation, ref normalfov, ref updaterotation);
					}
				}
				else {
					// ボールの動きに合わせて動いても良いが・・・
					cameraposition.z = (float)m_Computing.m_Ball.m_Position.z - 9;
					// The camera trails the ball by 9 units on z, clamped to the range
					// s_CameraInitialZ to s_CameraMaxZoomZ; the upper clamp runs second, so it
					// wins if the bounds cross.
					if (cameraposition.z < s_CameraInitialZ)
						cameraposition.z = s_CameraInitialZ;
					if (cameraposition.z > s_CameraMaxZoomZ)
						cameraposition.z = s_CameraMaxZoomZ;
				}
				// This is applied after SetupLastReplayCamera, which may have changed normalfov
				// through its ref parameter.
				m_Owner.m_MainCamera.fieldOfView = normalfov;
				break;
			case CGNTeam.EStatus.STATUS_RESULT:
				SetupResultCamera(ref cameraposition, ref camerarotation, ref updaterotation, true);
				break;
			case CGNTeam.EStatus.STATUS_INTRODEFENCE:
				cameraposition.z = 4;
				camerarotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
				updaterotation = false;
				break;
			default:
				updaterotation = false;
				break;
			}
			
			// The total-result view overrides whatever the status switch chose.
			if (m_Status == EStatus.STATUS_TOTALRESULT) {
				SetupResultCamera(ref cameraposition, ref camerarotation, ref updaterotation, true);
			}

			if (updaterotation) {
				camerarotation = Quaternion.identity;
				cameraposition.x = 0;
			}
			// The keeper turns see-through only while the kick is being set up, when this camera
			// sits behind it.
			if (m_MyKeeper.m_Owner.m_Status == CGNTeam.EStatus.STATUS_SETUPKICK) {
				transparent = true;
			}
		}
		else {
			bool updaterotation = true;
			switch(m_MyKeeper.m_Owner.m_Status) {
			case CGNTeam.EStatus.STATUS_INTRODEFENCE:
				cameraposition.z = 4;
				break;
			case CGNTeam.EStatus.STATUS_WAITKICK:
			case CGNTeam.EStatus.STATUS_BEFORE_KICKSCENE:
			case CGNTeam.EStatus.STATUS_KICKSCENE:
			case CGNTeam.EStatus.STATUS_COMPUTE:
			case CGNTeam.EStatus.STATUS_RESULTWAITING:
			case CGNTeam.EStatus.STATUS_DEFENCEWAITING:
			case CGNTeam.EStatus.STATUS_RESULSENT:
				if (m_Replaying) {
					if (!m_LastReplaying) {
						cameraposition.x = (float)m_Computing.m_Ball.m_Position.x;
						cameraposition.z = (float)m_Computing.m_Ball.m_Position.z + (m_LastReplaying ? 4 : 6);
					} else {
						// The current fov is copied out and written back afterwards, so
						// SetupLastReplayCamera can adjust it in place.
						float fov = m_Owner.m_MainCamera.fov;
						SetupLastReplayCamera(ref cameraposition, ref camerarotation, ref fov, ref updaterotation);
						m_Owner.m_MainCamera.fov = fov;
					}
				}
				else {
					// While defence can be placed, the camera takes a high, narrow shot from z 34,
					// tilted down 17 degrees.
					if (m_MyKeeper.m_Owner.IsDefenceSettable()) {
						// ディフェンス置いている時はそれを見易く場所
						m_Owner.m_MainCamera.fieldOfView = 9f;
						cameraposition.Set(0, 12, 34);
						camerarotation = Quaternion.Euler(17, 180, 0);
						updaterotation = false;
					}
					else {
						cameraposition.Set(0, 1.5f, s_CameraBackMaxZoomZ);
						camerarotation = Quaternion.Euler(2, 180, 0);
						updaterotation = false;
					}
				}
				transparent = false;
				break;
			case CGNTeam.EStatus.STATUS_RESULT:
				SetupResultCamera(ref cameraposition, ref camerarotation, ref updaterotation, false);
				break;
			case CGNTeam.EStatus.STATUS_INTROKICK:
				cameraposition.z = s_CameraInitialZ;
				camerarotation = Quaternion.identity;
				cameraposition.x = 0;
				updaterotation = false;
				break;
			default:
				updaterotation = false;
				break;
			}
			if (m_Status == EStatus.STATUS_TOTALRESULT) {
				SetupResultCamera(ref cameraposition, ref camerarotation, ref updaterotation, false);
			}

			// On this side the default rotation faces back toward -z.
			if (updaterotation) {
				camerarotation = Quaternion.Euler(0, 180, 0);
			}
		}
		
		// This runs every frame, so the transparency is cleared again as soon as the status leaves
		// the case that set it.
		m_MyKeeper.SetTransparent(transparent, (transparent) ? 0.4f : 1.0f);

		if (m_VibrationForce > 0) {
			// The shake is a 10 Hz sine of game time scaled by the force, added after all branches
			// so every view shakes; a force of 0.5 moves x by up to ±0.5.
			cameraposition.x += (float)Math.Sin(CGNGame.s_Singleton.m_Value.m_GameTime * 2.0f * Math.PI * 10.0) * m_VibrationForce;
		}
		m_Owner.m_MainCamera.transform.localPosition = cameraposition;
		SetCameraRotation(camerarotation);
		SetupLight();
	}
	
	// 결과 카메라: the goal mouth around the ball, from the kick side (fromkickside) or from behind the goal.
	void SetupResultCamera(ref Vector3 cameraposition, ref Quaternion camerarotation, ref bool updaterotation, bool fromkickside) {
		// Halving the ball's x leans the camera toward the ball's side; z is -8 on the kick side
		// and 8 behind the goal.
		cameraposition.Set((float)m_Computing.m_Ball.m_Position.x / 2, 1.5f, fromkickside ? -8.0f : 8.0f);
		camerarotation = Quaternion.Euler(5.0f, fromkickside ? 0.0f : 180.0f, 0.0f);
		updaterotation = false;
	}

	/// <summary>
	/// The force only ever rises here, so a weaker shake requested while a stronger one runs is
	/// ignored.
	/// </summary>
	public void SetVibrationForce(float force) {
		if (m_VibrationForce < force) {
			m_VibrationForce = force;
		}
	}
	
	public void UpdateVibrationForce(float deltatime) {
		if (m_VibrationForce > 0) {
			// Multiplying by 0.03^deltatime keeps the decay independent of frame rate. A force of
			// 1 drops to 0.03 after one second and to 0.0009 after two, which is then snapped to
			// zero.
			m_VibrationForce *= Mathf.Pow(0.03f, deltatime);
			if (m_VibrationForce < 0.001f) {
				m_VibrationForce = 0;
			}
		}
	}
	
	void SetupCameraForTotalResult() {
		Vector3 cpos = Vector3.zero;
		Quaternion crot = Quaternion.identity;
		m_Owner.m_MainCamera.nearClipPlane = 2.0f;
		m_Owner.m_MainCamera.fieldOfView = 22.0f;

		// ltype is 0 for a draw, 1 if the local keeper won and -1 if it lost; the object casts
		// make the comparison by reference.
		int ltype = 0;
		switch(m_TotalResult) {
		case ETotalResult.DRAW:
			ltype = 0;
			break;
		case ETotalResult.FIRSTWIN:
			ltype = ((object)m_MyKeeper == (object)m_FirstKeeper) ? 1 : -1;
			break;
		case ETotalResult.LASTWIN:
			ltype = ((object)m_MyKeeper == (object)m_FirstKeeper) ? -1 : 1;
			break;
		}
		
		// フェードインの速度次第だけど、位置調節するのはここで行く。
		Vector3 lpos = m_LevelUpPanel.m_GameObject.transform.localPosition;
		// The panel's x is set before projecting it, so the camera aims against the panel's final
		// placement.
		lpos.x = (ltype == -1) ? -100 : -170;
		m_LevelUpPanel.m_GameObject.transform.localPosition = lpos;
		// The view-projection multiply gives the panel's normalized device position; its x and a
		// 0.6-unit offset scaled by the UI view height feed the aiming call.
		Vector3 ppos = (m_UICamera.camera.projectionMatrix * m_UICamera.camera.worldToCameraMatrix).MultiplyPoint(m_LevelUpPanel.m_GameObject.transform.position);
		float ppos_x = ppos.x;
		float ppos_offset_z = -0.6f / (m_UICamera.camera.orthographicSize * 2);
		Vector3 target = Vector3.zero;
		
		switch(ltype) {
		case 0:	// ドロー
		case 1: // 勝ち
			// A win or draw is filmed from x -5, and a loss is mirrored from x 5 with a slightly
			// shifted target.
			cpos.Set(-5,0.3f,-65);
			m_Owner.m_MainCamera.transform.localPosition = cpos;
			target.Set(0.0f, 0.0f, -60.0f);
			CLHSUtilFuncs.SetCameraRotationToTarget(m_Owner.m_MainCamera, target, ppos_x, ppos_offset_z, Vector3.up);//以下がy軸に垂直な直線になると計算不可
			crot = m_Owner.m_MainCamera.transform.localRotation;
			break;
		case -1: // 負け
			cpos.Set(5,0.3f,-65);
			m_Owner.m_MainCamera.transform.localPosition = cpos;
			target.Set(0.7f, 0.0f, -60.0f);
			CLHSUtilFuncs.SetCameraRotationToTarget(m_Owner.m_MainCamera, target, ppos_x, ppos_offset_z, Vector3.up);//以下がy軸に垂直な直線になると計算不可
			crot = m_Owner.m_MainCamera.transform.localRotation;
			break;
		}

		// Both keepers are made opaque, because the per-frame camera may have left one of them
		// transparent.
		m_FirstKeeper.SetTransparent(false, 1f);
		m_LastKeeper.SetTransparent(false, 1f);
		
		m_Owner.m_MainCamera.transform.localPosition = cpos;
		SetCameraRotation(crot);
		
		SetupLight();

		// Streak animations play only in multiplayer games other than friend matches, and only
		// when the streak count is above 1.
		if (IsMultiPlay() && m_GameType != EGameType.GAME_FRIENDMATCH) {
			CGNSaveData save = CGNGame.s_Singleton.m_Value.m_SaveData;
			CGNSaveData.CStanding standing = save.GetStanding(m_GameType);
			if (ltype == 1) {
				if ((int)standing.m_NumSerialWins > 1) {
					m_Owner.m_MainCamera.animation.Play("result_win");
				}
			}
			else if (ltype == -1) {
				if ((int)standing.m_NumSerialLoses > 1) {
					m_Owner.m_MainCamera.animation.Play("result_lose");
				}
			}
		}
	}
	
	void SetupLight() {
		Quaternion rot = m_Owner.m_MainCamera.transform.localRotation;
		// When the camera faces +z, within 90 degrees of zero yaw, the goal light is used;
		// otherwise the kicker light is used.
		if (Math.Abs(rot.eulerAngles.y) < 90 || Math.Abs(rot.eulerAngles.y) > 270) {
			m_KickerLight.enabled = false;
			m_GoalLight.enabled = true;
		}
		else {
			m_KickerLight.enabled = true;
			m_GoalLight.enabled = false;
		}
	}
	
	/// <summary>
	/// Setting this also sets the setup-kick delay, to 0 when items are off and to 4 otherwise.
	/// </summary>
	public static bool s_NoItemUse {
		get { return _NoItemUse; }
		set {
			_NoItemUse = value;
			if (value) {
				s_SetupKickDelayTime = 0.0f;
			}
			else {
				s_SetupKickDelayTime = 4.0f;
			}
		}
	}
	
	private void SetupSign(ref CLHSSprite sprite, string sprname, string texname) {
		// The caller's sprite reference is replaced with a new one, which is parented under the UI
		// master, scaled to 0.3, and left paused and hidden until shown.
		sprite = m_Owner.m_SpriteManager.CreateSprite();
		sprite.SetTemplate(CLHSSpriteTemplate.GetOrLoadSpriteTemplate((CLHSIndexedString)sprname));
		ChangeSpriteTexutreWithLang(sprite, texname);
		sprite.m_ParentTransform = m_SpriteUIMasterObject.transform;
		sprite.m_PauseAtEnd = true;
		sprite.m_LocalScale = Vector3.one * 0.3f;
		sprite.Pause();
		sprite.Hide();
	}
	
}
