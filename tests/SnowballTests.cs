/*
 * Plays snowball matches through the test host and checks the rules a player sees: the frozen
 * start, steering by drag, scoring for eaten balls, growth thresholds, bumps between equal levels,
 * falling buildings, death and revival, end-of-match results with promotion into the arena, and
 * NPC chase and flee behaviour. The MatchTest base supplies Me, Npcs, Balls, Collide and
 * SetMyScore. Most tests therefore set levels, scores or positions directly and then let time run
 * with Wait before reading the scene and UI back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SnowballStartTests : MatchTest
{
    [Fact]
    public void StartButtonLoadsTheMatchWithSevenBallsStillForThreeSeconds()
    {
        StartSignedIn();
        // Skin id 2 shows up as the qiu_003 model.
        Player.skinId = 2;
        Click(Hall + "Button/Start");
        Wait(0.5f);
        var heads = Find("Canvas/LoadGameView(Clone)/Heads").transform;
        // The loading view shows one head per participant, 25 here, while its progress bar is
        // already moving.
        Assert.Equal(25, heads.Cast<Transform>().Count(h => h.gameObject.activeSelf));
        Assert.True(Find("Canvas/LoadGameView(Clone)/ProgressBar").GetComponent<ProgressBar>().Value > 0);

        WaitForMatch();
        Assert.Null(Find(Hall));
        Assert.Null(Find("Canvas/LoadGameView(Clone)"));
        Assert.NotNull(Find("scence").GetComponent<GameObjectManager>());
        Assert.Equal("qiu_003(Clone)", Me.name);
        Assert.Equal(1, Player.snowBall.playTime);
        Vector3 still = Me.transform.position;
        // Dragging during the first three seconds leaves the ball where it was.
        Host.Execute("press 540 900");
        Wait(0.1f);
        Host.Execute("move 1000 900");
        Wait(1);
        Assert.Equal(still, Me.transform.position);

        Wait(2);
        // Seven balls are in play. The rank line reads rank, name and score separated by three
        // spaces, and the timer counts down from 120.
        Assert.Equal(7, Balls.transform.childCount);
        Assert.Equal("25   Me   0", Text("Canvas/InPlay(Clone)/Rank/Self/Text"));
        Assert.Matches(@"^\S+   \d+$", Text("Canvas/InPlay(Clone)/Rank/First/Text"));
        Assert.InRange(int.Parse(Text("Canvas/InPlay(Clone)/Timer/Text")), 118, 120);
        Assert.False(Shown("Canvas/InPlay(Clone)/Guide"));

        // The ten-second check recycles every ball beyond maxZ in one pass and refills to seven.
        var far = Npcs;
        foreach (var npc in far)
        {
            // Stopped NPCs cannot wander back, so every one is still beyond MaxZ when the check
            // runs.
            npc.GameStop(true);
            npc.transform.position = Me.transform.position + new Vector3(MaxZ + 5, 0, 0);
        }
        Wait(10);
        // A destroyed Unity object compares equal to null through its == overload, which is why
        // npc == null is asserted instead of Assert.Null.
        Assert.All(far, npc => Assert.True(npc == null));
        Assert.Equal(7, Balls.transform.childCount);
    }

    [Fact]
    public void DragSteersTheBallAtSpeedSixAndTheCameraFollows()
    {
        StartMatch();
        Wait(3);
        Vector3 offset = CameraOffset;
        // Dragging from y 900 to y 1400 points the ball forward. After release it keeps that
        // heading at six units a second, so z grows by about 6 in one second while the camera
        // offset stays fixed.
        Host.Execute("press 540 900");
        Wait(0.1f);
        Host.Execute("move 540 1400");
        Wait(0.1f);
        Host.Execute("release");
        Vector3 from = Me.transform.position;
        Wait(1);
        Vector3 moved = Me.transform.position - from;
        Assert.InRange(moved.z, 5.9f, 6.1f);
        Assert.InRange(Mathf.Abs(moved.x), 0, 0.01f);
        Assert.Equal(offset, CameraOffset);
        Assert.Equal(Vector3.forward, Me.GetComponent<player>().direction);
    }
}

public class EatingTests : MatchTest
{
    [Fact]
    public void EatingASmallerBallScoresTwoToTheLevelLessOneWithARisingFadingPopup()
    {
        StartMatch();
        Wait(3.5f);
        var me = Me.GetComponent<player>();
        // After two Growth calls the ball is at level 3, so a level 2 NPC is smaller. Eating it
        // scores 2^2 − 1 = 3.
        me.Growth(1);
        me.Growth(1);
        var npc = Npcs[0];
        npc.lv = 2;
        int id = npc.id;
        Collide(me, npc);
        Assert.True(npc == null);
        // The eaten ball is not refilled at once, which leaves six. Its dropped skin object and a
        // bomb effect appear.
        Assert.Equal(6, Balls.transform.childCount);
        Assert.NotNull(Find($"npc{npc.SkinId}(Clone)"));
        Assert.True(Find("bombFx1(Clone)") != null || Find("bombFx2(Clone)") != null);
        Assert.EndsWith("*_me*   3", GameManager.inst.GetRankForInPlayRank()[3]);
        // The +3 popup is a child of the ball. Halfway through it has risen and is partly faded,
        // and about a second after spawning it is destroyed.
        var popup = Me.transform.Find("Text(Clone)");
        Assert.Equal("+3", popup.GetChild(0).GetComponent<Text>().text);
        Wait(0.5f);
        Assert.InRange(popup.localPosition.y, 0.95f, 1.3f);
        Assert.InRange(popup.GetChild(0).GetComponent<Text>().color.a, 0.01f, 0.99f);
        Wait(0.6f);
        Assert.True(popup == null);

        Assert.False(InScene(id));
    }

    [Fact]
    public void ReachingTheLevelThresholdGrowsTheBallAndZoomsOut()
    {
        StartMatch();
        Wait(3.5f);
        var me = Me.GetComponent<player>();
        me.Growth(1);
        me.Growth(1);
        Wait(0.5f);
        Npcs[0].lv = 1;
        Npcs[1].lv = 1;
        // A level 1 NPC is worth 2^1 − 1 = 1. So 98 + 1 = 99 keeps level 3, and 99 + 1 = 100
        // reaches level 4.
        SetMyScore(98);
        Collide(me, Npcs[0]);
        Assert.Equal(3, me.lv);
        SetMyScore(99);
        Collide(me, Npcs[0]);
        Assert.Equal(4, me.lv);
        // At level 4 the scale is 4, the local height is 2 (half the scale), the trail time equals
        // the level, and the camera moves to the level 4 offset.
        Assert.Equal(Vector3.one * 4, Me.transform.localScale);
        Assert.Equal(2, Me.transform.localPosition.y);
        Assert.NotNull(Me.transform.Find("lvUp(Clone)"));
        Assert.Equal(4, Me.transform.GetChild(1).GetComponent<TrailRenderer>().time);
        Wait(0.5f);
        Assert.True((new Vector3(0, 6 * 1.9f, -5 * 1.6f) - CameraOffset).magnitude < 1e-3f);
    }

    [Fact]
    public void BallsOfOneLevelPushEachOtherBack()
    {
        StartMatch();
        Wait(3.5f);
        var npc = Npcs[0];
        // An NPC of the same level one unit to the right is not eaten, and the ball is pushed away
        // along x but not along z.
        npc.transform.position = Me.transform.position + Vector3.right;
        Vector3 from = Me.transform.position;
        Collide(Me.transform, npc);
        Assert.True(npc != null);
        Wait(1);
        Vector3 pushed = Me.transform.position - from;
        Assert.True(pushed.x < -0.05f, pushed.ToString());
        Assert.InRange(pushed.z, -0.01f, 0.01f);
    }

    [Fact]
    public void BuildingsBelowTheBallFallScoreShakeAndStandAgainTenSecondsLater()
    {
        StartMatch();
        var tree = Find("scence/tree");
        Vector3 offset = CameraOffset;
        // A tree the ball can topple is hidden and replaced by a falling clone. It scores 3 and
        // shakes the camera.
        Collide(Me.transform, tree.transform);
        Assert.False(tree.activeSelf);
        Assert.NotNull(Find("tree(Clone)"));
        Assert.EndsWith("*_me*   3", GameManager.inst.GetRankForInPlayRank()[3]);
        Assert.NotEqual(offset, CameraOffset);
        // The tree stands again after ten seconds, and its clone is gone four seconds later.
        Wait(10);
        Assert.True(tree.activeSelf);
        Wait(4);
        Assert.Null(Find("tree(Clone)"));

        // Under the name house, the same object is not knocked over at this level, so the check is
        // made on the object's name.
        tree.name = "house";
        Collide(Me.transform, tree.transform);
        Assert.True(tree.activeSelf);
    }
}

public class DeathTests : MatchTest
{
    const string Reborn = "Canvas/RebornView(Clone)/";

    /// <summary>
    /// Starts a match at level 2 and waits out the three-second protection. A level 3 NPC then eats
    /// the ball, leaving the revive view with the killer's name and a 10 second timer.
    /// </summary>
    void DieToABiggerBall(out Npc killer)
    {
        StartMatch();
        Me.GetComponent<player>().Growth(1);
        Wait(3.5f);
        killer = Npcs[0];
        killer.lv = 3;
        Collide(Me.transform, killer);
        Assert.False(Me.activeSelf);
        Assert.Equal(killer.name, Text(Reborn + "Killer"));
        Assert.Equal("10", Text(Reborn + "Timer"));
    }

    [Fact]
    public void VideoPaysTenCoinsAndRevivesWithThreeSecondsNothingCanEatIt()
    {
        DieToABiggerBall(out var killer);
        Wait(0.2f);
        // Coins start at 50, as the result tests ending at 50 + 5 and 50 + 100 show. The video
        // revive therefore leaves 40 coins and returns the ball at its old level 2 with the level
        // 2 camera offset.
        Click(Reborn + "Video");
        Assert.Equal(40, Player.coin);
        Assert.True(Me.activeSelf);
        Assert.Equal(2, Me.GetComponent<player>().lv);
        Wait(0.1f);
        Assert.Null(Find(Reborn));
        Assert.True((CameraOffset - new Vector3(0, 6 * 1.3f, -5 * 1.2f)).magnitude < 1e-3f);
        // For three seconds after reviving, the killer cannot eat the ball; after that it can.
        Collide(Me.transform, killer);
        Assert.True(Me.activeSelf);
        Wait(3);
        Collide(Me.transform, killer);
        Assert.False(Me.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void VideoWithoutTenCoinsOnlySaysSo()
    {
        DieToABiggerBall(out _);
        // With 9 coins the video button only shows a message, and the coins, the ball and the view
        // stay as they were.
        Player.coin = 9;
        Click(Reborn + "Video");
        Assert.Equal(9, Player.coin);
        Assert.False(Me.activeSelf);
        Assert.Equal("你连10个硬币也没有_(:з)∠)_", Text(Msg + "msg/Text"));
    }

    [Fact]
    public void SkipOrTheCountdownsEndRestartsAtLevelOne()
    {
        DieToABiggerBall(out _);
        var me = Me.GetComponent<player>();
        Wait(3);
        // The timer counts down once a second, from 10 to 7 after three seconds.
        Assert.Equal("7", Text(Reborn + "Timer"));
        // Skipping restarts the ball at level 1, scale 1 and score 0, at a position with x between
        // 10 and 90.
        Click(Reborn + "SKIP");
        Assert.True(Me.activeSelf);
        Assert.Equal(1, me.lv);
        Assert.Equal(Vector3.one, Me.transform.localScale);
        Assert.InRange(Me.transform.position.x, 10, 90);
        Assert.EndsWith("*_me*   0", GameManager.inst.GetRankForInPlayRank()[3]);

        Wait(3);
        Npcs[0].lv = 2;
        Collide(Me.transform, Npcs[0]);
        Assert.False(Me.activeSelf);
        // Without any click, the revive view closes and the ball restarts once the ten seconds run
        // out.
        Wait(10.1f);
        Assert.True(Me.activeSelf);
        Assert.Null(Find(Reborn));
    }
}

public class ResultTests : MatchTest
{
    const string Result = "Canvas/ResultView(Clone)/";

    [Fact]
    public void OutsideTheTopTenTheResultAddsTheAwardAndContinueReturnsToTheHall()
    {
        StartMatch();
        // The result view opens a little over three seconds after the 120-second mark, once the
        // in-play view is gone and the NPCs have stopped.
        Wait(120);
        Assert.Null(Find(Result));
        Wait(3.1f);
        Assert.Null(Find("Canvas/InPlay(Clone)"));
        Vector3 stopped = Npcs[0].transform.position;
        Wait(0.5f);
        Assert.Equal(stopped, Npcs[0].transform.position);
        var content = Find(Result + "Data/Viewport/Content").transform;
        // The player finishes last with score 0. Rank NO25 earns 5 coins and first place earns
        // 100, so the player's 50 coins become 55 and carry over to the hall.
        Assert.Equal(25, content.Cast<Transform>().Count(r => r.gameObject.activeSelf));
        Assert.Equal("NO25", Text(Result + "selfRank"));
        Assert.Equal("5", content.GetChild(24).Find("Coin/Text").GetComponent<Text>().text);
        Assert.Equal("Me", content.GetChild(content.childCount - 1).Find("Name").GetComponent<Text>().text);
        Assert.Equal("100", content.GetChild(0).Find("Coin/Text").GetComponent<Text>().text);
        Assert.StartsWith("Kills: ", content.GetChild(0).Find("KillNumber").GetComponent<Text>().text);
        Assert.Equal("Bronze", Text(Result + "Lv/Text"));
        Assert.Equal(55, Player.coin);
        Assert.Equal(1, Player.snowBall.playTime);

        // With no ad to play, Watch shows a message instead.
        Click(Result + "Watch");
        Assert.Equal("很遗憾，没有可以播放的广告哦，请检查一下网络~", Text(Msg + "msg/Text"));
        Click(Result + "Continue");
        Wait(0.2f);
        Assert.Null(Find(Result));
        Assert.True(Shown(Hall));
        Assert.Equal("55", Text(Hall + "Text/Gold/Text"));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TopTenCountsAPromotionAndChainsIntoTheArena()
    {
        StartMatch();
        Wait(3.5f);
        var me = Me.GetComponent<player>();
        me.Growth(1);
        me.Growth(1);
        Npcs[0].lv = 1;
        Collide(me, Npcs[0]);
        // One kill plus a score of 100000 puts the player first. The 100-coin award takes 50 to
        // 150, and the promotion counts a play of the ppq arena.
        SetMyScore(100000);
        Wait(120);
        Assert.Equal("NO1", Text(Result + "selfRank"));
        Assert.Equal(150, Player.coin);
        Assert.Equal(100000, Player.snowBall.maxSize);
        Assert.Equal(1, Player.snowBall.killNum);
        Assert.Equal(1, Player.snowBall.promoteTime);
        Assert.Equal(1, Player.ppq.playTime);
        // With a promotion, the Continue button is hidden while a countdown runs and the arena
        // loads in the background.
        Assert.False(Shown(Result + "Continue"));
        Wait(2);
        Assert.Equal("3", Text(Result + "ReadyGoUp/Time"));
        // A slow device: the arena has not reached 0.9 when the five seconds are up.
        var load = FrameScenceLoader.progress;
        // Taking the operation out of World.loads freezes it at 0.5. The result view must then
        // stay past the countdown until the load is put back and reaches 0.9.
        World.loads.Remove(load);
        load.progress = 0.5f;
        Wait(3.1f);
        Assert.NotNull(Find(Result));
        World.loads.Add(load);
        Wait(0.2f);
        Assert.Null(Find(Result));
        Assert.NotNull(Find("wall"));
    }
}

public class NpcTests : MatchTest
{
    [Fact]
    public void NpcsFleeBiggerBallsAndChaseSmallerOnesForTenSecondsThenLeaveThemForThree()
    {
        StartMatch();
        Wait(3.5f);
        var npc = Npcs[0];
        foreach (var other in Npcs)
        {
            // The other NPCs are parked and stopped at 0.9 of MaxZ, inside the recycle range and
            // out of the way.
            other.transform.position = Me.transform.position + new Vector3(MaxZ * 0.9f, 0, 0);
            other.GameStop(true);
        }
        npc.lv = 0;
        // A smaller NPC half a unit ahead flees forward, directly away from the ball.
        npc.transform.position = Me.transform.position + new Vector3(0, 0, 0.5f);
        Wait(0.6f);
        Assert.Equal(Vector3.forward, npc.direction);

        npc.lv = 3;
        // A bigger NPC three units ahead chases back toward the ball. After ten seconds it gives
        // up and holds another heading for about three seconds, then chases again.
        npc.transform.position = Me.transform.position + new Vector3(0, 0, 3);
        Wait(0.6f);
        Assert.Equal(Vector3.back, npc.direction);
        Wait(10.5f);
        var leaving = npc.direction;
        Assert.NotEqual(Vector3.back, leaving);
        Wait(1);
        Assert.Equal(leaving, npc.direction);
        Wait(2.5f);
        Assert.Equal(Vector3.back, npc.direction);
    }
}
