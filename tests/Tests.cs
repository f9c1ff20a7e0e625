/*
 * xUnit tests that rebuild Host's scene for each test, send everything printed into a StringWriter
 * and drive play through Host.Run commands. They then check positions, subtitles, flags and
 * printed lines. Because Console output is redirected, what the Text and Animator stubs log
 * through Debug.Log can be asserted on. Engine.Clear, called by BuildScene, resets the shared
 * object list, the trigger contacts and the scene index between tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Each test builds Host's scene afresh and drives it with Host's commands.
public class Tests
{
    readonly StringWriter printed = new StringWriter();

    public Tests()
    {
        // Output is redirected before the scene is built, so the first frame's prints are captured
        // as well.
        Console.SetOut(printed);
        Host.BuildScene();
    }

    static void Run(params string[] commands)
    {
        Array.ForEach(commands, Host.Run);
    }

    /// <summary>
    /// Unlike GameObject.Find, this also finds inactive objects. A name that matches nothing gives
    /// null and then a NullReferenceException.
    /// </summary>
    static Transform Of(string name) => Engine.Objects.Find(o => o.name == name).transform;

    static string Subtitle => GameObject.Find("Subtitle").GetComponent<Text>().text;

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.05f, $"expected {expected}, got {actual}");
    }

    [Fact]
    public void WalkMovesAlongTheFacingStopsAtTheDoorAndTheCameraFollows()
    {
        Animator model = Of("Model").GetComponent<Animator>();
        Run("walk 1 0 0.25");
        Near(new Vector3(1, 2, -3), Of("Main Camera").position);
        Run("walk 0 1 1");
        Near(new Vector3(0.5f, 0, 2), Of("Player").position);
        Assert.Equal(1, model.GetInteger("State"));

        Run("walk 0 1 5");
        Assert.InRange(Of("Player").position.z, 4.4f, 4.45f);
        Assert.Equal(0, model.GetInteger("State"));

        // The test expects a quarter turn to +x. The offset (0, 2, -3) turned by a 90-degree yaw
        // is (-3, 2, 0).
        Run("turn E 1", "walk 0 1 1");
        Near(new Vector3(2.5f, 0, Of("Player").position.z), Of("Player").position);
        Near(Of("Player").position + new Vector3(-3, 2, 0), Of("Main Camera").position);
    }

    [Fact]
    public void ExamineShowsListedOrNamedLinesRepeatsWhenLatchedAndLiftsTheCapsule()
    {
        Run("click Sofa");
        Assert.Equal("Her old sofa, still here.", Subtitle);
        // Lamp has no entry in ObjectDialogues. Its line is expected to name the object, even
        // after the Sofa has been clicked in between.
        Run("click Lamp", "click Sofa", "click Lamp");
        Assert.Equal("That's a nice Lamp", Subtitle);

        Vector3 start = Of("Capsule").position;
        Run("click Capsule", "click Capsule");
        Near(start + Vector3.up, Of("Capsule").position);

        // Both errors are printed and the run goes on; neither throws.
        Run("click Nothing", "fly");
        Assert.Contains("There is no active Nothing to click", printed.ToString());
        Assert.Contains("Unknown command \"fly\"", printed.ToString());
    }

    [Fact]
    public void WalkingIntoTheTransitionLoadsTheNextSceneOnce()
    {
        Run("walk 1 0 3");
        // The output is split into lines, and exactly one of them must start with "Loaded scene".
        Assert.Single(printed.ToString().Split('\n'), line => line.StartsWith("Loaded scene"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(GameObject.Find("Puzzle1Transition"));
    }

    [Fact]
    public void TheFourthSpotSearchedRevealsTheKeyThatOpensTheDoor()
    {
        Run("click MainDoor");
        Assert.Equal("I need to find the key to open this stupid door.", Subtitle);
        Vector3 pot = Of("Pot").position;
        // After half a second, the Pot is expected to have moved 0.5 along x; after two seconds in
        // all, it should be back.
        Run("click ArchLight", "click Pot", "wait 0.5");
        Near(pot + new Vector3(0.5f, 0, 0), Of("Pot").position);
        Run("wait 1.5", "click Doormat");
        Near(pot, Of("Pot").position);
        // Three spots have been searched so far, with find numbers 0, 1 and 2, and the key is
        // still hidden.
        Assert.Null(GameObject.Find("MainDoorKey"));

        // The Rock is the fourth spot: GetFindNumber returns 3 for it.
        Run("click Rock");
        Assert.Equal("Oh right! I remember she always said it was here and I forgot as I always do.", Subtitle);
        Near(Of("Rock").position + Vector3.up * 0.07f, Of("MainDoorKey").position);
        Run("click MainDoorKey", "click MainDoor");
        Assert.True(EntrancePuzzle.instance.HasKey);
        Assert.Null(GameObject.Find("MainDoorKey"));
        Assert.True(Of("MainDoor").GetComponent<Animator>().GetBool("openDoor"));
    }

    [Fact]
    public void BothMemoriesUnlockTheTvWhoseCarGameOpensTheBedroom()
    {
        // The TV is clicked before both memories are seen, so the cassette is expected not to be
        // taken.
        Run("walk -1 0 2", "walk 1 0 2", "click Cassete", "click TV");
        Assert.NotNull(GameObject.Find("BedroomTrigger"));
        Assert.False(GameManager.instance.HasCassete);
        Assert.Equal("I see the tv is still here", Subtitle);

        // Cut scenes show each line for 2 s. The TV is expected to stay locked after 3 s and to be
        // usable after 9 s.
        Run("click BabyPhoto", "click Drawing", "wait 3");
        Assert.False(GameManager.instance.CanUseTV);
        Run("wait 6");
        Assert.True(GameManager.instance.CanUseTV);
        Assert.Contains("Subtitle: I remember now.", printed.ToString());

        Run("click Cassete", "click TV");
        Assert.Null(GameObject.Find("Cassete"));
        Assert.NotNull(GameObject.Find("CarScene"));
        Assert.False(PlayerScript.instance.CanMove);
        // Six seconds is past CarSceneTime of 5, so the car scene has closed before the walk left
        // to the bedroom.
        Run("wait 6", "walk -1 0 2");
        Assert.Null(GameObject.Find("CarScene"));
        Assert.True(GameManager.instance.HasFinishedCarGame);
        Assert.Contains("Subtitle: My old bedroom.", printed.ToString());
        Assert.Null(GameObject.Find("BedroomTrigger"));
    }

    [Fact]
    public void TheJigsawCompletesOnlyInOrderThenTheWindowPlays()
    {
        Run("walk 0 -1 2", "walk 0 1 2", "click Jigsaw");
        Assert.NotNull(GameObject.Find("WindowTrigger"));
        Assert.NotNull(GameObject.Find("JigsawPanel"));
        Assert.False(PlayerScript.instance.CanMove);
        Transform tray = Of("Tray");
        // The names are sorted, so this holds whatever order the pieces sit in on the tray.
        Assert.Equal(new[] { "P1", "P2", "P3", "P4" }, tray.Cast<Transform>().Select(p => p.GetComponent<Image>().sprite.name).Order());

        // A drop at (600, 600) is expected to miss every slot. P1 dropped on Slot1, already held
        // by P2, is expected to stay on the tray.
        Run("drag P1 600 600", "drag P2 100 300", "drag P1 100 300");
        Assert.Equal(tray, Piece("P1").parent);
        Assert.Equal(Of("Slot1"), Piece("P2").parent);
        // P4 goes in the third slot and P3 in the fourth, which is the wrong order, so the level
        // must not complete yet.
        Run("drag P2 600 600", "drag P1 100 300", "drag P2 200 300", "drag P4 100 200", "drag P3 200 200");
        Assert.DoesNotContain("Completed Level", printed.ToString());
        Run("drag P4 600 600", "drag P3 100 200", "drag P4 200 200");
        Assert.Contains("Completed Level", printed.ToString());
        Assert.True(GameManager.instance.HasCompletedJigsaw);
        Assert.Null(GameObject.Find("JigsawPanel"));

        Run("walk 0 -1 2");
        Assert.Contains("Subtitle: The same view", printed.ToString());
        Assert.Null(GameObject.Find("WindowTrigger"));
    }

    /// <summary>
    /// The search covers every object, active or not, and matches on the sprite name shown by the
    /// Image.
    /// </summary>
    static Transform Piece(string sprite) => Engine.Objects.Find(o => o.GetComponent<Image>()?.sprite?.name == sprite).transform;

    [Fact]
    public void TheDrawerOpensAndClosesInTurn()
    {
        Vector3 closed = Of("Drawer").localPosition;
        Run("click Drawer", "wait 0.5");
        // One click is expected to slide the Drawer 0.3 along its local z within half a second;
        // the next click brings it back.
        Near(closed + new Vector3(0, 0, 0.3f), Of("Drawer").localPosition);
        Run("click Drawer", "wait 0.5");
        Near(closed, Of("Drawer").localPosition);
    }
}
