/*
 * Tests the claw machine scene from the outside. Each test builds a script of semicolon-separated
 * steps (taps, clicks, drags, waits and screen captures), runs it with Play and checks the text of
 * the captured screens, which Screens splits into one string per capture. Save changes a stored
 * value between two Play calls, and a later script that begins with Return sees what earlier runs
 * kept, such as the finished tutorial or the coin count. The helpers match the host's printed
 * lines, for example "Name: [Capsule ...] at (x, y, z)" and a "(not interactable)" suffix on
 * buttons that are locked.
 */
using System.Text.RegularExpressions;
using Xunit;

public class ClawTests : HostTest
{
    // a new player's first visit, from the main menu and through the tutorial's three pages
    private const string InClaw = InMenu + "tap InteractionArea; wait 3.5; click Tutorial; wait 1; click Tutorial; wait 1; click Tutorial; wait 1; ";
    // a coin in, the claw steered from its start over the chute to the middle capsule, the button pressed
    private const string Grab = "tap CoinSlot; drag Joystick 0 60 1.8; tap ClawButton; ";
    /// <summary>
    /// This is the home button's line when it is usable again: it ends at the newline, with no
    /// "(not interactable)" suffix, so it does not match while a round is running.
    /// </summary>
    private const string TopBarWorks = "HomeButton: image #FFFFFFFF; button\n";

    /// <summary>
    /// Counts listed objects whose bracketed part starts with Capsule, which is how capsules inside
    /// the machine appear on a screen. A full machine gives 5, and a grabbed prize leaves 4.
    /// </summary>
    private static int Capsules(string screen) => Regex.Matches(screen, @": \[Capsule ").Count;

    [Fact]
    public void TheFirstVisitShowsTheTutorialOnceAndTheMachineWaitsForIt()
    {
        // The first capture is taken on arrival, before any tutorial page is clicked. The second
        // is taken after all three pages, when the coin pointer takes the tutorial's place.
        string[] first = Screens(Play(InMenu + "tap InteractionArea; wait 3.5; screen; click Tutorial; wait 1; click Tutorial; wait 1; click Tutorial; wait 1; screen"));
        Assert.StartsWith("Scene 3 Claw, camera FrontCam", first[0]);
        Assert.Contains("TutorialText1", first[0]);
        Assert.DoesNotContain("CoinPointer", first[0]);
        Assert.DoesNotContain("Tutorial", first[1]);
        Assert.Contains("CoinPointer", first[1]);

        // A later run that starts with Return shows no tutorial and points at the coin slot at
        // once, so the finished tutorial is remembered.
        string again = Play(Return + "screen");
        Assert.DoesNotContain("Tutorial", again);
        Assert.Contains("CoinPointer", again);
    }

    [Fact]
    public void WithCoinsTheCoinPointerShowsAndWithoutThemThePlinkoPointer()
    {
        string with = Play(InClaw + "screen");
        Assert.Contains("CoinPointer", with);
        Assert.DoesNotContain("PlinkoPointer", with);
        // With the stored coin count set to 0, the next visit points to plinko rather than to the
        // coin slot.
        Save("CoinCount", 0);
        string without = Play(Return + "screen");
        Assert.Contains("PlinkoPointer", without);
        Assert.DoesNotContain("CoinPointer", without);
    }

    [Fact]
    public void ACoinInPlaysTheSlotLocksTheTopBarAndPointsAtTheControls()
    {
        string screen = Play(InClaw + "tap CoinSlot; screen");
        // The count drops from the visit's one coin to "x00", and the top bar stays locked while
        // the round runs.
        Assert.Contains("CoinText: \"x00\"", screen);
        Assert.Contains("CoinSlot: [CoinSlot #FFFFFFFF] at (1.20, -1.00, -1.80) turned 0; animator DepositTrigger x1", screen);
        Assert.Contains("HomeButton: image #FFFFFFFF; button (not interactable)", screen);
        Assert.Contains("BallButton: image #FFFFFFFF; button (not interactable)", screen);
        Assert.Contains("JoystickPointer", screen);
        Assert.Contains("ButtonPointer", screen);
        Assert.DoesNotContain("CoinPointer", screen);
    }

