/*
 * Runs the revive prompt: SetData passes the killer's name to the viewer, which shows it and
 * starts a ten-second countdown. Paying ten coins calls Reborn(1), while skipping or letting the
 * countdown end calls Reborn(2); both buttons stop the countdown so it cannot fire Reborn(2)
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RebornlControl : FrameBaseControler<RebornModel, RebornViewer>
{
    public RebornlControl(string path, string name, GameObject Canvas) : base(path, name, Canvas)
    {
    }
    public void SetData(string name)
    {
        viewer.SetName(name);
    }
}

public class RebornViewer : FrameBaseViewer
{
    private UIs uis;

    private void Awake()
    {
        uis = new UIs(gameObject);
        uis.payForReborn.onClick.AddListener(() =>
        {
            FrameMusicManager.PlayUIFx("click");
            // Cost(10) is read as a success flag; only on true is the revive granted and the timer
            // stopped, otherwise the countdown keeps running under the message box.
            if (DataManager.inst.Cost(10))
            {
                UIManager.inst.Reborn(1);
                StopAllCoroutines();
            }
            else
            {
                UIManager.inst.ShowMsgBox("你连10个硬币也没有_(:з)∠)_");
            }
        });
        uis.skipForReborn.onClick.AddListener(() =>
        {
            UIManager.inst.Reborn(2);
            StopAllCoroutines();
            FrameMusicManager.PlayUIFx("click");
        });

    }
    private IEnumerator UpDataTimer()
    {
        int time = 10;
        // Shows 10 down to 1, each for one second, then falls through to Reborn(2).
        while (time > 0)
        {
            uis.timer.text = time.ToString();
            time--;
            yield return new WaitForSeconds(1);
        }
        UIManager.inst.Reborn(2);
    }
    public void SetName(string name)
    {
        uis.name.text = name;
        StartCoroutine(UpDataTimer());
    }

    private class UIs
    {
        public Button payForReborn;
        public Button skipForReborn;
        public Text timer;
        public Text name;
        public UIs(GameObject root)
        {
            payForReborn = root.transform.Find("Video").GetComponent<Button>();
            skipForReborn = root.transform.Find("SKIP").GetComponent<Button>();
            timer = root.transform.Find("Timer").GetComponent<Text>();
            name = root.transform.Find("Killer").GetComponent<Text>();
        }
    }
}
