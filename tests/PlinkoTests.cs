/*
 * Plays the Plinko board through the text host and reads the printed screens. The tests check the
 * one-time tutorial, the slot values, the drop pointers, dragging a held ball, and peg hits. They
 * also check the coins paid by the landing slot, the ball clearing after it lands, and the wait
 * shown when no balls are left. Drop prints a screen every 0.1 s for 8 s, so an index into its
 * screens is a time: 18 screens is about 1.8 s. Counter pulls a quoted text value, such as "x03",
 * out of a screen.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PlinkoTests : HostTest
{
    // through the top bar into the board, the tutorial clicked away
    private const string InPlinko = InMenu + "click BallButton; wait 1; click Tutorial; wait 1.1; click Tutorial; wait 0.6; ";

    // a ball dropped from the middle, then a look every tenth of a second
    private static readonly string Drop = "tap BallDrop" + string.Concat(Enumerable.Repeat("; wait 0.1; screen", 80));

    /// <summary>
    /// A failed match gives an empty group value, so a missing counter reads as "" rather than
    /// throwing.
    /// </summary>
    private static string Counter(string screen, string name) => Regex.Match(screen, name + ": \"(.*)\"").Groups[1].Value;

    [Fact]
    public void TheFirstVisitShowsTheTutorialOnceAndNoBallUntilItIsDone()
    {
        // The tap between the two tutorial pages must make no ball while the tutorial is up.
        string[] screens = Screens(Play(InMenu + "click BallButton; wait 1; screen; tap BallDrop; screen; click Tutorial; wait 1.1; screen; click Tutorial; wait 0.6; screen"));
        Assert.StartsWith("Scene 4 Plinko", screens[0]);
        Assert.Contains("TutorialText1", screens[0]);
        Assert.DoesNotContain("Ball(Clone)", screens[1]);
        Assert.Contains("TutorialText2", screens[2]);
        Assert.DoesNotContain("Tutorial", screens[3]);

        // A second Play in the same folder keeps the save. Its top-bar visit must skip the
        // tutorial.
        string again = Play("wait 1.5; click BallButton; wait 1; screen");
        Assert.Contains("Scene 4 Plinko", again);
        Assert.DoesNotContain("Tutorial", again);
    }

    [Fact]
    public void EachOfTheSevenSlotsShowsItsValue()
    {
        string output = Play(InPlinko + "screen");
        // Every slot label is read in screen order. These indexes are what the payout test later
        // uses by slot number.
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
        // The first drag, moved 300 down, must end with no ball and the count still at x03. The
        // second drag's release drops one.
        string[] screens = Screens(Play(InPlinko + "drag BallDrop 0 -300; screen; drag BallDrop 80 20; screen"));
        Assert.DoesNotContain("Ball(Clone)", screens[0]);
        Assert.Equal("x03", Counter(screens[0], "BallText"));

        // The x of the last moveBall log line in the first screen is where the held ball was last
        // moved. The dropped ball must then appear at that x, at a height of 3.60.
        string x = Regex.Matches(screens[0], "moveBall: worldPosition = \\((.*?),").Last().Groups[1].Value;
        Assert.NotEqual("0.00", x);
        Assert.Contains($"Ball(Clone): [Ball #FFFFFFFF] at ({x}, 3.60, 0.00)", screens[1]);
        Assert.Equal("x02", Counter(screens[1], "BallText"));
    }

    [Fact]
    public void EachPegTheBallHitsFlashesAndPlaysItsSound()
    {
        string[] screens = Screens(Play(InPlinko + Drop));
        // Gathers each distinct peg name that logs a PegHit sound together with its PegHit model
        // state, across all screens.
        string[] hit = screens.SelectMany(s => Regex.Matches(s, "(Peg\\d+): playing PegHit\\n  PegModel: \\[PegHit").Select(m => m.Groups[1].Value)).Distinct().ToArray();
        Assert.True(hit.Length >= 2, string.Join(", ", hit));
        // Eight seconds after the drop no peg is flashing any more.
        Assert.DoesNotContain("PegHit", screens[^1]);
    }

    [Fact]
    public void TheSlotItLandsInPaysItsValueAndTheBallGoesAfterTwoSeconds()
    {
        string[] screens = Screens(Play(InPlinko + Drop + "; tap BallDrop; screen"));
        // The landing screen is the first where the coin counter leaves x01.
        int landed = Array.FindIndex(screens, s => Counter(s, "CoinText") != "x01");
        string screen = screens[landed];
        int slot = int.Parse(Regex.Match(screen, "Slot(\\d): playing SlotCollect; particles").Groups[1].Value);
        // Slot numbers start at 1, so slot 3 reads the third label. If that label is 5, coins go
        // from 1 to x06.
        int value = int.Parse(Regex.Matches(screen, "ValueText\\(Clone\\): \"(\\d+)\"")[slot - 1].Groups[1].Value);
        Assert.Equal("x" + (1 + value).ToString("00"), Counter(screen, "CoinText"));
        Assert.Contains("KingPlinko: [KingPlinko #FFFFFFFF] at (0.00, 4.60, 1.00) turned 0; animator Jump x1", screen);

        Assert.Contains("Ball(Clone)", screens[landed + 18]);
        // With screens 0.1 s apart, the ball is still there about 1.8 s after landing and gone by
        // about 2.1 s.
        Assert.DoesNotContain("Ball(Clone)", screens[landed + 21]);
        // Two drops from 3 balls leave x01, and the last tap's ball is on the board.
        Assert.Equal("x01", Counter(screens[^1], "BallText"));
        Assert.Contains("Ball(Clone)", screens[^1]);
    }

    [Fact]
    public void WithNoBallsATouchMakesNoBallAndTheCounterShowsTheTimeToTheNext()
    {
        // Three drops, each given 8 s to finish, spend all 3 starting balls.
        string drops = string.Concat(Enumerable.Repeat("tap BallDrop; wait 8; ", 3));
        string[] screens = Screens(Play(InPlinko + drops + "tap BallDrop; screen"));
        // With no balls left, the counter shows a countdown of minutes and seconds just under an
        // hour instead of a count.
        Assert.Matches("BallText: \"59:5\\d\"", screens[0]);
        Assert.DoesNotContain("Ball(Clone)", screens[0]);
        Assert.DoesNotContain("BallDropPointer", screens[0]);
    }
}
