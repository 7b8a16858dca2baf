using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlinkoTests : HostTest
{
    // through the top bar into the board, the tutorial clicked away
    private const string InPlinko = InMenu + "click BallButton; wait 1; click Tutorial; wait 1.1; click Tutorial; wait 0.6; ";

    // a ball dropped from the middle, then a look every tenth of a second
    private static readonly string Drop = "tap BallDrop" + string.Concat(Enumerable.Repeat("; wait 0.1; screen", 80));

    private static string Counter(string screen, string name) => Regex.Match(screen, name + ": \"(.*)\"").Groups[1].Value;

    [Fact]
    public void TheFirstVisitShowsTheTutorialOnceAndNoBallUntilItIsDone()
    {
        string[] screens = Screens(Play(InMenu + "click BallButton; wait 1; screen; tap BallDrop; screen; click Tutorial; wait 1.1; screen; click Tutorial; wait 0.6; screen"));
        Assert.StartsWith("Scene 4 Plinko", screens[0]);
        Assert.Contains("TutorialText1", screens[0]);
        Assert.DoesNotContain("Ball(Clone)", screens[1]);
        Assert.Contains("TutorialText2", screens[2]);
        Assert.DoesNotContain("Tutorial", screens[3]);

        string again = Play("wait 1.5; click BallButton; wait 1; screen");
        Assert.Contains("Scene 4 Plinko", again);
        Assert.DoesNotContain("Tutorial", again);
    }

    [Fact]
    public void EachOfTheSevenSlotsShowsItsValue()
    {
        string output = Play(InPlinko + "screen");
        int[] shown = Regex.Matches(Screens(output)[0], "ValueText\\(Clone\\): \"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.Equal(7, shown.Length);
        Assert.All(shown, value => Assert.InRange(value, 1, 11));
    }

    [Fact]
    public void TheDropPointersShowOnlyWhileABallCanBeDropped()
    {
        string[] screens = Screens(Play(InPlinko + "screen; tap BallDrop; screen"));
        Assert.Contains("BallDropPointer: image", screens[0]);
        Assert.Contains("BallDropOutline: image", screens[0]);
        Assert.DoesNotContain("BallDropPointer", screens[1]);
        Assert.DoesNotContain("BallDropOutline", screens[1]);
    }

    [Fact]
    public void ATouchHoldsABallThatADragMovesAndLettingGoInsideDropsIt()
    {
        string[] screens = Screens(Play(InPlinko + "drag BallDrop 0 -300; screen; drag BallDrop 80 20; screen"));
        Assert.DoesNotContain("Ball(Clone)", screens[0]);
        Assert.Equal("x03", Counter(screens[0], "BallText"));

        string x = Regex.Matches(screens[0], "moveBall: worldPosition = \\((.*?),").Last().Groups[1].Value;
        Assert.NotEqual("0.00", x);
        Assert.Contains($"Ball(Clone): [Ball #FFFFFFFF] at ({x}, 3.60, 0.00)", screens[1]);
        Assert.Equal("x02", Counter(screens[1], "BallText"));
    }

    [Fact]
    public void EachPegTheBallHitsFlashesAndPlaysItsSound()
    {
        string[] screens = Screens(Play(InPlinko + Drop));
        string[] hit = screens.SelectMany(s => Regex.Matches(s, "(Peg\\d+): playing PegHit\\n  PegModel: \\[PegHit").Select(m => m.Groups[1].Value)).Distinct().ToArray();
        Assert.True(hit.Length >= 2, string.Join(", ", hit));
        Assert.DoesNotContain("PegHit", screens[^1]);
    }

    [Fact]
    public void TheSlotItLandsInPaysItsValueAndTheBallGoesAfterTwoSeconds()
    {
        string[] screens = Screens(Play(InPlinko + Drop + "; tap BallDrop; screen"));
        int landed = Array.FindIndex(screens, s => Counter(s, "CoinText") != "x01");
        string screen = screens[landed];
        int slot = int.Parse(Regex.Match(screen, "Slot(\\d): playing SlotCollect; particles").Groups[1].Value);
        int value = int.Parse(Regex.Matches(screen, "ValueText\\(Clone\\): \"(\\d+)\"")[slot - 1].Groups[1].Value);
        Assert.Equal("x" + (1 + value).ToString("00"), Counter(screen, "CoinText"));
        Assert.Contains("KingPlinko: [KingPlinko #FFFFFFFF] at (0.00, 4.60, 1.00) turned 0; animator Jump x1", screen);

        Assert.Contains("Ball(Clone)", screens[landed + 18]);
        Assert.DoesNotContain("Ball(Clone)", screens[landed + 21]);
        Assert.Equal("x01", Counter(screens[^1], "BallText"));
        Assert.Contains("Ball(Clone)", screens[^1]);
    }

    [Fact]
    public void WithNoBallsATouchMakesNoBallAndTheCounterShowsTheTimeToTheNext()
    {
        string drops = string.Concat(Enumerable.Repeat("tap BallDrop; wait 8; ", 3));
        string[] screens = Screens(Play(InPlinko + drops + "tap BallDrop; screen"));
        Assert.Matches("BallText: \"59:5\\d\"", screens[0]);
        Assert.DoesNotContain("Ball(Clone)", screens[0]);
        Assert.DoesNotContain("BallDropPointer", screens[0]);
    }

    [Fact]
    public void WholeHoursAwayBringBallsBackUpToTheCap()
    {
        Play(InPlinko + "tap BallDrop; wait 0.5");
        AwayFor(2.5);
        Assert.Contains("BallText: \"x04\"", Play("screen"));
        AwayFor(9);
        Assert.Contains("BallText: \"x05\"", Play("screen"));
    }

    // moves the saved time of the last ball back, as if the game had been closed that long
    private static void AwayFor(double hours) => Save("PauseTime", DateTime.Now.AddHours(-hours).Ticks.ToString());
}

// The physics step's rules that the board rests on, with objects built directly.
public class PlinkoPhysicsTests : World
{
    private class Heard : MonoBehaviour
    {
        public readonly List<string> messages = new List<string>();

        private void OnTriggerEnter(Collider other) => messages.Add("Enter " + other.name);
        private void OnTriggerStay(Collider other) => messages.Add("Stay " + other.name);
        private void OnTriggerExit(Collider other) => messages.Add("Exit " + other.name);
        private void OnCollisionEnter(Collision collision) => messages.Add("Collision " + collision.gameObject.name);

        // each run of the same message once
        public string Runs => string.Join(", ", messages.Where((m, i) => i == 0 || messages[i - 1] != m));
    }

    private static (T, Heard) Thing<T>(string name, Vector3 position, bool body = false) where T : Collider
    {
        GameObject thing = new GameObject(name);
        thing.transform.position = position;
        if (body)
        {
            thing.AddComponent<Rigidbody>();
        }
        return (thing.AddComponent<T>(), thing.AddComponent<Heard>());
    }

    [Fact]
    public void ABallRollsOffAPegAndRestsOnTheFloor()
    {
        (BoxCollider floor, Heard floorHeard) = Thing<BoxCollider>("Floor", Vector3.zero);
        floor.size = new Vector3(100, 1, 1);
        (SphereCollider peg, Heard pegHeard) = Thing<SphereCollider>("Peg", new Vector3(0, 1.5f, 0));
        peg.radius = 0.1f;
        (SphereCollider ball, Heard ballHeard) = Thing<SphereCollider>("Ball", new Vector3(0.02f, 3, 0), body: true);
        ball.radius = 0.2f;

        Frames(180);

        Assert.Equal(0.7f, ball.transform.position.y, 0.01f);
        Assert.True(ball.transform.position.x > 0.3f);
        Assert.Equal(0, ball.attachedRigidbody.linearVelocity.y, 0.001f);
        Assert.Equal("Collision Peg, Collision Floor", ballHeard.Runs);
        Assert.Equal("Collision Ball", pegHeard.Runs);
        Assert.Equal("Collision Ball", floorHeard.Runs);
    }

    [Fact]
    public void ABodyPassesThroughATriggerWithOneEnterStaysAndOneExit()
    {
        (BoxCollider area, Heard areaHeard) = Thing<BoxCollider>("Area", Vector3.zero);
        area.isTrigger = true;
        (SphereCollider ball, Heard ballHeard) = Thing<SphereCollider>("Ball", new Vector3(-2, 0, 0), body: true);
        Rigidbody body = ball.attachedRigidbody;
        body.useGravity = false;
        body.AddForce(new Vector3(3, 0, 0), ForceMode.Impulse);

        Frames(120);

        Assert.Equal(4, ball.transform.position.x, 0.01f);
        Assert.Equal("Enter Ball, Stay Ball, Exit Ball", areaHeard.Runs);
        Assert.Equal("Enter Area, Stay Area, Exit Area", ballHeard.Runs);
        Assert.Equal(1, areaHeard.messages.Count(m => m.StartsWith("Enter")));
    }
}
