/*
 * Runs a ball-eating match in two modes. Mode 1 is a timed round where balls grow by eating
 * smaller balls and buildings. Mode 2 is a last-ball-standing round where balls that fall below
 * the arena are eliminated. A singleton keeps a leaderboard array with the human in the last slot,
 * spawns the player and NPC balls, resolves their collisions and reports the result to
 * GameManager. Awake must build the leaderboard before Start creates the player, and the view
 * extents from CanculateMaxLength drive spawning, culling and effect range. The same file also
 * holds a static wrapper around the ad SDK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


//控制场景中游戏对象
public class GameObjectManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static GameObjectManager inst;

    //角色
    private GameObject player;
    /// <summary>
    /// Cached player component of the human's ball; score, level and growth calls go through it.
    /// </summary>
    private player playerScr;

    //吃球列表
    private List<GameObject> players = new List<GameObject>();

    /// <summary>
    /// Set by the mode 2 loop the first time a result is reported, so later eliminations skip
    /// GameOver.
    /// </summary>
    public bool IsGameOver;

    /// <summary>
    /// Half-extents of the visible ground around the player. maxZ also serves as the radius for NPC
    /// culling and for whether destruction happens near the player.
    /// </summary>
    private float maxZ;
    private float minZ;
    private float maxX;

    /// <summary>
    /// Sorted in place by score whenever ranks are read, so an entry's array index changes. ID
    /// keeps the original index and is what ClearInScenceSymbol matches on.
    /// </summary>
    private GameObjectManager.playerData[] playerdata;
    public struct playerData : IComparable
    {
        public string name;
        public int national;
        public float score;
        public float increaseRatio;
        public float killNumber;
        public bool isPlayer;

        public int ID;
        public int Skin;

        public bool IsInSence;

        /// <summary>
        /// Negated so that Array.Sort puts the highest score first and index 0 is the leader.
        /// </summary>
        public int CompareTo(object obj)
        {
            return -score.CompareTo(((playerData)obj).score);
        }
    }

    /// <summary>
    /// SetIncreaseRatio reads gameModel in Awake. A value set after Awake changes spawning and
    /// rules, but not which name list filled the leaderboard.
    /// </summary>
    public void SetModel(int type)
    {
        gameModel = type;
    }


    public GameObjectManager.playerData[] GetPlayerData()
    {
        //刷新玩家分数  获取响应名称
        Array.Sort(playerdata);
        for (int i = 0; i < playerdata.Length; i++)
        {
            if (!playerdata[i].isPlayer)
            {
                // Non-player kill counts are redrawn on every call, with a lower cap further down
                // the board. Index 0 draws 1–9 and index 9 draws 1–6. From index 24 the integer
                // range collapses to exactly 1, since the upper bound is exclusive.
                playerdata[i].killNumber = UnityEngine.Random.Range(1,10- i/3);
            }
        }

        // Returns the manager's own array, so edits made by callers change the leaderboard.
        return playerdata;
    }

    private bool AddPlayerScore(int balllv)
    {
        for (int i = 0; i < playerdata.Length; i++)
        {
            if (playerdata[i].isPlayer == true)
            {
                // Eating a ball of level n is worth 2^n − 1 points, for example 7 for level 3.
                // Returning true once the total reaches the current level's threshold tells the
                // caller to grow the player.
                int points = (int)Mathf.Pow(2, balllv) - 1;
                playerdata[i].score += points;
                playerScr.AddScore(points);

                if (playerdata[i].score >= GetScoreByLv(playerScr.lv))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool AddPlayerKillNumber()
    {
        for (int i = 0; i < playerdata.Length; i++)
        {
            if (playerdata[i].isPlayer == true)
            {
                playerdata[i].killNumber++;
            }
        }
        return false;
    }

    /// <summary>
    /// The leaderboard must exist before Start, because CreatPlayer writes its last slot. island
    /// and PosIndexStart pick one of five spawn sets and a start slot 0–4 within it; only mode 2
    /// uses them.
    /// </summary>
    private void Awake()
    {
        inst = this;
        SetIncreaseRatio();
        CameraControl = Camera.main.GetComponent<CameraFollowGameObject>();
        island = UnityEngine.Random.Range(0, 5);
        PosIndexStart = UnityEngine.Random.Range(0, 5);
    }

    private void Start()
    {
        // The player is created first, because CanculateMaxLength uses its height and the spawn
        // loop measures distances from it.
        CreatPlayer();
        CanculateMaxLength();

        StartCoroutine(DeleteAndCreatNpc());
        if (gameModel == 1)
            StartCoroutine(CorGameTimer());
    }

    private int gameModel = 1;
  private int island;
  private int PosIndexStart;
    /// <summary>
    /// Mode 1 takes 25 names and mode 2 the other list. Each entry gets a growth ratio, a
    /// nationality 1–9 and a skin 0–8, since integer Random.Range excludes its upper bound. ID
    /// records the unsorted index.
    /// </summary>
    private void SetIncreaseRatio()
    {
        string[] tNames;
        if (gameModel == 1)
            tNames = GameManager.inst.GetNames(25);
        else
            tNames = GameManager.inst.GetPPQNames();

        playerdata = new playerData[tNames.Length];
        for (int i = 0; i < tNames.Length; i++)
        {
            playerdata[i].increaseRatio = GetIncreaseRatio();
            playerdata[i].name = tNames[i];

            playerdata[i].national = UnityEngine.Random.Range(1, 10);
            playerdata[i].ID = i;
            playerdata[i].Skin = UnityEngine.Random.Range(0, 9);
        }
    }

    private float GetIncreaseRatio()
    {
        int tRandom = UnityEngine.Random.Range(0, 101);
        int tier = 0;
        // The tier is the last ailvs entry whose num is below the player's cup, and the scan stops
        // at the first entry that is not. This relies on ailvs being ascending by num. If the cup
        // is below every entry, the tier stays 0.
        for (int i = 0; i < DataManager.inst.ailvs.Length; i++)
        {
            if (DataManager.inst.playerData.cup > DataManager.inst.ailvs[i].num)
            {
                tier = i;
            }
            else
            {
                break;
            }
        }

        // A roll of 0–100 is bucketed against the cumulative AI1Rate…AI9Rate thresholds, with
        // earlier buckets giving faster growth. For example, AI1Rate 30 and a roll of 15 give
        // 1.028. Both bounds are strict, so a roll of 0 or one equal to a threshold falls through
        // to 1.001.
        if (tRandom > 0 && tRandom < DataManager.inst.ailvs[tier].AI1Rate)
        {
            return 1.028f;
        }
        else if (tRandom > DataManager.inst.ailvs[tier].AI1Rate && tRandom < DataManager.inst.ailvs[tier].AI2Rate)
        {
            return 1.027f;
        }
        else if (tRandom > DataManager.inst.ailvs[tier].AI2Rate && tRandom < DataManager.inst.ailvs[tier].AI3Rate)
        {
            return 1.026f;
        }
        else if (tRandom > DataManager.inst.ailvs[tier].AI3Rate && tRandom < DataManager.inst.ailvs[tier].AI4Rate)
        {
            return 1.025f;
        }
        else if (tRandom > DataManager.inst.ailvs[tier].AI4Rate && tRandom < DataManager.inst.ailvs[tier].AI5Rate)
        {
            return 1.024f;
        }
        else if (tRandom > DataManager.inst.ailvs[tier].AI5Rate && tRandom < DataManager.inst.ailvs[tier].AI6Rate)
        {
            return 1.022f;
        }
        else if (tRandom > DataManager.inst.ailvs[tier].AI6Rate && tRandom < DataManager.inst.ailvs[tier].AI7Rate)
        {
            return 1.02f;
        }
        else if (tRandom > DataManager.inst.ailvs[tier].AI7Rate && tRandom < DataManager.inst.ailvs[tier].AI8Rate)
        {
            return 1.01f;
        }
        else if (tRandom > DataManager.inst.ailvs[tier].AI8Rate && tRandom < DataManager.inst.ailvs[tier].AI9Rate)
        {
            return 1.001f;
        }
        else
            return 1.001f;
    }

    

    public void CreatPlayer()
    {
        GameObject tGoBall;
        // The out parameter supplies the prefab for the player's skin. The instance is parented
        // under the child named player, alongside every NPC.
        DataManager.inst.GetBallModel(DataManager.inst.playerData.skinId,out tGoBall);
        player = Instantiate(tGoBall);
        
        player.transform.parent = transform.Find("player");
        player.transform.position = GetPlayerRandomPosition();
        playerScr = player.AddComponent<player>();
        playerScr.SkinId = DataManager.inst.playerData.skinId;

        // In mode 2 the random position is replaced by the next slot of the chosen spawn set.
        // Advancing PosIndexStart keeps NPCs created later off this slot.
        if (gameModel == 2)
        {
            player.transform.position = DataManager.inst.ppQpos[island][PosIndexStart];
            PosIndexStart++;
            playerScr.SetGameModel(2);
            playerScr.SetArrows(Instantiate(DataManager.inst.arrows, Vector3.zero, new Quaternion(), player.transform).transform);
        }

        CameraFollowGameObject camera = Camera.main.GetComponent<CameraFollowGameObject>();
        camera.Aim = player.transform;
        // Called directly rather than waiting for the engine, because CanculateMaxLength, run next
        // in Start, reads the camera transform.
        camera.LateUpdate();
        players.Add(player);

        // The last slot becomes the human and its AI name is overwritten. This happens before any
        // sort, so afterwards the entry is found by isPlayer.
        playerdata[playerdata.Length - 1].name = GameManager.inst.GetPlayerName();
        playerdata[playerdata.Length - 1].isPlayer = true;
    }

    private void CanculateMaxLength()
    {
        Camera camera = Camera.main;
        // Uses camera height, pitch (ToEuler gives radians) and vertical field of view. The first
        // term is the ground distance from under the camera to the top screen edge. The second
        // subtracts the distance to the point at screen centre, and the third adds a term for the
        // player's height. maxX scales maxZ by screen width over screen diagonal, so a 1080×1920
        // screen gives about 0.49·maxZ.
        maxZ = (camera.transform.position.y * Mathf.Tan(Mathf.PI/2 - camera.transform.rotation.ToEuler().x + camera.fieldOfView / 2 / 180f * Mathf.PI))
           - camera.transform.position.y / Mathf.Tan(camera.transform.rotation.ToEuler().x) + player.transform.position.y / Mathf.Tan(camera.transform.rotation.ToEuler().x);
        minZ = camera.transform.position.y / Mathf.Tan(camera.transform.rotation.ToEuler().x) - (camera.transform.position.y * Mathf.Tan(Mathf.PI / 2 - camera.transform.rotation.ToEuler().x - camera.fieldOfView / 2 / 180f * Mathf.PI))
            - player.transform.position.y / Mathf.Tan(camera.transform.rotation.ToEuler().x);
        maxX = maxZ * Screen.width / Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
    }

    /// <summary>
    /// Resolves one side of a contact. A ball is destroyed or bounced here only when it is self,
    /// while a building is destroyed when it is other. Score and effects go to the player when it
    /// takes part.
    /// </summary>
    public void Collide(GameObject self, GameObject other)
    {
        BaseObject tBaseObjectOther = other.GetComponent<BaseObject>();
        if (tBaseObjectOther == null)
            return;
        BaseObject tBaseObjectSelf = self.GetComponent<BaseObject>();
        // Ball-versus-ball contact. Camera shake and the crash sound play only when the player is
        // self.
        if (tBaseObjectOther.GetType() == typeof(Npc) || tBaseObjectOther.GetType() == typeof(player)) //小球
        {
            if (self == player)
            {
                CameraControl.Shake(0.85f, 0.1f);
                FrameMusicManager.PlayFx("crash", other.transform.position);
            }
            if (gameModel == 1)
            {
                // In mode 1, equal levels always bounce; in mode 2 every ball contact bounces.
                if (tBaseObjectOther.lv == tBaseObjectSelf.lv)
                {
                    ((ball)tBaseObjectSelf).CollideWithSaveLvBall(other);
                    return;
                }
                else if (isInvincible && other != player)
                {
                    // Applies within three seconds of Reborn when other is not the player. A
                    // bigger other bounces the player instead of eating it, but still eats an NPC.
                    // A smaller other does nothing here.
                    if (tBaseObjectOther.lv > tBaseObjectSelf.lv)
                    {
                        if (self == player)
                        {
                            ((ball)tBaseObjectSelf).CollideWithSaveLvBall(other);
                        }
                        else
                        {
                            ((ball)tBaseObjectSelf).BeDestroy(other.transform.position,(Vector3.Distance(player.transform.position, self.transform.position) < maxZ));
                            // Frees the NPC's leaderboard entry so that GetBallLv may spawn it
                            // again.
                            ClearInScenceSymbol(((Npc)tBaseObjectSelf).id);
                        }
                    }
                }
                else if (tBaseObjectOther.lv > tBaseObjectSelf.lv)
                {
                    ((ball)tBaseObjectSelf).BeDestroy(other.transform.position, (Vector3.Distance(player.transform.position, self.transform.position) < maxZ));

                    if (self == player)
                    {
                        // The eater's GameObject name is its display name, set in CreatNpc, and is
                        // shown as the killer.
                        GameManager.inst.ShowRebornUI(other.name);
                    }
                    else
                    {
                        ClearInScenceSymbol(((Npc)tBaseObjectSelf).id);
                    }
                    if (other == player)
                    {
                        // Only the player's eats score. Growth happens once the threshold is
                        // crossed, and the view extents are recomputed half a second later.
                        if (AddPlayerScore(tBaseObjectSelf.lv))
                        {
                            playerScr.Growth(gameModel);
                            Delay.DelayRun(0.5f, () =>
                            {
                                CanculateMaxLength();
                            });
                        }
                        AddPlayerKillNumber();
                    }
                }
            }
            else
            {
                ((ball)tBaseObjectSelf).CollideWithSaveLvBall(other);
            }
        }
        //建筑等
        if (tBaseObjectOther.GetType() == typeof(Build))
        {
            int tLv;
            // Returns the building's level for the size check. tLv is the index used to look up
            // its score.
            int tBuildLv = DataManager.inst.GetBuildLvByName(other.name, out tLv);

            // Only strictly smaller buildings break. ReBornBuild reactivates the same object ten
            // seconds later.
            if (tBuildLv < tBaseObjectSelf.lv)
            {
                ((Build)tBaseObjectOther).BeDestroy(self.transform.position, (Vector3.Distance(player.transform.position, self.transform.position) < maxZ));
                StartCoroutine(ReBornBuild(other));

                if (self == player)
                {
                    if (AddPlayerScore(other.name, tLv))
                    {
                        ((player)tBaseObjectSelf).Growth(gameModel);

                        Delay.DelayRun(0.5f, () => { CanculateMaxLength(); });
                    }
                    // Shake and collapse sound play only for buildings within 5 levels of the
                    // player. For example, level 8 breaking level 3 shakes, but breaking level 2
                    // does not.
                    if (tBaseObjectSelf.lv - tBuildLv < 6)
                    {
                        CameraControl.Shake(0.9f, 0.1f);
                        FrameMusicManager.PlayFx("collapse", other.transform.position);
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Removes the ball from players only; the GameObject and its leaderboard slot are left as they
    /// are.
    /// </summary>
    public void NpcDead(GameObject self)
    {
        players.Remove(self);
    }

    /// <summary>
    /// Linear scan over players for the nearest active ball other than self. Returns null when no
    /// other ball is active.
    /// </summary>
    public GameObject GetAnearBall(GameObject self)
    {
        GameObject tBall;
        GameObject tNear = null;
        for (int i = 0; i < players.Count; i++)
        {
            tBall = players[i];

            if (tBall == self)
                continue;
            if (tBall.active == false)
                continue;
            if (tNear == null)
                tNear = tBall;
            if (Vector3.Distance(tNear.transform.position, self.transform.position) > Vector3.Distance(tBall.transform.position, self.transform.position))
            {
                tNear = tBall;
            }
        }
        return tNear;
    }

    /// <summary>
    /// A uniform point in the ±maxX by ±maxZ rectangle around the player, at y 0.
    /// </summary>
    public Vector3 GetAPosintionInScreen()
    {
        return new Vector3(player.transform.position.x + (UnityEngine.Random.value - 0.5f) * 2f * maxX, 0
            , player.transform.position.z + (UnityEngine.Random.value - 0.5f) * 2f * maxZ);
    }

    public float GetMaxZ()
    {
        return maxZ;
    }

    public Vector3 GetABallDirection(GameObject go)
    {
        ball tBall = go.GetComponent<ball>();
        return tBall.direction;
    }

    public Vector3 GetMapCenter()
    {
        return Vector3.zero;
    }

    public void CreatNpc(int lv, string name, int id, int skinId, int national)
    {
        GameObject tGoBall;
        DataManager.inst.GetBallModel(skinId, out tGoBall);

        GameObject tGOBallobj = Instantiate(tGoBall);

        tGOBallobj.transform.parent = transform.Find("player");
        Npc npc = tGOBallobj.AddComponent<Npc>();

        npc.id = id;

        npc.SkinId = skinId;

        if (gameModel == 1)
        {
            tGOBallobj.transform.position = GetRandomNpcPos();
            npc.lv = lv;
            npc.InitialePosition();
        }
        else
        {
            npc.SetGameModel(2);
            npc.national = national;
            tGOBallobj.transform.position = DataManager.inst.ppQpos[island][PosIndexStart];
            PosIndexStart++;
        }


        players.Add(tGOBallobj);

        tGOBallobj.name = name;

        Transform tScenceText = Instantiate(DataManager.inst.scenceText, tGOBallobj.transform).transform;
        tScenceText.localPosition = Vector3.up;
        tScenceText.localScale = tScenceText.parent.localScale / 2 + Vector3.one;
        tScenceText.GetComponent<LookAtCamera>().camera = Camera.main.transform;
        tScenceText.GetChild(0).GetComponent<Text>().text = name;
        tScenceText.GetChild(1).GetComponent<Image>().sprite = DataManager.inst.GetNationalFlag(national);
        tScenceText.GetChild(1).gameObject.SetActive(true);
    }

    //获取玩家随机生成npc的位置
    private Vector3 GetRandomNpcPos()
    {
        //计算矩形内和矩形外半矩形的相关参数
        Vector3 tVec3 = Vector3.zero;
        int tCount = 0;
        do
        {
            tCount++;
            float tRandom = UnityEngine.Random.value - 0.5f;
            float tRandom2 = UnityEngine.Random.value - 0.5f;
            // With r in [−0.5, 0.5], maxX·sign(r) + maxX·r puts |x| in [maxX, 1.5·maxX], just
            // outside the view. For example, r = 0.3 gives 1.3·maxX and r = −0.3 gives −1.3·maxX.
            // Both axes are pushed out this way, so spawns land in the corner bands beyond the
            // screen.
            float x = (maxX) * tRandom / Mathf.Abs(tRandom) + (maxX) * tRandom;
            float y = (maxZ) * tRandom2 / Mathf.Abs(tRandom2) + (maxZ) * tRandom2;

            tVec3 = player.transform.position + Vector3.forward * y + Vector3.right * x;
            // Keeps spawns on the 1–90 map square. After 1000 misses, the map centre is used
            // instead.
            if(tVec3.x >= 1 && tVec3.x <= 90 && tVec3.z >= 1 && tVec3.z <= 90)
            {
                break;
            }

        } while (tCount < 1000);
        if(tCount < 1000)
        {
            return tVec3;
        }
        else
        {
            Debug.LogWarning("getRandomNpcPositionFail");
            return new Vector3(45,0,45);
        }
    }

    //返回一个随机的球等级和名字
    public int GetBallLv(out string name, out int id, out int skins, out int national)
    {
        id = 0;
        skins = 0;
        // Only the first eight entries are candidates; after a sort these hold the eight best
        // scores. The human and entries already in the scene are rejected. After 200 failed draws,
        // Debug.Break pauses the editor and the last index drawn is used anyway.
        int tIndex = UnityEngine.Random.Range(0, 8);
        int tCount = 0;
        while (playerdata[tIndex].isPlayer || playerdata[tIndex].IsInSence)
        {
            tCount++;
            if (tCount > 200)
            {
                Debug.Break();
                break;
            }
            tIndex = UnityEngine.Random.Range(0, 8);
        }
        int tScore = (int)playerdata[tIndex].score;
        national = playerdata[tIndex].national;

        // The level is the smallest of 1–11 whose threshold exceeds the entry's score. For
        // example, with 70 points the thresholds 30 and 60 are not above it but 100 is, so the
        // level is 3. Picking an entry marks it IsInSence until ClearInScenceSymbol.
        for (int i = 1; i < 12; i++)
        {
            if (GetScoreByLv(i) > tScore)
            {
                name = playerdata[tIndex].name;
                id = playerdata[tIndex].ID;
                skins = playerdata[tIndex].Skin;
                playerdata[tIndex].IsInSence = true;
                return i;
            }
        }

        // Reached only at 10460 points or more, the level 11 threshold. This path returns level 1
        // with a fixed name and id and skin 0, and leaves the entry unmarked.
        name = "无知者";
        return 1;
    }
    /// <summary>
    /// Name of the ball that last touched the player before it fell in mode 2. Cleared when the
    /// player is the last ball left.
    /// </summary>
    private string KillName = string.Empty;
    public string GetKillName()
    {
        return KillName;
    }

    public int GetPPQRank()
    {
        return ppqRank;
    }


    private IEnumerator DeleteAndCreatNpc()
    {
        // Mode 1 freezes the player for the 3-second countdown, then culls and refills the NPCs
        // every 10 seconds.
        if (gameModel == 1)
        {
            //新增倒计时3秒开始游戏功能Y
            playerScr.GameStop(true);
            yield return new WaitForSeconds(3f);
            playerScr.GameStop(false);

            while (true)
            {
                //当视野内生成的NPC数量小于7时，生成N-7个角色
                for (int i = players.Count - 1; i >= 0; i--)
                {
                    GameObject npc = players[i];
                    // The loop runs backwards so that Remove does not skip entries. Balls farther
                    // than maxZ are destroyed and their leaderboard entries freed. The player is
                    // at distance 0, so it is never culled.
                    if (Vector3.Distance(player.transform.position, npc.transform.position) > maxZ)
                    {
                        //删除操作 在ui界面加锁 并且记录锁定id
                        ClearInScenceSymbol(npc.GetComponent<Npc>().id);
                        players.Remove(npc);
                        Destroy(npc);
                    }
                }

                // The count includes the player, so the scene is kept at six NPCs; for example, 4
                // balls left means 3 are spawned.
                if (players.Count < 7)
                {
                    //获取一个新的对象
                    int tNeedCount = 7 - players.Count;
                    for (int i = 0; i < tNeedCount; i++)
                    {
                        string tName;
                        int tId;
                        int tLv;
                        int tSkins;
                        int tNational;
                        tLv = GetBallLv(out tName, out tId, out tSkins, out tNational);
                        CreatNpc(tLv, tName, tId, tSkins, tNational);
                    }
                }

                yield return new WaitForSeconds(10f);
            }
        }
        else
        {
            //生成npc
            for (int i = 0; i < 9; i++)
            {
                // Mode 2 starts nine level-1 NPCs from the first nine leaderboard entries. Each
                // takes the spawn slot after the previous one.
                CreatNpc(1, playerdata[i].name, playerdata[i].ID, playerdata[i].Skin, playerdata[i].national);
            }

            // All balls are frozen together for the countdown, then released.
            for (int i = 0; i < players.Count; i++)
            {
                players[i].GetComponent<ball>().GameStop(true);
            }

            yield return new WaitForSeconds(3f);
            for (int i = 0; i < players.Count; i++)
            {
                players[i].GetComponent<ball>().GameStop(false);
            }

            while (true)
            {

                //如果玩家获取成功
                if (players.Count == 1 && IsGameOver == false)
                {
                    // If the player fell, IsGameOver is already set. This branch therefore fires
                    // when the player is the last ball left, with rank 1.
                    IsGameOver = true;
                    ppqRank = players.Count;
                    GameManager.inst.GameOver(2, player.GetComponent<ball>().lv, GetKillNumber(), ppqRank);
                    players[0].GetComponent<ball>().GameStop(true);
                    KillName = string.Empty;
                }

                for (int i = 0; i < players.Count; i++)
                {
                    GameObject tGOBase = players[i];
                    // Falling below y −28 eliminates a ball. Any reference to it as another ball's
                    // last collider is cleared first. Its own last collider is remembered so it
                    // can be credited with a growth.
                    if (tGOBase.transform.position.y < -28)
                    {
                        for (int index = 0; index < players.Count; index++)
                        {
                            GameObject tOther = players[index];
                            if (tOther.GetComponent<ball>().GetLastCollider() == tGOBase)
                                tOther.GetComponent<ball>().ClearLastCollider();
                        }

                        GameObject tAnearBall = tGOBase.GetComponent<ball>().GetLastCollider();

                        if (tGOBase == player)
                        {
                            // After the game is over, the player's object is only hidden and
                            // dropped from the list.
                            if (IsGameOver)
                            {
                                player.SetActive(false);
                                players.Remove(tGOBase);
                                continue;
                            }
                            else
                            {
                                IsGameOver = true;
                                // Rank is the count before removal, so falling with four balls
                                // left ranks fourth.
                                ppqRank = players.Count;
                                if (tAnearBall != null)
                                    KillName = tAnearBall.name;
                                GameManager.inst.GameOver(2, player.GetComponent<ball>().lv, GetKillNumber(), ppqRank);
                                players.Remove(tGOBase);
                                tGOBase.SetActive(false);
                            }
                        }
                        else
                        {
                            players.Remove(tGOBase);
                            Destroy(tGOBase);
                        }

                        // The credited ball grows only if it is still in players.
                        if (tAnearBall != null)
                        {
                            for (int j = 0; j < players.Count; j++)
                            {
                                tGOBase = players[j];
                                if (tGOBase == tAnearBall)
                                {
                                    ball tBase = tGOBase.GetComponent<ball>();
                                    if (tBase.GetType() == typeof(player))
                                    {
                                        ((player)tBase).Growth(gameModel);
                                    }
                                    else
                                    {
                                        ((Npc)tBase).Growth(gameModel);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                yield return null;
            }

        }
    }

    //重置球更新排行榜时屏幕内球的id(玩家)
    public void ClearInScenceSymbol(int id)
    {
        // Matches on ID rather than index, because sorting moves the entries.
        for (int j = 0; j < playerdata.Length; j++)
        {
            if (playerdata[j].ID == id )
            {
                playerdata[j].IsInSence = false;
            }
        }
    }

    private void UpdataScore()
    {
        //增长球 是时间的指数函数
        //时间越长球越大
        float tTime = (120f - GameTimer);

        // tTime counts seconds since the 3-second countdown. GameTimer starts at 123, so tTime is
        // negative, and AI scores are zero, until the countdown ends. The loop advances 0–3
        // entries per step, so each call refreshes a random subset and sometimes the same entry
        // twice.
        for (int i = UnityEngine.Random.Range(0, 4); i < playerdata.Length; i += UnityEngine.Random.Range(0, 4))
        {
            if (!playerdata[i].isPlayer)
            {
                if (tTime > 0)
                {
                    // Closed form of 5·(1 + r + … + r^(t−1)) plus random noise up to t+5. For
                    // example, r 1.02 at t 10 gives about 54.7 before noise.
                    playerdata[i].score = (5 * (1 - Mathf.Pow(playerdata[i].increaseRatio, tTime))) / (1 - playerdata[i].increaseRatio) + UnityEngine.Random.Range(0, tTime + 5);
                }else
                {
                    playerdata[i].score = 0;
                }
            }
        }
        // Sorted so that index 0 leads the board shown by GetRankForInPlayRank.
        Array.Sort(playerdata);
    }

    private IEnumerator CorGameTimer()
    {
        // Counts down by frame time. Only mode 1 starts this coroutine.
        while (GameTimer > 0)
        {
            GameTimer -= Time.deltaTime;
            yield return null;
        }

        playerData selfPlayerData = new playerData();
        // Rank stays 24 if no entry is the player.
        int rank = 24;

        for (int i = 0; i < players.Count; i++)
        {
            players[i].GetComponent<ball>().GameStop(true);
        }

        Array.Sort(playerdata);

        for (int i = 0; i < playerdata.Length; i++)
        {
            if (playerdata[i].isPlayer == true)
            {
                selfPlayerData = playerdata[i];
                rank = i + 1;
            }
        }

        // Stops the spawn loop and every other coroutine on this object, including pending
        // ReBornBuild and CorInvincible, before the result is reported.
        StopAllCoroutines();
        GameManager.inst.GameOver(1, (int)selfPlayerData.score, (int)selfPlayerData.killNumber, rank);
    }

    /// <summary>
    /// Seconds left. It starts 3 above the 120 that UpdataScore measures from, covering the start
    /// countdown.
    /// </summary>
    private float GameTimer = 123;

    private int ppqRank = 10;

    private bool AddPlayerScore(string buildName,int index)
    {
        for (int i = 0; i < playerdata.Length; i++)
        {
            if (playerdata[i].isPlayer)
            {
                int points = DataManager.inst.GetBuildScoreByIndex(index);
                playerdata[i].score += points;
                playerScr.AddScore(points);
                if(playerdata[i].score >= GetScoreByLv(playerScr.lv))
                {
                    return true;
                }
            }
        }
        return false;
    }
    private int GetScoreByLv(int lv)
    {
        // Score needed to leave a level: 5·(2^lv − lv) + 25·lv. This gives 30 for level 1, 60 for
        // level 2 and 100 for level 3.
        return (int)(5 * (Mathf.Pow(2, lv) - lv)) + 25 * lv;
    }

    //用于重生的协成
    private IEnumerator ReBornBuild(GameObject build)
    {
        yield return new WaitForSeconds(10);
        build.SetActive(true);
    }

    //获取玩家球重生的随机位置
    private Vector3 GetPlayerRandomPosition()
    {
        // x and z fall in 10–90, and y is half the ball's scale so that it rests on the ground.
        return new Vector3(UnityEngine.Random.value * 80 + 10, Mathf.Abs(player.transform.localScale.y / 2), UnityEngine.Random.value * 80 + 10);
    }

    public string[] GetRankForInPlayRank()
    {
        // Refreshes and sorts AI scores first. Entries 0–2 hold the top three as name and score.
        // Entry 3 holds the player's rank, name and score, and stays null if no entry is the
        // player. Needs at least three leaderboard entries.
        UpdataScore();
        string[] tBars = new string[4];
        for (int i = 0; i < 3; i++)
        {
            tBars[i] = (playerdata[i].name + "   " + (int)playerdata[i].score);
        }

        for (int i = 0; i < playerdata.Length; i++)
        {
            if(playerdata[i].isPlayer == true)
            {
                tBars[3] = (i + 1) + "   " + playerdata[i].name + "   " + (int)playerdata[i].score;
                break;
            }
        }
        return tBars;
    }

    public float GetTimer()
    {
        return GameTimer;
    }

    public int GetRemainNum()
    {
        return players.Count;
    }

    public int GetKillNumber()
    {
        // Derived as one below the player's level, not from killNumber.
        return player.GetComponent<ball>().lv - 1;
    }

    private bool isInvincible;

    public void Reborn(int type)
    {
        // Grants three seconds of invincibility, used in Collide. Type 1 keeps progress. Any other
        // type zeroes score and level and calls Growth(1) before showing the player. Both paths
        // respawn at a random map position with the camera reset.
        StartCoroutine(CorInvincible());

        if (type == 1)
        {
            player.SetActive(true);
        }
        else
        {
            for (int i = 0; i < playerdata.Length; i++)
            {
                if (playerdata[i].isPlayer)
                {
                    playerdata[i].score = 0;
                    playerScr.lv = 0;
                    playerScr.Growth(1);
                    player.SetActive(true);
                    break;
                }
            }
            
        }
        CameraControl.ResetCameraPos();
        player.transform.position = GetPlayerRandomPosition();
        

        
    }

    private CameraFollowGameObject CameraControl;

    private IEnumerator CorInvincible()
    {
        isInvincible = true;
        yield return new WaitForSeconds(3);
        isInvincible = false;
    }
}

/// <summary>
/// Static wrapper over the Polymer ad SDK. Every query and show call does nothing, or reports
/// false, until ActivateSdkManager sets active.
/// </summary>
public static class SDKManager
{
    private static bool active = false;

    private static int LoadTimes = 0;

    private static Action<string, string> loadedCallback;
    private static Action<string, string> failedCallback;
    private static Action<string, string> openedCallback;
    private static Action<string, string> closedCallback;

    public static bool isAdOpen = true;

    public static void ActivateSdkManager()
    {
        active = true;
        ActivateAdManager();
    }

    private static void InitCallback()
    {
    }

    private static void OnHideUnity(bool isGameShown)
    {
    }

    public static void TenjinConnect()
    {
        if (!active)
            return;
        
    }

    public static void ActivateAdManager()
    {
        // Android only: the device's Settings.Secure android_id is read through JNI and passed as
        // the customer id before the SDK is initialised.
        Polymer.PolyBaseApi.setCustomerIdForAndroid(GetAndroidID());
        Polymer.PolyBaseApi.runCallbackAfterAppFocus(true);
        UnityEngine.Debug.Log("initPolyAdSDK ====> " + Polymer.PolyBaseApi.initPolyAdSDK(1));
        LoadRewardAd();
        
    }

    private static string GetAndroidID()
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");  //获取Context
        AndroidJavaObject contentResolver = jo.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass settingsSecure = new AndroidJavaClass("android.provider.Settings$Secure");
        string androidId = settingsSecure.CallStatic<string>("getString", contentResolver, "android_id");
        return androidId;
    }

    private static void LoadRewardAd()
    {
        Polymer.PolyBaseApi.setRewardVideoLoadCallback((s,s2) =>
        {
        },(s,s2) =>
        {
            // A failed load retries immediately. The post-increment allows 20 retries in total,
            // counted in the static LoadTimes that LoadInterstitialAd shares.
            if(LoadTimes++ < 20)
            {
                LoadRewardAd();
            }
        });
    }

    private static void LoadInterstitialAd()
    {
        Polymer.PolyBaseApi.setIntersitialLoadCallback("YOUR_INTERSTITIAL_PLACEMENT",(s, s2) =>
        {
        }, (s, s2) =>
        {
            if (LoadTimes++ < 20)
            {
                LoadRewardAd();
            }
        });
    }

    public static bool IsRewardAdLoad()
    {
        if (!active)
            return false;

        return Polymer.PolyBaseApi.isRewardReady();
    }

    public static bool IsInterstitialAdLoad()
    {
        if (!active)
            return false;

        return Polymer.PolyBaseApi.isInterstitialReady("YOUR_INTERSTITIAL_PLACEMENT");
    }

    /// <summary>
    /// Callbacks are static SDK fields assigned after the show call. A null argument leaves
    /// whatever callback an earlier call set.
    /// </summary>
    public static void PlayRewardAd(callback reward = null, callback start = null, callback end = null)
    {
        if (!active)
            return;

        Polymer.PolyBaseApi.showRewardAd("YOUR_REWARD_PLACEMENT");

        if (start != null)
        {
            Polymer.UPSDK.UPRewardDidOpenCallback = (s, s1) =>
            {
                start.Invoke();
            };
        }
        if (reward != null)
        {
            Polymer.UPSDK.UPRewardDidGivenCallback = (s, s1) =>
            {
                reward.Invoke();
            };
        }

        if (end != null)
        {
            Polymer.UPSDK.UPRewardDidCloseCallback = (s, s1) =>
            {
                end.Invoke();
            };
        }
    }

    public static void PlayInterstitialAD()
    {
        if (!active)
            return;

        Polymer.PolyBaseApi.showInterstitialAd("YOUR_INTERSTITIAL_PLACEMENT");
    }
}
