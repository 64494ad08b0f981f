/*
 * Shows a featured house ad in a panel. Show takes a random ad from HouseAd's full list once
 * HouseAd is ready, and from its preloaded list before that, then records the gameplay number. It
 * starts a coroutine on the scene's FeaturedAdUi that waits loadDelay, sets the texture and URL,
 * and opens the panel. A tap opens that URL, and closing cancels a pending show and hides the
 * panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FeaturedAdUi : MonoBehaviour {
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private RawImage image;

    public bool isOpenFeaturedAd;

    private static FeaturedAdUi _self;
    private static int lastShownGameplay = -1;
    private string url;

    public static FeaturedAdUi self
    {
        get
        {
            if (_self == null)
            {
                _self = FindObjectOfType<FeaturedAdUi>();
            }
            return _self;
        }
    }

    public static void Show(int currentGameplayed, bool skipSameGameplay, float loadDelay)
    {
        // With skipSameGameplay set, a second Show for the same gameplay number does nothing.
        // lastShownGameplay starts at -1, so a first call with 0 or more goes through.
        if (skipSameGameplay && lastShownGameplay == currentGameplayed) return;

        HouseAdInfo[] ads = HouseAd.isReady ? HouseAd.allPerfectFeaturedAd : HouseAd.allPerfectPreloadedFeaturedAd;
        HouseAdInfo info;
        if (ads == null || !HouseAd.GetRandomFeaturedAd(ads, out info)) return;

        lastShownGameplay = currentGameplayed;
        self.StartCoroutine(self.ShowAfter(info, loadDelay));
    }

    private IEnumerator ShowAfter(HouseAdInfo info, float loadDelay)
    {
        if (loadDelay > 0) yield return new WaitForSeconds(loadDelay);
        url = info.getUrlBasedOnPlatform;
        image.texture = info.featuredAdInfo.texture;
        panel.SetActive(true);
        isOpenFeaturedAd = true;
    }

    // Tap on the ad.
    public void OnClickFeaturedAd()
    {
        if (!string.IsNullOrEmpty(url)) Application.OpenURL(url);
    }

    public void OnClickCloseButton()
    {
        StopAllCoroutines();
        panel.SetActive(false);
        isOpenFeaturedAd = false;
    }
}
