/*
 * Moves a 0-to-1 load value either to whatever a callback reports each frame or steadily over a
 * set time, calling start first and finish once the value reaches 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingModel : FrameBaseModel {
    public float value;
    public void UpdateValue(floatCallback cb,callback start,callback finish) {
        StartCoroutine(CorUpdateValue(cb, start, finish));
    }
    private IEnumerator CorUpdateValue(floatCallback cb,callback start,callback finish) {
        // start runs as soon as StartCoroutine is called, before UpdateValue returns.
        start();
        while (value < 1) {
            // The value is replaced, not added to, so progress can jump or go backward; finish
            // runs on the first frame the callback returns 1 or more.
            value = cb();
            yield return null;
        }
        finish();
    }
    public void UpdateValueByTime(float time,callback start,callback finish) {
        StartCoroutine(CorUpdateValueByTime(time,start, finish));
    }
    private IEnumerator CorUpdateValueByTime(float time,callback start,callback finish) {
        start();
        while (value < 1) {
            // Example: time 1 at 50 frames per second adds 0.02 per frame and finishes after about
            // 50 frames.
            value += Time.deltaTime / time;
            yield return null;
        }
        finish();
    }
}