    [Fact]
    public void TheJoystickMovesTheClawWithinItsBoundsAndStandsUpAgain()
    {
        // The first drag, right for 1.05 s, moves the claw from x 0.00 to about 1.0. The far
        // longer drags, left for 6 s and then up for 5 s, stop at (-2.30, 2.80, 1.70), the edges
        // the claw keeps to. After each drag the knob is back at its upright position.
        string[] screens = Screens(Play(InClaw + "screen; tap CoinSlot; drag Joystick 60 0 1.05; screen; drag Joystick -60 0 6; drag Joystick 0 60 5; screen"));
        const string upright = "JoystickKnob: [JoystickKnob #FFFFFFFF] at (-1.20, -0.30, -1.80)";
        Assert.Contains("Claw: [ClawBase #FFFFFFFF] at (0.00, 2.80, -0.75)", screens[0]);
        Assert.Matches(@"Claw: .* at \(1\.0\d, 2\.80, -0\.75\)", screens[1]);
        Assert.Contains(upright, screens[1]);
        Assert.Contains("Claw: [ClawBase #FFFFFFFF] at (-2.30, 2.80, 1.70)", screens[2]);
        Assert.Contains(upright, screens[2]);
    }

    [Fact]
    public void TheButtonGrabsTheCapsuleBelowAndItFallsThroughTheChuteAsAPrize()
    {
        // Timeline after the button press: at 1.5 s the head is down at (0.00, 1.45, 1.00) with
        // WizardBear listed as its child, at 6 s the capsule count is 4 and the prize popup names
        // the bear while the top bar is still locked, and at 7.5 s the claw is back near its start
        // and the top bar works.
        string[] screens = Screens(Play(InClaw + "screen; " + Grab + "wait 1.5; screen; wait 4.5; screen; wait 1.5; screen"));
        Assert.Equal(5, Capsules(screens[0]));
        Assert.Matches(@"ClawHead: .* at \(0\.00, 1\.45, 1\.00\).*\n  WizardBear: \[Capsule", screens[1]);
        Assert.Equal(4, Capsules(screens[2]));
        Assert.Contains("NewInventoryItem: image #F8E26A99", screens[2]);
        Assert.Contains("ItemName: \"Wizard Bear\"", screens[2]);
        Assert.DoesNotContain(TopBarWorks, screens[2]);
        Assert.Matches(@"Claw: .* at \(0\.0\d, 2\.80, -0\.7\d\)", screens[3]);
        Assert.Contains(TopBarWorks, screens[3]);
    }

    [Fact]
    public void ThePopupHoldsTheMachineUntilItIsClosed()
    {
        Play(InClaw);
        Save("CoinCount", 2);
        // From 2 coins the grab spends one, leaving "x01". The coin tap made while the popup is
        // open spends nothing. Only after the close button is clicked does a tap spend the last
        // coin, giving "x00", and start a new round.
        string[] screens = Screens(Play(Return + Grab + "wait 7; tap CoinSlot; screen; click NewItemCloseButton; tap CoinSlot; screen"));
        Assert.Contains("ItemName", screens[0]);
        Assert.Contains("CoinText: \"x01\"", screens[0]);
        Assert.DoesNotContain("ItemName", screens[1]);
        Assert.Contains("CoinText: \"x00\"", screens[1]);
        Assert.Contains("JoystickPointer", screens[1]);
    }

