using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Reaches a match the way a player does: from the hall's buttons.</summary>
public abstract class MatchTest : GameTest
{
    protected static GameObject Balls => Find("scence/player");
    protected static GameObject Me => Balls.transform.GetChild(0).gameObject;
    protected static List<Npc> Npcs => Balls.transform.Cast<Transform>().Select(t => t.GetComponent<Npc>()).Where(n => n != null).ToList();

    /// <summary>Start from the hall; the match loading view takes 1 to 3 s, then the scene loads.</summary>
    protected void StartMatch()
    {
        StartSignedIn();
        Click(Hall + "Button/Start");
        WaitForMatch();
    }

    /// <summary>Plays until the match's manager has started, and one frame more.</summary>
    protected static void WaitForMatch()
    {
        for (int i = 0; i < 150 && GameObjectManager.inst == null; i++) Host.Step(1);
        Host.Step(2);
    }

    /// <summary>One frame's contact, as the collide command gives (ball names may repeat, so not by path).</summary>
    protected static void Collide(Component a, Component b)
    {
        World.Contact(a.gameObject, b.gameObject);
        Host.Step(1);
    }

    /// <summary>The manager keeps each ball's score and presence in its leaderboard rows.</summary>
    static GameObjectManager.playerData[] Rows =>
        (GameObjectManager.playerData[])typeof(GameObjectManager).GetField("playerdata", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameObjectManager.inst);

    protected static void SetMyScore(float score)
    {
        var rows = Rows;
        for (int i = 0; i < rows.Length; i++) if (rows[i].isPlayer) rows[i].score = score;
    }

    protected static bool InScene(int id) => Rows.First(r => r.ID == id).IsInSence;

    protected static float MaxZ => GameObjectManager.inst.GetMaxZ();

    /// <summary>The camera's offset from the ball it follows.</summary>
    protected static Vector3 CameraOffset => Camera.main.transform.position - Me.transform.position;
}
