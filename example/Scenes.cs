using System;
using System.Collections.Generic;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

// The scenes of the build, by build index, made in code as Unity's scene files would make them.
internal static partial class Scenes
{
    internal static void Register()
    {
        string[] layers = { "Floor", "Studio Item", "Ball Drop", "Interaction Area", "Claw", "Claw Item", "Claw Controls" };
        for (int i = 0; i < layers.Length; i++)
        {
            LayerMask.names[6 + i] = layers[i];
        }
        SceneManager.builders[(int)GameManager.Scene.Cutscene] = Cutscene;
        SceneManager.builders[(int)GameManager.Scene.MainMenu] = MainMenu;
        SceneManager.builders[(int)GameManager.Scene.Studio] = Studio;
        SceneManager.builders[(int)GameManager.Scene.Claw] = Claw;
        SceneManager.builders[(int)GameManager.Scene.Plinko] = Plinko;
    }

    // the persistent GameManager with its managers and the top bar, then the intro
    private static void Cutscene()
    {
        GameObject game = Obj("GameManager");
        GameManager gameManager = game.Add<GameManager>(("updateTimerInterval", 1f));
        Obj("InventoryManager", game).Add<InventoryManager>(
            ("CapsulePrefab", Capsule()),
            ("LegendaryCapsuleEffectPrefab", Prefab("LegendaryCapsuleEffect", typeof(ParticleSystem))),
            ("LegendaryStudioEffectPrefab", Prefab("LegendaryStudioEffect", typeof(ParticleSystem))));
        GameObject audio = Obj("AudioManager", game);
        audio.Add<AudioManager>(
            ("currMusicAudio", Sound("Music", audio, null, loop: true)),
            ("buttonClickAudio", Sound("ClickSound", audio, Clip("Click"))),
            ("swipeAudio", Sound("SwipeSound", audio, Clip("Swipe"))),
            ("defaultMusicClip", Clip("DefaultTrack")));
        Obj("InputManager", game).Add<InputManager>();
        Obj("TutorialManager", game).Add<TutorialManager>(
            ("scenesWithTutorials", new List<GameManager.Scene> { GameManager.Scene.Studio, GameManager.Scene.Claw, GameManager.Scene.Plinko }));

        GameObject ui = Canvas("PersistentUI", game);
        PersistentUI persistentUI = ui.Add<PersistentUI>();
        persistentUI.homeButton = Button("HomeButton", ui, gameManager.LoadMainMenuScene).gameObject;
        persistentUI.homeButton.SetActive(false);
        persistentUI.resourceGroup = Obj("ResourceGroup", ui, ui: true);
        Button ballButton = Button("BallButton", persistentUI.resourceGroup, persistentUI.OnBallButtonClick);
        persistentUI.ballText = Text("BallText", ballButton.gameObject);
        Button coinButton = Button("CoinButton", persistentUI.resourceGroup, persistentUI.OnCoinButtonClick);
        persistentUI.coinText = Text("CoinText", coinButton.gameObject);
        persistentUI.loadingScreen = Obj("LoadingScreen", ui, ui: true);
        persistentUI.loadingScreen.Add<Image>();
        Obj("LoadingWheel", persistentUI.loadingScreen, ui: true).Add<LoadingWheel>();
        persistentUI.loadingScreen.SetActive(false);

        GameObject cutsceneObject = Obj("Cutscene");
        cutsceneObject.Add<AudioSource>(("clip", Clip("IntroAudio", 5)));
        PlayableDirector director = cutsceneObject.Add<PlayableDirector>(("duration", 3.0));
        GameObject canvas = Canvas("CutsceneCanvas");
        GameObject panel = Obj("TransitionPanel", canvas, ui: true);
        panel.Add<Image>(("color", Color.black));
        Cutscene cutscene = cutsceneObject.Add<Cutscene>(("playableDirector", director), ("transitionPanel", panel.Add<CanvasGroup>()));
        // what the Timeline's signal does at its end
        director.stopped += _ => cutscene.cutsceneEnded();

        Activate(game, canvas, cutsceneObject);
    }

    // a capsule of the claw machine, which holds its item's model
    private static GameObject Capsule()
    {
        GameObject capsule = Prefab("Capsule", typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer));
        capsule.layer = Layer("Claw Item");
        capsule.GetComponent<MeshRenderer>().materials = new[] { new Material("Capsule") };
        return capsule;
    }

    private static void MainMenu()
    {
        Camera main = MainCamera();

        GameObject carousel = Obj("Carousel");
        GameObject circle = Obj("CarouselCircle", carousel);
        Box("ClawOption", circle, Vector3.zero, Vector3.one, "ClawMachine");
        GameObject studioOption = Obj("StudioOption", circle);
        GameObject room = Obj("StudioModel", studioOption);
        room.Add<MeshRenderer>().materials = new[] { new Material("Wallpaper"), new Material("Flooring") };
        StudioModel studioModel = room.Add<StudioModel>();
        GameObject front = Obj("StudioModelFront", studioOption);
        front.Add<MeshRenderer>().materials = new[] { new Material("StudioFront") };
        front.Add<StudioModelFront>(("transparent", new[] { new Material("StudioFrontTransparent") }));
        Box("PlinkoOption", circle, Vector3.zero, Vector3.one, "PlinkoBoard");
        GameObject pivot = Obj("CameraPivot", carousel);
        CinemachineCamera mainCam = VirtualCamera("MainCam", pivot, new Vector3(0, 2, -8), new Vector3(14, 0, 0));
        CarouselCircle carouselCircle = circle.Add<CarouselCircle>(("placementRadius", 3f), ("cameraRotationPoint", pivot));
        carousel.Add<CarouselMenu>(("caroCircle", carouselCircle), ("swipeDeadZone", 20f), ("interactionAreaLayerMask", Mask("Interaction Area")));
        GameObject interactionArea = Box("InteractionArea", null, Vector3.zero, new Vector3(4, 3, 4), layer: "Interaction Area");

        GameObject cameras = Obj("Cameras");
        List<CinemachineCamera> views = new List<CinemachineCamera>
        {
            mainCam,
            VirtualCamera("ClawCam", cameras, new Vector3(0, 1, -5), new Vector3(10, 0, 0)),
            VirtualCamera("PlinkoCam", cameras, new Vector3(-4.2f, 1, 2.4f), new Vector3(10, 120, 0)),
            VirtualCamera("StudioCam", cameras, new Vector3(4.2f, 1, 2.4f), new Vector3(10, -120, 0))
        };
        GameObject cameraManager = Obj("CameraManager");
        cameraManager.Add<CameraManager>(("brain", main.GetComponent<CinemachineBrain>()), ("cameras", views));

        GameObject canvas = Canvas("MenuCanvas");
        GameObject label = Obj("ModeLabel", canvas, ui: true);
        GameObject menu = Obj("MainMenuManager");
        menu.Add<MainMenuManager>(("modeText", Text("ModeText", label)), ("studioModel", studioModel));
        GameObject panel = Obj("TransitionPanel", canvas, ui: true);
        panel.Add<Image>(("color", Color.black));
        panel.Add<CanvasGroup>();
        panel.Add<MainMenuTransitionPanel>();
        Obj("Version", canvas, ui: true).Add<GameVersionTextSetter>().versionText = Text("VersionText", canvas);

        Activate(main.gameObject, cameras, cameraManager, menu, carousel, interactionArea, canvas);
    }
}
