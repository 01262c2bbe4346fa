// Unity's part for the game's scripts: typed commands become clicks, hits, line crossings, wheel RPM
// and frames, and after each one the host tells what a player would see and hear.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using NWH.WheelController3D;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// Length of one simulated frame in seconds; Frames(1) runs 30 frames of it.
    /// </summary>
    public const float FrameTime = 1f / 30;

    /// <summary>
    /// Walks from the object up through its parents. Any UIRect on the way with alpha at or below 0
    /// hides it, even when every object is active. Otherwise activeInHierarchy decides, so a button
    /// under an inactive panel also counts as hidden.
    /// </summary>
    public static bool Visible(GameObject go)
    {
        for (var t = go.transform; t != null; t = t.parent)
            if (t.gameObject.GetComponent<UIRect>() is UIRect rect && rect.alpha <= 0) return false;
        return go.activeInHierarchy;
    }

    /// <summary>
    /// Takes the first match in Engine.Objects order that is also visible. Scenes makes two buttons
    /// named "Back", and a hidden one is passed over.
    /// </summary>
    static GameObject VisibleNamed(string name) => Engine.Objects.FirstOrDefault(go => go.name == name && Visible(go));

    /// <summary>
    /// The car the player drives: an active object with a CarController that is not in garage mode.
    /// The garage's display cars are built with garageMode on, so they never match.
    /// </summary>
    static GameObject PlayerCar() =>
        Engine.Objects.FirstOrDefault(go => go.activeInHierarchy && go.GetComponent<CarController>() is CarController c && !c.garageMode);

    public static void Frames(float seconds)
    {
        // Rounds the time to a whole count of frames, with at least one. For example, wait 1 gives
        // 30 frames, and wait 0 or 0.01 (0.3 rounds to 0) gives 1.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameTime)); i++) Engine.Frame(FrameTime);
    }

    /// <summary>Carries out one command and answers with what the player sees, or says why nothing happened.</summary>
    public static string Do(string line)
    {
        // Splits off at most the first word, so the argument keeps any inner spaces. The next line
        // trims what is left.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var argument = words.Length > 1 ? words[1].Trim() : "";
        var car = PlayerCar();
        // The car's COLL collider is passed as the contact for hits and as the trigger argument
        // for line crossings.
        var coll = car?.transform.Find("COLL").gameObject.GetComponent<Collider>();
        // Parsed with the invariant culture, so "12.5" reads the same on any system locale. A
        // non-number leaves isNumber false, and hit, rpm and wait then fall to the default answer.
        bool isNumber = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        switch (words.FirstOrDefault())
        {
            // The when guards select the case. A click on a hidden or unknown name, or a hit
            // without a car, goes to default instead of throwing.
            case "click" when VisibleNamed(argument) is GameObject target:
                target.SendMessage("OnClick");
                break;
            // Builds one contact on the car's collider, with the speed along x: hit 12 sends
            // relativeVelocity (12, 0, 0) to the car's OnCollisionEnter.
            case "hit" when car != null && isNumber:
                car.SendMessage("OnCollisionEnter", new Collision
                {
                    contacts = new[] { new ContactPoint { thisCollider = coll } }, relativeVelocity = new Vector3(number, 0, 0)
                });
                break;
            case "cross" when car != null && (argument == "start" || argument == "finish"):
                VisibleNamed(argument == "start" ? "StartLine" : "FinishLine").SendMessage("OnTriggerEnter", coll);
                break;
            case "rpm" when car != null && isNumber:
                // Writes the wheel RPM straight into the controller, where the physics would
                // report it.
                car.GetComponent<CarController>().carRpm = number;
                break;
            // Runs its own frames and returns at once, so it skips the two settling frames below.
            case "wait" when isNumber && number >= 0:
                Frames(number);
                return State();
            // Searches every object, hidden ones included, for the first screenshot component and
            // only raises its one-shot flag.
            case "shot" when Engine.Objects.Select(go => go.GetComponent<ByCodecScreenShoot>()).FirstOrDefault(s => s != null) is ByCodecScreenShoot shot:
                shot.oneShoot = true;
                break;
            default:
                return "Nothing happens: '" + line.Trim() + "' names nothing visible here, or is not a command "
                    + "(click NAME, hit SPEED, cross start|finish, rpm N, wait SECONDS, shot, quit).";
        }
        // Two frames let Start, Update and short Invokes act on the command before the state is
        // read.
        Frames(2 * FrameTime);
        return State();
    }

    /// <summary>The scene, its visible labels, panels and buttons, the music and the engine sound.</summary>
    public static string State()
    {
        // Computed once, so every section below reports the same set of visible objects.
        var shown = Engine.Objects.Where(Visible).ToList();
        var text = new StringBuilder("[" + SceneManager.GetActiveScene().name + "]");
        // GameObject.Find matches only an active object, so the music part is left out when no
        // active object named DATABASE exists.
        var music = GameObject.Find("DATABASE")?.GetComponent<AudioSource>();
        if (music != null) text.Append(" music: " + (music.isPlaying ? music.clip.name : "off"));
        var car = PlayerCar();
        var engine = car?.transform.Find("EngineSound").gameObject.GetComponent<RealisticEngineSound_mobile>();
        if (car != null) text.Append(" | engine: " + (engine.gameObject.activeInHierarchy ? Mathf.RoundToInt(engine.engineCurrentRPM) + " RPM" : "off"));
        // Lists only visible garage cars. The body colour is printed as hex, so (200, 30, 30)
        // prints #C81E1E.
        foreach (var garageCar in shown.Select(go => go.GetComponent<CarColorPalet>()).Where(c => c != null && c.GetComponent<CarController>().garageMode))
        {
            Color32 color = garageCar.carBody.GetColor("_Color");
            text.Append($" | car: {garageCar.name} colour #{color.r:X2}{color.g:X2}{color.b:X2}");
        }
        // Labels that share a name are printed once, with all their texts in order, so the 50
        // level buttons' "No" labels make one entry.
        text.Append("\n  labels: " + string.Join(" · ", shown.Select(go => go.GetComponent<UILabel>()).Where(l => l != null)
            .GroupBy(l => l.name).Select(g => g.Key + " " + string.Join(" ", g.Select(l => "\"" + l.text + "\"")))));
        text.Append("\n  panels: " + string.Join(" ", shown.Where(go => go.GetComponent<UIPanel>() != null).Select(go => go.name)));
        // A button's Lock or On child adds a mark only while that child is visible. Faded means
        // alpha below 1, which is still above 0, since alpha 0 would have hidden the button.
        text.Append("\n  buttons: " + string.Join(" ", shown.Where(IsButton).Select(go => go.name
            + (go.transform.Find("Lock") is Transform l && Visible(l.gameObject) ? "(locked)" : "")
            + (go.transform.Find("On") is Transform on && Visible(on.gameObject) ? "(on)" : "")
            + (go.GetComponent<UIRect>() is UIRect rect && rect.alpha < 1 ? "(faded)" : ""))));
        // Each visible progress bar is printed as a whole percent, so a value of 0.456 prints 46%.
        foreach (var bar in shown.Select(go => go.GetComponent<UIProgressBar>()).Where(b => b != null))
            text.Append("\n  loading: " + Mathf.RoundToInt(bar.value * 100) + "%");
        return text.ToString();
    }

    /// <summary>
    /// An object counts as a button when it has any one of these components.
    /// </summary>
    static readonly Type[] buttons =
        { typeof(GUIButton), typeof(GUIPurchaseButton), typeof(GUILevelButton), typeof(GUICarColorButton), typeof(GUIRateUs), typeof(CamSelectButton) };

    static bool IsButton(GameObject go) => buttons.Any(t => go.GetComponent(t) != null);

    public static void Main(string[] args)
    {
        // The save folder comes from the first argument, or is "save" under the current directory,
        // made absolute. It is set before Scenes.Start, which reads persistentDataPath for the
        // screenshot path.
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Scenes.Start();
        Frames(2 * FrameTime);
        Console.WriteLine(State());
        // Stops at end of input or at a line reading quit. Blank lines are skipped and get no
        // answer.
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            if (line.Trim().Length > 0) Console.WriteLine(Do(line));
        // Sends OnApplicationQuit to every component still in the scene.
        Engine.Quit();
    }
}
