using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

public struct HouseAdInfo 
{
    public Texture2D texture;
    public FeaturedAdInfo featuredAdInfo;
    public Url url;

    public bool featured;
    public bool isBroken;
    public bool loadedFromRemote;
    public bool loadedFromDisc;
    
    public int updated;

    public string getUrlBasedOnPlatform
    {
        get
        {
#if UNITY_IOS
            return url.ios;
#else
            return url.android;
#endif
        }
    }
}

public sealed class HouseAd : MonoBehaviour
{
    const int SUCCESS = 0; //index order in json file
    const int GAMES = 1; //index order in json file

    const int BUILD_ID = 0; //index order in houseAd json
    const int IOS_URL = 1; //index order in houseAd json
    const int ANDROID_URL = 2; //index order in houseAd json
    const int HOUSEAD_IMAGE_URL = 3; //index order in houseAd json
    const int FEATURED_IMAGE_URL = 4; //index order in houseAd json
    const int FEATURED = 5; //index order in houseAd json
    const int UPDATED = 6; //index order in houseAd json

    const string HOUSE_AD_DIRECTORY = "/Pelravel/HouseAd/HouseAd/DownloadedImages/";
    const string HOUSE_AD_SAYS = "HOUSE AD SAYS : ";
    const string JSON_REQUEST_URL = "http://mygames.example/api?buildId=";
    const string LAST_SHOWED_FEATURED_AD_STRING = "last_showed_ad_index";
    const string FEATURED_STRING = "_featured";
    const string HOUSE_AD_LOADED_COUNTER = "house_ad_loaded_counter";

    public const string PRELOADED_JSON_DIRECTORY_NAME = "PreloadedJson";
    public const string PRELOADED_JSON_FILE_NAME = "housead";
    public const string PRELOADED_JSON_FILE_EXTENSION = ".json";
    public const string PRELOADED_HOUSEAD_DIRECTORY_NAME = "PreloadedHouseAd";
    public const string PRELOADED_FEATUREDAD_DIRECTORY_NAME = "PreloadedFeaturedAd";

    [SerializeField]
    [Tooltip("Start download house ad after this delay (time in seconds).")]
    private float delay = 120f;
    [SerializeField]
    private string buildId;
    [SerializeField]
    private bool debug;

    private HouseAdInfo[] allHouseAdInfo;
    private HouseAdInfo[] allPerfectHouseAdInfo;
    private HouseAdInfo[] allPerfectFeaturedAdInfo;
    
    private string persistentPath;
    private bool isReadyHouseAd;
    private int totalHouseAdInfo;
    private int totalPerfectHouseAdInfo;
    private int totalPerfectFeaturedAdInfo;
    private int _houseAdLoadedCounter;

    private HouseAdInfo[] allPreloadedHouseAdInfo;
    private HouseAdInfo[] allPerfectPreloadedHouseAdInfo;
    private HouseAdInfo[] allPerfectPreloadedFeaturedAdInfo;
    private int totalPerfectPreloadedHouseAdInfo;
    private int totalPerfectPreloadedFeaturedAdInfo;

    private List<HouseAdInfo> featuredAdInfosForRandom = new List<HouseAdInfo>();
    private StringBuilder tempPath = new StringBuilder();

    public static event Action<bool, string> OnJsonRequestComplete;
    public static event Action OnHouseAdLoadComplete;
    public static event Action<string> OnDownloadingAd;

    private HouseAd()
    {
    }

    public static string BuildId
    {
        get { return self.buildId; }
        set { self.buildId = value; }
    }
    public static int totalHouseAd
    {
        get { return self.totalHouseAdInfo; }
    }
    public static int totalPerfectHouseAd 
    {
        get { return self.totalPerfectHouseAdInfo; }
    }
    public static int totalPerfectFeaturedAd
    {
        get { return self.totalPerfectFeaturedAdInfo; }
    }
    public static HouseAdInfo[] allHouseAd
    {
        get { return self.allHouseAdInfo; }
    }
    public static HouseAdInfo[] allPerfectHouseAd
    {
        get { return self.allPerfectHouseAdInfo; }
    }
    public static HouseAdInfo[] allPerfectFeaturedAd
    {
        get { return self.allPerfectFeaturedAdInfo; }
    }
    public static HouseAdInfo[] allPerfectPreloadedHouseAd
    {
        get 
        { 
            self.LoadPreloadedHouseAd();
            return self.allPerfectPreloadedHouseAdInfo; 
        }
    }
    public static HouseAdInfo[] allPerfectPreloadedFeaturedAd
    {
        get 
        { 
            self.LoadPreloadedHouseAd();
            return self.allPerfectPreloadedFeaturedAdInfo; 
        }
        
    }
    public static int totalPerfectPreloadedFeaturedAd
    {
        get
        {
            self.LoadPreloadedHouseAd();
            return self.totalPerfectPreloadedFeaturedAdInfo;
        }
    }