    [Fact]
    public void ARoundThatGrabsNothingJustReturns()
    {
        // The claw is not steered, so the head drops to y 0.95 within 1 s and rises back to 1.90
        // by 2.5 s with all 5 capsules still in place and no popup.
        string[] screens = Screens(Play(InClaw + "tap CoinSlot; tap ClawButton; wait 1; screen; wait 1.5; screen"));
        Assert.Contains("ClawHead: [ClawHead #FFFFFFFF] at (0.00, 0.95, -0.75)", screens[0]);
        Assert.Contains("ClawHead: [ClawHead #FFFFFFFF] at (0.00, 1.90, -0.75)", screens[1]);
        Assert.Contains(TopBarWorks, screens[1]);
        Assert.Equal(5, Capsules(screens[1]));
        Assert.DoesNotContain("ItemName", screens[1]);
    }

    [Fact]
    public void TheCameraToggleSwitchesViewsAndHidesDuringTheBlend()
    {
        // During the 1.1 s blend the toggle button is hidden and the header says "blending".
        // Steering and paying still work from the top camera, and a second toggle returns to the
        // front camera.
        string[] screens = Screens(Play(InClaw + "click CameraToggleButton; screen; wait 1.1; screen; tap CoinSlot; drag Joystick 60 0 1.05; screen; click CameraToggleButton; wait 1.1; screen"));
        Assert.StartsWith("Scene 3 Claw, camera TopCam (blending)\n", screens[0]);
        Assert.DoesNotContain("CameraToggleButton", screens[0]);
        Assert.StartsWith("Scene 3 Claw, camera TopCam\n", screens[1]);
        Assert.Contains("CameraToggleButton", screens[1]);
        // the controls answer from the top too
        Assert.Contains("CoinText: \"x00\"", screens[2]);
        Assert.Matches(@"Claw: .* at \(1\.0\d, 2\.80, -0\.75\)", screens[2]);
        Assert.StartsWith("Scene 3 Claw, camera FrontCam\n", screens[3]);
    }

    [Fact]
    public void APrizeWonShowsInTheStudioInventory()
    {
        // After the prize popup is closed, the route goes home, turns the carousel to the studio,
        // walks through its two tutorial pages and opens the inventory. Item then reads the
        // WizardBear entry as owned 1 of 1.
        string screen = Play(InClaw + Grab + "wait 7; click NewItemCloseButton; click HomeButton; wait 1.5; drag Carousel 60 0; tap InteractionArea; wait 3.5; "
            + "click Tutorial; wait 1; click Tutorial; wait 1; click InventoryButton; wait 1; screen");
        Assert.Equal("Wizard Bear 1/1", Item(screen, "WizardBear"));
    }

    [Fact]
    public void TheRarityWeightedDrawNeverGivesADefaultItem()
    {
        string screen = Play(InClaw + "screen");
        // The two counts are equal, so every one of the five capsules in the machine is a
        // WizardBear.
        Assert.Equal(5, Capsules(screen));
        Assert.Equal(5, Regex.Matches(screen, @"  WizardBear: \[Capsule ").Count);
    }

    [Fact]
    public void ACoinIsSpentOnlyWhenOneIsThere()
    {
        Play(InClaw);
        Save("CoinCount", 2);
        // From 2 coins, the second of two quick taps lands while the first round runs and spends
        // nothing, so the screen shows "x01" and one DepositTrigger. The unsteered round is over
        // within 2.5 s, so the next tap spends the second coin, giving "x00" and two triggers. The
        // last tap, with no coins left, starts nothing, so no joystick pointer appears.
        string[] screens = Screens(Play(Return + "tap CoinSlot; tap CoinSlot; screen; tap ClawButton; wait 2.5; tap CoinSlot; tap ClawButton; wait 2.5; tap CoinSlot; screen"));
        Assert.Contains("CoinText: \"x01\"", screens[0]);
        Assert.Contains("animator DepositTrigger x1", screens[0]);
        Assert.Contains("CoinText: \"x00\"", screens[1]);
        Assert.Contains("animator DepositTrigger x2", screens[1]);
        Assert.DoesNotContain("JoystickPointer", screens[1]);
    }
}
