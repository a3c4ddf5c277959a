/*
 * Shows the end-of-round table: ResultControl hands the viewer playerData already ordered by rank,
 * and UpdateList fills one row per player, records the player's coin award in GetCoin and
 * GameManager.inst.lastGetCoin, and then picks between the top-ten countdown and the ad offer.
 * GetCoin is only set when a row has isPlayer, and SetWatchAd reads it later from the button
 * handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultControl : FrameBaseControler<ResultModel, ResultViewer>
{
    public ResultControl(string path, string name, GameObject Canvas) : base(path, name, Canvas)
    {
    }
    public void ShowData(GameObjectManager.playerData[] playerData)
    {
       viewer.UpdateList(playerData);
    }
}

public class ResultViewer : FrameBaseViewer
{
    private int GetCoin;

    private UIs uis;
    private void Awake()
    {
        uis = new UIs(gameObject);
    }

    /// <summary>
    /// Array order is the rank: index i is shown as rank i + 1 and gets SnowBallAward[i].
    /// </summary>
    public void UpdateList(GameObjectManager.playerData[] playerData)
    {
        uis.lv.text = DataManager.inst.GetTitleName();
        uis.cup.text = DataManager.inst.playerData.cup.ToString();
        bool Ranked = false;
        int SelfRank = 1;
        for (int i=0;i<playerData.Length;i++)
        {
            // Rows 0 to 2 reuse the first three prefab children; later rows are clones of the
            // fourth child, which is only used as the clone source here.
            RectTransform rect;
            if (i < 3)
            {
                rect = uis.sample[i];
            }
            else
                rect = Instantiate(uis.sample[3], uis.Content);
            rect.gameObject.SetActive(true);
            rect.Find("Index").Find("Text").GetComponent<Text>().text = (i + 1).ToString();
            // SnowBallAward must have at least as many entries as playerData, or this index throws.
            rect.Find("Coin").Find("Text").GetComponent<Text>().text = DataManager.inst.SnowBallAward[i].awardNum.ToString();
            rect.Find("Name").GetComponent<Text>().text = playerData[i].name;
            rect.Find("Weight").GetComponent<Text>().text = ((int)playerData[i].score).ToString();
            rect.Find("KillNumber").GetComponent<MultilingualText>().text = "kill*"+playerData[i].killNumber.ToString();
            // The GoUp marker is turned on for the first ten rows only; later rows keep whatever
            // state the template had.
            if (i < 10)
            {
                rect.Find("GoUp").gameObject.SetActive(true);
            }
            
            if (playerData[i].isPlayer)
            {
                SelfRank = i + 1;
                rect.Find("HeadImage").GetComponent<Image>().sprite = DataManager.inst.GetHeadImage(DataManager.inst.playerData.headId);
                GetCoin = DataManager.inst.SnowBallAward[i].awardNum;
                GameManager.inst.lastGetCoin = GetCoin;
            }

            else
            {
                // Random.Range with int arguments excludes the upper bound, so bots get head ids 0
                // to 8.
                int headId = Random.Range(0, 9);
                rect.Find("HeadImage").GetComponent<Image>().sprite = DataManager.inst.GetHeadImage(headId);
            }
            // Rows sit 118 units apart going down, matching the content height of Length * 118 set
            // after the loop.
            rect.anchoredPosition= Vector2.up * i * -118;
        }
        // SelfRank starts at 1, so if no entry has isPlayer the player still counts as ranked.
        if(SelfRank<11)
        {
            Ranked = true;
        }
        uis.selfRank.text = "NO"+ SelfRank;
        (uis.Content as RectTransform).sizeDelta = new Vector2((uis.Content as RectTransform).sizeDelta.x, playerData.Length*118);
        // The top ten get Watch and Continue hidden and the countdown started; anyone else gets
        // the ad offer instead.
        if (Ranked)
        {
            uis.Watch.gameObject.SetActive(false);
            uis.Continue.gameObject.SetActive(false);
            uis.ReadyGoUp.gameObject.SetActive(true);
            StartCoroutine(numberShow());
        }
        else
            SetWatchAd();
    }
    /// <summary>
    /// Waits before each decrement, so the Time text keeps its prefab value for the first second
    /// and then shows 4, 3, 2, 1, 0; nothing else happens when it reaches 0.
    /// </summary>
    private IEnumerator numberShow()
    {
        int timer = 5;
        Text text = uis.ReadyGoUp.Find("Time").GetComponent<Text>();
        while (timer>0)
        {
            yield return new WaitForSeconds(1);
            timer--;
            text.text = timer.ToString();
        }
    }
    public void SetWatchAd()
    {
        if (!SDKManager.isAdOpen)
        {
            uis.Watch.gameObject.SetActive(false);
            return;
        }
        uis.Watch.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (SDKManager.IsRewardAdLoad())
            {
                // The prompt quotes GetCoin * 4 and the reward callback adds GetCoin * 3; ShowHall
                // and ResultDispose run right after PlayRewardAd is called, not from its callback.
                UIManager.inst.ShowMsgBox(string.Format("播放广告可以获得四倍奖励哟！翻倍过后获得的金币数量为{0}", GetCoin * 4), () =>
                 {
                     SDKManager.PlayRewardAd(() =>
                     {
                         DataManager.inst.GetCoin(GetCoin*3);
                     });
                     UIManager.inst.ShowHall();
                     UIManager.inst.ResultDispose();
                 });

            }
            else
            {
                // With no loaded ad the Watch button is hidden before the message is shown.
                uis.Watch.gameObject.SetActive(false);
                UIManager.inst.ShowMsgBox("很遗憾，没有可以播放的广告哦，请检查一下网络~");
            }
        });
    }

    private class UIs
    {
        public Text lv;
        public Text cup;
        public MultilingualText selfRank;
        public Transform Content;
        public RectTransform[] sample = new RectTransform[4];
        public Transform Watch;
        public Transform Continue;
        public Transform ReadyGoUp;

        public UIs(GameObject root)
        {
            lv = root.transform.Find("Lv").Find("Text").GetComponent<Text>();
            cup = root.transform.Find("Cup").Find("Text").GetComponent<Text>();
            selfRank = root.transform.Find("selfRank").GetComponent<MultilingualText>();
            Content = root.transform.Find("Data").Find("Viewport").Find("Content");
            for (int i = 0; i < sample.Length; i++)
            {
                sample[i] = Content.GetChild(i) as RectTransform;
            }
            Watch = root.transform.Find("Watch");
            Continue = root.transform.Find("Continue");
            ReadyGoUp = root.transform.Find("ReadyGoUp");
            // Continue is wired once, when Awake builds UIs, and returns to the hall with a click
            // sound.
            Continue.GetComponent<Button>().onClick.AddListener(() =>
            {
                UIManager.inst.ShowHall();
                UIManager.inst.ResultDispose();
                FrameMusicManager.PlayUIFx("click");
            });
        }
    }
}