    public static int totalPerfectPreloadedHouseAd
    {
        get
        {
            self.LoadPreloadedHouseAd();
            return self.totalPerfectPreloadedHouseAdInfo;
        }
    }

    public static bool isReady
    {
        get { return self.isReadyHouseAd; }
    }
    private bool isRemoteJsonLoaded;
    public static bool IsRemoteJsonLoaded
    {
        get 
        { 
            return self.isRemoteJsonLoaded; 
        }
    }

    private bool isSavedJsonLoaded;
    public static bool IsPreloadedJsonLoaded
    {
        get
        {
            return self.isSavedJsonLoaded;
        }
    }

    private static string remoteJson;
    public static string RemoteJson
    {
        get { return remoteJson; }
    }

    private static string savedJson;

    public static int houseAdLoadedCounter { 
        get { return self._houseAdLoadedCounter; }
    }

    private static HouseAd _self = null;
    private static HouseAd self
    {
        get
        {
            if (_self == null)
            {                
                _self = FindObjectOfType<HouseAd>();                
            }
            return _self;
        }
    }

    // Use this for initialization
    private void Start () 
    {
        if (NativeActivity.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            Invoke("StartHouseAd", delay);
        }        
    }
    public static string GetVersion() 
    {
        return "0.0.1";
    }
    //invoke by Start function
    private void StartHouseAd()
    {
        if (!string.IsNullOrEmpty(buildId))
        {
            persistentPath = GetOrCreateImageDirectory();
            StartCoroutine(LoadJsonFromRemote(JSON_REQUEST_URL + buildId, (success, json) =>
            {
                if (success)
                {
                    StartCoroutine(LoadHouseAdInfo(json));
                }     
            }));
        }
    }
    private IEnumerator LoadJsonFromRemote(string url, Action<bool, string> success)
    {
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))//success
        {            
            remoteJson = www.text;
            isRemoteJsonLoaded = true;
            if (OnJsonRequestComplete != null)
            {
                OnJsonRequestComplete.Invoke(true, www.text);
            }
            success(true, www.text);
            
        }
        else //failed
        {
            remoteJson = null;
            isRemoteJsonLoaded = false;
            if (OnJsonRequestComplete != null)
            {
                OnJsonRequestComplete.Invoke(false, null);
            }
            success(false, null);
        }
    }

    //from json
    private IEnumerator LoadHouseAdInfo(string json)
    {
        var node = JSON.Parse(json);              
        if (node[SUCCESS].AsBool)
        {
            totalHouseAdInfo = GetTotalHouseAd(node); 
            allHouseAdInfo = new HouseAdInfo[totalHouseAdInfo];
                        
            for (int housead = 0; housead < totalHouseAdInfo; housead++)
            {                
                allHouseAdInfo[housead] = new HouseAdInfo();

                string adBuildId = GetBuildId(node, housead);
                
                if (IsAdInfoUpdated(PlayerPrefs.GetInt(adBuildId), GetUpdateEpoch(node, housead)))
                {                    
                    tempPath.Length = 0;
                    tempPath.Append(persistentPath).Append(adBuildId).Append(".png");
                    
                    yield return LoadAdFromRemote(HouseAdType.HouseAd, GetHouseAdImageUrl(node, housead), tempPath.ToString(), adBuildId, housead, GetUpdateEpoch(node, housead));
                    
                    if (IsFeatured(node, housead))
                    {   
                        tempPath.Length = 0;
                        tempPath.Append(persistentPath).Append(adBuildId).Append(FEATURED_STRING).Append(".png");

                        yield return LoadAdFromRemote(HouseAdType.FeaturedAd, GetFeaturedAdImageUrl(node, housead), tempPath.ToString(), adBuildId, housead);
                    }
                }
                else //load from disc
                {
                    tempPath.Length = 0;
                    tempPath.Append(persistentPath).Append(adBuildId).Append(".png");
                    if (!LoadAdFromDisc(HouseAdType.HouseAd, tempPath.ToString(), housead))
                    {
                        yield return LoadAdFromRemote(HouseAdType.HouseAd, GetHouseAdImageUrl(node, housead), tempPath.ToString(), adBuildId, housead, GetUpdateEpoch(node, housead));
                    }
                    
                    if (IsFeatured(node, housead))
                    {
                        tempPath.Length = 0;
                        tempPath.Append(persistentPath).Append(adBuildId).Append(FEATURED_STRING).Append(".png");

                        if (!LoadAdFromDisc(HouseAdType.FeaturedAd, tempPath.ToString(), housead))
                        {
                            yield return LoadAdFromRemote(HouseAdType.FeaturedAd, GetFeaturedAdImageUrl(node, housead), tempPath.ToString(), adBuildId, housead);
                        }
                    }
                }

                allHouseAdInfo[housead].url.android = GetAndroidUrl(node, housead);
                allHouseAdInfo[housead].url.ios = GetIosUrl(node, housead);
                allHouseAdInfo[housead].updated = GetUpdateEpoch(node, housead);
            }//end loop totalHouseAdInfo
            
            isReadyHouseAd = true;             
            IncreaseHouseAdLoadCounter();
            
            allPerfectHouseAdInfo = new HouseAdInfo[totalPerfectHouseAdInfo];
            allPerfectFeaturedAdInfo = new HouseAdInfo[totalPerfectFeaturedAdInfo];
            int _allPerfectHouseAdInfo = 0;
            int _allPerfectFeaturedAdInfo = 0;
            
            for (int i = 0; i < totalHouseAdInfo; i++)
            {
                if (!allHouseAdInfo[i].isBroken) //load success 
                {
                    allPerfectHouseAdInfo[_allPerfectHouseAdInfo] = allHouseAdInfo[i];
                    _allPerfectHouseAdInfo++;
                }

                if (!allHouseAdInfo[i].featuredAdInfo.isBroken && allHouseAdInfo[i].featured)
                {
                    allPerfectFeaturedAdInfo[_allPerfectFeaturedAdInfo] = allHouseAdInfo[i];
                    _allPerfectFeaturedAdInfo++;
                }
            }
                        
        }
        else //load failed
        {
            isReadyHouseAd = false;            
        }
        
        if (OnHouseAdLoadComplete != null)
        {
            OnHouseAdLoadComplete();
        }
    }

    //first time 
    private IEnumerator LoadAdFromRemote(HouseAdType type, string remotePath, string storePath, string _buildId, int adIndex, int _updated = 0)
    {        
        WWW www = new WWW(remotePath);
        
        if (OnDownloadingAd != null)
        {
            OnDownloadingAd.Invoke(_buildId);
        }

        yield return www;

        if (!string.IsNullOrEmpty(www.error)) //failed 
        {
            if (type == HouseAdType.HouseAd)
            {
                allHouseAdInfo[adIndex].texture = null;
                allHouseAdInfo[adIndex].isBroken = true;                    
            }
            else if (type == HouseAdType.FeaturedAd)
            {
                allHouseAdInfo[adIndex].featuredAdInfo.texture = null;
                allHouseAdInfo[adIndex].featuredAdInfo.isBroken = true;
                allHouseAdInfo[adIndex].featured = false;
            }     
        }
        else //success
        {            
            Texture2D texture = www.texture;
            if (type == HouseAdType.HouseAd)
            {
                totalPerfectHouseAdInfo++;
                allHouseAdInfo[adIndex].texture = texture;
                allHouseAdInfo[adIndex].isBroken = false;
                allHouseAdInfo[adIndex].loadedFromRemote = true;
                allHouseAdInfo[adIndex].loadedFromDisc = false;
                PlayerPrefs.SetInt(_buildId, _updated);
            }
            else if (type == HouseAdType.FeaturedAd)
            {
                totalPerfectFeaturedAdInfo++;
                allHouseAdInfo[adIndex].featuredAdInfo.texture = texture;
                allHouseAdInfo[adIndex].featuredAdInfo.texture.wrapMode = TextureWrapMode.Clamp;
                allHouseAdInfo[adIndex].featuredAdInfo.isBroken = false;
                allHouseAdInfo[adIndex].featured = true;
            }            
            //renew image file
            if (IsInImageDirectory(storePath))
            {
                DeleteFromDisc(storePath);
                SaveToDisc(storePath, texture);
            }
        }
        www.Dispose();
    }

    //second time
    private bool LoadAdFromDisc(HouseAdType type, string path, int adIndex)
    {
        if (IsInImageDirectory(path) && System.IO.File.Exists(path))
        {
            byte[] fileData = System.IO.File.ReadAllBytes(path);
            Texture2D texture = new Texture2D(1, 1);
            bool isLoaded = texture.LoadImage(fileData);
            texture.wrapMode = TextureWrapMode.Clamp;
            if (!isLoaded)
            {
                if (type == HouseAdType.HouseAd)
                {
                    allHouseAdInfo[adIndex].isBroken = true;
                }
                else if (type == HouseAdType.FeaturedAd)
                {
                    allHouseAdInfo[adIndex].featuredAdInfo.texture = null;
                    allHouseAdInfo[adIndex].featuredAdInfo.isBroken = true;
                    allHouseAdInfo[adIndex].featured = false;
                }
                return false;
            }
            
            if (type == HouseAdType.HouseAd)
            {
                totalPerfectHouseAdInfo++;
                allHouseAdInfo[adIndex].texture = texture;
                allHouseAdInfo[adIndex].isBroken = false;
                allHouseAdInfo[adIndex].loadedFromRemote = false;
                allHouseAdInfo[adIndex].loadedFromDisc = true;
            }
            else if (type == HouseAdType.FeaturedAd)
            {
                totalPerfectFeaturedAdInfo++;
                allHouseAdInfo[adIndex].featuredAdInfo.texture = texture;
                allHouseAdInfo[adIndex].featuredAdInfo.isBroken = false;
                allHouseAdInfo[adIndex].featured = true;
            }
            
            return true;
        }
        return false;
    }
    //invoke when both ad (ad & featured ad) already finish loaded
    public static void ShowFeaturedAdUi(int currentGameplayed = 0, bool skipSameGameplay = true, float loadDelay = 0)
    {
        FeaturedAdUi.Show(currentGameplayed, skipSameGameplay, loadDelay);
    }

    private void IncreaseHouseAdLoadCounter()
    {
        _houseAdLoadedCounter = PlayerPrefs.GetInt(HOUSE_AD_LOADED_COUNTER);
        _houseAdLoadedCounter += 1;
        PlayerPrefs.SetInt(HOUSE_AD_LOADED_COUNTER, _houseAdLoadedCounter);
    }

    public static bool GetRandomFeaturedAd(HouseAdInfo[] featuredAds, out HouseAdInfo featuredAdInfo, bool getLastOne = false)
    {        
        featuredAdInfo = new HouseAdInfo();
        
        if (getLastOne && featuredAds.Length > 0)
        {
            featuredAdInfo = GetRandomFeaturedAdInternal(featuredAds);
            return true;
        }
        
        if (featuredAds.Length > 0)
        {            
            if (PlayerPrefs.HasKey(LAST_SHOWED_FEATURED_AD_STRING) && !getLastOne)
            {
                if (featuredAds.Length == 1)
                {
                    featuredAdInfo = featuredAds[0];
                    return true;
                }
                self.featuredAdInfosForRandom.Clear();
                int lastShowedFeaturedAdIndex = PlayerPrefs.GetInt(LAST_SHOWED_FEATURED_AD_STRING);
                
                for (int i = 0; i < featuredAds.Length; i++)
                {
                    if (featuredAds[i].updated != lastShowedFeaturedAdIndex)
                    {
                        self.featuredAdInfosForRandom.Add(featuredAds[i]);
                    }
                }
                if (self.featuredAdInfosForRandom.Count == 0)
                {
                    self.featuredAdInfosForRandom.AddRange(featuredAds);
                }
                featuredAdInfo = GetRandomFeaturedAdInternal(self.featuredAdInfosForRandom);
            }
            else
            {
                featuredAdInfo = GetRandomFeaturedAdInternal(featuredAds);
            }
            
            return true;
        }
        return false;
    }
        
    public string LoadPreloadedJson() 
    {
        return Resources.Load<TextAsset>(PRELOADED_JSON_DIRECTORY_NAME + "/" + PRELOADED_JSON_FILE_NAME).text;                
    }

    private void LoadPreloadedHouseAd() 
    {
        if (allPreloadedHouseAdInfo != null) return;
        
        var node = JSON.Parse(LoadPreloadedJson());
        isSavedJsonLoaded = true;
        var totalAds = GetTotalHouseAd(node);
        Texture2D aTexture = null;
        
        if (totalAds > 0)
        {
            allPreloadedHouseAdInfo = new HouseAdInfo[totalAds];

            for (int i = 0; i < totalAds; i++)
            {
                allPreloadedHouseAdInfo[i] = new HouseAdInfo();
                
                aTexture = (Texture2D)Resources.Load(PRELOADED_HOUSEAD_DIRECTORY_NAME + "/" + GetBuildId(node, i));
                
                if (aTexture != null) 
                {
                    totalPerfectPreloadedHouseAdInfo++;
                    allPreloadedHouseAdInfo[i].isBroken = false;
                }
                else
                {
                    allPreloadedHouseAdInfo[i].isBroken = true;
                }
                
                allPreloadedHouseAdInfo[i].loadedFromDisc = true;
                allPreloadedHouseAdInfo[i].loadedFromRemote = false;
                allPreloadedHouseAdInfo[i].texture = aTexture;
                allPreloadedHouseAdInfo[i].updated = GetUpdateEpoch(node,i);
                allPreloadedHouseAdInfo[i].url.android = GetAndroidUrl(node, i);
                allPreloadedHouseAdInfo[i].url.ios = GetIosUrl(node, i);
                
                if (IsFeatured(node,i))
                {   
                    Texture2D fTexture = (Texture2D)Resources.Load(PRELOADED_FEATUREDAD_DIRECTORY_NAME + "/" + GetBuildId(node, i));
                    if (fTexture != null) 
                    {
                        totalPerfectPreloadedFeaturedAdInfo++;
                        allPreloadedHouseAdInfo[i].featuredAdInfo.isBroken = false;
                        allPreloadedHouseAdInfo[i].featured = true;
                    }
                    else
                    {
                        allPreloadedHouseAdInfo[i].featuredAdInfo.isBroken = true;
                        allPreloadedHouseAdInfo[i].featured = false;
                    }
                    allPreloadedHouseAdInfo[i].featuredAdInfo.texture = fTexture;
                }
            }
            
            allPerfectPreloadedHouseAdInfo = new HouseAdInfo[totalPerfectPreloadedHouseAdInfo];
            allPerfectPreloadedFeaturedAdInfo = new HouseAdInfo[totalPerfectPreloadedFeaturedAdInfo];
            
            int _allPerfectHouseAdInfo = 0;
            int _allPerfectFeaturedAdInfo = 0;
            
            for (int i = 0; i < totalAds; i++)
            {
                if (!allPreloadedHouseAdInfo[i].isBroken) //load success 
                {
                    allPerfectPreloadedHouseAdInfo[_allPerfectHouseAdInfo] = allPreloadedHouseAdInfo[i];
                    _allPerfectHouseAdInfo++;
                }

                if ( allPreloadedHouseAdInfo[i].featuredAdInfo.texture != null && !allPreloadedHouseAdInfo[i].featuredAdInfo.isBroken)
                {
                    allPerfectPreloadedFeaturedAdInfo[_allPerfectFeaturedAdInfo] = allPreloadedHouseAdInfo[i];
                    _allPerfectFeaturedAdInfo++;
                }
            }
        }
        else
        {
            allPreloadedHouseAdInfo = allPerfectPreloadedHouseAdInfo = allPerfectPreloadedFeaturedAdInfo = new HouseAdInfo[0];
        }
    }
    
    private bool IsAdInfoUpdated(int previousUpdateTime,int currentUpdateTime)
    {        
        return currentUpdateTime > previousUpdateTime;
    }

    private static HouseAdInfo GetRandomFeaturedAdInternal(HouseAdInfo[] houseAdInfo)
    {
        int rdm = UnityEngine.Random.Range(0, houseAdInfo.Length);
        PlayerPrefs.SetInt(LAST_SHOWED_FEATURED_AD_STRING, houseAdInfo[rdm].updated);
        return houseAdInfo[rdm];
    }
    
    private static HouseAdInfo GetRandomFeaturedAdInternal(List<HouseAdInfo> houseAdInfo)
    {
        int rdm = UnityEngine.Random.Range(0, houseAdInfo.Count);
        PlayerPrefs.SetInt(LAST_SHOWED_FEATURED_AD_STRING, houseAdInfo[rdm].updated);
        return houseAdInfo[rdm];
    }
    
    private void SaveToDisc(string path, Texture2D texture)
    {
        if (persistentPath == null) 
        {
            GetOrCreateImageDirectory();
        }

        byte[] fileData = texture.EncodeToPNG();
        System.IO.File.WriteAllBytes(path, fileData);
    }

    private bool IsInImageDirectory(string path)
    {
        string baseDir = System.IO.Path.GetFullPath(persistentPath ?? GetOrCreateImageDirectory());
        string fullPath = System.IO.Path.GetFullPath(path);
        return fullPath.StartsWith(baseDir, StringComparison.Ordinal);
    }

    private void DeleteFromDisc(string path)
    {
        if (System.IO.File.Exists(path)) 
        {
            System.IO.File.Delete(path);
        }
    }

    private string GetOrCreateImageDirectory()
    {   
        tempPath.Length = 0;
        tempPath.Append(GetPersistentPath()).Append(HOUSE_AD_DIRECTORY);
        
        if (!System.IO.Directory.Exists(tempPath.ToString()))
        {
            System.IO.DirectoryInfo dirInfo = System.IO.Directory.CreateDirectory(tempPath.ToString());
        }

        return tempPath.ToString();
    }
    
    private enum HouseAdType
    {
        HouseAd,
        FeaturedAd,
    }
    
    //static methods
    public static string GetBuildId(JSONNode node, int index)
    {
        return (string) node[GAMES][index][BUILD_ID];
    }
    public static int GetUpdateEpoch(JSONNode node, int index)
    {
        return node[GAMES][index][UPDATED].AsInt;
    }
    public static string GetAndroidUrl(JSONNode node, int index)
    {
        return (string) node[GAMES][index][ANDROID_URL];
    }
    public static string GetIosUrl(JSONNode node, int index)
    {
        return (string) node[GAMES][index][IOS_URL];
    }
    public static string GetHouseAdImageUrl(JSONNode node, int index)
    {
        return (string) node[GAMES][index][HOUSEAD_IMAGE_URL];
    }
    public static string GetFeaturedAdImageUrl(JSONNode node, int index)
    {
        return (string) node[GAMES][index][FEATURED_IMAGE_URL];
    }
    public static bool IsFeatured(JSONNode node, int index)
    {
        return node[GAMES][index][FEATURED].AsBool;
    }
    public static string GetJsonRequestUrl(string _buildId)
    {
        return JSON_REQUEST_URL + _buildId;
    }
    public static bool IsBuildIdEmptyOrNull()
    {
        return String.IsNullOrEmpty(BuildId);
    }
    public static int GetTotalHouseAd(JSONNode node)
    {        
        return node[GAMES].Count;
    }
    public static int GetTotalFeaturedAd(JSONNode node)
    {
        var total = GetTotalHouseAd(node);
        var totalFeaturedAd = 0;
        
        for (int i = 0; i < total; i++)
        {
            if (node[GAMES][i][FEATURED].AsBool)
            {
                totalFeaturedAd++;
            }
        }
        return totalFeaturedAd;
    }
    
    //unity editor helper
    public static void CheckDelayValue() 
    {
        if (self != null) 
        {
            if (self.delay < 0) 
            {
                self.delay = 0;
            }
        }
    }

    public static string GetPersistentPath() 
    {
        string persistentPath;


        persistentPath = Application.persistentDataPath;

        return persistentPath;
    }
}
