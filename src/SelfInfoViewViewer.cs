/*
 * Profile screen: on each show the controller fills the view from DataManager.inst.playerData and
 * wires OK, which saves a new head and name back to DataManager and refreshes both this view and
 * the hall. The nine head toggles are matched to headId by their child index under
 * ChangeInfo/images.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelfInfoViewControl : FrameBaseControler<SelfInfoViewModel, SelfInfoViewViewer>
{
    public SelfInfoViewControl(string path, string name, GameObject Canvas) : base(path, name, Canvas)
    {
    }

    public override void ShowView(bool isforce = true)
    {
        base.ShowView(isforce);
        viewer.SetData(DataManager.inst.playerData);
        viewer.SetAction();
    }
}

public class SelfInfoViewViewer : FrameBaseViewer
{
    private UIs uis;

    private void Awake()
    {
        uis = new UIs(gameObject);
    }
    public void SetData(DataManager.PlayerData data)
    {
        uis.name.text = data.name;
        uis.cup.text = data.cup.ToString();
        uis.maxWeight.text = data.snowBall.maxSize.ToString();
        uis.wholeKill.text = data.snowBall.killNum.ToString();
        uis.playTime.text = data.snowBall.playTime.ToString();
        uis.promoteTime.text = data.snowBall.promoteTime.ToString();
        uis.maxLv.text = data.ppq.maxLv.ToString();
        uis.first.text = data.ppq.first.ToString();
        uis.pPlayTime.text = data.ppq.playTime.ToString();
        uis.pWholeKill.text = data.ppq.killNum.ToString();
        uis.combo.text = data.ppq.combo.ToString();
        uis.headImage.sprite = DataManager.inst.GetHeadImage(data.headId);
        uis.lv.text = DataManager.inst.GetTitleName();
        // The input field starts with the stored name, so pressing OK without edits keeps the name
        // unchanged.
        uis.newName.text = DataManager.inst.playerData.name;
        // Turns on the toggle whose index equals headId; a headId outside 0 to 8 turns none on and
        // leaves the toggles as they were.
        for (int i = 0; i < uis.toggles.Length; i++)
        {
            if (i == data.headId)
            {
                uis.toggles[i].isOn = true;
                break;
            }
        }
    }
    public void SetAction()
    {
        uis.ok.onClick.AddListener(() =>
        {
            FrameMusicManager.PlayUIFx("click");
            // Takes the lowest-index toggle that is on; if none is on, headId keeps its old value.
            for(int i=0;i<uis.toggles.Length;i++)
            {
                if(uis.toggles[i].isOn)
                {
                    DataManager.inst.playerData.headId = i;
                    break;
                }
            }
            // The name is taken as typed, with no check shown, even when empty, then saved
            // together with the head id.
            DataManager.inst.playerData.name = uis.newName.text;
            DataManager.inst.SavePlayerData();
            // Redraws this view from the saved player data before the hall is refreshed.
            SetData(DataManager.inst.playerData);
            UIManager.inst.UpDataHall();
        });
    }
    private class UIs
    {
        public Button back;

        public Button head;
        public Text name;
        public Text lv;
        public Image headImage;
        public Text cup;
        public Text maxWeight;
        public Text wholeKill;
        public Text playTime;
        public Text promoteTime;
        public Text maxLv;
        public Text first;
        public Text pPlayTime;
        public Text pWholeKill;
        public Text combo;
        public Button ok;
        public Toggle[] toggles = new Toggle[9];
        public InputField newName;

        public UIs(GameObject root)
        {
            back = root.transform.Find("back").GetComponent<Button>();
            // Back closes the screen through UIManager and plays no click sound, unlike OK.
            back.onClick.AddListener(() =>
            {
                UIManager.inst.SelfInfoDispose();
            });
            head = root.transform.Find("Data").Find("Head").GetComponent<Button>();
            name = head.transform.Find("name").GetComponent<Text>();
            lv = head.transform.Find("lv").GetComponent<Text>();
            headImage = head.transform.Find("mask").Find("Image").GetComponent<Image>();
            cup = root.transform.Find("Data").Find("Cup").Find("Text").GetComponent<Text>();

            Transform snow = root.transform.Find("Data").Find("msg").Find("snowBall");
            maxWeight = snow.Find("MaxWeight").Find("text").GetComponent<Text>();
            wholeKill = snow.Find("WholeKill").Find("text").GetComponent<Text>();
            playTime = snow.Find("playTime").Find("text").GetComponent<Text>();
            promoteTime = snow.Find("promoteTime").Find("text").GetComponent<Text>();

            Transform PPQ = root.transform.Find("Data").Find("msg").Find("PPQ");
            maxLv = PPQ.Find("MaxLv").Find("text").GetComponent<Text>();
            first = PPQ.Find("FirstNumber").Find("text").GetComponent<Text>();
            pPlayTime = PPQ.Find("playTime").Find("text").GetComponent<Text>();
            pWholeKill = PPQ.Find("WholeKill").Find("text").GetComponent<Text>();
            combo = PPQ.Find("Combo").Find("text").GetComponent<Text>();

            Transform Info = root.transform.Find("ChangeInfo").Find("images");
            ok = Info.Find("OK").GetComponent<Button>();
            // Toggle i is the i-th child of images, so the index stored as headId depends on child
            // order in the prefab; OK is found there by name and must not be among the first nine
            // children, or that slot gets no Toggle.
            for(int i=0;i<toggles.Length;i++)
            {
                toggles[i] = Info.GetChild(i).GetComponent<Toggle>();
            }
            newName = root.transform.Find("ChangeInfo").Find("NewName").GetComponent<InputField>();
        }
    }
}
