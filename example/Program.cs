// The host's part, as Unity and the Inspector would do it: builds the menu's and the level's
// objects, wires the scripts' fields, runs frames and hands them UI events and contacts, one
// standard input line a frame, printing the state after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static System.FormattableString;

// Building the scene already runs every script's Awake and Start, so the first printed line shows
// the menu as Start left it, before any frame has run.
Scene scene = new Scene();
Console.WriteLine(scene.State());
// Each line that can be carried out runs one frame; a failing line prints its reason and runs
// none. The loop ends when ReadLine returns null at the end of input.
for (string line; (line = Console.ReadLine()) != null;) {
    Console.WriteLine(scene.Run(line));
}

public class Scene {

    public readonly mainUi menu;
    public readonly dialogController cars, tracks, missiles;
    public readonly inputstate input;
    public readonly missilleCount hud;
    /// <summary>
    /// Not readonly: Fire replaces the missile after a contact destroys it, and later lines act on
    /// the new one.
    /// </summary>
    public missileMove missile;
    public GameObject enemy;

    public Scene() {

        // Clears the scripts, pending loads, time scale and held key left by an earlier Scene in
        // the same process, but keeps PlayerPrefs, so values stored before construction reach the
        // scripts' Start.
        Engine.Reset("carSelection");
        // The tests show the back key leaving the scene only on Android, so the host starts there.
        Application.platform = RuntimePlatform.Android;
        // A fixed step: with missileSpeed 5 the missile climbs 5 × 0.02 = 0.1 each frame.
        Time.deltaTime = 0.02f;

        menu = Add<mainUi>("menu");
        menu.imageComponent1 = Add<Image>("carPreview");
        menu.imageComponent2 = Add<Image>("trackPreview");
        menu.imageComponent3 = Add<Image>("missilePreview");
        menu.carImages = Sprites("car", 10);
        menu.trackImages = Sprites("track", 3);
        menu.missileImages = Sprites("missile", 3);
        menu.dc = cars = Dialog("cars", "CarBuy");
        menu.dc2 = tracks = Dialog("tracks", "TrackBuy");
        menu.dc3 = missiles = Dialog("missiles", "MissileBuy");
        menu.availableCoins = Add<Text>("coins");
        menu.loadingImage = Add<Image>("loading");
        // Hidden before Start runs, so the state shows no loading bar until Play.
        menu.loadingImage.gameObject.SetActive(false);
        menu.slider = Add<Slider>("slider");
        menu.settingImage = Add<Image>("settings");
        menu.easyBtn = ButtonNamed("easy");
        menu.midiumBtn = ButtonNamed("midium");
        menu.hardBtn = ButtonNamed("hard");
        menu.slowCar = ButtonNamed("slow");
        // This button and the medium difficulty button are both named midium; State prints them in
        // separate groups, so the two names never mix.
        menu.midiumCar = ButtonNamed("midium");
        menu.fastCar = ButtonNamed("fast");
        menu.soundOnBtn = ButtonNamed("on");
        menu.soundOffBtn = ButtonNamed("off");
        menu.soundBtn = ButtonNamed("sound");
        menu.soundOnSprite = new Sprite { name = "soundOn" };
        menu.soundOffSprite = new Sprite { name = "soundOff" };
        menu.soundText = Add<Text>("soundText");
        menu.backgroundTrack = Add<AudioSource>("music");

        input = Add<inputstate>("input");
        hud = Add<missilleCount>("hud");
        hud.images = Enumerable.Range(1, 10).Select(i => Add<Image>("icon" + i)).ToArray();
        // Fired before Begin, so the first missile's Awake and Start run along with the menu's.
        Fire();
        Engine.Begin();
    }

    /// <summary>
    /// Every component gets its own GameObject under the given name, which is the name State prints
    /// for open dialogs and greyed buttons.
    /// </summary>
    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static Sprite[] Sprites(string name, int count) => Enumerable.Range(1, count).Select(i => new Sprite { name = name + i }).ToArray();

    static Button ButtonNamed(string name) {
        Button button = Add<Button>(name);
        // Every button gets an Image because the menu greys buttons and State reads
        // button.image.color.
        button.image = button.gameObject.AddComponent<Image>();
        return button;
    }

    static dialogController Dialog(string name, string buyKey) {
        dialogController dialog = Add<dialogController>(name);
        dialog.buyKey = buyKey;
        dialog.dialogImage = Add<Image>(name + "Dialog");
        dialog.dialogText = Add<Text>(name + "Text");
        return dialog;
    }

    void Fire() {
        missile = Add<missileMove>("missile");
        missile.missileSpeed = 5;
    }

