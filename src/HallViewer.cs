/*
 * Drives the hall screen. It finds its buttons and labels by hierarchy path, fills the coin, cup
 * and head image from DataManager's player data, and sends button presses to UIManager screens
 * with a click sound. A 512×512 render texture carries a camera's view of a spinning skin model
 * into a RawImage, and ChangeSkin cycles through the player's owned skins, swapping that model.
 * The coin-by-ad flow and the training-entry flow depend on SDKManager.isAdOpen, and training uses
 * a remaining-entry counter that a rewarded ad refills.
 */
using UnityEngine;
using UnityEngine.UI;

public class HallViewer : FrameBaseViewer {


    /// <summary>
    /// Render target for the preview camera; Awake creates it before pointing the camera and the
    /// RawImage at it.
    /// </summary>
    private RenderTexture rTex;
    /// <summary>
    /// Parent under the preview camera that holds the instantiated skin model; ChangeSkin destroys
    /// its first child before adding a new one, and Update spins it.
    /// </summary>
    private Transform skinSite;



    private UIs uis;
    /// <summary>
    /// References are resolved once from fixed child names; a renamed or missing child makes Find
    /// return null, and the chained call then throws while Awake runs.
    /// </summary>
    private class UIs {
        public Button start;
        public Button Train;
        public Text remainTrainTime;

        public Text coin;                    //金币
        public Text cup;                     //奖杯
        public Button SelfInfo;              //个人信息
        public Image headImage;
        public Button music;

        public Text musicText;
        public Button getCoin;
        public Button skin;
        public Button rank;

        public RawImage skinImage;
        public Button left;
        public Button right;

        public UIs(GameObject root) {
            coin = root.transform.Find("Text").Find("Gold").
                Find("Text").GetComponent<Text>();
            cup = root.transform.Find("Text").Find("Cup").
                Find("Text").GetComponent<Text>();
            SelfInfo = root.transform.Find("Button").
            	Find("Setting").Find("SelfInfo").GetComponent<Button>();
            headImage = SelfInfo.transform.Find("headimg").
                Find("img").GetComponent<Image>();
            music = root.transform.Find("Button").Find("Setting").
                Find("Music").GetComponent<Button>();
            // The music label is taken as the button's first child, not by name.
            musicText = music.transform.GetChild(0).GetComponent<Text>();
            getCoin = root.transform.Find("Button").
                Find("GetCoin").Find("light").GetComponent<Button>();
            skin = root.transform.Find("Button").Find("Skin").GetComponent<Button>();
            skin.onClick.AddListener(() => {
                UIManager.inst.ShowSkin();
                FrameMusicManager.PlayUIFx("click");
            });

            rank = root.transform.Find("Button").Find("Rank").GetComponent<Button>();
            rank.onClick.AddListener(() => {
            	UIManager.inst.ShowRank();
                FrameMusicManager.PlayUIFx("click");
            });
            start = root.transform.Find("Button").
                Find("Start").GetComponent<Button>();
            Train = root.transform.Find("Button").
                Find("Train").GetComponent<Button>();
            remainTrainTime = Train.transform.Find("remain").GetComponent<Text>();
            start.onClick.AddListener(() => {
                UIManager.inst.GunXueQiuButtonActive();
                FrameMusicManager.PlayUIFx("click");
            });
            //FastSkin
            Transform content = root.transform.Find("FastSkin").Find("Viewport").
                Find("Content");
            // The preview RawImage is the first child of the scroll content.
            skinImage = content.GetChild(0).GetComponent<RawImage>();
            left = root.transform.Find("FastSkin").Find("left").GetComponent<Button>();
            right = root.transform.Find("FastSkin").Find("right").GetComponent<Button>();
        }
    }

