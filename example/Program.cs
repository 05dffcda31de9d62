// The start: plays the Unity player's part (Unity is not on these machines). It builds each scene in code as it
// loads, with the inspector's values, runs Awake, Start, each frame's Update and physics step, and reads typed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>A button: a click calls its handler on its targets.</summary>
public class OnClick : MonoBehaviour
{
    /// <summary>
    /// The handler is both the name a "click" line picks buttons by and the method name sent to
    /// each target, so "click StartButton" sends StartButton to every target of every active button
    /// whose handler is StartButton.
    /// </summary>
    public string handler;
    public GameObject[] targets;
}

public static class Host
{
    /// <summary>
    /// Set when Application.quitting fires; it ends the read loop in Main and cuts a running "wait"
    /// short.
    /// </summary>
    public static bool quit;
    /// <summary>
    /// Passed on as SettingsScript's amIPlayingOnPhone each time the start menu is built.
    /// </summary>
    private static bool phone;
    /// <summary>
    /// One control per action name, made on first use and shared by every InputAction bound to that
    /// name and by each "key" line, so a value set once holds across scenes until Begin zeroes it.
    /// </summary>
    private static readonly Dictionary<string, Vector2Control> controls = new Dictionary<string, Vector2Control>();
    /// <summary>
    /// The objects made by the scene being built; Build sends Awake and Start only to these, so
    /// objects kept from an earlier scene get no second Awake.
    /// </summary>
    private static readonly List<GameObject> made = new List<GameObject>();
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Hooking Build to sceneLoaded makes every LoadScene, whether from Begin or from a game
    /// script, build the scene's objects and run their Awake and Start before LoadScene returns.
    /// </summary>
    static Host()
    {
        // A fixed 60 frames a second, so "wait 60" is one second of game time.
        Time.deltaTime = 1 / 60f;
        SceneManager.sceneLoaded += Build;
        Application.quitting += () => quit = true;
    }

    public static void Main(string[] args)
    {
        // The word "phone" anywhere in the arguments starts in phone mode.
        Begin(args.Contains("phone"));
        Console.WriteLine(Status());
        // Each input line prints the status after it; the loop ends at end of input or once the
        // game quits.
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Console.WriteLine(Do(line));
    }

    /// <summary>Starts afresh at the start menu, as a launch does: no objects, no gamepad, no input held.</summary>
    public static void Begin(bool onPhone)
    {
        // Clears every active object, kept ones too, which LoadScene alone would leave in place.
        foreach (GameObject g in Object.FindObjectsOfType<GameObject>()) Object.Destroy(g);
        Gamepad.all.Clear();
        foreach (Vector2Control control in controls.Values) control.value = Vector2.zero;
        // The centre of the 800 by 600 screen, which the camera maps to world (0, 0).
        Mouse.current.position.value = new Vector2(400, 300);
        phone = onPhone;
        quit = false;
        // The start menu is built and has run Awake and Start by the time this returns.
        SceneManager.LoadScene("StartMenu");
    }

    public static string Do(string line)
    {
        // Words split on spaces, empties dropped: the first word is the command, the rest its
        // arguments, as in "key playerKeyboardMovement 1 0".
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing argument reads as 0; the invariant culture makes "0.5" parse the same on any
        // machine, and a word that is not a number throws.
        float F(int i) { return w.Length > i ? float.Parse(w[i], CultureInfo.InvariantCulture) : 0; }
        PointerEventData Pointer() { return new PointerEventData { position = new Vector2(F(1), F(2)) }; }
        // Null when no active Joystick exists, and then touch, drag and release do nothing.
        Joystick stick = Object.FindObjectsOfType<Joystick>().FirstOrDefault();
        // An empty line or an unknown command changes nothing and only returns the status.
        switch (w.FirstOrDefault())
        {
            case "click":
                // Only active buttons are found, so a hidden button's click does nothing.
                foreach (OnClick button in Object.FindObjectsOfType<OnClick>().Where(b => b.handler == w[1]))
                    foreach (GameObject target in button.targets) target.SendMessage(w[1]);
                break;
            // Float actions read only x, so "key playerAttack 1" presses and "key playerAttack 0"
            // releases; a missing y is 0.
            case "key": Control(w[1]).value = new Vector2(F(2), F(3)); break;
            case "mouse": Mouse.current.position.value = new Vector2(F(1), F(2)); break;
            // Any word but "on" leaves no gamepad connected.
            case "gamepad": Gamepad.all.Clear(); if (w[1] == "on") Gamepad.all.Add(new Gamepad()); break;
            case "touch": stick?.OnPointerDown(Pointer()); break;
            case "drag": stick?.OnDrag(Pointer()); break;
            case "release": stick?.OnPointerUp(Pointer()); break;
            // The bound is reread each pass; "wait 1.5" runs two frames, since i takes 0 and 1.
            case "wait": for (int i = 0; i < F(1) && !quit; i++) Frame(); break;
        }
        return Status();
    }

