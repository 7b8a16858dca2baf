/*
 * Drives the studio through the text host and reads each Wizard Bear's colour, place and turn from
 * the printed screens. Most tests run as a debug build, so that two bears and every room item are
 * owned. InStudio swipes once to the Studio mode, enters it, and pages through the tutorial.
 * NewBear then takes a bear from the inventory into the middle of the room. Bears and Place turn a
 * screen into bear strings and coordinates. Item, from HostTest, reads a grid entry's name and
 * count. Tests that call Play again, after Return, check what the save kept.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StudioTests : HostTest
{
    // a new player's first visit, from the main menu and through the tutorial's two pages
    private const string InStudio = InMenu + "drag Carousel 60 0; tap InteractionArea; wait 3.5; click Tutorial; wait 1; click Tutorial; wait 1; ";
    // a new Wizard Bear, selected in the middle of the room
    private const string NewBear = "click InventoryButton; wait 1; click WizardBear; wait 1; ";

    // each Wizard Bear in the room: colour, place and turn, e.g. "#00FF00FF at (0.00, 0.50, 0.00) turned 0"
    private static string[] Bears(string screen)
    {
        // "WizardBear(Clone): [WizardBear #00FF00FF] at (0.00, 0.50, 0.00) turned 0" becomes
        // "#00FF00FF at (0.00, 0.50, 0.00) turned 0".
        return Regex.Matches(screen, @"WizardBear\(Clone\): \[WizardBear (.*)\](.*)").Select(m => m.Groups[1].Value + m.Groups[2].Value).ToArray();
    }

    private static float[] Place(string bear)
    {
        // Takes the text between the first "(" and the last ")" and splits it on ", ". The parts
        // are parsed with the invariant culture so "0.50" reads as one half in any locale. "(0.00,
        // 0.50, 1.20)" gives [0, 0.5, 1.2].
        return Regex.Match(bear, @"\((.*)\)").Groups[1].Value.Split(", ").Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void TheFirstVisitShowsTheTutorialPageByPageThenTheEditViewAndNeverAgain()
    {
        string[] first = Screens(Play(InMenu + "drag Carousel 60 0; tap InteractionArea; wait 3.5; screen; click Tutorial; wait 1; screen; click Tutorial; wait 1; screen"));
        Assert.StartsWith("Scene 2 Studio", first[0]);
        Assert.Contains("TutorialText1", first[0]);
        Assert.Contains("TutorialText2", first[1]);
        Assert.DoesNotContain("TutorialText1", first[1]);
        // The newline straight after "Edit" means the camera has settled, with no "(blending)"
        // suffix.
        Assert.StartsWith("Scene 2 Studio, camera Edit\n", first[2]);
        Assert.DoesNotContain("Tutorial", first[2]);
        Assert.Contains("InventoryButton", first[2]);

        // Return brings the player back into the studio the menu remembers, and the tutorial does
        // not come back.
        string[] again = Screens(Play(Return + "screen; click HomeButton; wait 1; screen"));
        Assert.DoesNotContain("Tutorial", again[0]);
        Assert.Contains("InventoryButton", again[0]);
        Assert.StartsWith("Scene 1 MainMenu", again[1]);
    }

    [Fact]
    public void TheInventoryOpensOnTrinketsAndEachFilterShowsItsCategory()
    {
        string[] screens = Screens(Play(InStudio + "click InventoryButton; wait 1; screen; click FlooringFilter; screen; click WallpaperFilter; screen; click MusicFilter; screen; click AllFilter; screen", debugBuild: true));
        string[] filters = { "TrinketsFilter", "FlooringFilter", "WallpaperFilter", "MusicFilter", "AllFilter" };
        for (int i = 0; i < filters.Length; i++)
        {
            // The filters were clicked in this order, so screen i must show filter i with the
            // highlight image.
            Assert.Contains(filters[i] + ": image #0000004C", screens[i]);
        }
        Assert.Equal("Wizard Bear 2/2", Item(screens[0], "WizardBear"));
        // The trinket filter hides flooring, so Item finds nothing and returns null.
        Assert.Null(Item(screens[0], "DefaultFlooring"));
        // The item in use gets "Selected" added to its name and shows no count.
        Assert.Equal(("Default Flooring Selected", "Dark Flooring"), (Item(screens[1], "DefaultFlooring"), Item(screens[1], "DefaultDark")));
        Assert.Null(Item(screens[1], "WizardBear"));
        Assert.Equal(("Default Wallpaper Selected", "Light Wallpaper"), (Item(screens[2], "DefaultWallpaper"), Item(screens[2], "DefaultLight")));
        Assert.Equal("Default Music Selected", Item(screens[3], "DefaultMusic"));
        Assert.All(new[] { "WizardBear", "DefaultLight", "DefaultWallpaper", "DefaultFlooring", "DefaultMusic", "DefaultDark" }, item => Assert.NotNull(Item(screens[4], item)));
    }

    [Fact]
    public void ChoosingAWizardBearClosesThePanelAndPutsItInTheRoomSelectedAndGreen()
    {
        string screen = Screens(Play(InStudio + NewBear + "screen", debugBuild: true))[0];
        Assert.DoesNotContain("TrinketsFilter", screen);
        // A new bear is selected, so it shows green, standing in the middle of the floor at height
        // 0.5 with no turn.
        Assert.Equal("#00FF00FF at (0.00, 0.50, 0.00) turned 0", Bears(screen).Single());
        Assert.All(new[] { "RotateLeftButton", "RotateRightButton", "PlaceButton", "RemoveButton", "CancelButton" }, button => Assert.Contains(button, screen));
        Assert.DoesNotContain("InventoryButton", screen);
    }

    [Fact]
    public void DraggingMovesTheItemOnTheFloorAndNeverOutOfTheRoom()
    {
        string[] screens = Screens(Play(InStudio + NewBear + "drag WizardBear 0 60; screen; drag WizardBear -150 0; screen", debugBuild: true));
        float[] moved = Place(Bears(screens[0]).Single()), far = Place(Bears(screens[1]).Single());
        // A drag of 60 upward moves the bear along z only. x stays 0 and the height stays 0.5.
        Assert.Equal(new[] { 0, 0.5f }, moved[..2]);
        Assert.True(moved[2] > 0.5f);
        Assert.Equal(new[] { 0.5f, moved[2] }, far[1..]);
        // A drag of 150 to the left would overshoot, so x ends between -1.5 and -0.5 while z stays
        // where the first drag left it.
        Assert.InRange(far[0], -1.5f, -0.5f);
    }

    [Fact]
    public void TheRotateButtonsTurnTheItemBy45Degrees()
    {
        string[] screens = Screens(Play(InStudio + NewBear + "click RotateLeftButton; screen; click RotateRightButton; click RotateRightButton; screen", debugBuild: true));
        Assert.EndsWith("turned 45", Bears(screens[0]).Single());
        // Left adds 45, and two rights take away 90: 45 − 90 = −45, shown as 315.
        Assert.EndsWith("turned 315", Bears(screens[1]).Single());
    }

    [Fact]
    public void PlacingAnItemLowersItsCount()
    {
        string[] screens = Screens(Play(InStudio + NewBear + "click PlaceButton; screen; click InventoryButton; wait 1; screen", debugBuild: true));
        // A placed bear turns white, and the place button goes away.
        Assert.Equal("#FFFFFFFF at (0.00, 0.50, 0.00) turned 0", Bears(screens[0]).Single());
        Assert.DoesNotContain("PlaceButton", screens[0]);
        // One of the two bears is placed, so the grid shows 1 of 2.
        Assert.Equal("Wizard Bear 1/2", Item(screens[1], "WizardBear"));
    }

    [Fact]
    public void ASecondItemOnTheFirstTurnsRedAndCannotBePlacedUntilMovedOff()
    {
        string[] screens = Screens(Play(InStudio + NewBear + "click PlaceButton; " + NewBear + "click PlaceButton; screen; drag WizardBear 0 80; click PlaceButton; screen", debugBuild: true));
        // The second bear, dropped on the first, shows red and the place button stays. After it is
        // dragged 80 off, placing works and both bears are white.
        Assert.Equal(new[] { "#FFFFFFFF at (0.00, 0.50, 0.00) turned 0", "#FF0000FF at (0.00, 0.50, 0.00) turned 0" }, Bears(screens[0]));
        Assert.Contains("PlaceButton", screens[0]);
        Assert.All(Bears(screens[1]), bear => Assert.StartsWith("#FFFFFFFF", bear));
        Assert.DoesNotContain("PlaceButton", screens[1]);
    }

    [Fact]
    public void RemoveStowsAPlacedItemBackIntoTheInventory()
    {
        string[] screens = Screens(Play(InStudio + NewBear + "click PlaceButton; tap WizardBear; screen; click RemoveButton; click InventoryButton; wait 1; screen", debugBuild: true));
        // Tapping a placed bear selects it again, shown green.
        Assert.StartsWith("#00FF00FF", Bears(screens[0]).Single());
        Assert.Empty(Bears(screens[1]));
        Assert.Equal("Wizard Bear 2/2", Item(screens[1], "WizardBear"));
        // A removed bear is also gone after the next start.
        Assert.Empty(Bears(Play(Return + "screen")));
    }

    [Fact]
    public void CancelPutsAMovedItemBackWhereItWas()
    {
        string[] screens = Screens(Play(InStudio + NewBear + "click PlaceButton; drag WizardBear 0 60; click RotateLeftButton; screen; click CancelButton; screen", debugBuild: true));
        Assert.DoesNotContain("(0.00, 0.50, 0.00) turned 0", Bears(screens[0]).Single());
        // Cancel undoes both the drag and the turn, back to the placed spot with the bear
        // deselected.
        Assert.Equal("#FFFFFFFF at (0.00, 0.50, 0.00) turned 0", Bears(screens[1]).Single());
    }

    [Fact]
    public void WallpaperFlooringAndMusicChangeTheRoomAtOnceAndAreRemembered()
    {
        string[] screens = Screens(Play(InStudio + "click InventoryButton; wait 1; click WallpaperFilter; click DefaultLight; click FlooringFilter; click DefaultDark; screen; click MusicFilter; click DefaultMusic; screen", debugBuild: true));
        // The room model lists the wallpaper first, then the flooring.
        Assert.Contains("StudioModel: [DefaultLight #FFFFFFFF, DefaultDark #FFFFFFFF]", screens[0]);
        Assert.Equal(("Dark Flooring Selected", "Default Flooring"), (Item(screens[0], "DefaultDark"), Item(screens[0], "DefaultFlooring")));
        Assert.Contains("Music: playing DefaultMusic", screens[1]);
        Assert.Equal("Default Music Selected", Item(screens[1], "DefaultMusic"));

        string[] later = Screens(Play("wait 1.5; screen; tap InteractionArea; wait 4; click InventoryButton; wait 1; click WallpaperFilter; screen"));
        // The main menu plays its own track. The chosen studio music comes back on entering the
        // studio.
        Assert.Contains("Music: playing DefaultTrack", later[0]);
        Assert.Contains("StudioModel: [DefaultLight #FFFFFFFF, DefaultDark #FFFFFFFF]", later[1]);
        Assert.Contains("Music: playing DefaultMusic", later[1]);
        Assert.Equal("Light Wallpaper Selected", Item(later[1], "DefaultLight"));
    }

    [Fact]
    public void PlacedItemsStayWhereTheyWereAndTurnedAfterLeavingOrARestart()
    {
        string[] screens = Screens(Play(InStudio + NewBear + "drag WizardBear 60 60; click RotateLeftButton; click PlaceButton; screen; click HomeButton; " + Return + "screen", debugBuild: true));
        string bear = Bears(screens[0]).Single();
        Assert.EndsWith("turned 45", bear);
        // The bear was dragged off the middle and turned 45 before being placed.
        Assert.DoesNotContain("(0.00, 0.50, 0.00)", bear);
        Assert.Equal(bear, Bears(screens[1]).Single());
        // The same bear string must come back both after the home button and after a new start.
        Assert.Equal(bear, Bears(Play(Return + "screen")).Single());
    }
}
