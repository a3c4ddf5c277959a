/*
 * Builds the skin shop grid once in Awake, with one toggle tile per goodsData entry cloned from
 * the first child of the scroll content. Each tile shows its unlock route by Type (coins, cups or
 * rewarded ads), hides its lock when the skin is owned, and lets an owned skin be chosen as the
 * current one. Purchases and ad rewards update DataManager, the tile and the coin label, then
 * refresh the hall through UIManager. SetData is called by the controller after each show to
 * refresh the coin label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SkinViewer : FrameBaseViewer
{
    private UIs uis;
    void Awake()
    {
        uis = new UIs(gameObject);
        // The coin label is filled once here; SetData refreshes it on later shows.
        uis.coin.text = DataManager.inst.playerData.coin.ToString();
        var gd = DataManager.inst.goodsData;
        for (int i = 0; i < gd.Length; i++)
        {
            // Copy of i for the closures below. A C# for loop shares one i, so without this copy
            // every handler would see gd.Length.
            int index = i;
            var toggleSample = Instantiate(uis.sample, uis.content).transform;
            Image goodsImg = toggleSample.Find("Background").Find("Skin").GetComponent<Image>();
            goodsImg.sprite = Resources.Load<Sprite>("Image/UI/Skin/skin/" + gd[i].goodsIco);
            // The equipped skin's toggle is switched on before its onValueChanged listener is
            // added at the end of the loop, so this initial selection does not rewrite skinId or
            // refresh the hall.
            if (DataManager.inst.playerData.skinId == i)
            {
                toggleSample.GetComponent<Toggle>().isOn = true;
                toggleSample.Find("Background").Find("Checkmark").GetChild(0).gameObject.SetActive(true);
                uis.mainImage.sprite = goodsImg.sprite;
            }
            toggleSample.gameObject.SetActive(true);
            // Lays tiles out in three columns. Column i%3 gives x of -310, 0 or 310, and row i/3
            // steps y down by 366 from -60; for example, i=4 lands at (0, -426).
            toggleSample.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-310 + 310 * (i % 3), -60 - 366 * (i / 3));
            Toggle toggle = toggleSample.GetComponent<Toggle>();

            var lockSymbol = toggleSample.Find("Lock");
            // Type works as a one-based index into the Lock children, so Type 1 uses child 0; the
            // switch below handles 1, 2 and 3.
            var Btn = lockSymbol.GetChild(gd[i].Type - 1);
            var Checkmark = toggleSample.Find("Background").Find("Checkmark");
            Btn.gameObject.SetActive(true);
            switch (gd[i].Type)
            {
                case 1:
                    Btn.Find("Text").GetComponent<Text>().text = gd[i].cost.ToString();
                    // A coin purchase goes through a confirm box. DataManager.Cost decides
                    // success, and only then is the skin unlocked and the tile switched to its
                    // owned state.
                    Btn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        UnityAction cb = () =>
                        {
                            if (DataManager.inst.Cost(gd[index].cost))
                            {
                                DataManager.inst.UnlockSkin(index);
                                lockSymbol.gameObject.SetActive(false);
                                toggle.enabled = true;
                                Checkmark.gameObject.SetActive(true);
                                uis.coin.text = DataManager.inst.playerData.coin.ToString();
                                UIManager.inst.UpDataHall();
                                UIManager.inst.ShowMsgBox("_SkinView_BuySuccess");
                            }
                            else
                            {
                                UIManager.inst.ShowMsgBox("_SkinView_BuyFail");
                            }
                        };
                        UIManager.inst.ShowMsgBox("_SkinView_BuyConfirm", cb, () => { });

                    });
                    break;
                case 2:
                    // Shows a cup count looked up by the cost value; this route attaches no click
                    // handler.
                    Btn.Find("Text").GetComponent<Text>().text = DataManager.inst.GetCupNumberByID(gd[i].cost).ToString();
                    break;
                case 3:
                    Btn.Find("Text").GetComponent<Text>().text = DataManager.inst.playerData.AdNumInSkins + "/" + gd[i].cost;
                    // With ads off, the ad button is hidden and no listener is attached.
                    if (!SDKManager.isAdOpen)
                    {
                        Btn.gameObject.SetActive(false);
                        break;
                    }
                    Btn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Runs after a rewarded ad: AddAdPlayNum is called, then the stored count
                        // is compared with cost. The skin unlocks once the count reaches cost;
                        // otherwise only the progress label is rewritten as count/cost, such as
                        // 2/3.
                        callback reward = () =>
                            {
                                DataManager.inst.AddAdPlayNum();
                                if (DataManager.inst.playerData.AdNumInSkins >= gd[index].cost)
                                {
                                    DataManager.inst.UnlockSkin(index);
                                    lockSymbol.gameObject.SetActive(false);
                                    toggle.enabled = true;
                                    Checkmark.gameObject.SetActive(true);
                                    uis.coin.text = DataManager.inst.playerData.coin.ToString();
                                    UIManager.inst.UpDataHall();
                                    UIManager.inst.ShowMsgBox("解锁成功");
                                }
                                else
                                {
                                    Btn.Find("Text").GetComponent<Text>().text = DataManager.inst.playerData.AdNumInSkins + "/" + gd[index].cost;
                                }
                            };
                        UIManager.inst.ShowMsgBox(string.Format("在此页面观看{0}次广告可以获得这款皮肤，现在已经播放了{1}次啦。现在是否要播放呢？",gd[index].cost,DataManager.inst.playerData.AdNumInSkins), () =>
                        {
                            // An ad plays only if one is loaded; otherwise a message box is shown
                            // and the reward callback never runs.
                            if (SDKManager.IsRewardAdLoad())
                                SDKManager.PlayRewardAd(reward, null, null);
                            else
                                UIManager.inst.ShowMsgBox("没有可以播放的广告哦，请检查网络~");
                        }, null);
                    });
                    break;
            }
            // A skin is owned if its index appears in playerData.skins. That hides the lock, and
            // the lock's state then drives the toggle and checkmark below.
            for (int j = 0; j < DataManager.inst.playerData.skins.Length; j++)
            {
                if (DataManager.inst.playerData.skins[j] == i)
                {
                    lockSymbol.gameObject.SetActive(false);
                    break;
                }
            }
            // Locked tiles get a disabled toggle so they can't be selected; a purchase or enough
            // ads re-enables it.
            toggle.enabled = !lockSymbol.gameObject.activeSelf;
            Checkmark.gameObject.SetActive(!lockSymbol.gameObject.activeSelf);
            toggle.onValueChanged.AddListener((s) =>
            {
                // Only the switch-on event acts: it shows the skin in the large image and stores
                // it as skinId. Switch-off events are ignored.
                if (s)
                {
                    uis.mainImage.sprite = goodsImg.sprite;
                    DataManager.inst.playerData.skinId = index;
                    UIManager.inst.UpDataHall();
                }
            });
        }
    }
    /// <summary>
    /// Called by SkinControl after each show, since Awake runs only once per instance.
    /// </summary>
    public void SetData(DataManager.PlayerData data)
    {
        uis.coin.text = data.coin.ToString();
    }

    private class UIs
    {
        public Button back;
        public Text coin;
        public Image mainImage;
        public Transform content;
        public GameObject sample;
        static UnityAction lf;
        public UIs(GameObject root)
        {
            // Back closes the skin screen through UIManager and plays the click sound.
            back = root.transform.Find("back").GetComponent<Button>();
            back.onClick.AddListener(() =>
            {
                UIManager.inst.SkinDispose();
                FrameMusicManager.PlayUIFx("click");
            });
            coin = root.transform.Find("Gold").Find("Text").GetComponent<Text>();
            content = root.transform.Find("Scroll View").Find("Viewport").Find("Content");
            // Template tile: each goods entry becomes a clone of this first child.
            sample = content.GetChild(0).gameObject;
            mainImage = root.transform.Find("Sample").GetComponent<Image>();
        }
    }
}
