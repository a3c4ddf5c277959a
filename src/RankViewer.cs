/*
 * Builds the leaderboard: each rankData entry gets a cup score that grows with the days since
 * publishDate, and the player's own row is inserted before the first entry it beats. The first
 * three rows reuse prefab children, later rows are clones of the fourth child, and the self-info
 * panel shows the player's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankViewer : FrameBaseViewer
{
    private UIs uis;

    private void Awake()
    {
        uis = new UIs(gameObject);
    }

    public void SetData(DataManager.PlayerData data)
    {
        uis.selfCup.text = data.cup.ToString();
        uis.selfName.text = data.name;
        uis.selfhead.sprite = DataManager.inst.GetHeadImage(data.headId);
        // k is 0 until the player's row is placed and -1 afterwards; it shifts each later row and
        // label down by one and lowers the loop bound, so one entry fewer is shown.
        int k = 0;
        string index = "_RankView_NotInRank";
        // Whole-day number from ToOADate minus publishDate; it scales every entry's cup score.
        int time = (int)System.DateTime.Now.ToOADate() - DataManager.inst.publishDate;
        for (int i = 0; i < DataManager.inst.rankData.Length + k; i++)
        {
            RectTransform rect;
            if (i - k < 3)
            {
                rect = uis.sample[i - k];
            }
            else 
                rect = Instantiate(uis.sample[3], uis.content);
            rect.gameObject.SetActive(true);
            rect.anchoredPosition = new Vector2(0, -159 * (i-k));
            // Example: num 60 with time 10 gives 60 * 10 + 60 / 30 = 602.
            int cup = DataManager.inst.rankData[i].num * time + DataManager.inst.rankData[i].num / 30;
            // Trace with cups 300, 200, 100 and a player at 250: row 0 shows 300 as 1, row 1 shows
            // the player as 2, i-- repeats the 200 entry as row 2 labelled 3, and the bound drops
            // to 2, so the 100 entry is not shown.
            if (data.cup > cup && k!=-1)
            {
                k = -1;
                rect.Find("Index").GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
                index = (i + 1).ToString();
                rect.Find("HeadImage").GetComponent<Image>().sprite = DataManager.inst.GetHeadImage(data.headId);
                rect.Find("Name").GetComponent<Text>().text = data.name;
                rect.Find("Cup").GetChild(0).GetComponent<Text>().text = data.cup.ToString();
                rect.GetComponent<Image>().color = Color.white;
                i--;
            }
            else 
            {
                rect.Find("Index").GetChild(0).GetComponent<Text>().text = (i + 1 - k).ToString();
                rect.Find("HeadImage").GetComponent<Image>().sprite = DataManager.inst.GetHeadImage(DataManager.inst.rankData[i].num%9);
                rect.Find("Name").GetComponent<Text>().text = DataManager.inst.rankData[i].name;
                rect.Find("Cup").GetChild(0).GetComponent<Text>().text = cup.ToString();
            }
        }
        uis.content.sizeDelta = new Vector2(uis.content.sizeDelta.x, 4770);
        uis.Index.text = index;
    }

    private class UIs
    {
        public Button back;
        public RectTransform content;
        public RectTransform[] sample = new RectTransform[4];
        public Image selfhead;
        public Text Index;
        public Text selfName;
        public Text selfCup;

        public UIs(GameObject root)
        {
            back = root.transform.Find("back").GetComponent<Button>();
            back.onClick.AddListener(() =>
            {
                UIManager.inst.RankDispose();
                FrameMusicManager.PlayUIFx("click");
            });
            content = root.transform.Find("FriendRank").Find("Viewport").Find("Content") as RectTransform;
            for (int i = 0; i < sample.Length; i++)
            {
                sample[i] = content.GetChild(i) as RectTransform;
            }
            Transform info = root.transform.Find("FriendRank").Find("selfInfo");
            selfhead = info.Find("HeadImage").GetComponent<Image>();
            Index = info.Find("Index").Find("Text").GetComponent<Text>();
            selfName = info.Find("Name").GetComponent<Text>();
            selfCup = info.Find("Cup").Find("Text").GetComponent<Text>();
        }
    }
}
