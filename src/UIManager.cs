/*
 * Singleton UI hub. It registers one controller per screen, keyed by controller type along with
 * its prefab path and name, and exposes paired show and dispose calls that look controllers up
 * through GetControler. Other views, such as the skin and sign-in screens, call UpDataHall and
 * ShowMsgBox on UIManager.inst. Game-state queries are passed straight to GameManager.inst, so
 * views need no direct link to it.
 */
using UnityEngine.Events;

public class UIManager : FrameUIManager
{
    public static UIManager inst;

    /// <summary>
    /// Each controller type is registered once with the prefab path and window name it loads;
    /// GetControler&lt;T&gt; later finds it by that type.
    /// </summary>
    protected override void InstatiateUI()
    {
        controlers.Add(typeof(InplayControl), new InplayControl("Windows/InPlay/InPlay", "InPlay", gameObject));
        controlers.Add(typeof(InPPQControl), new InPPQControl("Windows/BongMatchView/BongMatchView", "BongMatchView", gameObject));
        controlers.Add(typeof(LoadingControl), new LoadingControl("Windows/LoadingView/LoadingView", "LoadingView", gameObject));
        controlers.Add(typeof(HallControl), new HallControl("Windows/HallView/HallView", "HallView", gameObject));
        controlers.Add(typeof(ResultControl), new ResultControl("Windows/ResultView/ResultView", "ResultView", gameObject));
        controlers.Add(typeof(PPQresultControl), new PPQresultControl("Windows/BongResultView/BongResultView", "PPQresultControl", gameObject));
        controlers.Add(typeof(RebornlControl), new RebornlControl("Windows/RebornView/RebornView", "RebornView", gameObject));
        controlers.Add(typeof(SelfInfoViewControl), new SelfInfoViewControl("Windows/SelfInfoView/SelfInfoView", "SelfInfoView", gameObject));
        controlers.Add(typeof(SkinControl), new SkinControl("Windows/SkinView/SkinView", "SkinView", gameObject));
        controlers.Add(typeof(RankControl), new RankControl("Windows/RankView/RankView", "RankView", gameObject));
        controlers.Add(typeof(MsgControl), new MsgControl("Windows/MsgBox/MsgBox", "MsgBox", gameObject));
        controlers.Add(typeof(SigninControl), new SigninControl("Windows/SignInView/SignInView", "SignInView", gameObject));
        controlers.Add(typeof(LoadingGameControl), new LoadingGameControl("Windows/LoadGameView/LoadGameView", "LoadGameView", gameObject));
    }
    /// <summary>
    /// base.Awake runs before the singleton check, so it also runs on a duplicate that is then
    /// destroyed at once. Only the first instance is kept across scene loads.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (inst == null)
        {
            inst = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
            return;
        }
    }
    /// <summary>
    /// Shows the loading view before starting it, passing 1 as the third argument.
    /// </summary>
    public void InitialLoad(callback start, callback finish)
    {
        GetControler<LoadingControl>().ShowView();
        GetControler<LoadingControl>().StartLoading(start, finish, 1);
    }
    public void LoadDispose()
    {
        GetControler<LoadingControl>().Dispose();
    }

    /// <summary>
    /// Like InitialLoad but for a match: time, 3 by default, and the player count are passed on to
    /// the loader.
    /// </summary>
    public void InitialLoadGame(callback start, callback finish, int playerNumber, float time = 3)
    {
        GetControler<LoadingGameControl>().ShowView();
        GetControler<LoadingGameControl>().StartLoading(start, finish, time, playerNumber);
    }
    public void LoadGameDispose()
    {
        GetControler<LoadingGameControl>().Dispose();
    }
    /// <summary>
    /// The hall view is shown, with isforce false, only inside the callback that runs once the Hall
    /// scene has loaded.
    /// </summary>
    public void ShowHall()
    {
        FrameScenceLoader.LoadLevelStart("Hall", (s) =>
        {
            GetControler<HallControl>().ShowView(false);
        }, true);
    }

    public void HallDispose()
    {
        GetControler<HallControl>().Dispose();
    }

    public void GunXueQiuButtonActive()
    {
        GameManager.inst.GunXueQiuButtonActive();
    }
    /// <summary>
    /// The hall view is disposed before training starts.
    /// </summary>
    public void TrainButtonActive()
    {
        HallDispose();
        GameManager.inst.Train();
    }
    /// <summary>
    /// Called after coin or skin changes so the hall shows current values.
    /// </summary>
    public void UpDataHall()
    {
        GetControler<HallControl>().UpData();
    }
    public void ShowResult1(GameObjectManager.playerData[] playerData)
    {
        GetControler<ResultControl>().ShowView();
        GetControler<ResultControl>().ShowData(playerData);
    }
    public void ResultDispose()
    {
        GetControler<ResultControl>().Dispose();
    }
    public void ShowInfo()
    {
        GetControler<SelfInfoViewControl>().ShowView();
    }
    public void SelfInfoDispose()
    {
        GetControler<SelfInfoViewControl>().Dispose();
    }
    /// <summary>
    /// Type 1 opens the InPlay view; any other value opens the BongMatch view.
    /// </summary>
    public void GameStart(int type)
    {

        if (type == 1)
        {
            GetControler<InplayControl>().ShowView();
            GetControler<InplayControl>().GameStart();
        }
        else
        {
            GetControler<InPPQControl>().ShowView();
            GetControler<InPPQControl>().GameStart();
        }
    }
    /// <summary>
    /// Type 1 closes the play and reborn views without showing a result. Other types close the
    /// match view and fill the result view with rank, kill count and kill name from GameManager,
    /// plus istrain.
    /// </summary>
    public void GameOver(int type, bool istrain = true)
    {
        if (type == 1)
        {
            GetControler<InplayControl>().Dispose();
            GetControler<RebornlControl>().Dispose();
        }
        else
        {
            GetControler<InPPQControl>().Dispose();
            GetControler<PPQresultControl>().ShowView();
            GetControler<PPQresultControl>().SetText(GameManager.inst.GetPPQRank(), GameManager.inst.GetKillNumber(), GameManager.inst.GetKillName(), istrain);
        }
    }
    public void ShowSkin()
    {
        GetControler<SkinControl>().ShowView();
    }
    public void SkinDispose()
    {
        GetControler<SkinControl>().Dispose();
    }
    public void ShowRank()
    {
        GetControler<RankControl>().ShowView();
    }
    public void RankDispose()
    {
        GetControler<RankControl>().Dispose();
    }

    /// <summary>
    /// Both callbacks may be left null; the box is always shown with true as the last argument.
    /// </summary>
    public void ShowMsgBox(string text, UnityAction okCb = null, UnityAction cancelCb = null)
    {
        GetControler<MsgControl>().ShowView(text, okCb, cancelCb, true);
    }
    /// <summary>
    /// Read-only pass-throughs to GameManager.inst for views that must not reference it directly.
    /// </summary>
    public string[] GetRankForInPlayRank()
    {
        return GameManager.inst.GetRankForInPlayRank();
    }
    public float GetTimer()
    {
        return GameManager.inst.GetTimer();
    }
    public int GetRemainNum()
    {
        return GameManager.inst.GetRemainNum();
    }
    public int GetKillNumber()
    {
        return GameManager.inst.GetKillNumber();
    }
    public string GetKillName()
    {
        return GameManager.inst.GetKillName();
    }
    public int GetPPQRank()
    {
        return GameManager.inst.GetPPQRank();
    }

    /// <summary>
    /// Shows the reborn view, then hands it the name.
    /// </summary>
    public void ShowReborn(string name)
    {
        GetControler<RebornlControl>().ShowView();
        GetControler<RebornlControl>().SetData(name);
    }
    /// <summary>
    /// The reborn view is closed before GameManager.Reborn acts on the chosen type.
    /// </summary>
    public void Reborn(int type)
    {
        GetControler<RebornlControl>().Dispose();
        GameManager.inst.Reborn(type);
    }

    /// <summary>
    /// Opens the sign-in screen through its controller.
    /// </summary>
    public void ShowSignin()
    {
        GetControler<SigninControl>().ShowView();
    }
}
