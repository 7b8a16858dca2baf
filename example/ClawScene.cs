using UnityEngine;
using UnityEngine.UI;
using static Build;

internal static partial class Scenes
{
    // The machine, its floor's top at y = 0: the floor (z 0..2) between glass sides at x = +-2.6,
    // where the capsules rest in a row; the chute in front of it (z -1.5..0) over the collect
    // trigger; the claw above, starting over the chute; the controls on the front panel below. Two
    // cameras: front and top.
    private static void Claw()
    {
        CameraManager cameraManager = CameraRig("FrontCam", new Vector3(0, 1, -12), new Vector3(5, 0, 0), "TopCam", new Vector3(0, 10, 0), new Vector3(90, 0, 0));

        GameObject machine = Obj("ClawManager");
        Box("Floor", machine, new Vector3(0, -0.1f, 1), new Vector3(5.2f, 0.2f, 2), "Floor");
        GameObject glass = Obj("Glass", machine);
        glass.Add<BoxCollider>(("center", new Vector3(-3.1f, 4.5f, 1)), ("size", new Vector3(1, 9, 2)));
        glass.Add<BoxCollider>(("center", new Vector3(3.1f, 4.5f, 1)), ("size", new Vector3(1, 9, 2)));
        // five capsules dropped in a row along x: they part as they fall and rest side by side, each
        // within 0.1 of x = -2, -1, 0, 1, 2
        Collider spawnArea = Box("SpawnArea", machine, new Vector3(0, 8, 1), new Vector3(4, 0, 0), trigger: true).GetComponent<Collider>();
        Collider movementBounds = Box("MovementBounds", machine, new Vector3(0, 2.8f, 0.25f), new Vector3(5.2f, 1, 3.5f), trigger: true).GetComponent<Collider>();

        GameObject claw = Box("Claw", machine, new Vector3(0, 2.8f, -0.75f), new Vector3(0.6f, 0.3f, 0.6f), "ClawBase", layer: "Claw");
        claw.Add<Rigidbody>(("isKinematic", true));
        GameObject head = Box("ClawHead", claw, new Vector3(0, -0.9f, 0), new Vector3(0.2f, 0.4f, 0.2f), "ClawHead", trigger: true);
        head.Add<ClawHoldTrigger>(("layerMask", Mask("Claw Item")));

        GameObject coinSlot = Box("CoinSlot", machine, new Vector3(1.2f, -1, -1.8f), new Vector3(0.5f, 0.6f, 0.2f), "CoinSlot", layer: "Claw Controls");
        coinSlot.Add<Animator>();
        GameObject joystick = Box("Joystick", machine, new Vector3(-1.2f, -1, -1.8f), new Vector3(0.6f, 0.6f, 0.2f), "JoystickBase", layer: "Claw Controls");
        GameObject bone = Obj("JoystickBone", joystick, new Vector3(0, 0.3f, 0));
        Obj("JoystickKnob", bone, new Vector3(0, 0.4f, 0)).Add<MeshRenderer>().materials = new[] { new Material("JoystickKnob") };
        GameObject button = Box("ClawButton", machine, new Vector3(0, -1, -1.8f), new Vector3(0.5f, 0.5f, 0.2f), "ClawButton", layer: "Claw Controls");

        GameObject drop = Box("DropArea", machine, new Vector3(1.8f, 2.8f, -0.75f), new Vector3(0.64f, 0.34f, 0.64f), trigger: true);
        ClawController controller = claw.Add<ClawController>(
            ("clawBase", claw.transform),
            ("clawHead", head.transform),
            ("clawJoystick", joystick.Add<ClawJoystick>(("joystickBoneTransform", bone.transform), ("joystickPositions", new[]
            {
                // Idle, Forward, Backward, Left, Right: the knob leans the way the claw goes
                Vector3.zero, new Vector3(20, 0, 0), new Vector3(-20, 0, 0), new Vector3(0, 0, 20), new Vector3(0, 0, -20)
            }))),
            ("joystickBounds", joystick.GetComponent<Collider>()),
            ("buttonBounds", button.GetComponent<Collider>()),
            ("movementBounds", movementBounds),
            ("dropPoint", drop.transform));
        drop.Add<ClawDropTrigger>(("clawController", controller), ("layerMask", Mask("Claw")));
        Box("StartArea", machine, new Vector3(0, 2.8f, -0.75f), new Vector3(0.64f, 0.34f, 0.64f), trigger: true)
            .Add<ClawStartTrigger>(("clawController", controller), ("layerMask", Mask("Claw")));
        GameObject collect = Box("CollectTrigger", machine, new Vector3(0, -1.5f, -0.75f), new Vector3(5, 1, 1.5f), trigger: true);
        collect.Add<ClawCollectTrigger>(("layerMask", Mask("Claw Item")), ("audioSource", collect.Add<AudioSource>(("clip", Clip("Prize")))),
            ("particles", collect.Add<ParticleSystem>()));

        machine.Add<ClawManager>(
            ("clawController", controller),
            ("coinSlot", coinSlot.Add<ClawCoinSlot>()),
            ("coinSlotBounds", coinSlot.GetComponent<Collider>()),
            ("controlsLayerMask", Mask("Claw Controls")),
            ("spawnArea", spawnArea),
            ("itemCount", 5));

        GameObject canvas = Canvas("ClawCanvas");
        GameObject popup = Obj("NewInventoryItem", canvas, ui: true);
        NewInventoryItem newItem = popup.Add<NewInventoryItem>(("BGImage", popup.Add<Image>()), ("itemImage", Obj("ItemImage", popup, ui: true).Add<Image>()),
            ("itemName", Text("ItemName", popup)));
        Button("NewItemCloseButton", popup, newItem.hide);
        popup.SetActive(false);
        canvas.Add<ClawUI>(
            ("newInventoryItem", newItem),
            ("coinPointer", ClawPointer("CoinPointer", canvas, coinSlot.transform, 0)),
            ("joystickPointers", new[] { ClawPointer("JoystickPointer", canvas, joystick.transform, 0) }),
            ("buttonPointer", ClawPointer("ButtonPointer", canvas, button.transform, 0)),
            ("plinkoPointer", ClawPointer("PlinkoPointer", canvas, Program.Find("BallButton").transform, 1)),
            ("cameraToggleButton", Button("CameraToggleButton", canvas, cameraManager.ToggleCamera).gameObject));
        Tutorial(canvas,
            "Tap the coin slot to put a coin in the machine.",
            "Hold the joystick and drag it to move the claw.",
            "Press the button: the claw drops, grabs what it reaches and carries it to the chute.");

        Activate(machine, canvas);
    }

    // a hidden pointer above a control (type 0, through the camera) or a top bar button (type 1)
    private static Pointer ClawPointer(string name, GameObject canvas, Transform reference, int type)
    {
        GameObject pointer = Obj(name, canvas, ui: true);
        pointer.Add<Image>();
        pointer.SetActive(false);
        return pointer.Add<Pointer>(("referenceTransform", reference), ("type", type), ("initialOffset", new Vector2(0, 60)));
    }
}
