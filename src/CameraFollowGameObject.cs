/*
 * Keeps the camera at a tweened offset from the target and looks at it each late frame. Growth
 * tweens the offset by level, shakes scale it temporarily, and the shadow distance follows the
 * camera's distance.
 */
using UnityEngine;
using DG;
using DG.Tweening;

public class CameraFollowGameObject : MonoBehaviour {
	public Transform Aim;
	/// <summary>
	/// Base offset that every growth offset is computed from.
	/// </summary>
	private Vector3 firstCameraDeltaPostion = new Vector3(0, 6, -5);
	private Vector3 NowDeltaPostion = new Vector3(0, 6, -5);

	/// <summary>
	/// Resting offset that shakes return to.
	/// </summary>
	private Vector3 growthDeltaPostion = new Vector3(0, 6, -5);

	Sequence sq;
	private int AimLv = 1;

	void Start () {
	}

	void Awake(){
		
	}

	public void LateUpdate(){
		if (Aim == null) {
			return;
		}
		transform.position = Aim.position + NowDeltaPostion;
		transform.LookAt (Aim);
	}

	public void AimGrowth(int type,int lv){
		AimLv = lv;
		if (type == 1) {
			//碰撞
			growthDeltaPostion = new Vector3(0, firstCameraDeltaPostion.y * (lv * 0.3f + 0.7f), firstCameraDeltaPostion.z * (lv * 0.2f + 0.8f));
			// At level 2 the offset becomes (0, 7.8, -6) over 0.3 s.
			DOTween.To (() => NowDeltaPostion, x => NowDeltaPostion = x, growthDeltaPostion, 0.3f).SetEase (Ease.OutQuad);
		} else {
			//吃道具
			growthDeltaPostion = new Vector3(0, firstCameraDeltaPostion.y * (lv * 0.1f + 0.9f), firstCameraDeltaPostion.z *( lv * 0.1f + 0.8f));
			// Item growth is gentler: level 2 gives (0, 6.6, -5).
			DOTween.To (() => NowDeltaPostion, x => NowDeltaPostion = x, growthDeltaPostion, 0.3f).SetEase (Ease.OutQuad);
		}
		// Uses the camera's current distance, before the 0.3 s tween has run.
		QualitySettings.shadowDistance =  2.5f * Vector3.Distance( transform.position , Aim.transform.position);
	}

	public void Shake(float str,float time = 0.1f){
		// Jumps out by the factor, then eases back to the resting offset.
		NowDeltaPostion *= str;
		DOTween.To (() => NowDeltaPostion, x => NowDeltaPostion = x, growthDeltaPostion, time).SetEase(Ease.Linear);
	}

	public void LongShake(float str , float timein = 0.1f, float timeout = 0.1f){
		// Moves out, holds slightly closer, then bounces back to the resting offset.
		sq = DOTween.Sequence ();

		Vector3 shakeDeltaPostion = NowDeltaPostion * str;
		Vector3 holdDeltaPostion = NowDeltaPostion * str * 0.9f;

		sq.Append (DOTween.To (() => NowDeltaPostion, x => NowDeltaPostion = x, shakeDeltaPostion, 0.2f).SetEase (Ease.Linear));
		sq.Append (DOTween.To (() => NowDeltaPostion, x => NowDeltaPostion = x, holdDeltaPostion, timein).SetEase (Ease.Linear));
		sq.Append (DOTween.To (() => NowDeltaPostion, x => NowDeltaPostion = x, growthDeltaPostion, timeout).SetEase(Ease.OutBounce));


	}

	public void ResetCameraPos(){
		// Jumps the last long shake to its end.
		sq.Complete ();
	}

	private void OnDestroy(){
		// Shadow distance is set back to 15.
		QualitySettings.shadowDistance = 15;
	}
}
