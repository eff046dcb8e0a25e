// The engine's part of the start: loads the scene, runs frames, and turns typed commands into what the player and
// the physics would do; it prints what each command did and the texts that came on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Game
{
    /// <summary>
    /// Lines queued by Say; Output hands them over and empties the buffer, so each Run returns only
    /// what that command printed.
    /// </summary>
    readonly StringBuilder output = new StringBuilder();
    /// <summary>
    /// The non-empty texts and their contents at the last report; ReportScreen compares against it
    /// so only new or changed texts get printed.
    /// </summary>
    Dictionary<Text, string> onScreen = new Dictionary<Text, string>();

    /// <summary>
    /// Set only by the quit command; Program stops reading lines once it is true and sends quit
    /// itself if input ends first.
    /// </summary>
    public bool Quitted { get; private set; }

    /// <summary>Arguments: "free" (the default) or "campaign N", the menu's choice.</summary>
    public Game(params string[] args)
    {
        // Only an exact first argument "campaign" picks the campaign; any other first argument, or
        // none, gives free ride.
        bool campaign = args.Length > 0 && args[0] == "campaign";
        PlayerData.GameRegime = campaign ? GameRegime.Campaign : GameRegime.Free;
        Engine.Load("game", Scene.Build);
        // "campaign" alone gives mission 0; int.Parse throws on a second argument that is not an
        // integer, such as "campaign two".
        PlayerData.missionLevel = campaign && args.Length > 1 ? int.Parse(args[1]) : 0;
        // A tenth of a second of engine time passes before the first report.
        Engine.Run(0.1f);
        Say(campaign ? $"game: campaign, mission {PlayerData.missionLevel}" : "game: free ride");
        // onScreen is still empty here, so every non-empty text in the scene is printed as new.
        ReportScreen();
    }

    public string Output()
    {
        string text = output.ToString();
        output.Clear();
        return text;
    }

    // An object by its name or the end of its path, such as Feeder/TrailerZone.
    public GameObject Find(string name) =>
        Engine.Objects.FirstOrDefault(g => Engine.Path(g) == name || Engine.Path(g).EndsWith("/" + name));

    public string Run(string line)
    {
        // Empty entries are dropped, so "  hit  A B" reads as "hit A B"; an empty or all-space
        // line returns only what is already buffered.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return Output();
        // A command that lacks its objects gets the list of commands.
        int needed = words[0] == "hit" ? 3 : words[0] == "show" || words[0] == "quit" ? 1 : 2;
        if (words.Length < needed) words = new[] { "help" };
        // Checks the words after the command as object names: one for menu, whose remaining words
        // form the item, and up to two for the rest. The first name Find can't resolve is
        // reported.
        var named = words.Skip(1).Take(words[0] == "menu" ? 1 : 2).FirstOrDefault(n => Find(n) == null);
        // The argument of wait is a number, not an object, so it is exempt from the name check.
        if (named != null && words[0] != "wait")
        {
            Say("there is no " + named);
            return Output();
        }
        // Commands that act on objects break out to run one frame and report; wait, show, quit and
        // help return from inside the switch.
        switch (words[0])
        {
            case "enter": Touch(words, "OnTriggerEnter", "entered"); break;
            case "stay": Touch(words, "OnTriggerStay", "stays in"); break;
            case "exit": Touch(words, "OnTriggerExit", "left"); break;
            case "hit": Hit(Find(words[1]), Find(words[2])); break;
            case "goto": Goto(Find(words[1]).transform); break;
            case "click": Click(Find(words[1])); break;
            case "menu": Menu(Find(words[1]), string.Join(" ", words.Skip(2))); break;
            case "wait":
                // A non-number, such as "wait soon", falls through to the help text; the invariant
                // culture makes "0.5" parse with a dot whatever the system locale.
                if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) goto default;
                Engine.Run(seconds);
                // Echoes the typed text, not the parsed value, so "wait 2.50" prints "2.50 s
                // passed".
                Say($"{words[1]} s passed");
                ReportScreen();
                return Output();
            case "show": Show(); return Output();
            case "quit":
                Engine.Quit();
                Quitted = true;
                Say("quit");
                return Output();
            default:
                Say("commands: enter|stay|exit A [B], hit A B, goto A, click B, wait S, menu A ITEM, show, quit");
                return Output();
        }
        // One frame lets the scripts react to the sent message or click before the screen is
        // compared.
        Engine.Frame();
        ReportScreen();
        return Output();
    }

    void Say(string line) => output.AppendLine(line);

    void Touch(string[] words, string message, string verb)
    {
        // B defaults to the tractor, so "enter Refilling" means the tractor enters Refilling.
        GameObject a = Find(words[1]), b = Find(words.Length > 2 ? words[2] : "HeadTracktor");
        Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
        // Both objects must be active in the hierarchy and carry an enabled collider; otherwise
        // nothing is sent. A disabled WorkTrigger, for example, gives "can't touch".
        if (!a.activeInHierarchy || !b.activeInHierarchy || ca == null || cb == null || !ca.enabled || !cb.enabled)
        {
            Say($"{b.name} can't touch {a.name}");
            return;
        }
        // Each side receives the other side's collider as the argument of the trigger message.
        Engine.Send(a, message, cb);
        Engine.Send(b, message, ca);
        Say($"{b.name} {verb} {a.name}");
    }

    void Hit(GameObject a, GameObject b)
    {
        // Unlike Touch, Hit checks neither active state nor colliders; an object without a
        // Collider is passed as a null collider.
        Engine.Send(a, "OnCollisionEnter", new Collision { collider = b.GetComponent<Collider>() });
        Engine.Send(b, "OnCollisionEnter", new Collision { collider = a.GetComponent<Collider>() });
        Say($"{a.name} hit {b.name}");
    }

    // The tractor drives to the target; what its joints hold comes along.
    void Goto(Transform target)
    {
        // Offsets are taken in the tractor's own frame before it moves. Example: the tractor sits
        // unrotated at the origin and a trailer sits at (0,0,-2), so the offset is (0,0,-2). After
        // a move to (20,0,0) turned 180° about y, the trailer lands at (20,0,2), still behind the
        // tractor.
        Transform tractor = GameManager.instance.playerTransform;
        var body = tractor.GetComponent<Rigidbody>();
        Quaternion back = Quaternion.Inverse(tractor.rotation);
        // Only joints whose connectedBody is the tractor's Rigidbody count. Their poses have to be
        // read before the tractor is moved.
        var hitched = Object.FindObjectsOfType<ConfigurableJoint>().Where(j => j.connectedBody == body)
            .Select(j => (j.transform, offset: back * (j.transform.position - tractor.position), turn: back * j.transform.rotation)).ToList();
        // The tractor is placed directly on the target's pose; nothing drives it there.
        tractor.position = target.position;
        tractor.rotation = target.rotation;
        foreach (var (t, offset, turn) in hitched)
        {
            // Each held object gets back its saved offset and relative rotation, applied to the
            // tractor's new pose.
            t.position = tractor.position + tractor.rotation * offset;
            t.rotation = tractor.rotation * turn;
        }
        Say($"{tractor.name} drove to {target.name}");
    }

    void Click(GameObject g)
    {
        var button = g.GetComponent<Button>();
        // Refused when the object has no Button, is inactive in the hierarchy, or the button is
        // not interactable. Otherwise the listeners are invoked directly, bypassing any event
        // system.
        if (button == null || !g.activeInHierarchy || !button.interactable)
        {
            Say($"{g.name} can't be clicked");
            return;
        }
        button.onClick.Invoke();
        Say("clicked " + g.name);
    }

    void Menu(GameObject g, string item)
    {
        // Searches every MonoBehaviour on the object, through public and private instance methods,
        // for a ContextMenu item equal to the text. The first match is invoked with no arguments,
        // and the search stops there.
        foreach (var script in g.GetComponents<MonoBehaviour>())
            foreach (var method in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (method.GetCustomAttribute<ContextMenu>()?.item == item)
                {
                    method.Invoke(script, null);
                    Say($"{g.name}: {item}");
                    return;
                }
        Say($"{g.name} has no menu item {item}");
    }

    void Show()
    {
        // Reads state straight from the managers; it runs no frame and leaves onScreen unchanged.
        Say($"gold: {PlayerData.Gold}");
        Say($"fuel: {PlayerData.Fuel}/{PlayerData.MaxFuel}, durability: {PlayerData.Durability}/{PlayerData.MaxDurability}");
        PlayerTrailer trailer = FieldsController.instance.CurrentTrailer;
        Say(trailer == null ? "trailer: none" : $"trailer: {trailer.type} {trailer.Capacity}/{trailer.MaxCapacity} {trailer.product}");
        AudioSource music = AudioManager.instance.backgroundSource;
        Say("music: " + (music.isPlaying ? music.clip.name : "none"));
        Say("time scale: " + Time.timeScale);
        Say("on screen:");
        // Lists every non-empty text on screen, not only the changes.
        foreach (var text in Screen()) Say($"  {Name(text)}: {text.text}");
    }

    /// <summary>
    /// The parent's name tells apart same-named labels, so the three ContainerPercentage labels
    /// print as E8041GUI/ContainerPercentage, WaterGUI/ContainerPercentage and
    /// FeederGUI/ContainerPercentage.
    /// </summary>
    static string Name(Text text) => text.transform.parent == null ? text.name : text.transform.parent.name + "/" + text.name;

    /// <summary>
    /// Texts holding "" are left out, so a label that a script clears disappears from reports.
    /// </summary>
    static IEnumerable<Text> Screen() => Object.FindObjectsOfType<Text>().Where(t => t.text != "");

    // Prints the texts that came on screen or changed since the last command.
    void ReportScreen()
    {
        // A text that vanished since the last report is not mentioned. If it returns later with
        // the same content, it is printed again because it is missing from the snapshot.
        var now = Screen().ToDictionary(t => t, t => t.text);
        foreach (var pair in now)
            if (!onScreen.TryGetValue(pair.Key, out var before) || before != pair.Value)
                Say($"  [{Name(pair.Key)}] {pair.Value}");
        // The fresh snapshot replaces the old one, so each change is printed once.
        onScreen = now;
    }
}
