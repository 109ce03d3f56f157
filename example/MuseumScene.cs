/*
 * Builds the museum scene in code and loads it through the scene manager. Load registers Build
 * under "Museum" and asks for that scene. Build makes every object, tags the trigger spheres, adds
 * the scripts and links their fields to one another. Small helpers place objects along z and turn
 * a name into a tagged sphere collider with optional dialogue. Others assemble paintings, doors,
 * named placeholder textures and audio sources. Scripts get Start only after Build returns, in the
 * order their components were added, so every field set here is in place before any Start runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the museum scene from the game's classes with the values its inspector would hold; art
/// and sounds are blank placeholders with the names given.
/// </summary>
public static class MuseumScene {
    /// <summary>
    /// Registering again overwrites the earlier builder. Outside a frame, LoadScene clears the
    /// engine's lists and runs Build at once, so the scene exists when Load returns.
    /// </summary>
    public static void Load() {
        SceneManager.Register("Museum", Build);
        SceneManager.LoadScene("Museum");
    }

    static void Build() {
        GameObject player = Make("Player");
        // Make takes z first, so this camera sits at z -20, 3 units up.
        GameObject camera = Make("Camera", -20, y: 3);
        // The opening's script is made first, so its lock is set before the player reads it.
        OpeningManagement opening = Make("Opening", -10).AddComponent<OpeningManagement>();
        opening.Camera = camera;
        opening.player = player;

        GameObject prompt = Make("Prompt");
        // Hidden objects are skipped by GameObject.Find and by the frame loop until set active.
        prompt.SetActive(false);
        GameObject fade = Make("Fade");
        // Alpha 0 leaves the fade fully transparent even once it is shown.
        fade.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        fade.SetActive(false);

        MainMenu menu = Make("Buttons").AddComponent<MainMenu>();
        menu.player = player;
        menu.startButton = Make("StartButton");
        menu.quitButton = Make("QuitButton");
        menu.activateButton = Make("ActivateButton");
        menu.cancelButton = Make("CancelButton");
        // Both buttons stay hidden, so Find returns null for them until something shows them.
        menu.activateButton.SetActive(false);
        menu.cancelButton.SetActive(false);

        // The sign's sphere reaches 3 units either side of z 3, wider than the radius of 1 used by
        // the other triggers.
        Trigger("Sign", "DialogueTrigger", 3, 1, "Welcome to the museum.", "Please do not touch the paintings.");
        Painting(1, "Dahlia", 0, 1, 6);
        Painting(2, "Rose", -1, 0, 9);
        Painting(3, "Iris", 1, 2, 12);

        GameObject ghost = Make("Ghost", 17);
        ghost.AddComponent<MeshRenderer>();
        Disappear disappear = ghost.AddComponent<Disappear>();
        disappear.player = player;
        disappear.mindistance = 2;

        Trigger("Key1", "Key", 19, 1, "A small brass key.");
        Trigger("Key2", "Key", 22, 1, "A small brass key.");
        Trigger("Key3", "Key", 25, 1, "A small brass key.");
        Trigger("Monkey", "Monkey", 31, 1, "Ook?");
        GameObject torch = Make("Torch", 31, x: 2);
        torch.AddComponent<MeshRenderer>().material.mainTexture = Art("Torch");
        torch.AddComponent<SpriteRender>();
        // The tagged trigger and the Area3 object the player holds are separate objects at the
        // same z; the trigger's radius of 6 covers z 34 to 46.
        Trigger("Area3Trigger", "Area3", 40, 6);
        Trigger("SoundA", "SoundA", 36, 1);
        Trigger("LastDoor", "lastdoor", 39, 1);
        Trigger("LastTrigger", "Lasttrig", 44, 1);

        // The engine only checks a CharacterController against SphereColliders, so without this
        // the player would enter none of the triggers above.
        player.AddComponent<CharacterController>();
        player.AddComponent<MeshRenderer>();
        Player p = player.AddComponent<Player>();
        p.speed = 3;
        p.Camera = camera;
        p.DialogueDisplay = Make("DialogueDisplay", y: -1.2f);
        p.DialogueText = Make("DialogueText");
        p.DialogueText.AddComponent<TextMesh>();
        // The queue must be set here because nothing else creates it.
        p.DialogueQueue = new List<string>();
        p.prompt = prompt;
        p.Buttons = menu.gameObject;
        p.Door1 = Door("Door1", 15);
        p.Door2 = Door("Door2", 28);
        p.Door3 = Door("Door3", 41);
        p.Area3 = Make("Area3", 40);
        p.fadesprite = fade;
        p.BackSprite = Art("BackSprite");
        p.ForwardSprite = Art("ForwardSprite");
        p.LeftSprite = Art("LeftSprite");
        p.RightSprite = Art("RightSprite");
        p.IdleSprite = Art("IdleSprite");
        // Each call adds another AudioSource to the player, one per clip.
        p.bang = Sound(player, "bang");
        p.bingbong = Sound(player, "bingbong");
        p.woah = Sound(player, "woah");
        p.monkey = Sound(player, "monkey");
        p.key = Sound(player, "key");
        p.slither = Sound(player, "slither");
        p.cresend = Sound(player, "cresend");
    }

    // An object on the z axis, unless y or x is given.
    static GameObject Make(string name, float z = 0, float y = 0, float x = 0) {
        GameObject obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y, z);
        return obj;
    }

    static GameObject Trigger(string name, string tag, float z, float radius, params string[] lines) {
        GameObject obj = Make(name, z);
        obj.tag = tag;
        obj.AddComponent<SphereCollider>().radius = radius;
        // With no lines, the object is only a tagged sphere and has no DialogueTrigger.
        if (lines.Length > 0) {
            obj.AddComponent<DialogueTrigger>().Dialogue = new List<string>(lines);
        }
        return obj;
    }

    static void Painting(int number, string title, int shiftamt, int ordernum, float z) {
        // The name, e.g. "Painting2" for number 2, is what the paintings are found by; the tag is
        // lowercase "painting".
        GameObject painting = Trigger("Painting" + number, "painting", z, 1);
        GameObject light = Make("Light" + number, z);
        LightingScript lighting = light.AddComponent<LightingScript>();
        // The lamp is a separate object from the one carrying the LightingScript.
        lighting.lightobj = Make("Lamp" + number, z);
        lighting.inrange = true;
        PaintingData data = painting.AddComponent<PaintingData>();
        data.painting = painting;
        data.lightref = light;
        data.OriginalImage = Art(title + "Original");
        data.ChangedImage = Art(title + "Changed");
        // For example, "Dahlia" becomes "DAHLIA".
        data.PaintingName = title.ToUpper();
        data.shiftamt = shiftamt;
        data.ordernum = ordernum;
        // The painting starts out showing its Original texture.
        painting.AddComponent<MeshRenderer>().material.mainTexture = data.OriginalImage;
    }

    static GameObject Door(string name, float z) {
        GameObject door = Make(name, z);
        // Each door gets its own creak source on the door itself, not on the player.
        door.AddComponent<DoorScript>().creaky = Sound(door, "creak");
        return door;
    }

    /// <summary>
    /// The texture holds nothing but its name, which is what the text view and the tests read.
    /// </summary>
    static Texture Art(string name) {
        return new Texture { name = name };
    }

    static AudioSource Sound(GameObject obj, string clip) {
        AudioSource source = obj.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        return source;
    }
}
