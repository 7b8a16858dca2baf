using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

internal static partial class Scenes
{
    // The board in the plane z = 0 before a fixed camera: the drop area on top, seven rows of pegs,
    // and seven slots between dividers on the floor, each divider under a peg of the last row.
    private static void Plinko()
    {
        GameObject camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
        camera.tag = "MainCamera";
        camera.Add<Camera>();

        GameObject ball = Prefab("Ball", typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer));
        ball.tag = "Ball";
        ball.GetComponent<Rigidbody>().useGravity = false;
        ball.GetComponent<SphereCollider>().radius = 0.15f;
        ball.GetComponent<MeshRenderer>().materials = new[] { new Material("Ball") };
        GameObject valueText = Prefab("ValueText", typeof(RectTransform), typeof(TextMeshProUGUI), typeof(TextRelativeToWorld));
        Set(valueText.GetComponent<TextRelativeToWorld>(), "textBox", valueText.GetComponent<TMP_Text>());

        GameObject board = Obj("Board");
        Box("LeftWall", board, new Vector3(-2.25f, 0, 0), new Vector3(0.3f, 9, 1), "Wall");
        Box("RightWall", board, new Vector3(2.25f, 0, 0), new Vector3(0.3f, 9, 1), "Wall");
        Box("Floor", board, new Vector3(0, -4.3f, 0), new Vector3(4.8f, 0.6f, 1), "Floor");
        Material hitMaterial = new Material("PegHit");
        int pegs = 0;
        for (int row = 0; row < 7; row++)
        {
            for (int i = 0; i < 6 - row % 2; i++)
            {
                GameObject peg = Obj("Peg" + ++pegs, board, new Vector3(-1.5f + 0.3f * (row % 2) + 0.6f * i, 2.6f - 0.9f * row, 0));
                Obj("PegModel", peg).Add<MeshRenderer>().materials = new[] { new Material("Peg") };
                peg.Add<SphereCollider>(("radius", 0.08f));
                peg.Add<HitRod>(("plinkoRodSFX", peg.Add<AudioSource>(("clip", Clip("PegHit", 0.3f)))), ("hitMaterial", hitMaterial));
            }
        }

        GameObject king = Obj("KingPlinko", board, new Vector3(0, 4.6f, 1));
        king.Add<MeshRenderer>().materials = new[] { new Material("KingPlinko") };
        Animator kingAnimator = king.Add<Animator>();
        BallCatchTrigger[] slots = new BallCatchTrigger[7];
        for (int i = 0; i < 7; i++)
        {
            if (i > 0)
            {
                Box("Divider" + i, board, new Vector3(-2.1f + 0.6f * i, -3.4f, 0), new Vector3(0.06f, 1.2f, 1), "Divider");
            }
            GameObject slot = Box("Slot" + (i + 1), board, new Vector3(-1.8f + 0.6f * i, -3.6f, 0), new Vector3(0.5f, 0.6f, 1), trigger: true);
            slots[i] = slot.Add<BallCatchTrigger>(
                ("collectSFX", slot.Add<AudioSource>(("clip", Clip("SlotCollect")))),
                ("particles", slot.Add<ParticleSystem>()),
                ("kingPlinkoAnimator", kingAnimator));
        }

        // the tap area, its front face on the board's plane, where a new ball is held
        GameObject ballDrop = Box("BallDrop", board, new Vector3(0, 3.6f, 0.5f), new Vector3(3.9f, 1, 1), trigger: true, layer: "Ball Drop");
        Transform dropPoint = Obj("DropPoint", ballDrop).transform;
        ballDrop.Add<BallDrop>(("BallDropPoint", dropPoint));

        GameObject ui = Canvas("PlinkoUI");
        GameObject manager = Obj("PlinkoManager");
        manager.Add<PlinkoManager>(
            ("BallPrefab", ball),
            ("CollectionTextPrefab", valueText),
            ("canvas", ui.GetComponent<Canvas>()),
            ("ballDropLayerMask", Mask("Ball Drop")),
            ("ballCatchTriggers", slots));
        ui.Add<PlinkoUI>(
            ("ballDropPointer", DropPointer("BallDropPointer", ui, dropPoint, new Vector2(0, 90), 5)),
            ("ballDropOutline", DropPointer("BallDropOutline", ui, ballDrop.transform, Vector2.zero, 0)));
        Tutorial(ui,
            "Touch the top of the board to hold a ball there, and drag it where you want it.",
            "Let go to drop it. The slot it lands in gives its coins, for the claw machine.");

        Activate(camera, manager, board, ui);
    }

    // a bouncing marker over a place on the board
    private static Pointer DropPointer(string name, GameObject canvas, Transform reference, Vector2 offset, float amplitude)
    {
        GameObject pointer = Obj(name, canvas, ui: true);
        pointer.Add<Image>();
        return pointer.Add<Pointer>(("referenceTransform", reference), ("initialOffset", offset), ("amplitude", amplitude));
    }
}
