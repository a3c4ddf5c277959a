/*
 * Shows the kill and live counts from an InPPQModel, copying them into their labels every half
 * second, and hides a guide element three seconds after Awake. The model and the viewer poll on
 * separate half-second loops, so a label can trail the source value by up to about one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InPPQViewer : FrameBaseViewer {
    private UIs uis;
    private class UIs {
        public Text LiveText;
        public Text KillText;
        public Transform guide;
        public UIs(Transform parent) {
            LiveText = parent.Find("Live").Find("Text").GetComponent<Text>();
            KillText = parent.Find("Kill").Find("Text").GetComponent<Text>();
            guide = parent.Find("Guide");
        }
    }
    private void Awake() {
        uis = new UIs(transform);
        Delay.DelayRun(3f, () => {
            uis.guide.gameObject.SetActive(false);
        });
    }
    public void UpdateKill(int killNumber) {
        uis.KillText.text = killNumber.ToString();
    }
    public void UpdateLive(int LiveNumber) {
        uis.LiveText.text = LiveNumber.ToString();
    }

    public void StartCorUpData(InPPQModel model) {
        StartCoroutine(CorUpDate(model));
    }

    /// <summary>
    /// Loops without end. A second StartCorUpData call adds another loop and does not replace this
    /// one.
    /// </summary>
    private IEnumerator CorUpDate(InPPQModel model) {
        while (true) {
            UpdateKill(model.Kill);
            UpdateLive(model.Live);
            yield return new WaitForSeconds(0.5f);
        }
    }


}
