/*
 * Sample task: step becomes 1 on the main thread at start, then becomes 2 on the worker thread
 * after a two-second sleep.
 */
using UnityEngine;
using System.Threading;

public class AsyncTest : AsyncTask
{
    public string json;
    int step = 0;
    protected override void OnTaskStarted()
    {
        step = 1;
    }

    // This code is run on the background thread
    protected override void BackgroundTask()
    {
        Thread.Sleep(2000);
        step = 2;
    }

    // The task has finished..(call the listeners)
    protected override void OnFinishedTask()
    {
    }
}
