/*
 * Draws four rank lines and a timer from an InPlayModel every half second, and stops once the
 * model's timer is no longer positive. A guide element is hidden three seconds after Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InPlayViewer : FrameBaseViewer {
    private UIs uis;
    private class UIs {
        public Transform Rank;
        /// <summary>
        /// Four slots, filled from the first four children of Rank; UpdateRank therefore needs an
        /// array with at least four entries.
        /// </summary>
        public Text[] RankText = new Text[4];
        public Text TimerText;
        public Transform guide;
        public UIs(Transform parent) {
            Rank = parent.Find("Rank");
            for (int i = 0; i < RankText.Length; i++) {
                RankText[i] = Rank.GetChild(i).Find("Text").GetComponent<Text>();
            }
            TimerText = parent.Find("Timer").Find("Text").GetComponent<Text>();
            guide = parent.Find("Guide");
        }
    }
    private void Awake() {
        uis = new UIs(transform);
        Delay.DelayRun(3f, () => {
            uis.guide.gameObject.SetActive(false);
        });
    }

    public void UpdateRank(string[] data) {
        for (int i = 0; i < uis.RankText.Length; i++) {
            uis.RankText[i].text = data[i];
        }
    }

    public void UpdateTimer(int data) {
        uis.TimerText.text = data.ToString();
    }

    public void StartCorUpData(InPlayModel model) {
        StartCoroutine(CorUpDate(model));
    }

    private IEnumerator CorUpDate(InPlayModel model) {
        // InplayControl starts the model's timer loop first, and a coroutine runs up to its first
        // yield at once, so Timer already holds its first reading here. The loop exits before
        // drawing a zero, so the label keeps its last positive value, such as 1.
        while (model.Timer > 0) {
            UpdateRank(model.Data);
            UpdateTimer(model.Timer);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
