/*
 * Shared base for balls and buildings: it holds the level and spawns a text particle effect whose
 * particle start sizes are scaled by a multiplier.
 */
using DG.Tweening;
using UnityEngine;

public class BaseObject : MonoBehaviour
{
    /// <summary>
    /// Level, read by collision and scaling code in the subclasses.
    /// </summary>
    public int lv = 1;

	public void CreatTextFx(float multiplier){
		GameObject textFx = DataManager.inst.GetTextFx ();
		textFx.transform.position = transform.position;
		ChangePSStartSize(textFx.GetComponent<ParticleSystem> (),  multiplier);
		foreach (Transform t in textFx.transform) {
			ChangePSStartSize(t.GetComponent<ParticleSystem> (),  multiplier);

		}

	}

	/// <summary>
	/// Only Constant and TwoConstants start sizes are scaled; other curve modes keep their size.
	/// </summary>
	public void ChangePSStartSize(ParticleSystem ps,float multiplier){
		var main = ps.main;
		if (main.startSize.mode == ParticleSystemCurveMode.Constant) {
			main.startSize = main.startSize.constant * multiplier;

		} else if (main.startSize.mode == ParticleSystemCurveMode.TwoConstants) {
			main.startSize = new ParticleSystem.MinMaxCurve(main.startSize.constantMin * multiplier, main.startSize.constantMax * multiplier);

		}

	}

}