    private void Awake() {
        // 512×512 colour target with a 24-bit depth buffer, so the 3D model renders with depth
        // testing.
        rTex = new RenderTexture(512, 512, 24);
        // The UIs object must exist before any line below reads uis.
        uis = new UIs(gameObject);
        transform.Find("FastSkin").Find("Camera").
            GetComponent<Camera>().targetTexture = rTex;
        uis.skinImage.texture = rTex;
        skinSite = transform.Find("FastSkin").Find("Camera").Find("skin");
        uis.left.onClick.AddListener(() => {
            ChangeSkin(-1);
        });
        uis.right.onClick.AddListener(() => {
            ChangeSkin(1);
        });
        uis.coin.text = DataManager.inst.playerData.coin.ToString();
        uis.cup.text = DataManager.inst.playerData.cup.ToString();
        uis.SelfInfo.onClick.AddListener(() => {
            UIManager.inst.ShowInfo();
            FrameMusicManager.PlayUIFx("click");
        });
        UpdateHeadImage();
        uis.music.onClick.AddListener(() => {
            // Passing true toggles and stores the setting; the call with no argument just below
            // only applies the stored setting at startup.
            MusicState(true);
        });
        MusicState();
        ShowData();
        GetCoin();
        // Type 0 reselects the current skin, so this only builds its model in the preview;
        // HallControl.UpData makes the same call.
        ChangeSkin(0);
        EnterTrain();
    }
    private void Update() {
        // 36 degrees per second, so one full turn takes 10 seconds.
        skinSite.Rotate(Vector3.up * Time.deltaTime * 36);
    }

    public void UpdateHeadImage() {
        uis.headImage.sprite = DataManager.inst.GetHeadImage(DataManager.inst.playerData.headId);
    }

    public void UpdateCoin() {
        uis.coin.text = DataManager.inst.playerData.coin.ToString();
    }

    public void ShowData() {
        if (DataManager.inst.playerData.FirstLogin) {
            UIManager.inst.ShowSignin();
        }
    }

    /// <summary>
    /// When ads are off, the button's parent is hidden and no listener is added. Otherwise one
    /// listener is added per call, and Awake calls this once.
    /// </summary>
    public void GetCoin() {
        if (!SDKManager.isAdOpen) {
            uis.getCoin.transform.parent.gameObject.SetActive(false);
            return;
        }
        uis.getCoin.onClick.AddListener(() => {
            // Ad availability is checked on each click. The 50 coins and the label refresh happen
            // inside the callback passed to PlayRewardAd, after the player confirms the message
            // box.
            if (SDKManager.IsRewardAdLoad()) {
                UIManager.inst.ShowMsgBox("你愿意观看视频广告来获得50金币吗？", () => {

                    callback action = () => {
                        DataManager.inst.GetCoin(50);
                        UpdateCoin();
                    };

                    SDKManager.PlayRewardAd(action, null, null);
                });
            }
            else {
                UIManager.inst.ShowMsgBox("没有可供播放的广告");
            }
        });
    }

    /// <summary>
    /// Steps through playerData.skins as a ring: any positive type moves one place forward, any
    /// negative type one place back, and 0 keeps the current skin. Example with 3 skins and the
    /// current one at index 2: type 5 counts as 1, giving 3, which wraps to 0; type -1 from index 0
    /// wraps to 2.
    /// </summary>
    public void ChangeSkin(int type) {
        GameObject temp; int tempType;
        if (type > 0) {
            tempType = 1;
        }
        else if (type == 0) {
            tempType = 0;
        }
        else {
            tempType = -1;
        }
        //查找当前皮肤
        int skinTempIndex = 0;
        // Every entry is scanned and the last match wins. If skinId is not in the array the index
        // stays 0, so a step of 1 lands on index 1.
        for (int i = 0; i < DataManager.inst.playerData.skins.Length; i++) {
            if (DataManager.inst.playerData.skinId == DataManager.inst.playerData.skins[i]) {
                skinTempIndex = i;
            }
        }
        //计算选中皮肤
        skinTempIndex += tempType;
        // A ±1 step can overrun by at most one place, so a single wrap on each side is enough.
        if (skinTempIndex >= DataManager.inst.playerData.skins.Length) {
            skinTempIndex = 0;
        }
        if (skinTempIndex < 0) {
            skinTempIndex = DataManager.inst.playerData.skins.Length - 1;
        }
        // skinId and the preview change only when GetBallModel reports success; otherwise both
        // stay as they were.
        if (DataManager.inst.GetBallModel(DataManager.inst.playerData.skins[skinTempIndex], out temp)) {
            DataManager.inst.playerData.skinId = DataManager.inst.playerData.skins[skinTempIndex];
            if (skinSite.childCount > 0) {
                // Destroy takes effect at the end of the frame, so the old model still counts as a
                // child until then.
                GameObject.Destroy(skinSite.GetChild(0).gameObject);
            }
            var tempObj = GameObject.Instantiate(temp, skinSite);
            tempObj.transform.localPosition = Vector3.zero;
            tempObj.transform.localRotation = new Quaternion();
            // The layer is set on the root, its first child and that child's first child if one
            // exists; deeper descendants keep their own layers. The model must have at least one
            // child for GetChild(0) to succeed.
            tempObj.layer = 8;
            tempObj.transform.GetChild(0).gameObject.layer = 8;
            if (tempObj.transform.GetChild(0).childCount > 0) {
                tempObj.transform.GetChild(0).GetChild(0).gameObject.layer = 8;
            }
            // With the Rigidbody removed, the preview model stays where it was placed and physics
            // does not move it.
            GameObject.Destroy(tempObj.GetComponent<Rigidbody>());
        }
    }

