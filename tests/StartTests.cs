/*
 * Plays the start of the game through the text host: the intro on the first run only and the
 * carousel mode choice. It also covers the camera move into a scene, the top bar's counts and
 * buttons, pausing the music, and how bad commands are answered. Some tests call Play a second
 * time in the same folder, so the second run starts from the save the first one left.
 */
using Xunit;

public class StartTests : HostTest
{
    [Fact]
    public void TheFirstStartPlaysTheIntroIntoTheMainMenuAndTheNextSkipsIt()
    {
        // Waits of 2 and 4.5 s add up to the 6.5 s that InMenu takes to reach the menu.
        string[] first = Screens(Play("wait 2; screen; wait 4.5; screen"));
        Assert.StartsWith("Scene 0 Cutscene", first[0]);
        Assert.Contains("Cutscene: playing IntroAudio", first[0]);
        Assert.StartsWith("Scene 1 MainMenu, camera MainCam", first[1]);

        // On a later start the intro is skipped, and the menu is up within 1.5 s.
        string[] second = Screens(Play("screen; wait 1.5; screen"));
        Assert.DoesNotContain("IntroAudio", second[0]);
        Assert.StartsWith("Scene 1 MainMenu", second[1]);
    }

    [Fact]
    public void ASwipeOnTheCarouselChangesTheModeAndTheChoiceIsRemembered()
    {
        // Swipes right go Claw, Studio, Plinko and wrap back to Claw. A swipe left goes back to
        // Plinko.
        string[] screens = Screens(Play(InMenu + "screen; drag Carousel 60 0; screen; drag Carousel 60 0; screen; drag Carousel 60 0; screen; drag Carousel -60 0; screen"));
        Assert.Contains("ModeText: \"Claw\"", screens[0]);
        Assert.Contains("ModeText: \"Studio\"", screens[1]);
        Assert.Contains("ModeText: \"Plinko\"", screens[2]);
        Assert.Contains("ModeText: \"Claw\"", screens[3]);
        Assert.Contains("ModeText: \"Plinko\"", screens[4]);

        Assert.Contains("ModeText: \"Plinko\"", Play("wait 1.5; screen"));
    }

    [Fact]
    public void ATapOnTheInteractionAreaMovesTheCameraAndLoadsTheScene()
    {
        string[] screens = Screens(Play(InMenu + "tap InteractionArea; screen; wait 1.5; screen"));
        // Right after the tap the camera is still blending towards the claw view, and the mode
        // text is gone.
        Assert.StartsWith("Scene 1 MainMenu, camera ClawCam (blending)", screens[0]);
        Assert.DoesNotContain("ModeText", screens[0]);
        Assert.StartsWith("Scene 3 Claw", screens[1]);
    }

    [Fact]
    public void TheTopBarShowsTheCountsAndItsButtonsLoadTheirScenes()
    {
        string[] screens = Screens(Play(InMenu + "screen; click BallButton; wait 0.2; screen; click CoinButton; wait 0.2; screen; click HomeButton; wait 0.2; screen"));
        // A new save shows the 3 balls and 1 coin that CountTests starts from, and the home button
        // is hidden in the menu.
        Assert.Contains("BallText: \"x03\"", screens[0]);
        Assert.Contains("CoinText: \"x01\"", screens[0]);
        Assert.DoesNotContain("HomeButton", screens[0]);
        // The ball button opens Plinko and the coin button opens Claw, and the home button shows
        // outside the menu.
        Assert.StartsWith("Scene 4 Plinko", screens[1]);
        Assert.Contains("HomeButton", screens[1]);
        Assert.StartsWith("Scene 3 Claw", screens[2]);
        Assert.StartsWith("Scene 1 MainMenu", screens[3]);
    }

    [Fact]
    public void PauseAndResumePauseAndResumeTheMusic()
    {
        string[] screens = Screens(Play(InMenu + "pause; screen; resume; screen"));
        Assert.DoesNotContain("Music: playing", screens[0]);
        Assert.Contains("Music: playing DefaultTrack", screens[1]);
    }

    [Fact]
    public void ACommandThatCannotBeCarriedOutSaysSoAndTheGameGoesOn()
    {
        // Each bad command prints a message and the run goes on. Play also asserts that no engine
        // error was logged.
        string output = Play("tap Nothing; click HomeButton; wait x; wait 6.5; screen");
        Assert.Contains("Can't touch Nothing", output);
        Assert.Contains("Can't click HomeButton: it is hidden", output);
        Assert.Contains("Bad number: x", output);
        Assert.Contains("Scene 1 MainMenu", output);
    }
}
