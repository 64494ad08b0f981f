using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// For tests that run the game's components in this process: a fresh engine on a data folder of its own.
public abstract class EngineTest : IDisposable {
  protected EngineTest () {
    Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", GameProcess.NewDataPath());
    EngineHost.Reset();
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