    /// <summary>
    /// When isChange is false this only applies the stored flag; when true it flips the flag and
    /// stores it first. On sets both music and effects volume to 1; off sets both to 0.
    /// </summary>
    private void MusicState(bool isChange = false) {
        bool isOn = DataManager.inst.playerData.isMusicOn;
        if (isChange) {
            isOn = !isOn;
            DataManager.inst.playerData.isMusicOn = isOn;
        }

        if (isOn) {
            FrameBaseManager.GetInst<FrameMusicManager>().SetBgmValue(1);
            FrameBaseManager.GetInst<FrameMusicManager>().SetFxValue(1);
            uis.musicText.text = "_HallView_MusicOn";
        }
        else {
            FrameBaseManager.GetInst<FrameMusicManager>().SetBgmValue(0);
            FrameBaseManager.GetInst<FrameMusicManager>().SetFxValue(0);
            uis.musicText.text = "_HallView_MusicOff";
        }
    }

    /// <summary>
    /// Called once from Awake. It refreshes the count label, hides the ActionImg child when ads are
    /// off, and registers the click handler.
    /// </summary>
    public void EnterTrain() {
        UpDateRemainEnterTimes();
        if (!SDKManager.isAdOpen) {
            uis.Train.transform.Find("ActionImg").gameObject.SetActive(false);
        }
        uis.Train.onClick.AddListener(() => {
            FrameMusicManager.PlayUIFx("click");
            //选关卡
            if (!SDKManager.isAdOpen) {
                UIManager.inst.TrainButtonActive();
                return;
            }
            // Each entry uses up one count and saves player data before training opens.
            if (DataManager.inst.playerData.remainTrainEnterTimes > 0) {
                DataManager.inst.playerData.remainTrainEnterTimes--;
                DataManager.inst.SavePlayerData();
                UIManager.inst.TrainButtonActive();
            }
            else {
                //播放广告得次数
                UIManager.inst.ShowMsgBox("没有训练次数啦~,是否要播放广告来获得参与次数呢？", () => {
                    if (SDKManager.IsRewardAdLoad()) {
                        SDKManager.PlayRewardAd(() => {
                            DataManager.inst.SetEnterTrainTime(2, false);
                            UpDateRemainEnterTimes();
                        }, null, null);
                        // This label refresh runs right after the ad is requested, before its
                        // reward callback, which refreshes it again.
                        UpDateRemainEnterTimes();
                    }
                    else {
                        UIManager.inst.ShowMsgBox("很可惜，没有获取到广告，检查一下网络设置吧~");
                    }
                });
            }
        });
    }

    /// <summary>
    /// With ads off the label is hidden and its text is left unchanged; otherwise it shows a fixed
    /// prefix followed by the remaining count.
    /// </summary>
    public void UpDateRemainEnterTimes() {
        if (!SDKManager.isAdOpen) {
            uis.remainTrainTime.gameObject.SetActive(false);
            return;
        }
        uis.remainTrainTime.text = "_HallView_RemainTrainTime*" + DataManager.inst.playerData.remainTrainEnterTimes.ToString();
    }
}
