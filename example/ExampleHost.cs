// The example host, the program's start: it plays the part of the Unity scene and player for src/'s scripts. It builds
// ExampleScene, runs the stand-in's player loop, and turns typed lines into mouse, key and walk input, one command a
// line; after each command it prints one line of state read from the objects themselves.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class ExampleHost
{
    private static readonly InputAction.CallbackContext Performed = new InputAction.CallbackContext(InputActionPhase.Performed);
    private static readonly InputAction.CallbackContext Canceled = new InputAction.CallbackContext(InputActionPhase.Canceled);

    public readonly ExampleScene scene;

    // Started with the argument rb, the player has the force-pull PlayerMag_Rb.
    public static void Main(string[] args)
    {
        ExampleHost host = new ExampleHost(args.Contains("rb"));
        Console.WriteLine(host.State(0));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(host.Run(line));
        }
    }

    // Builds the scene and runs its first frame (Awake, Start, the first Update).
    public ExampleHost(bool rbVariant)
    {
        scene = new ExampleScene(rbVariant);
        PlayerLoop.Frame();
    }

    // Runs one command and returns the state line, or says that the line was not understood.
    public string Run(string line)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string verb = w.Length > 0 ? w[0] : "";
        string onOff = w.Length == 2 && (w[1] == "on" || w[1] == "off") ? w[1] : null;
        PlayerMag mag = scene.mag;
        int heard = AudioSource.played.Count, frames = 1, damage = 0;
        float x = 0f, y = 0f;
        switch (verb)
        {
            case "mouse" when w.Length == 3 && Number(w[1], out x) && Number(w[2], out y):
                Input.mousePosition = new Vector3(x, y, 0f);
                break;
            case "left" when w.Length == 1:
                Input.PressMouseButton(0);
                mag?.OnMagAction(Performed);
                break;
            case "right" when w.Length == 1:
                Input.PressMouseButton(1);
                mag?.OnSwitchPolarity(Performed);
                break;
            case "interact" when w.Length == 1:
                mag?.OnInteract(Performed);
                break;
            case "drop" when w.Length == 1:
                mag?.Drop(Performed);
                break;
            case "gray" when onOff != null:
                scene.grayscale.OnGrayscaleInput(onOff == "on" ? Performed : Canceled);
                break;
            case "walk" when w.Length == 3 && Number(w[1], out x) && Number(w[2], out y):
                scene.body.position = new Vector2(x, y);
                scene.body.velocity = Vector2.zero;
                break;
            case "hurt" when w.Length == 2 && int.TryParse(w[1], out damage):
                scene.life.TakeDamage(damage);
                break;
            case "highlight" when onOff != null:
                if (onOff == "on") scene.highlighter.EnableHighlight();
                else scene.highlighter.DisableHighlight();
                break;
            case "wait" when w.Length == 2 && int.TryParse(w[1], out frames) && frames >= 0:
                break;
            default:
                return "unknown or malformed command: " + line.Trim();
        }
        for (int i = 0; i < frames; i++) PlayerLoop.Frame();
        return State(heard);
    }

    // One line of state; sounds are those played since the heard-th entry of AudioSource.played.
    public string State(int heard)
    {
        ExampleScene s = scene;
        PlayerMag mag = s.mag;
        string magnet = mag != null
            ? $"{mag.currentPolarity} moving={mag.isMoving} attract={F(mag.attractRange)} repel={F(mag.repelDistance)} slow={mag.canSlow} switch={mag.canSwitchWorld}"
            : $"{s.magRb.currentPolarity} moving={s.magRb.isMoving} colour={s.player.GetComponent<SpriteRenderer>().color}";
        Vector4 center = s.grayscaleMaterial.GetVector("_Center");
        string sounds = string.Join(",", AudioSource.played.Skip(heard).Select(p => p.clip.name + "@" + p.time.ToString("0.00", CultureInfo.InvariantCulture)));
        return $"frame {Time.frameCount} | player {s.body.position} v {s.body.velocity} gravity={F(s.body.gravityScale)} {magnet}"
            + $" mask01={s.playerAnimator.GetBool("IsMask01")} mask02={s.playerAnimator.GetBool("IsMask02")} | carry {Name(s.carry.GetFollowObject())}"
            + $" | socket1 {Name(s.fullHolder.battery)} docked={s.fullHolder.batteryDocked} socket2 {Name(s.emptyHolder.battery)} docked={s.emptyHolder.batteryDocked}"
            + $" | door open={!s.doorVisual.activeSelf} platform shown={s.platformVisual.activeSelf} beam={s.fieldBeam.activeSelf}"
            + $" | camera {(Vector2)s.camera.transform.position} world {(WorldStateManager.Instance.isWorldB ? "B" : "A")}"
            + $" | gray {(Graphics.lastBlitMaterial != null ? "on" : "off")} radius={F(s.grayscaleMaterial.GetFloat("_Radius"))} center=({F(center.x)}, {F(center.y)})"
            + $" | music A={F(s.music.introSourceA.volume)} B={F(s.music.introSourceB.volume)} | sounds {(sounds == "" ? "-" : sounds)}"
            + $" | highlight={s.sCube.GetComponent<SpriteRenderer>().material == s.highlightMaterial}";
    }

    private static bool Number(string text, out float value) =>
        float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    private static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    private static string Name(GameObject go) => go == null ? "-" : go.name;
}
