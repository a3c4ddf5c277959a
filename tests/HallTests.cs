/*
 * Covers the start of the game and the hall itself: the loading bar, the tables and save file
 * written at start, the hall's labels, the music switch, the skin preview arrows and the daily
 * sign-in. Tests move game time on with Wait and check both the player data and the labels drawn
 * from it, while Restart shows what the save carries over into a new process state.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartLoadsTheTablesWritesTheSaveAndOpensTheHallAfterTheLoadingBar()
    {
        Host.Load("Main");
        Wait(0.5f);
        var bar = Find("Canvas/LoadingView(Clone)/ProgressBar").GetComponent<UnityEngine.UI.ProgressBar>();
        // Half a second into the one-second bar its value is near 0.5, and the front image is 600
        // wide per unit of value, so about 300.
        Assert.InRange(bar.Value, 0.4f, 0.6f);
        Assert.InRange(bar.frontImage.sizeDelta.x, 240, 360);
        Assert.True(File.Exists(Path.Combine(dataPath, "data.txt")));
        Assert.Equal(25, DataManager.inst.SnowBallAward.Length);
        Assert.Equal(5, DataManager.inst.ppQpos.Length);
        Assert.Equal(0.2f, GameManager.gameData.friction);
        Assert.True(Find("GameManager/dataTestCanvas").activeSelf);
        // The hall is not created until the bar has finished.
        Assert.Null(Find(Hall));

        Wait(1);
        Assert.True(Shown(Hall));
        Assert.Null(Find("Canvas/LoadingView(Clone)"));
        // Once loading is done, Camera.main must be the scene's own Main Camera.
        Assert.Equal(SceneCamera(), Camera.main.gameObject);
        Assert.Contains("initPolyAdSDK", Log);
    }

    static GameObject SceneCamera() => Find("Main Camera");
}

public class HallTests : GameTest
{
    [Fact]
    public void HallShowsCountsLabelsAndThePreviewOfTheEquippedSkin()
    {
        StartSignedIn();
        Assert.Equal("50", Text(Hall + "Text/Gold/Text"));
        Assert.Equal("0", Text(Hall + "Text/Cup/Text"));
        Assert.Equal("Music: On", Text(Hall + "Button/Setting/Music/Text"));
        Assert.Equal("Training left: 2", Text(Hall + "Button/Train/remain"));
        var skin = Find(Hall + "FastSkin/Camera/skin");
        Assert.Equal("qiu_001(Clone)", skin.transform.GetChild(0).name);
        // The preview copy carries no Rigidbody, and its first child is on layer 8.
        Assert.Null(skin.transform.GetChild(0).GetComponent<Rigidbody>());
        Assert.Equal(8, skin.transform.GetChild(0).GetChild(0).gameObject.layer);
    }

    [Fact]
    public void MusicButtonSwitchesVolumeAndLabelBothWays()
    {
        StartSignedIn();
        var music = FrameBaseManager.GetInst<FrameMusicManager>();
        Click(Hall + "Button/Setting/Music");
        Assert.Equal("Music: Off", Text(Hall + "Button/Setting/Music/Text"));
        // Switching off sets both music and effect volume to 0 and stores the choice in the player
        // data.
        Assert.Equal(0, music.GetBgmValue());
        Assert.Equal(0, music.GetFxValue());
        Assert.False(Player.isMusicOn);
        Click(Hall + "Button/Setting/Music");
        Assert.Equal("Music: On", Text(Hall + "Button/Setting/Music/Text"));
        Assert.Equal(1, music.GetBgmValue());
    }

    [Fact]
    public void LeftAndRightStepThroughOwnedSkinsWrappingAndEquip()
    {
        StartSignedIn();
        DataManager.inst.UnlockSkin(4);
        DataManager.inst.UnlockSkin(7);
        // Each unlock goes in front, so the list is newest first with the default 0 last.
        Assert.Equal(new[] { 7, 4, 0 }, Player.skins);
        // Right from 0, the last entry, wraps around to 7 at the front, and the old preview is
        // replaced rather than added to.
        Click(Hall + "FastSkin/right");
        Wait(0.1f);
        Assert.Equal(7, Player.skinId);
        Assert.Equal("qiu_008(Clone)", Find(Hall + "FastSkin/Camera/skin").transform.GetChild(0).name);
        Assert.Equal(1, Find(Hall + "FastSkin/Camera/skin").transform.childCount);
        Click(Hall + "FastSkin/left");
        // Left from 7 at index 0 wraps to 0 at the end, and a second left reaches 4.
        Click(Hall + "FastSkin/left");
        Assert.Equal(4, Player.skinId);
    }
}

public class SignInTests : GameTest
{
    [Fact]
    public void FirstStartSignsInForFiftyCoinsAndASecondStartKeepsThem()
    {
        StartGame();
        Assert.True(Shown(SignIn));
        Click(SignIn + "Data");
        // The first tap only starts the coin animation; a second tap once it has run pays the 50
        // coins and closes the view.
        Assert.True(Shown(SignIn + "CoinAnimation"));
        Assert.Equal(0, Player.coin);
        Wait(0.2f);
        Click(SignIn + "Data");
        Wait(0.6f);
        Assert.Equal(50, Player.coin);
        Assert.Equal(2, Player.remainTrainEnterTimes);
        Assert.False(Player.FirstLogin);
        Assert.Null(Find(SignIn));
        Assert.Equal("50", Text(Hall + "Text/Gold/Text"));

        // After a restart on the same data folder the coins come from the save, and the sign-in is
        // not offered again within the day.
        Restart();
        Assert.Equal(50, Player.coin);
        Assert.Null(Find(SignIn));
    }

    [Fact]
    public void SignInComesBackOnlyAfterADay()
    {
        StartSignedIn();
        // Moving lastTime back by 1.01 puts the last sign-in just over a day ago; it has to be
        // saved before the restart reads it.
        Player.lastTime -= 1.01;
        DataManager.inst.SavePlayerData();
        Restart();
        Assert.True(Shown(SignIn));
    }
}
