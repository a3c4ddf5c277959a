/*
 * Holds the latest live and kill counts. Each count is refreshed every half second by its own
 * endless loop, which calls the supplied callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InPPQModel : FrameBaseModel {
    public int Live;
    public int Kill;

    public void UpdateLive(ReturnCallback<int> cb) {
        StartCoroutine(CorUpdateLive(cb));
    }

    /// <summary>
    /// The first value is read at once, before the first half-second wait.
    /// </summary>
    private IEnumerator CorUpdateLive(ReturnCallback<int> cb) {
        while (true) {
            Live = cb();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void UpdateKill(ReturnCallback<int> cb) {
        StartCoroutine(CorUpdateKill(cb));
    }

    private IEnumerator CorUpdateKill(ReturnCallback<int> cb) {
        while (true) {
            Kill = cb();
            yield return new WaitForSeconds(0.5f);
        }
    }
}