    /// <summary>One frame: Update to every active object, then one physics step.</summary>
    public static void Frame()
    {
        // The list is taken before any Update runs; an object destroyed by an earlier Update gets
        // nothing, as SendMessage skips objects no longer live.
        foreach (GameObject g in Object.FindObjectsOfType<GameObject>()) g.SendMessage("Update");
        // Physics runs after Update, so contacts are judged on the positions this frame's scripts
        // set.
        Physics2D.Simulate(Time.deltaTime);
    }

    public static string Status()
    {
        string s = "scene=" + SceneManager.GetActiveScene().name;
        // Only the game scene has a Player, so its presence chooses between the game's fields and
        // the menu's.
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            // The first active sword in creation order; with one sword hidden, the name shows
            // which of the two is in use.
            GameObject sword = GameObject.FindGameObjectsWithTag("Player Sword").First();
            bool indicator = GameObject.Find("TeleportIndicator").GetComponent<SpriteRenderer>().color.a > 0;
            s += $" player={(Vector2)player.transform.position} rot={player.transform.rotation.eulerAngles.z:F0} health={PlayerScript.health}"
                + $" sword={sword.name}{(Vector2)sword.transform.position} indicator={(indicator ? "shown" : "hidden")}"
                + $" flash={player.GetComponent<SpriteRenderer>().material.color.a < 1} enemies={GameObject.FindGameObjectsWithTag("Enemy").Length}";
        }
        else
        {
            // Lists the names of enabled images, in creation order, which in the start menu are
            // the option overlays.
            s += $" cursor={(Cursor.visible ? "shown" : "hidden")} selected={EventSystem.current.currentSelectedGameObject?.name ?? "none"}"
                + " disabled=" + string.Join(",", Object.FindObjectsOfType<Image>().Where(i => i.enabled).Select(i => i.gameObject.name));
        }
        return s + $" score={ScoreScript.gameScore} locator={SettingsScript.teleportLocator} easy={SettingsScript.easyMode}"
            + $" assist={SettingsScript.aimAssist} phone={SettingsScript.playingOnPhone}";
    }

    private static Vector2Control Control(string name)
    {
        // TryAdd keeps an existing entry, so a name always gives back the same control.
        controls.TryAdd(name, new Vector2Control());
        return controls[name];
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the root, where its local position is its world
        // position.
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        made.Add(g);
        return g;
    }

    /// <summary>Adds a component with the inspector's values, as name, value pairs; each input action is bound to the control of its name.</summary>
    private static T Add<T>(GameObject g, params object[] values) where T : Component, new()
    {
        // AddComponent sends no Awake; Build sends it later, once the whole scene exists.
        T component = g.AddComponent<T>();
        // Each InputAction field is bound to the control named after the field, so "key <field
        // name>" drives it.
        foreach (FieldInfo field in typeof(T).GetFields(Fields).Where(f => f.FieldType == typeof(InputAction)))
            field.SetValue(component, new InputAction(Control(field.Name)));
        // Values come as name, value pairs set on public or private fields; a wrong name or an odd
        // count throws, and each value must have the field's exact type.
        for (int i = 0; i < values.Length; i += 2) typeof(T).GetField((string)values[i], Fields).SetValue(component, values[i + 1]);
        return component;
    }

    private static GameObject Button(GameObject parent, string name, string handler, params GameObject[] targets)
    {
        GameObject button = Make(name, parent);
        Add<OnClick>(button, "handler", handler, "targets", targets);
        return button;
    }

    /// <summary>Builds the loaded scene's objects, then sends them Awake, then Start.</summary>
    private static void Build(Scene scene)
    {
        // Emptied first so the new scene's list does not hold the last scene's objects.
        made.Clear();
        if (scene.name == "MainGame") BuildMainGame();
        else
        {
            if (scene.name == "StartMenu") Add<SettingsScript>(Make("Settings"), "amIPlayingOnPhone", phone);
            // Its Awake makes it EventSystem.current, which the status reads for the selected
            // object.
            Add<EventSystem>(Make("EventSystem"));
            GameObject menu = Make("Menu");
            if (scene.name == "StartMenu")
            {
                // The button's message goes to the menu object, so the menu's scripts answer
                // StartButton.
                GameObject start = Button(menu, "Start", "StartButton", menu);
                start.AddComponent<StartButtonScript>();
                Button(menu, "Exit", "ExitButton", menu);
                // A button that toggles an option, and a hidden overlay named option + "Disabled"
                // that the menu script is given.
                Image Option(string option)
                {
                    Button(menu, option, option + "Button", menu);
                    Image overlay = Add<Image>(Make(option + "Disabled", menu));
                    overlay.enabled = false;
                    return overlay;
                }
                Add<UIScript>(menu, "selectedButton", start, "teleportLocatorDisabled", Option("TeleportLocator"),
                    "easyModeDisabled", Option("EasyMode"), "aimAssistDisabled", Option("AimAssist"));
            }
            else
            {
                // The scene other than the start menu and the game has Retry and Exit, with Retry
                // as the selected button.
                Add<UIScript>(menu, "selectedButton", Button(menu, "Retry", "RetryButton", menu));
                Button(menu, "Exit", "ExitButton", menu);
            }
        }
        // A copy, so the loops below stay sound if the list changes while scripts run.
        GameObject[] fresh = made.ToArray();
        // Every object gets Awake before any gets Start, so a Start can rely on every Awake in the
        // scene having run.
        foreach (GameObject g in fresh) g.SendMessage("Awake");
        foreach (GameObject g in fresh) g.SendMessage("Start");
    }

    private static void BuildMainGame()
    {
        GameObject camera = Make("Main Camera", null, 0, 0, "MainCamera");
        // At the origin, with orthographicSize 5 on a 600 pixel high screen, one world unit is 60
        // pixels: mouse (700, 330) maps to world (5, 0.5).
        camera.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(camera);
        GameObject player = Make("Player", null, 0, 0, "Player");
        Add<SpriteRenderer>(player);
        // A solid collider, not a trigger, so touching a solid enemy, bullet or trigger reaches
        // the player's collision or trigger handlers.
        Add<Collider2D>(player, "radius", 0.5f);
        // A sword sits reach units ahead of the player as its child, so it turns with the player;
        // a rest reach of 0.8 plus an extend distance of 1 gives 1.8.
        GameObject Sword(string name, float reach, float radius, float extendDistance)
        {
            GameObject sword = Make(name, player, 0, reach, "Player Sword");
            Add<SpriteRenderer>(sword);
            Add<Collider2D>(sword, "radius", radius, "isTrigger", true);
            Add<SwordScript>(sword, "meleeCooldown", 0.5f, "meleeExtendTime", 0.2f, "meleeExtendDistance", extendDistance);
            return sword;
        }
        GameObject normalSword = Sword("Sword", 0.8f, 0.2f, 1f), easySword = Sword("EasySword", 1f, 0.3f, 1.5f);
        GameObject indicator = Make("TeleportIndicator", player);
        Add<SpriteRenderer>(indicator);

        // A root object placed in screen pixels, which is where the joystick takes pointer
        // positions.
        GameObject joystick = Make("Joystick", null, 150, 150);
        Add<ShowOnlyOnPhone>(joystick);
        GameObject phoneButtons = Add<ShowOnlyOnPhone>(Make("PhoneButtons")).gameObject;
        Button(phoneButtons, "Teleport", "TeleportButtonPressed", player);
        Button(phoneButtons, "LongTeleport", "LongTeleportButtonPressed", player);
        Button(phoneButtons, "Attack", "AttackButtonPressed", normalSword, easySword);
        // Placed at x 700; the phone's -300 shift gives 400.
        GameObject score = Make("Score", null, 700, 560);
        Add<ScoreScript>(score);
        Add<MoveOnlyOnPhone>(score, "moveAmountX", -300f);
        GameObject star = Make("Star", null, 0, 4);
        Add<StarScript>(star, "spriteRenderer", Add<SpriteRenderer>(star));

        void Enemy<T>(string name, float x) where T : Component, new()
        {
            GameObject enemy = Make(name, null, x, 0, "Enemy");
            Add<Collider2D>(enemy, "radius", 0.5f);
            Add<T>(enemy);
            GameObject weakspot = Make(name + "Weakspot", enemy, 0, 0, "Enemy Weakspot");
            Add<WeakspotScript>(weakspot);
            Add<Collider2D>(weakspot, "radius", 0.3f, "isTrigger", true);
        }
        Enemy<EnemyMeleeScript>("MeleeEnemy", 3);
        Enemy<EnemyRangedScript>("RangedEnemy", -3);
        // A bare solid collider with no script: it stays at (0, -3) and serves as something the
        // player can run into.
        Add<Collider2D>(Make("EnemyBullet", null, 0, -3, "Enemy Bullet"), "radius", 0.2f);
        Add<Collider2D>(Make("HealthPickup", null, 0, 3, "Health"), "radius", 0.3f, "isTrigger", true);

        // Added last, once the joystick, swords, renderers and indicator it is given all exist.
        Add<PlayerScript>(player, "joystick", Add<Joystick>(joystick), "moveSpeed", 5f, "moveIntegration", 0.1f,
            "teleportCooldown", 1f, "longTeleportDistanceMult", 3f, "longTeleportCooldownMult", 2f,
            "minSnapAngle", 30, "maxSnapDistance", 5f, "normalSwordRenderer", normalSword.GetComponent<SpriteRenderer>(),
            "easySwordRenderer", easySword.GetComponent<SpriteRenderer>(), "teleportIndicator", indicator,
            "sword", normalSword, "easySword", easySword);
    }
}
