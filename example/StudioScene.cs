using UnityEngine;
using UnityEngine.UI;
using static Build;

internal static partial class Scenes
{
    // the room that the player decorates: a view and an edit camera, the room with its floor and the
    // placement parent, the item controls, the inventory panel and the tutorial
    private static void Studio()
    {
        CameraManager cameraManager = CameraRig("View", new Vector3(0, 1.5f, -7), new Vector3(5, 0, 0), "Edit", new Vector3(0, 7, -5), new Vector3(55, 0, 0));

        // the room's inside, which a moved item may not leave
        GameObject studio = Obj("StudioManager");
        StudioController controller = studio.Add<StudioController>(
            ("movementBounds", Box("MovementBounds", studio, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4), trigger: true).GetComponent<Collider>()));

        GameObject canvas = Canvas("StudioCanvas");
        Button outsideBounds = Button("OutsideBounds", canvas, null);
        GameObject panel = Obj("InventoryPanel", canvas, ui: true);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(416, 450);
        InventoryFilter filter = panel.Add<InventoryFilter>();
        GameObject[] filters =
        {
            Button("TrinketsFilter", panel, filter.FilterTrinkets).gameObject,
            Button("FlooringFilter", panel, filter.FilterFlooring).gameObject,
            Button("WallpaperFilter", panel, filter.FilterWallpaper).gameObject,
            Button("MusicFilter", panel, filter.FilterMusic).gameObject,
            Button("AllFilter", panel, filter.FilterAll).gameObject
        };
        GameObject gridItem = Prefab("InventoryGridItem", typeof(RectTransform));
        InventoryGridItem grid = gridItem.Add<InventoryGridItem>(("bg", gridItem.Add<Image>()), ("img", Obj("ItemImage", gridItem, ui: true).Add<Image>()),
            ("nameText", Text("NameText", gridItem)), ("countText", Text("CountText", gridItem)));
        gridItem.Add<Button>().onClick.AddListener(grid.onTap);
        InventoryPanel inventoryPanel = panel.Add<InventoryPanel>(("filterButtons", filters), ("outsideBounds", outsideBounds.gameObject),
            ("inventoryContentPanel", Obj("InventoryContent", panel, ui: true)), ("itemPanel", gridItem));
        Set(filter, "inventoryPanel", inventoryPanel);
        outsideBounds.onClick.AddListener(inventoryPanel.ClosePanel);

        canvas.Add<StudioUI>(("inventoryPanel", inventoryPanel),
            ("cameraToggleButton", Button("CameraToggleButton", canvas, cameraManager.ToggleCamera).gameObject),
            ("inventoryButton", Button("InventoryButton", canvas, inventoryPanel.OpenPanel).gameObject),
            ("rotateButtons", new[] { Button("RotateLeftButton", canvas, controller.RotateLeftSelectedObject).gameObject, Button("RotateRightButton", canvas, controller.RotateRightSelectedObject).gameObject }),
            ("placeButton", Button("PlaceButton", canvas, controller.PlaceSelectedObject).gameObject),
            ("removeButton", Button("RemoveButton", canvas, controller.StowSelectedObject).gameObject),
            ("cancelButton", Button("CancelButton", canvas, controller.CancelPlacement).gameObject));
        Tutorial(canvas, "Welcome to your studio! Decorate it with the prizes you win.",
            "Open the inventory to choose an item, drag it on the floor, then place it.");

        // after the canvas, so that a grid item is found before a placed item of the same name;
        // the floor reaches under the walls, past the movement bounds
        GameObject room = Obj("StudioModel");
        room.Add<MeshRenderer>().materials = new[] { new Material("Wallpaper"), new Material("Flooring") };
        Box("Floor", room, new Vector3(0, -0.05f, 0), new Vector3(5, 0.1f, 5), layer: "Floor");
        // an item's model is centred on its parent, so the placement parent sits half a unit up
        studio.Add<StudioManager>(("inventoryPanel", inventoryPanel), ("studioController", controller), ("studioModel", room.Add<StudioModel>()),
            ("placementTransform", Obj("Placement", room, new Vector3(0, 0.5f, 0)).transform), ("floorLayerMask", Mask("Floor")));

        Activate(studio, room, canvas);
    }
}
