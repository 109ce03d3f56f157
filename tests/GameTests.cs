using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the museum scene of example/ with the stand-in's frames and the menu's buttons.
/// </summary>
public class GameTests {
    readonly StringWriter output = new StringWriter();
    readonly Player player;
    readonly MainMenu menu;

    public GameTests() {
        // Output must be captured before Load so that anything printed while the scene starts
        // lands in this test's buffer.
        Console.SetOut(output);
        MuseumScene.Load();
        player = GameObject.Find("Player").GetComponent<Player>();
        menu = player.Buttons.GetComponent<MainMenu>();
    }

    /// <summary>
    /// Axes keep their value between calls, so every call sets all four, and any axis not given
    /// goes back to 0; a press passed here lasts only the frames of this one call.
    /// </summary>
    static void Run(int frames, float horizontal = 0, float vertical = 0, float interact = 0, float advance = 0) {
        Input.SetAxis("Horizontal", horizontal);
        Input.SetAxis("Vertical", vertical);
        Input.SetAxis("Interact", interact);
        Input.SetAxis("AdvanceDialogue", advance);
        for (int i = 0; i < frames; i++) {
            Engine.Frame(1 / 30f);
        }
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static string Texture(string name) => Find(name).GetComponent<Renderer>().material.mainTexture.name;
    Vector3 At => player.transform.position;
    string Text => player.DialogueText.GetComponent<TextMesh>().text;
    /// <summary>
    /// Substring(7) drops the seven characters of "sound: ".
    /// </summary>
    IEnumerable<string> Sounds => output.ToString().Split('\n').Where(l => l.StartsWith("sound: ")).Select(l => l.Substring(7));

    // Clicks Start and reads the opening lines.
    void Begin() {
        menu.StartGame();
        // 40 frames are about 1.33 s at 1/30 s each.
        Run(40);
        ReadAll();
    }

    // Closes each line once it is typed until none is left, then lets the panel go down.
    void ReadAll() {
        // Each round waits 30 frames, one second, for the line to type, then holds advance for a
        // single frame. The cap of 30 rounds ends the loop if the dialogue never empties, so the
        // test fails on its asserts instead of hanging.
        for (int i = 0; i < 30 && (player.Dialogue != "" || player.DialogueQueue.Count > 0); i++) {
            Run(30);
            Run(1, advance: 1);
        }
        Run(30);
    }

    void WalkTo(float z) {
        // At speed 3 the player moves 0.1 per frame, so a tolerance of 0.06, more than half a
        // step, always has a stopping point. The 600-frame cap stops the walk if something blocks
        // it.
        for (int i = 0; i < 600 && Math.Abs(z - At.z) > 0.06f; i++) {
            Run(1, vertical: Math.Sign(z - At.z));
        }
    }

    // Interacts with what is at z and lets its line be typed.
    void Look(float z) {
        WalkTo(z);
        // Interact is held for one frame only, then 60 frames give the line two seconds to type.
        Run(1, interact: 1);
        Run(60);
    }

    void Solve(float z, string shown) {
        Look(z);
        Assert.Equal(shown, Text);
        // Find only sees active objects, so these checks prove both buttons are shown.
        Assert.NotNull(Find("ActivateButton"));
        Assert.NotNull(Find("CancelButton"));
        menu.Activate();
        ReadAll();
    }

    [Fact]
    public void OpeningWaitsForStartThenQueuesItsLines() {
        // Before Start is clicked, walking input moves nothing and the camera stays near z -20.
        Run(60, vertical: 1);
        Assert.Equal(0, At.z);
        Assert.InRange(player.Camera.transform.position.z, -20.5f, -19.5f);
        menu.StartGame();
        Assert.Null(Find("StartButton"));
        Assert.Null(Find("QuitButton"));
        Run(40);
        Assert.True(player.Camera.transform.position.z > -10);
        Assert.Null(Find("Opening"));
        Assert.Equal("Where am I?", player.Dialogue);
        Assert.Equal(new[] { "It looks like the local museum.", "How did I get here?" }, player.DialogueQueue);
    }

    [Fact]
    public void QuitButtonAndEscapeQuit() {
        int quits = 0;
        Action quit = () => quits++;
        Application.quitting += quit;
        menu.QuitGame();
        Assert.Equal(1, quits);
        Assert.Contains("Quits", output.ToString());
        // The key counts as down for this one frame and is cleared at its end.
        Input.PressKey(KeyCode.Escape);
        Run(1);
        // The event is static and outlives the test, so the handler is removed.
        Application.quitting -= quit;
        Assert.Equal(2, quits);
    }

    // Counts the frames over which the sprite sheet's frame changes.
    int SheetSteps(int frames, float vertical) {
        Material material = player.GetComponent<Renderer>().material;
        int steps = 0;
        for (int i = 0; i < frames; i++) {
            // The sheet frame counts as changed whenever the texture's u offset differs after a
            // frame.
            float u = material.mainTextureOffset.x;
            Run(1, vertical: vertical);
            steps += material.mainTextureOffset.x != u ? 1 : 0;
        }
        return steps;
    }

    [Fact]
    public void WalkMovesAtSpeedWithItsSheetUnlessTheDialogueIsUp() {
        Begin();
        Run(30, vertical: 1);
        // 3 units per second for 30 frames of 1/30 s gives z 3.
        Assert.Equal(3, At.z, 2);
        Assert.Equal("BackSprite", Texture("Player"));
        Run(30, horizontal: 1, vertical: -1);
        // Diagonal input is held to speed 3, about 0.707 × 3 = 2.12 per axis over a second, so x
        // ends near 2.12 and z near 0.88.
        Assert.Equal(3 * 0.707f, At.x, 2);
        Assert.Equal(3 - 3 * 0.707f, At.z, 2);
        Assert.Equal(0, At.y);
        Assert.Equal("ForwardSprite", Texture("Player"));
        Run(1, horizontal: -1);
        Assert.Equal("LeftSprite", Texture("Player"));
        Run(1, horizontal: 1);
        Assert.Equal("RightSprite", Texture("Player"));
        // About 20 changes a second while walking with a scale of 1/12, against about 5 while idle
        // with a scale of 1/6.
        Assert.InRange(SheetSteps(30, 1), 19, 21);
        Assert.Equal(1 / 12f, player.GetComponent<Renderer>().material.mainTextureScale.x);
        Assert.InRange(SheetSteps(30, 0), 4, 6);
        Assert.Equal(1 / 6f, player.GetComponent<Renderer>().material.mainTextureScale.x);
        Assert.Equal("IdleSprite", Texture("Player"));
        float z = At.z;
        // A queued line alone is enough to block walking.
        player.DialogueQueue.Add("Hello.");
        Run(30, vertical: 1);
        Assert.Equal(z, At.z);
    }

    [Fact]
    public void DialogueRisesTypesEachLineAndGoesDown() {
        player.DialogueQueue.AddRange(new[] { "Hello.", "Bye." });
        List<string> shown = new List<string>();
        for (int i = 0; i < 90; i++) {
            Run(1);
            shown.Add(Text);
        }
        // Distinct keeps the order in which each text first appeared, so this checks the letters
        // were typed one at a time.
        Assert.Equal(new[] { "", "H", "He", "Hel", "Hell", "Hello", "Hello." }, shown.Distinct());
        // The panel has risen from its starting y of -1.2.
        Assert.True(player.DialogueDisplay.transform.position.y > -0.81f);
        Run(1, advance: 1);
        Assert.Equal("Bye.", player.Dialogue);
        Run(60);
        Assert.Equal("Bye.", Text);
        Run(1, advance: 1);
        Run(30);
        Assert.Equal("", player.Dialogue);
        Assert.True(player.DialogueDisplay.transform.position.y < -1.19f);
    }

    [Fact]
    public void SignPromptsAndQueuesItsLines() {
        Begin();
        WalkTo(3);
        Assert.True(player.prompt.activeSelf);
        Run(1, interact: 1);
        Assert.Equal("Welcome to the museum.", player.Dialogue);
        Assert.Equal(new[] { "Please do not touch the paintings." }, player.DialogueQueue);
    }

    [Fact]
    public void PaintingsInOrderChangeLightUpAndOpenDoor1() {
        Begin();
        Assert.Null(Find("Lamp2"));
        // Solved in the ordernum order set by MuseumScene: Rose 0, Dahlia 1, Iris 2.
        Solve(9, "ROSE");
        Solve(6, "DAHLIA");
        Solve(12, "IRIS");
        Assert.Equal(new[] { "DahliaChanged", "RoseChanged", "IrisChanged" }, new[] { 1, 2, 3 }.Select(n => Texture("Painting" + n)));
        Assert.All(new[] { 1, 2, 3 }, n => Assert.NotNull(Find("Lamp" + n)));
        Assert.Equal(new[] { "bang", "bang", "woah", "creak" }, Sounds);
        Assert.True(player.Door1.GetComponent<DoorScript>().open);
    }

    [Fact]
    public void PaintingMenuHoldsItsLineUntilCancelAndTheCipherWrapsBelowA() {
        Begin();
        Look(6);
        Assert.Equal("CZGKHZ", Text);
        // Advancing while the menu is up leaves the line in place.
        Run(1, advance: 1);
        Assert.Equal("CZGKHZ", player.Dialogue);
        menu.Cancel();
        Assert.Null(Find("ActivateButton"));
        Assert.Null(Find("CancelButton"));
        Assert.Equal("", player.Dialogue);
    }

    [Fact]
    public void SolvedPaintingOffersNoPromptAndAWrongOneResetsTheSolved() {
        Begin();
        Solve(9, "ROSE");
        // Stepping 1.5 away leaves the painting's sphere of radius 1, so coming back enters it
        // afresh.
        WalkTo(7.5f);
        WalkTo(9);
        Assert.False(player.prompt.activeSelf);
        // Iris is out of order after Rose, so this is the wrong choice.
        Solve(12, "HQHR");
        Assert.Equal(new[] { "bang", "bingbong" }, Sounds);
        Assert.Equal("RoseOriginal", Texture("Painting2"));
        Assert.Null(Find("Lamp2"));
        Look(6);
        Assert.Equal("CZGKHZ", Text);
    }

    [Fact]
    public void ThirdKeyOpensDoor2() {
        Begin();
        foreach (float z in new[] { 19f, 22f, 25f }) {
            WalkTo(z);
            Run(1, interact: 1);
            Assert.Equal("A small brass key.", player.Dialogue);
            ReadAll();
        }
        Assert.Equal(new[] { "key", "key", "woah", "creak" }, Sounds);
        Assert.True(player.Door2.GetComponent<DoorScript>().open);
        Assert.All(new[] { "Key1", "Key2", "Key3" }, key => Assert.Null(Find(key)));
    }

    [Fact]
    public void MonkeyChattersAndIsTaken() {
        Begin();
        WalkTo(31);
        Run(1, interact: 1);
        Assert.Equal("Ook?", player.Dialogue);
        Assert.Equal(new[] { "monkey" }, Sounds);
        Assert.Null(Find("Monkey"));
    }

    [Fact]
    public void OpenedDoorCreaksOnceAndSwingsAbout90Degrees() {
        // Setting open directly runs the door without playing the scene.
        player.Door1.GetComponent<DoorScript>().open = true;
        Run(45);
        // 45 frames are 1.5 s, so -30 degrees means 20 degrees a second.
        Assert.Equal(-30, player.Door1.transform.eulerAngles.z, 0);
        Run(120);
        Assert.InRange(player.Door1.transform.eulerAngles.z, -90.7f, -90f);
        Assert.Equal(new[] { "creak" }, Sounds);
    }

    [Fact]
    public void ThirdAreaShowsInsideItsTriggerAndTheLastDoorOpens() {
        Begin();
        // The Area3 trigger, radius 6 at z 40, does not reach z 33 (7 away) but does reach z 37.
        WalkTo(33);
        Assert.False(player.Area3.activeSelf);
        WalkTo(37);
        Assert.True(player.Area3.activeSelf);
        WalkTo(35.5f);
        WalkTo(39);
        Assert.True(player.Door3.GetComponent<DoorScript>().open);
        WalkTo(33);
        Assert.False(player.Area3.activeSelf);
        Assert.Equal(new[] { "cresend", "creak" }, Sounds);
    }

    [Fact]
    public void EndingLocksFadesClosesInAndReloads() {
        Begin();
        WalkTo(43.1f);
        Run(1, vertical: 1);
        float z = At.z, cameraZ = player.Camera.transform.position.z;
        Image fade = player.fadesprite.GetComponent<Image>();
        Run(60, vertical: 1);
        // The player no longer moves once the ending has begun.
        Assert.Equal(z, At.z);
        Assert.True(player.fadesprite.activeSelf);
        Assert.Equal(0, fade.color.a);
        Run(120);
        Assert.InRange(fade.color.a, 0.95f, 1.05f);
        Assert.True(player.Camera.transform.position.z > cameraZ + 5);
        Assert.True(player.Camera.transform.eulerAngles.z > 0);
        Assert.Equal("slither", Sounds.Last());
        // A further second reloads the scene, so Start is offered again and the player is back at
        // z 0.
        Run(30);
        Assert.NotNull(Find("StartButton"));
        Assert.Equal(0, Find("Player").transform.position.z);
    }

    [Fact]
    public void GhostFadesOnceApproachedThenGoes() {
        Begin();
        Material ghost = Find("Ghost").GetComponent<Renderer>().material;
        // The ghost is at z 17 with a distance of 2: z 14 is outside it, z 15.1 inside.
        WalkTo(14);
        Assert.Equal(1, ghost.color.a);
        WalkTo(15.1f);
        Run(30);
        Assert.InRange(ghost.color.a, 0.4f, 0.6f);
        WalkTo(10);
        Assert.Null(Find("Ghost"));
    }

    [Fact]
    public void TorchLoopsItsSheetTenFramesARow() {
        Material torch = Find("Torch").GetComponent<Renderer>().material;
        List<(float, float)> offsets = new List<(float, float)>();
        for (int i = 0; i < 49; i++) {
            // Frames of 0.05 s here. A scale of 0.1 by 0.2 gives a sheet of 10 columns and 5 rows.
            Engine.Frame(0.05f);
            offsets.Add((torch.mainTextureOffset.x, torch.mainTextureOffset.y));
        }
        Assert.Equal((0.1f, 0.8f), offsets[0]);
        Assert.Equal((0.1f, 0.6f), offsets[10]);
        Assert.Equal((0.8f, 0f), offsets[47]);
        Assert.Equal((0f, 0.8f), offsets[48]);
        Assert.Equal((0.1f, 0.2f), (torch.mainTextureScale.x, torch.mainTextureScale.y));
    }

    [Fact]
    public void LeavingASignClearsItsPrompt() {
        Begin();
        // Z 4.5 is 1.5 from the sign.
        WalkTo(4.5f);
        Assert.False(player.prompt.activeSelf);
        Run(1, interact: 1);
        Assert.Equal("", player.Dialogue);
    }

    [Fact]
    public void ActivatedNameIsTypedEvenWhenItWasShown() {
        Begin();
        Look(9);
        Assert.Equal("ROSE", Text);
        // The name is typed again even though it is already on screen.
        menu.Activate();
        Run(60);
        Assert.Equal("ROSE", Text);
    }
}
