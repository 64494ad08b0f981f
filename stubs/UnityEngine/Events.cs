// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// UnityEvent lacks Unity's AddListener, so its listener list stays empty and Invoke calls
    /// nothing.
    /// </summary>
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}
