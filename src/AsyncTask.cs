/*
 * Runs one piece of work on a new background thread while a helper object polls it from the main
 * thread. Execute first spawns an AsyncProgress object pointing back at this task, then calls
 * OnTaskStarted on the caller's thread, and only then starts the thread. The thread runs
 * BackgroundTask and then sets the locked IsDone flag. Each frame, AsyncProgress calls Update,
 * which runs OnFinishedTask on the main thread once IsDone is true.
 */
using UnityEngine;
using System.Collections;
using System.Threading;

public class AsyncTask
{
    private bool isFinished = false;
    Thread thread = null;
    private object _lock = new object();      // sync lock object

    // Thread safety (lock) for multithreading
    public bool IsDone
    {
        get
        {
            bool tmp;
            // The flag is written by the worker thread and read by the main thread, so both sides
            // go through the same lock.
            lock (_lock)
            {
                tmp = isFinished;
            }
            return tmp;
        }
        set
        {
            lock (_lock)
            {
                isFinished = value;
            }
        }
    }

    // Run Background Thread
    public void Execute()
    {
        // Execute must run on the main thread, because it creates a GameObject here and runs
        // OnTaskStarted before the thread exists.
        AttachProgress();

        OnTaskStarted();

        thread = new Thread(Run);
        thread.Start();
    }

    // Called before payload is processed, this is an ideal place to set the work value
    protected virtual void OnTaskStarted() {
    }

    // This code is run on the background thread
    protected virtual void BackgroundTask()
    {
    }

    // The task has finished..(call the listeners)
    protected virtual void OnFinishedTask() {
    }

    // Called by the main Unity thread
    public bool Update()
    {
        // Once the task is done, every call to Update runs OnFinishedTask again and returns true;
        // the poller stops after the first true.
        if (IsDone)
        {
            OnFinishedTask();
            return true;
        }

        return false;
    }

    void AttachProgress()
    {
        GameObject go = new GameObject();
        go.name = "_asyncProgressObject";
        AsyncProgress progress = go.AddComponent<AsyncProgress>();
        progress.asyncTask = this;
    }

    System.Collections.IEnumerator WaitFor()
    {
        while (!Update())
        {
            yield return null;
        }
    }

    // Just wraps the run method
    private void Run()
    {
        BackgroundTask();
        // This is set only after BackgroundTask returns. If BackgroundTask throws, the flag is
        // never set and the poller keeps polling.
        IsDone = true;
    }
}
