/*
 * Runs the game flow as a single instance that survives scene loads. Start adds DataManager to the
 * same object and UIManager to the scene Canvas, picks the tuning values in gameData, and shows
 * the hall after the first loading screen. Starting a mode attaches a GameObjectManager to the
 * object named "scence" and tells the UI. GameOver folds the result into DataManager's player
 * record. A mode-1 finish with the player among the first ten entries chains straight into mode 2,
 * using the ten other names saved as opponents. Most remaining methods forward to the current
 * GameObjectManager.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager inst;

    private GameObjectManager GOM;
    private UIManager UIM;
    private DataManager DM;

    public int lastGetCoin = 0;

    public int remainTrainEnterTimes;


    public bool IsTrain;

    public bool testModel = true;

    private bool ispromote = false;

    private string[] secendGameNames = null;

    /// <summary>
    /// Static so the player ball and other scripts read the tuning through GameManager.gameData.
    /// </summary>
    public static GameData gameData;

    public struct GameData
    {
        public float friction;
        public float head;
        public float ass;
        public float far;
        public float near;
        public float add;
        public float de;
        public float moveSpeed;

        /// <summary>
        /// Reads each value from PlayerPrefs, falling back to the given default, and echoes it into
        /// the test UI's input fields 0 to 7, so uis.inputField needs at least eight entries.
        /// </summary>
        public GameData(ref DataTestUI.UIS uis)
        {
            friction = PlayerPrefs.GetFloat("friction", 0.2f);
            head = PlayerPrefs.GetFloat("head", 90);
            ass = PlayerPrefs.GetFloat("ass", 60);
            far = PlayerPrefs.GetFloat("far", 1);
            near = PlayerPrefs.GetFloat("near", 0.3f);
            add = PlayerPrefs.GetFloat("add", 0.3f);
            de = PlayerPrefs.GetFloat("de", 0.3f);
            moveSpeed = PlayerPrefs.GetFloat("moveSpeed", 0.3f);

            uis.inputField[0].text = friction.ToString();
            uis.inputField[1].text = head.ToString();
            uis.inputField[2].text = ass.ToString();
            uis.inputField[3].text = far.ToString();
            uis.inputField[4].text = near.ToString();
            uis.inputField[5].text = add.ToString();
            uis.inputField[6].text = de.ToString();
            uis.inputField[7].text = moveSpeed.ToString();
        }

        /// <summary>
        /// tag is not read; it only selects this constructor with its fixed values.
        /// </summary>
        public GameData(int tag)
        {
            friction = 0.99f;
            head = 90;
            ass = 20f;
            far = 20f;
            near = 10;
            add = 3;
            de = 0;
            moveSpeed = 2.6f;
        }
    }

    /// <summary>
    /// A later copy destroys itself and returns early, so only the first instance activates the
    /// SDK.
    /// </summary>
    private void Awake()
    {
        if (inst == null)
        {
            inst = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        SDKManager.ActivateSdkManager();
    }


    private void LoadMusic()
    {
        //bgm
        FrameMusicManager.AddBgm("bgm1");
        FrameMusicManager.AddBgm("bgm2");
        FrameMusicManager.AddBgm("bgm3");

        //fx
        FrameMusicManager.AddFx("click");
        FrameMusicManager.AddFx("collapse");
        FrameMusicManager.AddFx("crash");
    }

    /// <summary>
    /// DataManager.Awake runs during AddComponent, so DataManager.inst is set before GameStart or
    /// GameOver need it. testModel chooses between PlayerPrefs-backed tuning shown in the test
    /// canvas and the fixed defaults.
    /// </summary>
    private void Start()
    {
        LoadMusic();

        UIM = GameObject.Find("Canvas").AddComponent<UIManager>();
        DM = this.gameObject.AddComponent<DataManager>();
        if (testModel)
        {
            transform.Find("dataTestCanvas").gameObject.SetActive(true);
            transform.Find("dataTestCanvas").gameObject.AddComponent<DataTestUI>();

            gameData = new GameData(ref DataTestUI.uis);
        }
        else
        {
            gameData = new GameData(1);
        }

        UIM.InitialLoad(() => { }, () =>
        {
            UIM.ShowHall();
            UIM.LoadDispose();
        });
    }

    /// <summary>
    /// Mode 1 expects its scene to be loaded already, as GunXueQiuButtonActive calls this from the
    /// loader callback; mode 2 loads its own scene, then waits one second after building GOM before
    /// the UI starts. Training runs leave the arena play count alone.
    /// </summary>
    private void GameStart(int type)
    {
        if (type == 1)
        {

            DataManager.inst.playerData.snowBall.playTime++;
            DataManager.inst.SavePlayerData();

            GameObject scence = GameObject.Find("scence");
            GOM = scence.AddComponent<GameObjectManager>();
            UIM.GameStart(1);
            FrameMusicManager.PlayBgm(1);
        }
        else
        {
            if (!IsTrain)
            {
                DataManager.inst.playerData.ppq.playTime++;
                DataManager.inst.SavePlayerData();
            }

            FrameScenceLoader.LoadLevelStart("pengoengqiu", (s) =>
            {
                GameObject scence = GameObject.Find("scence");
                GOM = scence.AddComponent<GameObjectManager>();
                GOM.SetModel(2);
                Delay.DelayRun(1f, () =>
                  {
                      UIM.GameStart(2);
                  }
                );
                FrameMusicManager.PlayBgm(2);
            }
             , false);
        }
    }

    /// <summary>
    /// Rank is 1-based and indexes the award tables directly: rank 1 reads entry 0.
    /// </summary>
    public void GameOver(int type, int Score, int kill, int Rank)
    {
        if (type == 1)
        {
            // Must run before the ispromote checks below, since it is what sets the flag.
            SaveSecendGameNames(GOM.GetPlayerData());
            UIM.GameOver(1, true);
            UIM.ShowResult1(GOM.GetPlayerData());
            if (ispromote)
                DataManager.inst.playerData.snowBall.promoteTime++;
            if (ispromote)
            {
                ispromote = false;
                // A promotion chains straight into the arena. The result screen is closed once the
                // loader reports a level change, asked after five seconds and then every frame.
                GameStart(2);
                Delay.Dele changeLevel = null;
                changeLevel = () =>
                {
                    if (FrameScenceLoader.ChangeLevel())
                        UIM.ResultDispose();
                    else
                        Delay.DelayRun(0f, changeLevel);
                };
                Delay.DelayRun(5f, changeLevel);
            }
            DataManager.inst.playerData.snowBall.maxSize = DataManager.inst.playerData.snowBall.maxSize > Score ? DataManager.inst.playerData.snowBall.maxSize : Score;
            DataManager.inst.playerData.snowBall.killNum += kill;
            DataManager.inst.playerData.coin += DataManager.inst.SnowBallAward[Rank - 1].awardNum;
            DataManager.inst.SavePlayerData();
        }
        else
        {
            UIM.GameOver(2, IsTrain);
            // Cleared so the next arena without a promotion gets random names.
            secendGameNames = null;
            if (!IsTrain)
            {
                DataManager.inst.playerData.cup += DataManager.inst.PPQAward[Rank - 1].awardNum;
                DataManager.inst.playerData.ppq.maxLv = DataManager.inst.playerData.ppq.maxLv > Score ? DataManager.inst.playerData.ppq.maxLv : Score;
                // combo grows only on a win that follows a win, so three wins in a row add 2; a
                // loss clears lastWin but leaves combo as it is.
                if (Rank == 1)
                {
                    DataManager.inst.playerData.ppq.first++;
                    if (DataManager.inst.playerData.ppq.lastWin)
                    {
                        DataManager.inst.playerData.ppq.combo++;
                    }
                    DataManager.inst.playerData.ppq.lastWin = true;
                }
                else
                {
                    DataManager.inst.playerData.ppq.lastWin = false;
                }

                DataManager.inst.playerData.ppq.killNum += kill;
                DataManager.inst.SavePlayerData();

                // Scans type-2 goods in table order and stops at the first one whose cup threshold
                // isn't met, so later goods go unchecked. The goods index i is passed as the skin
                // id, and UnlockSkin ignores ids already held.
                for (int i = 0; i < DataManager.inst.goodsData.Length; i++)
                {
                    if (DataManager.inst.goodsData[i].Type == 2)
                    {
                        int num = DataManager.inst.GetCupNumberByID(DataManager.inst.goodsData[i].cost);
                        if (DataManager.inst.playerData.cup < num)
                        {
                            break;
                        }
                        DataManager.inst.UnlockSkin(i);
                    }
                }

            }
            // Reset after every mode-2 end, so the next arena counts as a real match unless Train
            // sets it again.
            IsTrain = false;
        }

    }

    /// <summary>
    /// Copies ten names, skipping an entry marked isPlayer by raising the read offset and retrying
    /// the same slot. With the player at data[3] the names are data[0..2] and data[4..10], so data
    /// must then hold at least eleven entries. If no player entry shows up among the first ten, the
    /// names are dropped and ispromote stays as it was.
    /// </summary>
    private void SaveSecendGameNames(GameObjectManager.playerData[] data)
    {
        secendGameNames = new string[10];

        int add = 0;
        for (int i = 0; i < secendGameNames.Length; i++)
        {
            if (data[i + add].isPlayer)
            {
                ispromote = true;
                add += 1;
                i -= 1;
            }
            else
                secendGameNames[i] = data[i + add].name;
        }
        if (!ispromote)
            secendGameNames = null;
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            SDKManager.TenjinConnect();
        }
    }

    /// <summary>
    /// Each name comes from RandomWorld.GenerateCheckCode with an argument from 1 to 9, since the
    /// int Random.Range excludes its upper bound.
    /// </summary>
    public string[] GetNames(int num = 25)
    {
        string[] names = new string[num];

        for (int i = 0; i < names.Length; i++)
        {
            names[i] = RandomWorld.GenerateCheckCode(UnityEngine.Random.Range(1, 10));
        }

        return names;
    }
    public string GetPlayerName()
    {
        return "*_me*";
    }

    /// <summary>
    /// Nine random names, or the ten saved from a promoting mode-1 finish.
    /// </summary>
    public string[] GetPPQNames()
    {
        if (secendGameNames == null)
            return GetNames(9);
        else
            return secendGameNames;
    }

    public string[] GetRankForInPlayRank()
    {
        return GOM.GetRankForInPlayRank();
    }

    public float GetTimer()
    {
        return GOM.GetTimer();
    }


    /// <summary>
    /// The first callback loads the mode-1 scene and runs GameStart(1) when it is ready; the second
    /// closes the hall and loading screen and calls ChangeLevel. The last argument is a random
    /// value from 1 to 3.
    /// </summary>
    public void GunXueQiuButtonActive()
    {
        UIM.InitialLoadGame(() =>
        {
            FrameScenceLoader.LoadLevelStart("snowBall", (s) =>
             {
                 GameStart(1);
             }, false);
        }
          , () =>
          {
              UIM.HallDispose();
              UIM.LoadGameDispose();
              FrameScenceLoader.ChangeLevel();
          }, 25, UnityEngine.Random.value * 2 + 1);
    }

    /// <summary>
    /// IsTrain is set before GameStart(2) so this run skips the arena stats; the last argument here
    /// is from 1 to 2.
    /// </summary>
    public void Train()
    {
        IsTrain = true;
        UIM.InitialLoadGame(() =>
        {
            GameStart(2);
        }, () =>
        {
            FrameScenceLoader.ChangeLevel();
            UIM.LoadGameDispose();
        }, 10, UnityEngine.Random.value * 1 + 1);
    }

    /// <summary>
    /// GOM is assigned only in GameStart, so these forwards need a match to have begun.
    /// </summary>
    public int GetRemainNum()
    {
        return GOM.GetRemainNum();
    }

    public int GetKillNumber()
    {
        return GOM.GetKillNumber();
    }

    public string GetKillName()
    {
        return GOM.GetKillName();
    }

    public int GetPPQRank()
    {
        return GOM.GetPPQRank();
    }

    public void Reborn(int type)
    {
        GOM.Reborn(type);
    }


    public void ShowRebornUI(string Name)
    {
        UIM.ShowReborn(Name);
    }
}
