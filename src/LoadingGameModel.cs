/*
 * Moves a 0-to-1 load value either to whatever a callback reports each frame or steadily over a
 * set time. In both modes, start runs before the loop and finish runs once the value reaches 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LoadingGameModel : FrameBaseModel {
    public float value;
	public void UpdateValue(floatCallback cb, callback start, callback finish) {
        StartCoroutine(CorUpdateValue(cb, start, finish));
    }
    private IEnumerator CorUpdateValue(floatCallback cb, callback start, callback finish) {
		start();
		// value is never reset, so a second run that begins at 1 or more calls start and finish
		// without waiting a frame.
		while (value < 1) {
			value = cb();
            yield return null;
        }
		finish();
    }
	public void UpdateValueByTime(float time, callback start, callback finish) {
        StartCoroutine(CorUpdateValueByTime(time, start, finish));
    }
    private IEnumerator CorUpdateValueByTime(float time, callback start, callback finish) {
		start();
		while (value < 1) {
            // With time 2 at 60 frames per second, each frame adds about 0.0083, reaching 1 after
            // about 120 frames; the final value can overshoot 1 slightly.
            value += Time.deltaTime / time;
            yield return null;
        }
		finish();
	}
}
