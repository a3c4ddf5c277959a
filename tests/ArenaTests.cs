/*
 * Plays the game through the host from a signed-in hall, checking training and arena matches. A
 * training match is entered with the Train button; an arena match follows a won snowball match.
 * The tests cover ball placement, NPC steering, pushes, growth, ranks and rewards. Each waits past
 * the opening stretch, which the first test shows lasts about three seconds. It then knocks balls
 * off the island and reads the result window and the player record.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests : MatchTest
{
    /// <summary>
    /// Windows are instantiated copies, so their names end in "(Clone)".
    /// </summary>
    const string View = "Canvas/BongMatchView(Clone)/";
    const string Result = "Canvas/BongResultView(Clone)/";

    void StartTraining()
    {
        StartSignedIn();
        Click(Hall + "Button/Train");
        WaitForMatch();
    }

    /// <summary>A snowball match won outside the top ten chains into a rewarded arena match.</summary>
    void PromoteIntoArena()
    {
        StartMatch();
        SetMyScore(100000);
        var snowball = GameObjectManager.inst;
        // The loop is capped at 140 * 30 = 4200 steps. It stops once GameObjectManager.inst is a
        // non-null object other than the snowball match's.
        for (int i = 0; i < 140 * 30 && (ReferenceEquals(GameObjectManager.inst, snowball) || GameObjectManager.inst == null); i++) Host.Step(1);
        Host.Step(2);
    }

    /// <summary>The ring of start points of the island the player stands on.</summary>
    static Vector3[] MyIsland => DataManager.inst.ppQpos.Single(points => points.Contains(Me.transform.position));

    /// <summary>
    /// A depth of -30 lies below the islands; the tests then wait 0.1 s for the fall to register.
    /// </summary>
    static void KnockOff(Component ball) => ball.transform.position = new Vector3(0, -30, 0);

    [Fact]
    public void TrainingSpendsAnEntryAndPlacesTenStillBallsOnOneIsland()
    {
        StartSignedIn();
        Click(Hall + "Button/Train");
        Assert.Equal(1, Player.remainTrainEnterTimes);
        // The file holds the record's quotes escaped with backslashes, so the match text carries
        // them too.
        Assert.Contains("\\\"remainTrainEnterTimes\\\":1", System.IO.File.ReadAllText(System.IO.Path.Combine(dataPath, "data.txt")));
        Wait(0.1f);
        Assert.Null(Find(Hall));
        Assert.Equal(10, Find("Canvas/LoadGameView(Clone)/Heads").transform.Cast<Transform>().Count(h => h.gameObject.activeSelf));

        WaitForMatch();
        Assert.NotNull(Find("wall"));
        Assert.NotNull(Me.transform.Find("arrows(Clone)"));
        // Nine NPCs plus the player make the ten balls counted in Live/Text and by the heads.
        Assert.Equal(9, Npcs.Count);
        var island = MyIsland;
        Assert.All(Npcs, n => Assert.Contains(n.transform.position, island));
        var placed = Npcs.Select(n => n.transform.position).ToList();
        Wait(2.8f);
        // After 2.8 s no NPC has moved, so balls are held still at the start.
        Assert.Equal(placed, Npcs.Select(n => n.transform.position));
        Assert.Equal("10", Text(View + "Live/Text"));
        Assert.Equal("0", Text(View + "Kill/Text"));
        Assert.True(Shown(View + "Guide"));
        KnockOff(Npcs[0]);
        Wait(1.3f);
        Assert.Equal("9", Text(View + "Live/Text"));
        Assert.False(Shown(View + "Guide"));
        Assert.NotEqual(placed.Skip(1), Npcs.Select(n => n.transform.position));
    }

    [Fact]
    public void NpcsTurnOffAWallAndAnIslandsRimAndGoAfterTheLastBallThatHitThem()
    {
        StartTraining();
        Wait(3.1f);
        var npc = Npcs[0];
        Collide(npc, Find("wall").transform);
        Wait(1);
        // A forward z above cos 9° ≈ 0.988 means the NPC turned to within 9 degrees of +z after
        // meeting the wall.
        Assert.True(npc.transform.forward.z > Mathf.Cos(9 * Mathf.Deg2Rad), npc.transform.forward.ToString());

        var hitter = Npcs[1];
        hitter.GameStop(true);
        var island = MyIsland;
        Vector3 centre = island.Aggregate((a, b) => a + b) / island.Length;
        npc.transform.position = centre + new Vector3(0, 0, -2);
        hitter.transform.position = centre + new Vector3(-2, 0, 0);
        Collide(npc, hitter);
        Assert.Equal(hitter.gameObject, npc.GetLastCollider());
        Assert.Equal(npc.gameObject, hitter.GetLastCollider());
        Wait(1.5f);
        Vector3 toHitter = hitter.transform.position - npc.transform.position;
        // A dot product above 0.99 puts the heading within about 8 degrees of the hitter, measured
        // on the ground plane.
        Assert.True(Vector3.Dot(npc.transform.forward, new Vector3(toHitter.x, 0, toHitter.z).normalized) > 0.99f);

        // In the middle of the island every ray meets ground, so it chases; at the rim the rays
        // outward meet none, so it turns back inward rather than after the hitter beyond.
        npc.transform.position = centre + new Vector3(8.7f, 0, 0);
        hitter.transform.position = centre + new Vector3(12, 0, 0);
        Wait(1.5f);
        // At +8.7 x the NPC is at the rim, so a forward x below -0.9 points back toward the
        // centre.
        Assert.True(npc.transform.forward.x < -0.9f, npc.transform.forward.ToString());
    }

    [Fact]
    public void BallsThatMeetPushApartAndAFallenBallsLastHitterGrows()
    {
        StartTraining();
        var npc = Npcs[0];
        npc.transform.position = Me.transform.position + Vector3.right;
        Collide(Me.transform, npc);
        Vector3 mine = Me.transform.position, its = npc.transform.position;
        Wait(1);
        Assert.True(Me.transform.position.x < mine.x - 0.05f);
        Assert.True(npc.transform.position.x > its.x + 0.05f);

        Wait(2.1f);
        float y = Me.transform.position.y;
        KnockOff(npc);
        Wait(0.1f);
        Assert.True(npc == null);
        Assert.Equal(2, Me.GetComponent<player>().lv);
        Assert.Equal(1.14f, Me.transform.localScale.x, 4);
        // A scale rising from 0.965 to 1.14 lifts the centre by (1.14 - 0.965) / 2 = 0.0875, so
        // the ball's bottom keeps its height.
        Assert.Equal(y + (1.14f - 0.965f) / 2, Me.transform.position.y, 4);
        Assert.NotNull(Me.transform.Find("lvUp(Clone)"));
        Wait(0.4f);
        Assert.True((CameraOffset - new Vector3(0, 6.6f, -5)).magnitude < 1e-3f);
        Assert.Equal(1, GameManager.inst.GetKillNumber());
    }

    [Fact]
    public void FallingEndsTrainingAtTheBallsLeftNamingTheKillerAndAwardingNothing()
    {
        StartTraining();
        Wait(3.1f);
        KnockOff(Npcs[0]);
        Wait(0.1f);
        var killer = Npcs[0];
        Collide(Me.transform, killer);
        KnockOff(Me.transform);
        Wait(0.1f);
        Assert.False(Me.activeSelf);
        Assert.Null(Find("Canvas/BongMatchView(Clone)"));
        // One NPC fell before the player, so nine balls, the player included, were left and the
        // rank reads NO9.
        Assert.Equal("NO9", Text(Result + "Rank/Text"));
        Assert.Equal("0", Text(Result + "Info/Cup/Text"));
        Assert.Equal(killer.name, Text(Result + "Fail/Text"));
        Assert.False(Shown(Result + "Watch"));
        Assert.Equal(0, Player.cup);
        // A training match adds nothing to the play count.
        Assert.Equal(0, Player.ppq.playTime);
        Assert.False(GameManager.inst.IsTrain);

        Click(Result + "Continue");
        Wait(0.2f);
        Assert.Null(Find(Result));
        Assert.True(Shown(Hall));
    }

    [Fact]
    public void TheLastBallStandingWinsWithNoKillerShown()
    {
        StartTraining();
        Wait(3.1f);
        foreach (var npc in Npcs) KnockOff(npc);
        Wait(0.5f);
        Assert.Equal("NO1", Text(Result + "Rank/Text"));
        Assert.False(Shown(Result + "Fail"));
        Assert.Equal(0, Player.ppq.first);
    }

    [Fact]
    public void APromotedArenaAwardsCupsStatsCombosAndCupSkinsInTableOrder()
    {
        PromoteIntoArena();
        Assert.False(GameManager.inst.IsTrain);
        // The arena match is counted as played as soon as it starts.
        Assert.Equal(1, Player.ppq.playTime);
        Wait(3.1f);
        foreach (var npc in Npcs.Take(2))
        {
            Collide(Me.transform, npc);
            KnockOff(npc);
            Wait(0.1f);
        }
        foreach (var npc in Npcs) KnockOff(npc);
        Wait(0.5f);
        Assert.Equal("NO1", Text(Result + "Rank/Text"));
        // Two kills take the player from level 1 to maxLv 3, and the win pays 30 cups.
        Assert.Equal("30", Text(Result + "Info/Cup/Text"));
        Assert.Equal("2", Text(Result + "Info/Kill/Text"));
        Assert.Equal(30, Player.cup);
        Assert.Equal(3, Player.ppq.maxLv);
        Assert.Equal(2, Player.ppq.killNum);
        Assert.Equal(1, Player.ppq.first);
        Assert.Equal(0, Player.ppq.combo);
        Assert.Contains(3, Player.skins);
        Assert.DoesNotContain(4, Player.skins);
        Click(Result + "Watch");
        Assert.Equal("很遗憾，没有可以播放的广告哦，请检查一下网络~", Text(Msg + "msg/Text"));

        GameManager.inst.GameOver(2, 1, 0, 1);
        Assert.Equal(1, Player.ppq.combo);
        // The last argument 1 wins as in the match played; 4 does not, yet cups still rise from 30
        // to 70.
        GameManager.inst.GameOver(2, 1, 0, 4);
        Assert.False(Player.ppq.lastWin);
        Assert.Equal(70, Player.cup);
        Assert.DoesNotContain(4, Player.skins);
        GameManager.inst.GameOver(2, 1, 0, 1);
        Assert.Equal(1, Player.ppq.combo);
        Assert.Equal(100, Player.cup);
        // Skin 3 came at 30 cups and skin 4 only at 100, so skins unlock by cup total in table
        // order.
        Assert.Contains(4, Player.skins);
        Assert.DoesNotContain(5, Player.skins);
        Assert.DoesNotContain("Exception", Log);
    }
}
