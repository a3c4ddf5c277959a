/*
 * Viewer for the message box: Awake looks up its buttons and text by child path, and the
 * controller then calls SetCallback and SetText. The quit button always takes the cancel action,
 * while the Cancel button is hidden in notice mode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MsgViewer : FrameBaseViewer
{
    private UIs uis;

    private void Awake()
    {
        uis = new UIs(gameObject);
    }

    public void SetCallback(UnityAction okCb, UnityAction cancelCb, bool isNotice = true)
    {
        uis.quit.onClick.AddListener(cancelCb);
        uis.quit.onClick.AddListener(() => FrameMusicManager.PlayUIFx("click"));
        uis.ok.onClick.AddListener(okCb);
        uis.ok.onClick.AddListener(() => FrameMusicManager.PlayUIFx("click"));
        // Notice mode hides Cancel and moves OK to x = 0, keeping its y, so the single button sits
        // on its anchor's center line.
        if (isNotice)
        {
            uis.cancel.gameObject.SetActive(false);
            (uis.ok.transform as RectTransform).anchoredPosition = new Vector2(0, (uis.ok.transform as RectTransform).anchoredPosition.y);
        }
        else
            uis.cancel.onClick.AddListener(cancelCb);
    }

    public void SetText(string text)
    {
        uis.msg.text = text;
    }

    private class UIs
    {
        public Button quit;
        public Button ok;
        public Button cancel;
        public Text msg;

        public UIs(GameObject root)
        {
            // Each lookup chains Transform.Find, which returns null for a missing child, so a
            // renamed node throws here.
            quit = root.transform.Find("Btns").Find("quit").GetComponent<Button>();
            ok = root.transform.Find("Btns").Find("Ok").GetComponent<Button>();
            cancel = root.transform.Find("Btns").Find("Cancel").GetComponent<Button>();
            msg = root.transform.Find("msg").Find("Text").GetComponent<Text>();
        }
    }
}
