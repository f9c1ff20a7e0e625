// The start: does the engine's part. It lays out the one scene, then reads one command a line from
// standard input and runs it in frames of 0.02 s; the scripts print what they log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    const float FrameTime = 0.02f;

    /// <summary>
    /// The row order fixes each object's place: index i stands at x = 2i - 12 and z = 10, so
    /// ArchLight is at -12, Sofa at 8 and Lamp at 10.
    /// </summary>
    static readonly string[] Examinables = { "ArchLight", "Pot", "Doormat", "Rock", "Cassete", "TV", "BabyPhoto", "Drawing", "Jigsaw", "Capsule", "Sofa", "Lamp" };

    public static void Main()
    {
        // BuildScene ends with one frame, so every active script has had Start before the first
        // command is read.
        BuildScene();
        // Input is read until ReadLine returns null at its end; a blank line gives no words and
        // does nothing.
        for (string line; (line = Console.ReadLine()) != null; )
        {
            try
            {
                // Only parse, index and argument errors are reported and skipped. For example,
                // "walk 1" lacks words[2] and throws IndexOutOfRangeException, and "turn X" fails
                // Enum.Parse with an ArgumentException. Any other exception ends the program.
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine($"Can't read \"{line}\"");
            }
        }
    }

    public static void BuildScene()
    {
        Engine.Clear();
        GameObject player = Make("Player");
        player.tag = "Player";
        // The box is 2 tall with its center raised 1, so it spans from the player's position up to
        // 2 above it.
        Box(player, new Vector3(0.5f, 2, 0.5f)).center = Vector3.up;
        // Set writes by field name through reflection, so private serialized fields such as
        // MoveSpeed can be given values.
        Set(player.AddComponent<PlayerScript>(), ("MoveSpeed", 2f), ("TurnSpeed", 90f), ("LerpTurnSpeed", 10f));
        // The Animator sits on the Model child. The tests read the player's "State" from this
        // child.
        Make("Model", Vector3.zero, player.transform).AddComponent<Animator>();

        // Offset is taken in the player's frame: 2 up and 3 behind while the player faces +z.
        Make("Main Camera").AddComponent<CameraFollowScript>().Offset = new Vector3(0, 2, -3);

        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        GameObject panel = Make("JigsawPanel");
        GameObject carScene = Make("CarScene");
        carScene.SetActive(false);
        // The Text object is named "Subtitle", and the UI stub prints a change as "Subtitle:
        // line". The tests search the printed output for that form.
        Set(manager, ("Subtitle", Make("Subtitle").AddComponent<Text>()), ("JigsawPanel", panel), ("CarScene", carScene), ("CarSceneTime", 5f));
        manager.ObjectDialogues = new List<ObjectDialogue> { new ObjectDialogue { ObjName = "Sofa", SubText = "Her old sofa, still here." } };

        GameObject key = Examinable("MainDoorKey", new Vector3(0, 0.5f, 12));
        // The key starts inactive, so GameObject.Find and "click" cannot reach it until it is
        // activated.
        key.SetActive(false);
        Make("EntrancePuzzle").AddComponent<EntrancePuzzle>().MainDoorKey = key;
        Make("Stage3").AddComponent<Stage3Script>();

        // The door gets a solid 2 by 2 by 0.2 box at z = 5 and its own Animator, which the tests
        // read for "openDoor".
        Box(Examinable("MainDoor", new Vector3(0, 1, 5)), new Vector3(2, 2, 0.2f)).gameObject.AddComponent<Animator>();
        // This box is solid, not a trigger, so Engine.Step never sends it OnTriggerEnter.
        Box(Make("Puzzle1Transition", new Vector3(3, 1, 0)), new Vector3(0.2f, 2, 2));
        // Trigger boxes receive OnTriggerEnter from Engine.Step when a solid box, such as the
        // player's, first overlaps them.
        Box(Make("BedroomTrigger", new Vector3(-4, 1, 0)), new Vector3(1, 2, 2), true).gameObject.AddComponent<RoomTrigger>();
        Box(Make("WindowTrigger", new Vector3(0, 1, -4)), new Vector3(2, 2, 1), true).gameObject.AddComponent<RoomTrigger>();

        // The examinable objects stand in a row behind the door, away from the paths to the rest.
        for (int i = 0; i < Examinables.Length; i++)
        {
            Box(Examinable(Examinables[i], new Vector3(2 * i - 12, 0.5f, 10)), new Vector3(0.5f, 0.5f, 0.5f));
        }
        Transform desk = Make("Desk", new Vector3(12, 0.5f, 10)).transform;
        // The Drawer is parented to the Desk at the Desk's own position, so its localPosition
        // starts at zero. Local moves are measured from there.
        Box(Examinable("Drawer", desk.position, desk), new Vector3(0.5f, 0.2f, 0.5f));

        // GameManager finds each cut scene by object name. "FlashBack" plus 0 must therefore match
        // FlashBack0 exactly.
        CutScene("BabyPhotoDialogue", "Is this me? So tiny.", "She kept it all these years.");
        CutScene("DrawingDialogue", "My first drawing: our house.");
        CutScene("FlashBack0", "I remember now. We raced on that old TV.", "She never let me win.");
        CutScene("BedroomDialogue", "My old bedroom. Nothing has moved.");
        CutScene("WindowDialogue", "The same view as in the puzzle.");

        JigSawGame jigsaw = panel.AddComponent<JigSawGame>();
        // Holders is made with a RectTransform, so it and its slots get RectTransforms in place of
        // plain Transforms.
        Transform holders = Make("Holders", Vector3.zero, panel.transform, typeof(RectTransform)).transform;
        Vector3[] slots = { new Vector3(100, 300, 0), new Vector3(200, 300, 0), new Vector3(100, 200, 0), new Vector3(200, 200, 0) };
        Transform tray = Make("Tray", new Vector3(150, 50, 0), panel.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            Make("Slot" + (i + 1), slots[i], holders, typeof(RectTransform));
            // The pieces get an Image with no sprite here. The drag command finds pieces only by
            // sprite name.
            Make("Piece" + (i + 1), tray.position, tray).AddComponent<Image>();
        }
        // The sprites are named P1 to P4 in this order, which becomes CorrectOrder.
        Sprite[] pieces = Enumerable.Range(1, 4).Select(i => new Sprite { name = "P" + i }).ToArray();
        Set(jigsaw, ("CorrectOrder", pieces), ("Holders", holders), ("HolderSize", new Vector2(100, 100)), ("JumbledImage", tray));
        // The panel is deactivated after its children are made. They are then inactive in the
        // hierarchy, and JigSawGame gets no Start until the panel is shown.
        panel.SetActive(false);

        Engine.Step(FrameTime);
    }

    public static void Run(string line)
    {
        // The rest of the line is rejoined with single spaces, so names with spaces such as "Main
        // Camera" still match.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string name = string.Join(" ", words.Skip(1));
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "click":
                // Find sees only active objects. OnInteract is called directly, without any
                // raycast, and then one frame runs.
                ObjectDialogueScript target = GameObject.Find(name)?.GetComponent<ObjectDialogueScript>();
                if (target == null)
                {
                    Console.WriteLine($"There is no active {name} to click");
                    break;
                }
                target.OnInteract();
                Frames(FrameTime);
                break;
            case "walk":
                // "walk H V SECONDS" holds both axes for that many frames, then clears them so
                // nothing stays pressed.
                Input.Axes["Horizontal"] = Number(words[1]);
                Input.Axes["Vertical"] = Number(words[2]);
                Frames(Number(words[3]));
                Input.Axes.Clear();
                break;
            case "turn":
                // "turn KEY SECONDS" takes only the KeyCode names Q and E. Any other name throws
                // ArgumentException, which Main reports.
                Input.Keys.Add(Enum.Parse<KeyCode>(words[1]));
                Frames(Number(words[2]));
                Input.Keys.Clear();
                break;
            case "wait":
                Frames(Number(words[1]));
                break;
            case "drag":
                // "drag SPRITE X Y" picks the first active object whose Image shows that sprite.
                // It then presses on it, moves the mouse to X, Y, runs one frame and releases.
                GameObject piece = Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<Image>()?.sprite?.name == words[1]);
                if (piece == null)
                {
                    Console.WriteLine($"No open jigsaw piece shows {words[1]}");
                    break;
                }
                JigSawGame jigsaw = GameObject.Find("JigsawPanel").GetComponent<JigSawGame>();
                jigsaw.OnMousePressed(piece.transform);
                Input.mousePosition = new Vector3(Number(words[2]), Number(words[3]), 0);
                Frames(FrameTime);
                jigsaw.OnMouseReleased();
                break;
            case "show":
                // Unlike click, show searches every object, active or not, so hidden objects can
                // still be inspected.
                GameObject shown = Engine.Objects.FirstOrDefault(o => o.name == name);
                if (shown == null)
                {
                    Console.WriteLine($"There is no {name}");
                    break;
                }
                Transform t = shown.transform;
                Console.WriteLine($"{shown.name}: active {shown.activeInHierarchy}, position {t.position}, yaw {t.rotation.eulerAngles.y:F0}, parent {t.parent?.name ?? "none"}");
                break;
            default:
                Console.WriteLine($"Unknown command \"{words[0]}\"");
                break;
        }
    }

    /// <summary>
    /// InvariantCulture makes "0.5" parse the same under any system locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Frames(float seconds)
    {
        // The frame count is seconds / FrameTime rounded: "wait 0.5" runs 25 frames and "wait 1"
        // runs 50. Under about 0.01 s, no frame runs.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Engine.Step(FrameTime);
        }
    }

    static GameObject Make(string name, Vector3 position = default, Transform parent = null, params Type[] types)
    {
        GameObject made = new GameObject(name, types);
        // The parent is set before the position, so the given position is world space and is
        // stored relative to the parent.
        made.transform.parent = parent;
        made.transform.position = position;
        return made;
    }

    static GameObject Examinable(string name, Vector3 position, Transform parent = null)
    {
        GameObject made = Make(name, position, parent);
        made.AddComponent<ObjectDialogueScript>();
        return made;
    }

    static BoxCollider Box(GameObject owner, Vector3 size, bool isTrigger = false)
    {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    static void CutScene(string name, params string[] lines)
    {
        Set(Make(name).AddComponent<CutSceneDialgoueSystem>(), ("Dialogues", lines), ("LineTime", 2f));
    }

    // Sets serialized fields, private ones too, as the scene file would.
    static void Set(object target, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            // A misspelt field name makes GetField return null and SetValue throw
            // NullReferenceException, which Main does not catch.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
