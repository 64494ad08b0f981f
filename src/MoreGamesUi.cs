/*
 * Fills a "more games" list, one prefab item per ad image that loaded, using the remote ads once
 * HouseAd reports ready and otherwise the preloaded set from Resources.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesUi : MonoBehaviour {
    [SerializeField]
    private Transform parent;
    [SerializeField]
    private GameObject itemPrefab;

    private static MoreGamesUi _self;
    private StringBuilder tempPath = new StringBuilder();

    /// <summary>
    /// Looked up once in the scene and cached; with no instance present, Init fails.
    /// </summary>
    private static MoreGamesUi self
    {
        get
        {
            if (_self == null)
            {
                _self = FindObjectOfType<MoreGamesUi>();
            }
            return _self;
        }
    }

    void Awake()
    {

    }

    public static void Init()
    {
        // Each call adds items; earlier ones are not removed.
        self.InitItems();
    }

    private void InitItems()
    {
        if (HouseAd.isReady)
        {
            for (int i = 0; i < HouseAd.totalPerfectHouseAd; i++)
            {
                CreateItem(HouseAd.allPerfectHouseAd[i].texture, HouseAd.allPerfectHouseAd[i].getUrlBasedOnPlatform);
            }
        }
        else
        {
            // Reading the preloaded properties loads that set on first access.
            for (int i = 0; i < HouseAd.totalPerfectPreloadedHouseAd; i++)
            {
                CreateItem(HouseAd.allPerfectPreloadedHouseAd[i].texture, HouseAd.allPerfectPreloadedHouseAd[i].getUrlBasedOnPlatform);
            }
        }
    }
    
    private void CreateItem(Texture2D texture, string url)
    {
        var go = Instantiate(itemPrefab);
        // SetParent keeps world transform by default, so scale and rotation are reset afterwards.
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.Euler(Vector3.zero);

        var ui = go.GetComponent<MoreGameUiItem>();
        ui.SetInfo(texture, url);
    }
}
