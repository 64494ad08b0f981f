using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Sdk;

[assembly: RemoveDataFolders]

// After each test, removes the data folders that it made.
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class RemoveDataFoldersAttribute : BeforeAfterTestAttribute {
  public override void After (MethodInfo test) {
    foreach (string path in GameProcess.Made) Directory.Delete(path, true);
    GameProcess.Made.Clear();
  }
}

// Starts the program as its README says, on a data folder of its own, and drives it by its commands.
public sealed class GameProcess : IDisposable {
  public readonly string DataPath;
  readonly Process process;
  readonly StringBuilder errors = new StringBuilder();

  public GameProcess (string dataPath = null, bool offline = false, string wwwBase = null) {
    DataPath = dataPath ?? NewDataPath();
    var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll")) {
      RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
      UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
    };
    info.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
    info.Environment["STUBS_OFFLINE"] = offline ? "1" : "0";
    info.Environment.Remove("UNITY_WWW_BASE");
    if (wwwBase != null) info.Environment["UNITY_WWW_BASE"] = wwwBase;
    process = Process.Start(info);
    process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (errors) errors.AppendLine(e.Data); };
    process.BeginErrorReadLine();
  }

  public static readonly List<string> Made = new List<string>();

  public static string NewDataPath () {
    string path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(path);
    Made.Add(path);
    return path;
  }

  // Runs the commands and returns all that the program printed meanwhile.
  public string Do (params string[] commands) {
    foreach (string c in commands) process.StandardInput.WriteLine(c);
    process.StandardInput.WriteLine("sync");
    process.StandardInput.Flush();
    var output = new StringBuilder();
    string line;
    while ((line = process.StandardOutput.ReadLine()) != null && line != "unknown command: sync")
      output.AppendLine(line);
    return output.ToString();
  }

  public string Errors { get { lock (errors) return errors.ToString(); } }

  // The text of the screen's Text whose path ends with the name, as `show` prints it.
  public string Text (string pathEnd) {
    Match m = Regex.Match(Do("show"), "^(?:.*/)?" + Regex.Escape(pathEnd) + ": (.*)$", RegexOptions.Multiline);
    return m.Success ? m.Groups[1].Value : null;
  }

  public int Balance () {
    return int.Parse(Text("BalanceInfo/RubyBalance"));
  }

  public void Dispose () {
    try {
      process.StandardInput.WriteLine("quit");
      process.StandardInput.Close();
      if (!process.WaitForExit(10000)) process.Kill();
    } catch (Exception) { }
    Assert.DoesNotContain("Exception", Errors);
  }

  // Writes saved preferences before a start, as earlier runs of the game would have left them.
  public static void WritePrefs (string dataPath, Dictionary<string, int> ints, Dictionary<string, string> strings = null) {
    string file = Path.Combine(dataPath, "playerprefs.json");
    var prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(file))
      : new Dictionary<string, Dictionary<string, JsonElement>> { ["Ints"] = new(), ["Floats"] = new(), ["Strings"] = new() };
    foreach (var kv in ints) prefs["Ints"][kv.Key] = JsonSerializer.SerializeToElement(kv.Value);
    if (strings != null) foreach (var kv in strings) prefs["Strings"][kv.Key] = JsonSerializer.SerializeToElement(kv.Value);
    File.WriteAllText(file, JsonSerializer.Serialize(prefs));
  }
}
