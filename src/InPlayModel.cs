/*
 * Holds the latest rank strings and whole-second timer. Each is refreshed every half second by its
 * own endless loop, which stores whatever the supplied callback returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InPlayModel : FrameBaseModel {
    public string[] Data;
    public int Timer;
    public void UpdateData(ReturnCallback<string[]> cb) {
        StartCoroutine(CorUpdateData(cb));
    }

    private IEnumerator CorUpdateData(ReturnCallback<string[]> cb) {
        while (true) {
            Data = cb();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void UpdateTimer(ReturnCallback<int> cb) {
        StartCoroutine(CorUpdateTimer(cb));
    }

    private IEnumerator CorUpdateTimer(ReturnCallback<int> cb) {
        while (true) {
            // The first reading is stored before the first wait, so Timer has a value as soon as
            // UpdateTimer returns.
            Timer = cb();
            yield return new WaitForSeconds(0.5f);
        }
    }
}
