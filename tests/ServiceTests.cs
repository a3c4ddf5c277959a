/*
 * Drives the game's shared frame services through the test host and checks what a player or a
 * later scene would observe: values saved to a data file, background and effect audio, held scene
 * loading, timed callbacks, text and images chosen by culture, recovery of the persistent Frame
 * object, and the tuning panel that writes game data. Each class starts the game through its
 * GameTest or MatchTest base. Time advances with Wait or Host.Step, and Restart proves that state
 * came back from storage rather than from memory.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalDataTests : GameTest
{
    [Fact]
    public void ValuesReadBackByTypeSurviveASaveAndClearAllDeletesTheFile()
    {
        StartGame();
        // After the reload, each of these types is read back through its own GetValue overload.
        // "gone" is written and then removed before Save, so its failed read later proves that the
        // removal reached the saved file.
        FrameLocalDataManager.SetData("int", 7);
        FrameLocalDataManager.SetData("float", 1.5f);
        FrameLocalDataManager.SetData("double", 2.25);
        FrameLocalDataManager.SetData("string", "snow");
        FrameLocalDataManager.SetData("object", new[] { 3, 4 });
        FrameLocalDataManager.SetData("gone", 1);
        FrameLocalDataManager.Remove("gone");
        FrameLocalDataManager.Save();
        // Restart reloads the game, so every read below comes from the saved file and not from
        // memory.
        Restart();

        int i = 0;
        // d is a float although 2.25 was stored as a double, so the read must convert between
        // numeric types. 2.25 is exact in float, which is why the tuple compares equal.
        float f = 0, d = 0;
        string s = null;
        int[] o = null;
        Assert.True(FrameLocalDataManager.GetValue("int", ref i) && FrameLocalDataManager.GetValue("float", ref f));
        Assert.True(FrameLocalDataManager.GetValue("double", ref d) && FrameLocalDataManager.GetValue("string", ref s));
        Assert.True(FrameLocalDataManager.GetValue("object", ref o));
        Assert.Equal((7, 1.5f, 2.25f, "snow"), (i, f, d, s));
        Assert.Equal(new[] { 3, 4 }, o);
        // Each failed read returns false and leaves its ref argument as it was. A missing key, a
        // wrong type and a removed key all keep i at 7.
        Assert.False(FrameLocalDataManager.GetValue("missing", ref i));
        Assert.False(FrameLocalDataManager.GetValue("string", ref i));
        Assert.False(FrameLocalDataManager.GetValue("string", ref o));
        Assert.False(FrameLocalDataManager.GetValue("gone", ref i));
        Assert.Equal(7, i);

        // ClearAll removes both the file under dataPath and the in-memory entries.
        FrameLocalDataManager.ClearAll();
        Assert.False(File.Exists(Path.Combine(dataPath, "data.txt")));
        Assert.False(FrameLocalDataManager.GetValue("string", ref s));
    }
}

public class MusicTests : GameTest
{
    [Fact]
    public void ClipsPlayByIndexAndNameOnTheRightSourceAtTheSetVolumes()
    {
        StartGame();
        var music = FrameBaseManager.GetInst<FrameMusicManager>();
        // The Frame object carries two sources: the first loops background music, and the second
        // plays UI effects without looping.
        var sources = Find("Frame").GetComponents<AudioSource>();
        AudioSource bgm = sources[0], ui = sources[1];
        Assert.Equal("bgm1", bgm.clip.name);
        Assert.True(bgm.isPlaying && bgm.loop && !ui.loop);
        // Clips are picked by zero-based index or by name, so index 1 is the second background
        // clip, bgm2.
        FrameMusicManager.PlayBgm(1);
        Assert.Equal("bgm2", bgm.clip.name);
        FrameMusicManager.PlayBgm("bgm3");
        Assert.Equal("bgm3", bgm.clip.name);
        FrameMusicManager.PlayUIFx(1);
        Assert.Equal("collapse", ui.clip.name);
        FrameMusicManager.PlayUIFx("crash");
        // A UI effect replaces only the UI source's clip, and background music keeps playing bgm3.
        Assert.Equal(("crash", true, "bgm3"), (ui.clip.name, ui.isPlaying, bgm.clip.name));

        // Background volume is clamped to 0..1 and then scaled by 0.3, so 5 becomes 1 and plays at
        // 0.3, and 0.5 plays at 0.15. Effect volume is applied unscaled.
        music.SetBgmValue(5);
        Assert.Equal((1f, 0.3f), (music.GetBgmValue(), bgm.volume));
        music.SetBgmValue(0.5f);
        Assert.Equal(0.15f, bgm.volume, 5);
        music.SetFxValue(0.4f);
        Assert.Equal((0.4f, 0.4f), (music.GetFxValue(), ui.volume));

        // PlayFx spawns a temporary "One shot audio" object at the given position with the effect
        // volume and leaves the UI source on crash. The object is gone one step later.
        FrameMusicManager.PlayFx("click", new Vector3(1, 2, 3));
        var shot = Find("One shot audio").GetComponent<AudioSource>();
        Assert.Equal(("click", 0.4f, true, new Vector3(1, 2, 3)), (shot.clip.name, shot.volume, shot.isPlaying, shot.transform.position));
        Assert.Equal("crash", ui.clip.name);
        Host.Step(1);
        Assert.Null(Find("One shot audio"));
        FrameMusicManager.PlayFx(2, Vector3.zero);
        Assert.Equal("crash", Find("One shot audio").GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void ShakeVibratesOnlyWhileShakeIsOn()
    {
        StartGame();
        // Handheld.vibrations counts vibrate calls, so each Shake shows up as one step in that
        // counter.
        int before = Handheld.vibrations;
        FrameMusicManager.Shake();
        Assert.Equal(before + 1, Handheld.vibrations);
        FrameMusicManager.SetShake(false);
        FrameMusicManager.Shake();
        Assert.Equal(before + 1, Handheld.vibrations);
        FrameMusicManager.SetShake(true);
        FrameMusicManager.Shake();
        Assert.Equal(before + 2, Handheld.vibrations);
    }
}

public class SceneLoaderTests : GameTest
{
    [Fact]
    public void HeldLoadStopsAtNineTenthsAndActivatesTheFrameAfterChangeLevel()
    {
        // Before Main is loaded there is no loader component, so starting a load fails and logs
        // the message.
        Assert.False(FrameScenceLoader.LoadLevelStart("Hall"));
        Assert.Contains("FrameScenceLoader componement have not been add", Log);
        Host.Load("Main");
        Wait(0.5f);
        // -1 means no load is pending, so ChangeLevel has nothing to activate, and the startup
        // load reports done only a second later.
        Assert.Equal(-1, FrameScenceLoader.GetProgress());
        Assert.False(FrameScenceLoader.ChangeLevel());
        Assert.False(FrameScenceLoader.isChangeLevelDone());
        Wait(1);
        Assert.True(FrameScenceLoader.isChangeLevelDone());

        GameObject found = null;
        bool done = false;
        // The callback runs once the scene is active, so it can find the scene's "scence" root and
        // sees the operation as done.
        Assert.True(FrameScenceLoader.LoadLevelStart("snowBall", op => { found = GameObject.Find("scence"); done = op.isDone; }));
        // While a load is pending, both ChangeLevel before 0.9 and a second LoadLevelStart are
        // refused.
        Assert.Equal(0, FrameScenceLoader.GetProgress());
        Assert.False(FrameScenceLoader.ChangeLevel());
        Assert.False(FrameScenceLoader.LoadLevelStart("Hall"));
        Wait(1);
        // A held load stops at 0.9 and stays inactive until ChangeLevel. One step after
        // ChangeLevel the scene is live, and a new load is accepted.
        Assert.Equal((0.9f, false, null), (FrameScenceLoader.GetProgress(), FrameScenceLoader.isChangeLevelDone(), Find("scence")));
        Assert.True(FrameScenceLoader.ChangeLevel());
        Assert.False(FrameScenceLoader.isChangeLevelDone());
        Host.Step(1);
        Assert.True(FrameScenceLoader.isChangeLevelDone() && done);
        Assert.Equal(Find("scence"), found);
        Assert.NotNull(found);
        Assert.True(FrameScenceLoader.LoadLevelStart("Hall"));
    }
}

public class DelayTests : GameTest
{
    [Fact]
    public void FloatAndIntDelaysWaitTheirSeconds()
    {
        StartGame();
        bool seconds = false, whole = false;
        Delay.DelayRun(1f, () => seconds = true);
        Delay.DelayRun(2, () => whole = true);
        // One second here is 30 steps: the float delay fires on step 30 and the int delay of 2 on
        // step 60, so both count in seconds.
        Host.Step(29);
        Assert.False(seconds);
        Host.Step(1);
        Assert.True(seconds);
        Host.Step(29);
        Assert.False(whole);
        Host.Step(1);
        Assert.True(whole);
    }
}

public class LanguageTests : GameTest
{
    [Fact]
    public void SystemLanguagePicksTheFileAndKeysArePartlyTranslated()
    {
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            // With a zh UI culture the Chinese file is chosen, and hall texts are translated at
            // startup.
            CultureInfo.CurrentUICulture = new CultureInfo("zh");
            StartSignedIn();
            Assert.Equal("音乐：开", Text(Hall + "Button/Setting/Music/Text"));
            Assert.Equal("剩余训练次数：2", Text(Hall + "Button/Train/remain"));
            var text = new GameObject("t").AddComponent<MultilingualText>();
            // The text is split on '*' and each piece is translated where a key exists. kill and
            // the music-off key are replaced, x is kept as it is, and an unknown whole string such
            // as kills stays unchanged.
            text.text = "kill*x*_HallView_MusicOff";
            Assert.Equal("击杀：x音乐：关", text.text);
            text.text = "kills";
            Assert.Equal("kills", text.text);

            var image = new GameObject("i").AddComponent<MultilingualImage>();
            image.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            // A key with no image entry leaves the assigned sprite alone. _Logo maps to a
            // culture-specific path, and the sprite is replaced from that path, ending null here.
            image.languageKey = "_Banner";
            Assert.NotNull(image.sprite);
            image.languageKey = "_Logo";
            Assert.Equal("Image/UI/Logo/zh", MultilingualManager.languageImageData["_Logo"]);
            Assert.Null(image.sprite);

            // A culture with no file of its own falls back to English text and the en image path.
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            Restart();
            Assert.Equal("Music: On", Text(Hall + "Button/Setting/Music/Text"));
            Assert.Equal("Image/UI/Logo/en", MultilingualManager.languageImageData["_Logo"]);
        }
        finally { CultureInfo.CurrentUICulture = culture; }
    }
}

public class FrameTests : GameTest
{
    [Fact]
    public void ADestroyedFrameRebuildsItsServicesOnANewFrame()
    {
        StartSignedIn();
        // Destroying the Frame must yield exactly one new Frame root whose services are reachable
        // through GetInst.
        Object.Destroy(Find("Frame"));
        Wait(0.1f);
        Assert.Single(World.roots, r => r.name == "Frame");
        Assert.Equal(Find("Frame"), FrameBaseManager.GetInst<FrameMusicManager>().gameObject);
        bool ran = false;
        Delay.DelayRun(0.5f, () => ran = true);
        // The third argument true makes the load activate without ChangeLevel. Together with the
        // delay firing, this shows both services running on the rebuilt Frame.
        Assert.True(FrameScenceLoader.LoadLevelStart("Hall", null, true));
        Wait(0.6f);
        Assert.True(ran);
        Assert.True(FrameScenceLoader.isChangeLevelDone());
    }
}

public class TuningPanelTests : MatchTest
{
    const string Panel = "GameManager/dataTestCanvas/";
    /// <summary>
    /// Row order matches the field order of Values, so index i of Shown, Values and the PlayerPrefs
    /// reads all refer to one setting.
    /// </summary>
    static readonly string[] Rows = { "friction", "head", "ass", "far", "near", "add", "de", "moveSpeed" };
    static string Field(string row) => Panel + "InputFile/" + row + "/Text/InputField";
    static string[] Shown() => Rows.Select(r => Find(Field(r)).GetComponent<InputField>().text).ToArray();
    static float[] Values(GameManager.GameData g) => new[] { g.friction, g.head, g.ass, g.far, g.near, g.add, g.de, g.moveSpeed };

    [Fact]
    public void TypedNumbersSetGameDataAndAreKeptOtherTextChangesNothing()
    {
        StartGame();
        Assert.Equal(new[] { "0.2", "90", "60", "1", "0.3", "0.3", "0.3", "0.3" }, Shown());
        // Typing 1 to 8 sets each GameData field to its row number and stores it in PlayerPrefs
        // under the row name.
        for (int i = 0; i < Rows.Length; i++) Host.Type(Field(Rows[i]), (i + 1).ToString());
        var typed = Enumerable.Range(1, 8).Select(i => (float)i).ToArray();
        Assert.Equal(typed, Values(GameManager.gameData));
        // Text that does not parse, and empty text, leave the stored values untouched.
        Host.Type(Field("head"), "abc");
        Host.Type(Field("far"), "");
        Assert.Equal(typed, Values(GameManager.gameData));
        Assert.Equal(typed, Rows.Select(r => PlayerPrefs.GetFloat(r)).ToArray());

        // After Restart, both the fields and the panel's inputs are read back from PlayerPrefs.
        Restart();
        Assert.Equal(typed, Values(GameManager.gameData));
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8" }, Shown());
    }

    [Fact]
    public void ButtonReloadsTheFirstSceneAndTheHallStillStartsAMatch()
    {
        StartSignedIn();
        Host.Type(Field("head"), "75");
        // The panel button reloads the first scene. Clicking it twice checks that reloading
        // neither duplicates the Frame nor loses the typed value, and that the hall can still
        // start a match.
        Click(Panel + "Button");
        Wait(3);
        Click(Panel + "Button");
        Wait(3);
        Assert.Single(World.roots, r => r.name == "Frame");
        Assert.Equal(75, GameManager.gameData.head);
        Assert.Equal("75", Find(Field("head")).GetComponent<InputField>().text);
        Click(Hall + "Button/Start");
        WaitForMatch();
        Assert.NotNull(Find("scence").GetComponent<GameObjectManager>());
        Assert.NotNull(Find("Canvas/InPlay(Clone)"));
    }
}
