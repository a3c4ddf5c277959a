/*
 * Loads the game's static tables from JSON text assets under Resources, caches prefabs, sprites
 * and textures, and holds the player record that FrameLocalDataManager persists. Awake does all
 * the loading in one pass and sets the static inst, so other scripts can use the lookups only
 * after this component has woken. The lookups search the cached arrays by name, level or index.
 * The coin, skin, ad and training methods save the whole record right after changing it, and
 * OnDestroy saves it once more.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class DataManager : MonoBehaviour
{
    public static DataManager inst;

    private Dictionary<string, GameObject> builds = new Dictionary<string, GameObject>();

    private NeedLoadBuild needLoadBuild;
    public Vector3[][] ppQpos;

    struct BuildData
    {
        public Data[] data;
        public struct Data
        {
            public string name;
            public int lv;
            public int score;
            public int FxSize;
        }
    }

    private BallData ballData;
    public GameObject arrows;
    public GameObject scenceText;
    private BuildData buildDatas;
    private GameObject ballColliderFx;

    public GameObject LvFx;

    public int publishDate = 43439;

    public struct BallData
    {
        public Data[] data;
        public struct Data
        {
            public int lv;
            public int needScore;
            public int beEatenScore;
            public double size;
        }
    }

    public struct NeedLoadBuild
    {
        public string[] name;
    }

    /// <summary>
    /// Slot i holds the ball prefab whose path ends in i + 1, so the nine files fill slots 0 to 8.
    /// </summary>
    private GameObject[] ballGo = new GameObject[9];
    private Sprite[] nationalsprites = new Sprite[9];

    private GameObject[] TextFx = new GameObject[2];
    private Texture2D[] TextFxTexture = new Texture2D[5];

    /// <summary>
    /// Order matters here: needLoadBuild must be parsed before LoadBuildStart reads it, and
    /// playerData must be loaded before CanSignin compares its lastTime.
    /// </summary>
    private void Awake()
    {
        inst = this;
        buildDatas = JsonMapper.ToObject<BuildData>(Resources.Load<TextAsset>("Json/BuildData").text);
        ballData = JsonMapper.ToObject<BallData>(Resources.Load<TextAsset>("Json/ballData").text);
        needLoadBuild = JsonMapper.ToObject<NeedLoadBuild>(Resources.Load<TextAsset>("Json/NeedLoadParticleBuildData").text);
        LoadBuildStart();
        TextFx[0] = Resources.Load<GameObject>("FXAsset/FX/bombFx1");
        TextFx[1] = Resources.Load<GameObject>("FXAsset/FX/bombFx2");
        ballColliderFx = Resources.Load<GameObject>("FXAsset/FX/CFX3_Hit_Misc_D (Orange)");
        for (int i = 1; i < 10; i++)
        {
            ballGo[i - 1] = Resources.Load<GameObject>("Prefab/Player/qiu_00" + i);
        }
        for (int i = 0; i < TextFxTexture.Length; i++)
        {
            TextFxTexture[i] = Resources.Load<Texture2D>("FXAsset/Textures/_Text/" + (i + 1).ToString());
        }
        arrows = Resources.Load<GameObject>("Prefab/Player/arrows");
        scenceText = Resources.Load<GameObject>("Prefab/ScenceText/Text");
        LvFx = Resources.Load<GameObject>("FXAsset/FX/lvUp");

        // When no saved record exists, a fresh PlayerData with a random name and head is made;
        // saving at once either way means the store holds a record from the first launch on.
        if (!FrameLocalDataManager.GetValue<PlayerData>("playerData", ref playerData))
        {
            playerData = new PlayerData();
        }
        SavePlayerData();

        for (int i = 0; i < nationalsprites.Length; i++)
        {
            nationalsprites[i] = Resources.Load<Sprite>("Image/Game/NationalFlag/" + (i + 1).ToString());
        }

        for (int i = 0, size = headImage.Length; i < size; i++)
        {
            headImage[i] = Resources.Load<Sprite>("Image/UI/Share/headimg/" + (i + 1));
        }

        ppQpos = JsonMapper.ToObject<Vector3[][]>(Resources.Load<TextAsset>("Json/PPQmapPosition").text);
        lvTitle = JsonMapper.ToObject<LvTitle[]>(Resources.Load<TextAsset>("Json/level").text);
        SnowBallAward = JsonMapper.ToObject<Award[]>(Resources.Load<TextAsset>("Json/gunqiuAward").text);
        PPQAward = JsonMapper.ToObject<Award[]>(Resources.Load<TextAsset>("Json/pengqiuAward").text);
        goodsData = JsonMapper.ToObject<GoodsData[]>(Resources.Load<TextAsset>("Json/goods").text);
        ailvs = JsonMapper.ToObject<Ailv[]>(Resources.Load<TextAsset>("Json/robotRate").text);
        rankData = JsonMapper.ToObject<RankData[]>(Resources.Load<TextAsset>("Json/rankShow").text);

        CanSignin();
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so a name listed twice in the JSON ends Awake here
    /// and the loading after this call does not run.
    /// </summary>
    void LoadBuildStart()
    {
        for (int i = 0; i < needLoadBuild.name.Length; i++)
        {
            builds.Add(needLoadBuild.name[i], Resources.Load<GameObject>("Prefab/particle/" + needLoadBuild.name[i] + "/model/" + needLoadBuild.name[i]));
        }
    }

    public GameObject GetBuilds(string name)
    {
        return builds[name];
    }

    /// <summary>
    /// Levels are 1-based: lv 1 reads data[0]. The size is a double in the table and is narrowed to
    /// float.
    /// </summary>
    public float GetSizeByLv(int lv)
    {
        return (float)ballData.data[lv - 1].size;
    }

    /// <summary>
    /// Any index outside 0 to 8 returns false and leaves Model null; otherwise the cached prefab
    /// itself is handed out.
    /// </summary>
    public bool GetBallModel(int index, out GameObject Model)
    {
        Model = null;

        if (index >= ballGo.Length)
            return false;
        if (index < 0)
            return false;

        Model = ballGo[index];
        return true;
    }

    /// <summary>
    /// NationalID is 1-based: ID 1 gives the sprite in slot 0.
    /// </summary>
    public Sprite GetNationalFlag(int NationalID)
    {
        return nationalsprites[NationalID - 1];
    }

    /// <summary>
    /// Linear search that stops at the first matching name. An unknown name yields lv 1000 and
    /// index 0, so index 0 alone doesn't tell a miss from a hit on the first entry.
    /// </summary>
    public int GetBuildLvByName(string name, out int index)
    {
        for (int i = 0; i < buildDatas.data.Length; i++)
        {
            if (buildDatas.data[i].name == name)
            {
                index = i;
                return buildDatas.data[i].lv;
            }
        }
        index = 0;
        return 1000;
    }

    /// <summary>
    /// Returns 0 for an unknown name, unlike the 1000 used by the level and effect-size lookups.
    /// </summary>
    public int GetBuildScoreByName(string name)
    {
        for (int i = 0; i < buildDatas.data.Length; i++)
        {
            if (buildDatas.data[i].name == name)
            {
                return buildDatas.data[i].score;
            }
        }
        return 0;
    }

    public int GetBuildScoreByIndex(int index)
    {
        return buildDatas.data[index].score;
    }

    public float GetBuildFxSizeByName(string name)
    {
        for (int i = 0; i < buildDatas.data.Length; i++)
        {
            if (buildDatas.data[i].name == name)
            {
                return buildDatas.data[i].FxSize;
            }
        }
        return 1000;
    }

    /// <summary>
    /// Spawns a new instance of one of the two bomb prefabs at random and gives its particle
    /// material one of the five text textures at random; the caller owns the returned object.
    /// </summary>
    public GameObject GetTextFx()
    {
        GameObject textfx;
        int index = UnityEngine.Random.Range(0, TextFx.Length);

        textfx = Instantiate(TextFx[index]);

        // The first prefab carries its ParticleSystemRenderer on the root, the second on a child
        // named "Text PS", so the lookup depends on which one was picked.
        if (index == 0)
        {
            textfx.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", TextFxTexture[UnityEngine.Random.Range(0, TextFxTexture.Length)]);
        }
        else
        {
            textfx.transform.Find("Text PS").GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", TextFxTexture[UnityEngine.Random.Range(0, TextFxTexture.Length)]);
        }


        return textfx;
    }

    public GameObject GetBallColliderFx()
    {
        return ballColliderFx;
    }

    /// <summary>
    /// Stored as a whole under the key "playerData"; skins lists unlocked skin ids, and lastTime is
    /// compared with DateTime.ToOADate in CanSignin, so it counts days.
    /// </summary>
    public class PlayerData
    {
        //皮肤编号
        public int skinId;
        public int[] skins;
        //名字
        public string name;
        //头像编号
        public int headId;

        public int lv;
        //金币
        public int coin;
        //得到的杯子数量
        public int cup;

        public bool isMusicOn = true;

        public bool FirstLogin;

        public double lastTime;

        public int AdNumInSkins;

        public int remainTrainEnterTimes;
        private bool islastWin;

        public SnowBall snowBall;
        public PPQ ppq;

        public class SnowBall
        {
            public int maxSize;
            public int killNum;
            public int promoteTime;
            public int playTime;
        }

        public class PPQ
        {
            public int maxLv;
            public int first;
            //碰碰球数据
            public int playTime;
            public int killNum;
            public int combo;
            public bool lastWin;
        }

        /// <summary>
        /// Runs only for a new record. Random.Range with ints excludes the upper bound, so headId
        /// is 0 to 8, matching the nine head sprites, and the name argument is 1 to 9. The one-slot
        /// skins array holds 0, so skin 0 starts unlocked.
        /// </summary>
        public PlayerData()
        {
            name = RandomWorld.GenerateCheckCode(UnityEngine.Random.Range(1, 10));
            headId = UnityEngine.Random.Range(0, 9);
            skins = new int[1];
            snowBall = new SnowBall();
            ppq = new PPQ();
        }
    }

    public PlayerData playerData;

    public void SavePlayerData()
    {
        FrameLocalDataManager.SetData("playerData", playerData);
        FrameLocalDataManager.Save();
    }

    /// <summary>
    /// Spending the exact balance is allowed and leaves 0; when coins fall short nothing changes
    /// and nothing is saved.
    /// </summary>
    public bool Cost(int value)
    {
        if (playerData.coin < value)
            return false;
        playerData.coin -= value;
        SavePlayerData();
        return true;
    }

    public void GetCoin(int value)
    {
        playerData.coin += value;
        SavePlayerData();
    }

    /// <summary>
    /// An id already held returns early without saving. A new id goes to the front: skins {0, 3}
    /// plus 5 becomes {5, 0, 3}.
    /// </summary>
    public void UnlockSkin(int index)
    {
        foreach (var i in playerData.skins)
        {
            if (i == index)
                return;
        }
        var copy = playerData.skins;
        playerData.skins = new int[playerData.skins.Length + 1];
        new int[] { index }.CopyTo(playerData.skins, 0);
        copy.CopyTo(playerData.skins, 1);

        SavePlayerData();
    }

    public void AddAdPlayNum()
    {
        playerData.AdNumInSkins++;
        SavePlayerData();
    }

    /// <summary>
    /// ToOADate counts days as a double, so FirstLogin is set once more than a day has passed since
    /// lastTime: lastTime 100.5 and now 101.7 gives 1.2. Here the flag is only ever set, lastTime
    /// is left unchanged and nothing is saved.
    /// </summary>
    public void CanSignin()
    {
        if (DateTime.Now.ToOADate() - playerData.lastTime > 1)
            playerData.FirstLogin = true;
    }

    /// <summary>
    /// With forceAdd the value is added; otherwise the count is raised to value but never lowered:
    /// 2 with value 3 becomes 3, while 5 with value 3 stays 5.
    /// </summary>
    public void SetEnterTrainTime(int value, bool forceAdd = false)
    {
        if (forceAdd)
        {
            playerData.remainTrainEnterTimes += value;
        }
        else
        {
            playerData.remainTrainEnterTimes = playerData.remainTrainEnterTimes > value ? playerData.remainTrainEnterTimes : value;
        }
        SavePlayerData();
    }

    #region lvtitle
    private LvTitle[] lvTitle;
    public Award[] SnowBallAward;
    public Award[] PPQAward;

    private Sprite[] headImage = new Sprite[9];

    private class LvTitle
    {
        public int id;
        public int levelId;
        public int cupNum;
        public string levelDesc;
    }
    public class Award
    {
        public int id;
        public int num;
        public int awardType;
        public int awardNum;
    }
    public struct RankData
    {
        public string name;
        public int num;
    }

    public Sprite GetHeadImage(int headImageId)
    {
        return headImage[headImageId];
    }

    /// <summary>
    /// Starts at entry 1 and returns the entry before the first one whose cupNum exceeds the
    /// player's cups, which is the highest band reached when the table rises by cupNum. With cupNum
    /// 0, 10, 30 and 15 cups it returns entry 1; with 30 or more it returns the last entry.
    /// </summary>
    public string GetTitleName()
    {
        int count = playerData.cup;
        for (int i = 1; i < lvTitle.Length; i++)
        {
            if (lvTitle[i].cupNum > count)
            {
                return lvTitle[i - 1].levelDesc;
            }
        }
        return lvTitle[lvTitle.Length - 1].levelDesc;
    }

    /// <summary>
    /// Returns the cupNum of the first entry with that levelId, or 0 when none matches.
    /// </summary>
    public int GetCupNumberByID(int id)
    {
        int num = 0;
        for (int i = 0; i < lvTitle.Length; i++)
        {
            if (lvTitle[i].levelId == id)
            {
                num = lvTitle[i].cupNum;
                break;
            }
        }
        return num;
    }

    #endregion
    /// <summary>
    /// GameManager.GameOver unlocks type-2 goods by cups and reads their cost as a levelId for
    /// GetCupNumberByID.
    /// </summary>
    public class GoodsData
    {
        public int goodsId;
        public int Type;
        public int cost;
        public string goodsIco;
        public string goodsAnia;
    }

    public GoodsData[] goodsData;
    public class Ailv
    {
        public int num;
        public int AI1Rate;
        public int AI2Rate;
        public int AI3Rate;
        public int AI4Rate;
        public int AI5Rate;
        public int AI6Rate;
        public int AI7Rate;
        public int AI8Rate;
        public int AI9Rate;
    }
    public Ailv[] ailvs;

    public RankData[] rankData;

    private void OnDestroy()
    {
        SavePlayerData();
    }
}
