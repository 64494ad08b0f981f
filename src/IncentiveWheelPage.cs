/*
 * Resets the wheel page on every enable: the spin button, video button and insufficient message
 * return to their start positions, the wheel shows, and the result panel is hidden at zero scale.
 * While enabled, it checks every 3 seconds whether to show the video-for-ruby button.
 */
using UnityEngine;
using com.ralvetro.services.AdManager;
using Soomla.Store;

public class IncentiveWheelPage : MonoBehaviour {
    public GameObject fortuneWheel;
    public GameObject videoForRuby;
    public GameObject spinButton;
    public GameObject insufficientMessage;
    public GameObject panel;
    public GameObject result;

    void OnEnable () {
        Vector3 button = spinButton.transform.localPosition;
        spinButton.transform.localPosition = new Vector3( 0f, -173.17f,button.z);
        videoForRuby.transform.localPosition = new Vector3( 0f, -210f,videoForRuby.transform.localPosition.z);
        Vector3 message = insufficientMessage.transform.localPosition;
        insufficientMessage.transform.localPosition = new Vector3( -600f, message.y,message.z);

        fortuneWheel.SetActive (true);
        panel.SetActive (false);
        result.transform.localScale = PV.V_0_0_0;
        InvokeRepeating ("CheckToShowVideoForRubyButton", 0.1f, 3f);

    }


    void OnDisable () {
        fortuneWheel.SetActive (false);
        CancelInvoke ("CheckToShowVideoForRubyButton");
    }

    void CheckToShowVideoForRubyButton () {
        // 100 matches the spin cost, so the video offer appears only when a spin cannot be paid
        // for and an ad is ready.
        if (AdManager.IsAvailableRewardVideo () && StoreInventory.GetItemBalance ("vc") < 100) {
            videoForRuby.SetActive (true);
        } else {
            videoForRuby.SetActive (false);
        }

    }
}
