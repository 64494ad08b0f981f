using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    [System.Serializable]
    public class Id
    {
        [SerializeField]private string androidId;
        [SerializeField]private string iOSId;

        public void SetAndroidId(string id)
        {
            androidId = id;
        }
        public string GetAndroidId()
        {
            return androidId;
        }

        public void SetiOSId(string id)
        {
            iOSId = id;
        }
        public string GetiOSId()
        {
            return iOSId;
        }

        public string GetPlatformBasedId()
        {
#if UNITY_IOS
            return iOSId;
#else
            return androidId;
#endif
        }
    }
}
