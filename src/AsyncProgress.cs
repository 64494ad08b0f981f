/*
 * Polls its assigned task once per frame on the main thread, then destroys its own host object the
 * first frame the task reports completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class AsyncProgress : MonoBehaviour
{
    public AsyncTask asyncTask;

    void Update()
    {
        if (asyncTask != null)
        {
            if (asyncTask.Update())
            {
                // Task has completed
                asyncTask = null;
                Destroy(gameObject);
            }
        }
    }
}
