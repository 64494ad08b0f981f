/*
 * Runs the game from text lines: Main builds the scene, then passes each line from standard input
 * to Commands.Run until input ends, a line reads "quit" or the engine asks to quit. Run splits the
 * line into words and picks the command by the first one. The game advances only through Frames,
 * which calls EngineHost.RunFrame. wait, tap and key run their own frames and return without
 * printing, while every other command prints its output and then runs one frame. Objects are found
 * by name or by their slash-joined path from the root, and click reaches component methods through
 * reflection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
  public static void Main () {
    Scene.Start();
    string line;
    // The quit flag is checked before reading, so a quit raised by the last frame ends the program
    // without waiting for another line.
    while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
      Commands.Run(line);
  }
}

// The commands of the host: each prints its own output (also returned), then runs the game for at least one frame.
public static class Commands {
  static readonly Vector3 screenCentre = new Vector3(540, 960, 0);

  public static string Run (string line) {
    string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) return "";
    string output = "";
    try {
      switch (w[0]) {
      // Seconds become frames at 60 per second, rounded, with a minimum of one: "wait 0.5" gives
      // 30 frames and "wait 0" gives 1. A missing argument throws, and the catch below reports it.
      case "wait": Frames(Math.Max(1, (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 60))); return "";
      case "tap":
        EngineHost.SetMouse(screenCentre, true, false); Frames(1);
        EngineHost.SetMouse(screenCentre, false, true); Frames(1); return "";
      case "key":
        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
        Frames(1);  // the press: the game reads only the release
        EngineHost.SetKeyUp(key); Frames(1); return "";
      // Empty entries were dropped by Split, so the words after the method name are rejoined with
      // single spaces: "click A B x  y" passes "x y".
      case "click": Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
      case "pause": EngineHost.SendApplicationPause(true); break;
      case "resume": EngineHost.SendApplicationPause(false); break;
      case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
      case "show": output = Show(); break;
      default: output = "unknown command: " + line + "\n"; break;
      }
    } catch (Exception e) {
      // An exception thrown inside an invoked game method arrives wrapped, so its inner exception
      // is printed in full with its stack; any other exception prints only its message.
      output += "[host] " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException.ToString() : e.Message) + "\n";
    }
    Console.Write(output);
    Frames(1);
    return output;
  }

  static void Frames (int n) {
    for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.RunFrame();
  }

  // An active GameObject by name or path.
  public static GameObject Find (string name) {
    foreach (Transform t in EngineHost.FindAll<Transform>())
      if (t.name == name || Path(t) == name) return t.gameObject;
    return null;
  }

  static void Click (string objectName, string method, string arg) {
    GameObject go = Find(objectName);
    if (go == null) throw new ArgumentException("no active object " + objectName);
    foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
      foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)) {
        ParameterInfo[] ps = m.GetParameters();
        // Because && binds tighter than ||, a method is skipped when its name differs, or when its
        // parameter count differs from the argument count unless there is no argument and one
        // optional parameter, which then gets its default value.
        if (m.Name != method || ps.Length != (arg == null ? 0 : 1) && !(arg == null && ps.Length == 1 && ps[0].IsOptional)) continue;
        object[] args = ps.Length == 0 ? new object[0] : new[] { arg == null ? ps[0].DefaultValue : Convert(arg, ps[0].ParameterType) };
        m.Invoke(c, args);
        return;
      }
    throw new ArgumentException("no method " + method + " on " + objectName);
  }

  /// <summary>
  /// Conversion depends on the parameter type. A GameObject is looked up like the click target, an
  /// enum is parsed ignoring case, and a PointerEventData is built fresh with the text ignored.
  /// Anything else goes through ChangeType with the invariant culture, so "1.5" becomes 1.5f.
  /// </summary>
  static object Convert (string arg, Type type) {
    if (type == typeof(GameObject)) return Find(arg) ?? throw new ArgumentException("no active object " + arg);
    if (type.IsEnum) return Enum.Parse(type, arg, true);
    if (type == typeof(UnityEngine.EventSystems.PointerEventData)) return new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
    return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
  }

  static string Path (Transform t) {
    return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
  }

  // The screen: texts, images, the player and the 3D colliders.
  public static string Show () {
    var sb = new StringBuilder();
    foreach (Text t in EngineHost.FindAll<Text>()) if (t.enabled) sb.Append(Path(t.transform) + ": " + t.text + "\n");
    foreach (RawImage r in EngineHost.FindAll<RawImage>())
      if (r.enabled) sb.Append(Path(r.transform) + ": image " + (r.texture == null ? "none" : r.texture.width + "x" + r.texture.height) + "\n");
    if (Player.Instance != null) sb.Append("player: " + V(Player.Instance.transform.position) + (Player.Instance.isFallen ? " fallen" : "") + "\n");
    foreach (BoxCollider c in EngineHost.FindAll<BoxCollider>()) {
      if (!c.enabled) continue;
      Vector3 scale = Vector3.one;
      for (Transform t = c.transform; t != null; t = t.parent) scale = Vector3.Scale(scale, t.localScale);
      Vector3 centre = c.transform.position + Vector3.Scale(scale, c.center), half = Vector3.Scale(scale, c.size) * 0.5f;
      // A negative scale flips the sign of a half size, so the absolute value keeps min below max.
      // The initial platform, with scale (3.6, 0.5, 1.5) at the origin, prints (-1.8, -0.25,
      // -0.75) to (1.8, 0.25, 0.75).
      half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
      sb.Append(Path(c.transform) + ": layer " + c.gameObject.layer + " box " + V(centre - half) + " to " + V(centre + half) + "\n");
    }
    return sb.ToString();
  }

  static string V (Vector3 v) {
    return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
  }
}
