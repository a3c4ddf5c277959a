/*
 * Checks single scene scripts and helpers without loading the game: each test builds its own
 * objects, steps the engine a frame or a few seconds at a time, and compares positions, headings
 * and colours within small tolerances. Near compares vectors by distance and rotations by where
 * they send up and forward, so two quaternions of opposite sign still count as equal.
 * Random.InitState fixes the seed wherever a script draws random numbers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneScriptTests : GameTest
{
    static void Near(Vector3 expected, Vector3 actual, float within = 1e-3f) =>
        Assert.True((expected - actual).magnitude < within, $"expected {expected}, got {actual}");
    static void Near(Quaternion expected, Quaternion actual)
    {
        Near(expected * Vector3.up, actual * Vector3.up);
        Near(expected * Vector3.forward, actual * Vector3.forward);
    }
    /// <summary>
    /// Clamping the dot product keeps Acos defined when rounding pushes it just past 1 or -1.
    /// </summary>
    static float Angle(Vector3 a, Vector3 b) => Mathf.Acos(Mathf.Clamp(Vector3.Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg;

    [Fact]
    public void LookAtCameraFacesTheCameraItIsGivenAndStaysStillWithoutOne()
    {
        var label = new GameObject("label").AddComponent<LookAtCamera>();
        label.transform.position = new Vector3(1, 0, 3);
        label.camera = new GameObject("cam").transform;
        label.camera.position = new Vector3(1, 5, -7);
        var idle = new GameObject("idle").AddComponent<LookAtCamera>();
        idle.transform.rotation = Quaternion.Euler(0, 30, 0);
        Host.Step(2);
        // From (1,0,3) to the camera at (1,5,-7) is (0,5,-10), so forward points straight at the
        // camera.
        Near(new Vector3(0, 5, -10).normalized, label.transform.forward);
        // With no camera set, the idle object keeps its starting rotation.
        Near(Quaternion.Euler(0, 30, 0), idle.transform.rotation);
    }

    [Fact]
    public void MoveEasesItsHeadingTowardAimOnTheGroundAndSpinsAboutTheAxisAcrossIt()
    {
        var move = new GameObject("m").AddComponent<Move>();
        move.transform.position = new Vector3(1, 0, 1);
        // Aim's height is ignored: seen on the ground, (1,7,11) lies straight forward of (1,0,1).
        move.aim = new Vector3(1, 7, 11);
        // The rotation is (Cross(up, heading) * sin t, cos t), so the heading is Cross(axis, up).
        Vector3 Heading() { var q = move.transform.rotation; return Vector3.Cross(new Vector3(q.x, q.y, q.z) / Mathf.Sin(Time.time), Vector3.up); }
        Wait(1);
        Near(Vector3.forward, Heading());
        // The spin angle is 2 radians per second of game time, about the right axis while heading
        // forward.
        Near(Quaternion.AngleAxis(2 * Time.time * Mathf.Rad2Deg, Vector3.right), move.transform.rotation);

        move.aim = new Vector3(11, -3, 1);
        Host.Step(1);
        // One frame later the heading has turned between 5 and 30 degrees toward the new aim, so
        // it eases rather than snaps, and it stays level.
        Assert.InRange(Angle(Vector3.forward, Heading()), 5, 30);
        Assert.Equal(0, Heading().y, 4);
        Wait(2);
        // Aim (11,-3,1) lies due right of (1,0,1), and Cross(up, right) is back, so the spin axis
        // becomes back.
        Near(Vector3.right, Heading());
        Near(Quaternion.AngleAxis(2 * Time.time * Mathf.Rad2Deg, Vector3.back), move.transform.rotation);
    }

    [Fact]
    public void PpqtestRunsAtFiveInANewDirectionEveryFiveSecondsAndTurnsOffWalls()
    {
        Random.InitState(3);
        var ball = new GameObject("ppq");
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<ppqtest>();
        Wait(1);
        var first = ball.transform.forward;
        Assert.Equal(0, first.y, 5);
        // At speed 5 along a level heading, one second from the origin puts the ball at 5 times
        // that heading.
        Near(first * 5, ball.transform.position);
        // The heading holds at 4.8 s and has changed by 5.2 s.
        Wait(3.8f);
        Near(first, ball.transform.forward);
        Wait(0.4f);
        Assert.True(Angle(first, ball.transform.forward) > 1);

        GameObject Trigger(string name, Vector3 forward, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.transform.rotation = Quaternion.LookRotation(forward);
            return go;
        }
        var heading = ball.transform.forward;
        // A trigger called fence leaves the heading as it was, while the same trigger called wall
        // turns it.
        Trigger("fence", -heading);
        Host.Execute("collide ppq fence");
        Near(heading, ball.transform.forward);

        var wall = Trigger("wall", -heading);
        Host.Execute("collide ppq wall");
        // Off one wall the new heading lies within 45 degrees of the wall's forward, which faces
        // back against the ball, and stays level.
        Assert.InRange(Angle(wall.transform.forward, ball.transform.forward), 0, 45.01f);
        Assert.Equal(0, ball.transform.forward.y, 5);

        // With a second wall at right angles the heading becomes the normalised sum of both walls'
        // forwards; the command names it by path, corner/wall, because both triggers are called
        // wall.
        var side = Trigger("wall", Vector3.Cross(Vector3.up, heading), new GameObject("corner"));
        Host.Execute("collide ppq wall corner/wall");
        Near((wall.transform.forward + side.transform.forward).normalized, ball.transform.forward);
    }

    [Fact]
    public void CreatparticColoursTenEmittersAndThrowsTwentyCubesOutwardForFiveSeconds()
    {
        Random.InitState(5);
        var texture = new Texture2D(2, 2);
        var pixels = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0) };
        // Pixel i goes to (i % 2, i / 2), so the four colours fill the 2 x 2 texture row by row.
        for (int i = 0; i < 4; i++) texture.SetPixel(i % 2, i / 2, pixels[i]);
        var rock = new GameObject("rock");
        rock.transform.position = new Vector3(6, 0, 0);
        rock.AddComponent<MeshRenderer>().material.SetTexture("_MainTex", texture);
        rock.AddComponent<Creatpartic>();
        // One frame is enough for the script to build its emitters and throw its cubes.
        Host.Step(1);

        var emitters = rock.transform.Cast<Transform>().ToList();
        Assert.Equal(10, emitters.Count);
        Assert.All(emitters, e =>
        {
            Assert.Equal("ParticleCube(Clone)", e.name);
            Assert.Contains(e.GetComponent<ParticleSystemRenderer>().material.GetColor("_Color"), pixels);
            // Every emitter faces +x, the direction from the origin to the rock at (6,0,0).
            Near(Vector3.right, e.forward);
        });
        var cubes = World.roots.Where(g => g.name.StartsWith("Cube")).ToList();
        Assert.Equal(20, cubes.Count);
        Assert.All(cubes, c =>
        {
            Assert.Contains(c.GetComponent<MeshRenderer>().material.GetColor("_Color"), pixels);
            Near(Vector3.one * 0.3f, c.transform.localScale);
            Assert.True(c.GetComponent<Rigidbody>().velocity.x >= 0);
        });
        var sum = cubes.Aggregate(Vector3.zero, (s, c) => s + c.GetComponent<Rigidbody>().velocity);
        // Beyond every cube's x velocity being at least 0, their sum must point within about 26
        // degrees of +x, since acos 0.9 is about 25.8.
        Assert.True(Vector3.Dot(sum.normalized, Vector3.right) > 0.9f, "thrown " + sum);

        // The cubes still exist at 4.8 s and are all destroyed by 5.1 s.
        Wait(4.8f);
        Assert.All(cubes, c => Assert.True(c != null));
        Wait(0.3f);
        Assert.All(cubes, c => Assert.True(c == null));
    }

    [Fact]
    public void BombThrowsTheModelsPiecesAndRemovesItsParentAtOnceAndTheModelAfterThreeAndAHalfSeconds()
    {
        var model = Resources.Load<GameObject>("Prefab/particle/house/model/house");
        var burst = Object.Instantiate(model, new Vector3(1, 0, 1), Quaternion.identity, null);
        var push = Object.Instantiate(model, new Vector3(20, 0, 0), Quaternion.Euler(0, 90, 0), null);
        // Turning isBomb off on the second house's first piece changes its pieces from bursting
        // away from the centre to being pushed along +x, which that house faces after its
        // 90-degree turn.
        push.transform.Find("bombParent").GetChild(0).GetComponent<Bomb>().isBomb = false;
        var bombParent = burst.transform.Find("bombParent");
        Host.Step(2);

        // bombParent is gone within two frames, leaving three pieces directly under the house,
        // each flying away from its centre.
        Assert.True(bombParent == null);
        Assert.Equal(3, burst.transform.childCount);
        foreach (Transform piece in burst.transform)
            Near((piece.position - burst.transform.position).normalized, piece.GetComponent<Rigidbody>().velocity.normalized);
        foreach (Transform piece in push.transform)
            Near(Vector3.right, piece.GetComponent<Rigidbody>().velocity.normalized);

        // Both houses last past 3.4 s and are destroyed by 3.6 s.
        Wait(3.4f);
        Assert.True(burst != null && push != null);
        Wait(0.2f);
        Assert.True(burst == null && push == null);
    }

    [Fact]
    public void TwoDExtensionsMapScreenPointsTurnTowardTargetsAndDrawPoints()
    {
        var camera = new GameObject("cam").AddComponent<Camera>();
        camera.orthographicSize = 5;
        // With size 5 and a 1080 x 1920 screen, the top centre maps to (0,5) and the bottom-left
        // to (-5 x 1080 / 1920, -5) = (-2.8125,-5).
        Near(new Vector2(0, 5), camera.ScreenPointToUnit2D(new Vector2(540, 1920)));
        Near(new Vector2(-2.8125f, -5), camera.ScreenPointToUnit2D(Vector2.zero));

        var arrow = new GameObject("arrow").transform;
        arrow.position = new Vector3(2, 3, 0);
        arrow.LookAt2D(new Vector2(4, 5));
        // From (2,3) to (4,5) is 45 degrees; LookAt2D points the transform's right axis at the
        // target by a z rotation.
        Assert.Equal(45, arrow.eulerAngles.z, 2);
        var aim = new GameObject("aim").transform;
        aim.position = new Vector3(1, 2, 0);
        arrow.LookAt2D(aim);
        Near(new Vector3(-1, -1, 0).normalized, arrow.rotation * Vector3.right);
        // GetLookAt2D only returns a rotation, so z stays at the 225 set by the LookAt2D toward
        // (1,2).
        Near(new Vector3(-1, 1, 0).normalized, arrow.GetLookAt2D(new Vector2(0, 5)) * Vector3.right);
        Assert.Equal(225, arrow.eulerAngles.z, 2);
        aim.position = arrow.position;
        // With the target on the transform itself the direction is zero, and GetLookAt2D then
        // gives 270 degrees.
        Assert.Equal(270, arrow.GetLookAt2D(aim).eulerAngles.z, 2);

        var p = new Vector3(1, 2, 3);
        new Debug().DrawPointX(p, 2);
        var axes = new[] { Vector3.left, Vector3.right, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
        // DrawPointX records six red lines of length 2 from the point, one along each axis
        // direction, in left, right, up, down, forward, back order.
        Assert.Equal(axes.Select(d => (p, p + d * 2, Color.red)), Debug.lines);
    }

    [Fact]
    public void CheckCodesAreDigitsAndCapitalsAndTheProgressBarFillsByItsClampedValue()
    {
        // Codes hold only digits and capitals; at 400 characters both kinds appear, and zero or
        // negative lengths give an empty string.
        var code = RandomWorld.GenerateCheckCode(400);
        Assert.Matches("^[0-9A-Z]{400}$", code);
        Assert.True(code.Any(char.IsDigit) && code.Any(char.IsLetter));
        Assert.Equal("", RandomWorld.GenerateCheckCode(0));
        Assert.Equal("", RandomWorld.GenerateCheckCode(-3));

        var view = Object.Instantiate(Resources.Load<GameObject>("Windows/LoadingView/LoadingView"));
        var bar = view.transform.Find("ProgressBar").GetComponent<ProgressBar>();
        // The front image is 600 wide at full value: 0.25 gives 150, while 1.7 and -0.3 clamp to 1
        // and 0, and Value itself keeps the clamped number.
        foreach (var (value, width) in new[] { (0.25f, 150f), (1.7f, 600f), (-0.3f, 0f) })
        {
            bar.Value = value;
            Host.Step(1);
            Assert.Equal(width, bar.frontImage.sizeDelta.x, 3);
            Assert.Equal(Mathf.Clamp01(value), bar.Value);
        }
    }
}
