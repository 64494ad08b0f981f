/*
 * Base for ad network components: a name used for priority lookup, plus hooks for SDK setup and
 * event wiring.
 */
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public abstract class AdNetwork : MonoBehaviour
    {
        public abstract AdNetworkName NetworkName { get; }
  
        public abstract void InitializeSdk();
        public abstract void RegisterEvents();
        public abstract void DeregisterEvents();
    }
}
