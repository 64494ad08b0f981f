using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// For tests that run the game's components in this process: a fresh engine on a data folder of its
// own, and the game's static fields as a new process has them.
public abstract class EngineTest : IDisposable {
  static List<(FieldInfo field, object value)> firstStatics;

  protected EngineTest () {
    Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", GameProcess.NewDataPath());
    EngineHost.Reset();
    if (firstStatics == null) {
      firstStatics = new List<(FieldInfo, object)>();
      foreach (Type type in typeof(Player).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)) {
        RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
          if (!f.IsLiteral && !f.IsInitOnly) firstStatics.Add((f, f.GetValue(null)));
      }
    }
    ResetStatics();
  }

  // The game's static fields as a new process has them (for a restart too).
  protected static void ResetStatics () {
    foreach (var (field, value) in firstStatics) field.SetValue(null, value);
  }

  protected static void Frames (int n) {
    for (int i = 0; i < n; i++) EngineHost.RunFrame();
  }

  protected static void Seconds (float s) {
    Frames((int)Math.Round(s * 60));
  }

  public virtual void Dispose () {
    int exceptions = EngineHost.ExceptionCount;
    EngineHost.Reset();
    Assert.Equal(0, exceptions);
  }
}
