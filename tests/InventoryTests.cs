/*
 * Tests InventoryManager against its save, and covers a small dropdown example. Each test builds a
 * fresh manager with a particle prefab set in its effect field. The tests check the first-run
 * defaults, the full set granted to a debug build, and placed items kept across Restart. They also
 * check the limits on how many items can be placed and which category each setter accepts. One
 * test loads the real scenes and checks where the inventory panel comes to rest after it opens.
 */
using System;
using System.Collections.Generic;
using MagicKlaw;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class InventoryTests : World
{
    private static InventoryManager StartInventory()
    {
        // The effect prefab is set as a field before the object activates, because Build assigns
        // fields while the object is inactive.
        return Build<InventoryManager>(("LegendaryStudioEffectPrefab", Engine.CreatePrefab("Effect", typeof(ParticleSystem))));
    }

    [Fact]
    public void FirstRunGivesTheDefaultItemsAndSetsThem()
    {
        InventoryManager inventory = StartInventory();

        OrganizedInventoryCount counts = inventory.GetCurrentInventory();
        Assert.Equal(new ItemCount(0, 1), counts[ItemCategory.Wallpaper][ItemType.DefaultWallpaper]);
        Assert.Equal(new ItemCount(0, 1), counts[ItemCategory.Flooring][ItemType.DefaultFlooring]);
        Assert.Equal(new ItemCount(0, 1), counts[ItemCategory.Music][ItemType.DefaultMusic]);
        // The three default items are the only categories a first run holds.
        Assert.Equal(3, counts.Count);
        Assert.Equal(ItemType.DefaultWallpaper, inventory.currentWallpaper);
        Assert.Equal(ItemType.DefaultFlooring, inventory.currentFlooring);
        Assert.Equal(ItemType.DefaultMusic, inventory.currentMusic);
    }

    [Fact]
    public void ADebugBuildGetsEveryItemAndASecondWizardBear()
    {
        // The flag is set before the manager starts, so its start-up sees a debug build.
        Debug.isDebugBuild = true;
        OrganizedInventoryCount counts = StartInventory().GetCurrentInventory();

        // The second number of an ItemCount is its total, and a debug build holds two Wizard
        // Bears.
        Assert.Equal(2, counts[ItemCategory.Trinket][ItemType.WizardBear].total);
        foreach (ItemType type in Enum.GetValues<ItemType>())
        {
            // Every ItemType value must appear under some category.
            Assert.Contains(counts.Values, category => category.ContainsKey(type));
        }
    }

    [Fact]
    public void InventoryAndPlacedItemsSurviveASaveAndALoad()
    {
        InventoryManager inventory = StartInventory();
        inventory.AddItemToInventory(ItemType.WizardBear);
        inventory.SetFlooring(ItemType.DefaultFlooring);
        StudioItemData bear = inventory.CreateStudioItem(ItemType.WizardBear);
        bear.transform.localPosition = new Vector3(1, 0, 2);
        bear.transform.Rotate(0, 45, 0);
        inventory.PlaceItem(bear);

        Restart();
        inventory = StartInventory();
        Dictionary<ItemType, List<StudioItemData>> placed = inventory.LoadStudioItems();

        // Assert.Single both checks that there is exactly one bear and returns it.
        StudioItemData loaded = Assert.Single(placed[ItemType.WizardBear]);
        Assert.Equal(new Vector3(1, 0, 2), loaded.transform.localPosition);
        // The turn is compared to three decimal places, since a read-back Euler angle may differ
        // slightly from 45.
        Assert.Equal(45, loaded.transform.localEulerAngles.y, 3);
        Assert.True(loaded.GetPlaced());
        // After one bear is placed, its count reads (1, 1).
        Assert.Equal(new ItemCount(1, 1), inventory.GetCurrentInventory()[ItemCategory.Trinket][ItemType.WizardBear]);

        // a second load replaces the bear in the scene
        inventory.LoadStudioItems();
        // One frame passes before the scene roots are counted. By then the second load must leave
        // exactly one object with the bear's name.
        Frames(1);
        Assert.Single(Engine.roots.FindAll(root => root.name == loaded.name));
    }

    [Fact]
    public void TheInventoryPanelOpensBackToItsPlaceOnTheStudioCanvas()
    {
        Scenes.Register();
        // The game is entered through the Cutscene scene, as a real start enters it, and the
        // studio is then loaded from there.
        SceneManager.Load((int)GameManager.Scene.Cutscene);
        Frames(1);
        GameManager.Instance.LoadStudioScene();
        // 120 frames give the studio scene time to load before the panel is looked up.
        Frames(120);
        RectTransform panel = (RectTransform)Program.Find("InventoryPanel").transform;

        panel.GetComponent<InventoryPanel>().OpenPanel();
        Frames(60);
        // After 60 frames the opened panel's anchored y must be back at 0, to three decimals.
        Assert.Equal(0, panel.anchoredPosition.y, 3);
    }

    [Fact]
    public void AnItemCannotBePlacedMoreTimesThanItIsOwned()
    {
        InventoryManager inventory = StartInventory();
        inventory.AddItemToInventory(ItemType.WizardBear);
        inventory.PlaceItem(inventory.CreateStudioItem(ItemType.WizardBear));

        // The only bear owned is already placed, so a second one is refused.
        Assert.Throws<ArgumentException>(() => inventory.CreateStudioItem(ItemType.WizardBear));
        // DefaultLight is not among the first-run defaults, so it cannot be created either.
        Assert.Throws<ArgumentException>(() => inventory.CreateStudioItem(ItemType.DefaultLight));
    }

    [Fact]
    public void WallpaperFlooringAndMusicTakeOnlyTheirCategory()
    {
        InventoryManager inventory = StartInventory();

        // SetFlooring returns the instantiated object, which carries Unity's "(Clone)" suffix.
        Assert.Equal("DefaultDark(Clone)", inventory.SetFlooring(ItemType.DefaultDark).name);
        Assert.Throws<ArgumentException>(() => inventory.SetWallpaper(ItemType.DefaultDark));
        Assert.Throws<ArgumentException>(() => inventory.SetMusic(ItemType.WizardBear));
        // The two rejected calls leave the flooring chosen before them.
        Assert.Equal(ItemType.DefaultDark, inventory.currentFlooring);
    }
}

public class DropdownTests : World
{
    [Theory]
    [InlineData(1, "Selected values:\n2 - 1")]
    [InlineData(-1, "Error: Please make a selection")]
    public void TheButtonShowsBothValuesOrTheError(int placeholderValue, string shown)
    {
        // With a placeholder value of 1 both values are shown, as in "2 - 1". With -1 the error
        // text comes back instead.
        Assert.Equal(shown, DropdownExample.Run(2, placeholderValue));
    }
}
