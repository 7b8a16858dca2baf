using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// What Unity's player does on the phone: starts the game at build index 0, runs its frames and
// feeds the touch screen, here from typed commands.
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "--dropdown-sample")
        {
            Console.WriteLine(DropdownExample.Run(int.Parse(args[1]), int.Parse(args[2])));
            return 0;
        }
        Run(Console.In, args.Contains("--debug-build"));
        return 0;
    }

    public static void Run(TextReader input, bool debugBuild)
    {
        Engine.Reset();
        Debug.isDebugBuild = debugBuild;
        Scenes.Register();
        SceneManager.Load(0);
        Engine.Step();

        string line;
        while (!Engine.quitRequested && (line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                string problem = Command(words);
                if (problem != null)
                {
                    Console.WriteLine(problem);
                }
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }
        GameManager.Instance.quit();
        Engine.Quit();
    }

    // Carries out one command; says why when it cannot.
    private static string Command(string[] words)
    {
        string[] args = words.Skip(1).ToArray();
        switch (words[0])
        {
            case "tap" when args.Length == 1 || args.Length == 2:
                return Touch(args, args.Length, 0, 0, 2 / 60f);
            case "drag" when args.Length >= 3 && args.Length <= 5:
                int at = args.Length == 3 || (args.Length == 4 && !IsNumber(args[0])) ? 1 : 2;
                float seconds = 0.5f;
                if (args.Length > at + 2 && !float.TryParse(args[at + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    return $"Bad number: {args[at + 2]}";
                }
                if (!IsNumber(args[at]) || !IsNumber(args[at + 1]))
                {
                    return $"Bad numbers: {args[at]} {args[at + 1]}";
                }
                return Touch(args, at, Number(args[at]), Number(args[at + 1]), seconds);
            case "click" when args.Length == 1:
                return Click(args[0]);
            case "wait" when args.Length == 1:
                if (!IsNumber(args[0]) || Number(args[0]) < 0)
                {
                    return $"Bad number: {args[0]}";
                }
                Frames((int)Math.Round(Number(args[0]) * 60));
                return null;
            case "pause" when args.Length == 0:
                Engine.Broadcast("OnApplicationFocus", false);
                Engine.Broadcast("OnApplicationPause", true);
                return null;
            case "resume" when args.Length == 0:
                Engine.Broadcast("OnApplicationPause", false);
                Engine.Broadcast("OnApplicationFocus", true);
                return null;
            case "screen" when args.Length == 0:
                Screen();
                return null;
            default:
                return $"Unknown command: {string.Join(' ', words)} (tap, drag, click, wait, pause, resume, screen, quit)";
        }
    }

    private static bool IsNumber(string word) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _);

    private static float Number(string word) => float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);

    private static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.quitRequested; i++)
        {
            Engine.Step();
        }
    }

    // Touches at a named object or a pixel, moves by the offset within the first tenth of a second,
    // holds until the seconds have passed, and lets go on the frame after.
    private static string Touch(string[] args, int placeWords, float dx, float dy, float seconds)
    {
        Vector2 start;
        if (placeWords == 2)
        {
            if (!IsNumber(args[0]) || !IsNumber(args[1]))
            {
                return $"Bad numbers: {args[0]} {args[1]}";
            }
            start = new Vector2(Number(args[0]), Number(args[1]));
        }
        else
        {
            GameObject target = Find(args[0]);
            if (target == null || !target.activeInHierarchy)
            {
                return $"Can't touch {args[0]}: no such object on screen";
            }
            if (Camera.main == null)
            {
                return "Can't touch: no camera";
            }
            Collider collider = target.GetComponent<Collider>();
            start = Camera.main.WorldToScreenPoint(collider != null ? collider.bounds.center : target.transform.position);
        }
        int frames = Math.Max(1, (int)Math.Round(seconds * 60));
        Engine.pointerDown = true;
        for (int i = 0; i < frames && !Engine.quitRequested; i++)
        {
            float moved = Math.Min(1, i / 6f);
            Engine.pointerPosition = start + new Vector2(dx, dy) * moved;
            Engine.Step();
        }
        Engine.pointerPosition = start + new Vector2(dx, dy);
        Engine.pointerDown = false;
        Frames(1);
        return null;
    }

    private static string Click(string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            return $"Can't click {name}: no such object";
        }
        Button button = target.GetComponent<Button>();
        EventTrigger trigger = target.GetComponent<EventTrigger>();
        if (button == null && trigger == null)
        {
            return $"Can't click {name}: it is not a button";
        }
        if (!target.activeInHierarchy)
        {
            return $"Can't click {name}: it is hidden";
        }
        if (button != null && !(button.enabled && button.interactable))
        {
            return $"Can't click {name}: it is not interactable";
        }
        if (button != null)
        {
            Engine.clicks.Add(button.onClick.Invoke);
        }
        else
        {
            foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == EventTriggerType.PointerClick).ToArray())
            {
                Engine.clicks.Add(() => entry.callback.Invoke(new BaseEventData()));
            }
        }
        Frames(1);
        return null;
    }

    // the named object, an active one first
    internal static GameObject Find(string name)
    {
        List<GameObject> all = Engine.roots.ToArray().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).ToList();
        return all.FirstOrDefault(g => Name(g) == name && g.activeInHierarchy) ?? all.FirstOrDefault(g => Name(g) == name);
    }

    // an inventory grid item or an item in the studio goes by its item
    private static string Name(GameObject gameObject)
    {
        InventoryGridItem gridItem = gameObject.GetComponent<InventoryGridItem>();
        StudioItemData studioItem = gameObject.GetComponent<StudioItemData>();
        return gridItem != null ? gridItem.itemToRepresent.ToString() : studioItem != null ? studioItem.ItemSO.ItemType.ToString() : gameObject.name;
    }

    // what the screen shows: the scene, the live camera, and each active object that shows something
    private static void Screen()
    {
        int index = SceneManager.GetActiveScene().buildIndex;
        CinemachineBrain brain = Camera.main?.GetComponent<CinemachineBrain>();
        Console.WriteLine($"Scene {index} {(GameManager.Scene)index}, camera {(brain != null ? brain.LiveName : Camera.main?.name ?? "none")}{(brain != null && brain.IsBlending ? " (blending)" : "")}");
        foreach (GameObject gameObject in Engine.ActiveObjects())
        {
            List<string> shown = new List<string>();
            foreach (Component component in gameObject.components)
            {
                switch (component)
                {
                    case TMP_Text text when text.enabled:
                        shown.Add($"\"{text.text.Replace("\n", "\\n")}\"");
                        break;
                    case Button button:
                        shown.Add(button.interactable ? "button" : "button (not interactable)");
                        break;
                    case Image image when image.enabled:
                        shown.Add($"image {Hex(image.color)}");
                        break;
                    case CanvasGroup group:
                        shown.Add($"alpha {group.alpha:0.00}");
                        break;
                    case Renderer renderer when renderer.enabled:
                        Transform t = renderer.transform;
                        string materials = string.Join(", ", renderer.sharedMaterials.Select(m => $"{Plain(m.name)} {Hex(m.color)}"));
                        shown.Add($"[{materials}] at {t.position} turned {t.eulerAngles.y:0}");
                        break;
                    case AudioSource audio when audio.isPlaying:
                        shown.Add($"playing {audio.clip.name}");
                        break;
                    case Animator animator when animator.lastTrigger != null:
                        shown.Add($"animator {animator.lastTrigger} x{animator.triggerCount}");
                        break;
                    case ParticleSystem particles when particles.isPlaying:
                        shown.Add("particles");
                        break;
                }
            }
            if (shown.Count > 0)
            {
                Console.WriteLine($"  {Name(gameObject)}: {string.Join("; ", shown)}");
            }
        }
    }

    private static string Plain(string name) => name.Replace(" (Instance)", "").Replace("(Clone)", "");

    private static string Hex(Color c)
    {
        int Byte(float f) => (int)Math.Round(Math.Clamp(f, 0, 1) * 255);
        return $"#{Byte(c.r):X2}{Byte(c.g):X2}{Byte(c.b):X2}{Byte(c.a):X2}";
    }
}
