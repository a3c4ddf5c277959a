/*
 * Loading view that copies LoadingModel's value onto its progress bar every frame once UpDatePB is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : FrameBaseViewer {

    private UIs uis;
    private class UIs {
        public ProgressBar pb;
        public UIs(GameObject root) {
            pb = root.transform.Find("ProgressBar").GetComponent<ProgressBar>();
        }
    }

    private void Awake() {
        uis = new UIs(gameObject);
    }

    public void UpDatePB(LoadingModel model) {
        StartCoroutine(CorUpDatePb(model));
    }

    private IEnumerator CorUpDatePb(LoadingModel model) {
        // Runs every frame without end, including after the model reaches 1, so it tracks any
        // later change to the value.
        while (true) {
            uis.pb.Value = model.value;
            yield return null;
        }
    }
}
