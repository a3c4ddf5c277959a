/*
 * Fills the PPQ result panel and wires its buttons: SetText shows rank, kills and killer, looks up
 * the cup award for non-training rounds, and hands HideCb to the Continue button and, outside
 * training, to the ad reward. GetCup carries the award from SetText to the ad handler, so
 * SetWatchAd relies on SetText having set it first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PPQresultViewer : FrameBaseViewer
{
    private int GetCup;

    private UIs uis;

    private void Awake()
    {
        uis = new UIs(gameObject);
    }

    public void SetText(int Rank, int Kill,string KillBy,callback HideCb,bool istrain)
    {
        uis.RankText.text = "NO" + Rank;

        if (istrain)
        {
            uis.cup.text = "0";
            uis.Ad.gameObject.SetActive(false);
        }
        else
        {
            // Rank is 1-based, so Rank 1 reads PPQAward[0]; a rank of 0 or one above the table
            // length throws.
            uis.cup.text = DataManager.inst.PPQAward[Rank - 1].awardNum.ToString();
            GetCup = DataManager.inst.PPQAward[Rank - 1].awardNum;
            SetWatchAd(HideCb);
        }
        uis.KillNumber.text = Kill.ToString();
        // Only the empty string hides the Fail panel; a null KillBy goes to the else branch and is
        // written as the text.
        if (KillBy == string.Empty)
        {
            uis.KillBy.SetActive(false);
        }
        else
        {
            uis.KillByText.text= KillBy;
        }
        uis.Continue.onClick.AddListener(() =>
        {
            FrameMusicManager.PlayUIFx("click");
            UIManager.inst.ShowHall();
            HideCb();
        });
    }

    public void SetWatchAd(callback HideCb)
    {
        if (!SDKManager.isAdOpen)
        {
            uis.Ad.gameObject.SetActive(false);
            return;
        }
        uis.Ad.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (SDKManager.IsRewardAdLoad())
            {
                // The message quotes four times lastGetCoin and GetCup, and the reward callback
                // adds three times each, e.g. GetCup 5 gives a quote of 20 and adds 15 cups.
                UIManager.inst.ShowMsgBox(string.Format("播放广告可以获得四倍奖励哟！翻倍过后获得的金币数量为{0},获得的奖杯数量为{1}",
                GameManager.inst.lastGetCoin * 4, GetCup * 4), () =>
                {
                    SDKManager.PlayRewardAd(() =>
                    {
                        DataManager.inst.playerData.cup += GetCup * 3;
                        DataManager.inst.GetCoin(GameManager.inst.lastGetCoin * 3);
                        UIManager.inst.ShowHall();
                        HideCb();
                    });
                });
            }
            else
            {
                // Without a loaded ad the button is hidden, so it cannot be pressed again on this
                // panel.
                uis.Ad.gameObject.SetActive(false);
                UIManager.inst.ShowMsgBox("很遗憾，没有可以播放的广告哦，请检查一下网络~");
            }
        });
    }

    private class UIs
    {
        public Text RankText;
        public Text KillNumber;
        public GameObject KillBy;
        public Text KillByText;
        public Button Continue;
        public Button Ad;
        public Text coin;
        public Text cup;


        public UIs(GameObject root)
        {
            RankText = root.transform.Find("Rank").Find("Text").GetComponent<Text>();
            KillNumber = root.transform.Find("Info").Find("Kill").Find("Text").GetComponent<Text>();
            coin = root.transform.Find("Info").Find("Coin").Find("Text").GetComponent<Text>();
            cup = root.transform.Find("Info").Find("Cup").Find("Text").GetComponent<Text>();
            KillBy = root.transform.Find("Fail").gameObject;
            KillByText = KillBy.transform.Find("Text").GetComponent<Text>();
            Continue = root.transform.Find("Continue").GetComponent<Button>();
            Ad = root.transform.Find("Watch").GetComponent<Button>();
        }
    }
}