    // Carries out one line, runs one frame and returns the state, or why the line can't be done.
    public string Run(string line) {

        // Splits into at most two parts, the command and everything after its first space. For
        // example, "hud 3" gives rest "3", and "back" gives rest null.
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : null;
        try {
            switch (words[0]) {
                case "": break;
                case "back": Input.heldKey = KeyCode.Escape; break;
                case "pause": Time.timeScale = 0; break;
                case "hud": hud.count = int.Parse(rest); break;
                case "hit":
                case "crash":
                    // With no second word the tag is Enemy Car; any other word makes a contact
                    // that should change nothing.
                    enemy = new GameObject("enemy") { tag = rest ?? "Enemy Car" };
                    if (words[0] == "hit") missile.SendMessage("OnTriggerEnter2D", enemy.AddComponent<Collider2D>());
                    else missile.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = enemy });
                    // A destroyed missile is replaced at once so later lines have one to hit; the
                    // new one's Awake and Start run at the start of the next frame.
                    if (missile.gameObject.destroyed) Fire();
                    break;
                default:
                    object target = words[0] switch { "menu" => menu, "cars" => cars, "tracks" => tracks, "missiles" => missiles, "input" => input, _ => throw new ArgumentException("unknown command " + words[0]) };
                    string[] uiEvent = (rest ?? "").Split(' ', 2);
                    // DeclaredOnly keeps inherited members such as SendMessage or StartCoroutine
                    // from being called as UI events.
                    MethodInfo method = target.GetType().GetMethod(uiEvent[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? throw new ArgumentException(words[0] + " has no method " + uiEvent[0]);
                    ParameterInfo[] parameters = method.GetParameters();
                    // For example, "menu DifficultyBtns 10" gives ["DifficultyBtns", "10"], which
                    // fits a method with one parameter; "menu Play" gives one word and needs a
                    // method with none.
                    if (parameters.Length != uiEvent.Length - 1) throw new ArgumentException(uiEvent[0] + " takes " + parameters.Length + " value(s)");
                    // The value is converted in the invariant culture, so "10" reaches a float
                    // parameter as 10, and a value that can't be converted fails here.
                    method.Invoke(target, parameters.Select(p => Convert.ChangeType(uiEvent[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                    break;
            }
        }
        catch (Exception e) {
            // Invoke wraps the script's exception, so its inner message is shown; no frame runs
            // for a failed line.
            return "can't: " + (e.InnerException ?? e).Message;
        }
        Engine.Frame();
        // Clearing the key after the frame holds back for exactly one Update, so it never repeats.
        Input.heldKey = KeyCode.None;
        return State();
    }

    /// <summary>
    /// Shows a dialog's name and text only while its image is active, for example " cars 'Buy for
    /// 3000 coins?'"; otherwise it adds nothing.
    /// </summary>
    static string Open(dialogController dialog) => dialog.dialogImage.gameObject.activeSelf ? " " + dialog.gameObject.name + " '" + dialog.dialogText.text + "'" : "";

    /// <summary>
    /// Joins, without separators, the names of the buttons whose image is exactly grey, for example
    /// "hard" after difficulty 10.
    /// </summary>
    static string Grey(params Button[] buttons) => string.Concat(buttons.Where(b => b.image.color == Color.grey).Select(b => b.gameObject.name));

    /// <summary>
    /// One line in three groups: scene, time scale, coins, each stored choice with its preview and
    /// the open overlays; then the greyed buttons, sound text and music; then missile height,
    /// visible HUD icons and input mode. Invariant keeps floats printed with a dot.
    /// </summary>
    public string State() => Invariant($"scene:{SceneManager.activeScene} time:{Time.timeScale} coins:'{menu.availableCoins.text}'")
        + $" vehicle:{PlayerPrefs.GetInt("Vehicle")}/{menu.imageComponent1.sprite.name} track:{PlayerPrefs.GetInt("Track")}/{menu.imageComponent2.sprite.name} missile:{PlayerPrefs.GetInt("Missile")}/{menu.imageComponent3.sprite.name}"
        + " open:" + (menu.settingImage.gameObject.activeSelf ? " settings" : "") + (menu.loadingImage.gameObject.activeSelf ? Invariant($" loading {menu.slider.value}") : "") + Open(cars) + Open(tracks) + Open(missiles)
        + $" | difficulty:{Grey(menu.easyBtn, menu.midiumBtn, menu.hardBtn)} speed:{Grey(menu.slowCar, menu.midiumCar, menu.fastCar)} sound:{Grey(menu.soundOnBtn, menu.soundOffBtn)} '{menu.soundText.text}' music:{(menu.backgroundTrack.isPlaying ? "on" : "off")}"
        + Invariant($" | missileY:{missile.transform.position.y:0.##} hud:{hud.images.Count(i => i.gameObject.activeSelf)} input:{PlayerPrefs.GetString("Input")}");
}
