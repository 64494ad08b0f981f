/*
 * Slides an options panel in from off-screen and fades a dark backdrop behind it, both as
 * per-frame coroutines lasting about 0.2 seconds. Showing sets the static open flag at once, but
 * hiding clears it only when the fade-out ends and the backdrop is switched off. Disabling the
 * object stops running coroutines, so OnDisable snaps the panel back off-screen and clears the
 * flag itself. A PlayerPrefs key records that the like button was pressed, and the button is
 * hidden on every enable once that key exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// More menu slider.
/// </summary>
public class MoreMenuSlider : MonoBehaviour
{
    /// <summary>
    /// The instance.
    /// </summary>
	public static MoreMenuSlider instance = null;    

    /// <summary>
    /// More menu is showing or not.
    /// </summary>
    public static bool isMoreMenuOpen;
    /// <summary>
    /// More menus panel rect.
    /// </summary>
    public RectTransform moreMenuHolder;
    /// <summary>
    /// The black layer GameObject.
    /// </summary>
    public GameObject blackLayerGO;
    /// <summary>
    /// The black layer image.
    /// </summary>
    public Image blackLayerImage;
    /// <summary>
    /// The facebook like object.
    /// </summary>
    public GameObject facebookLikeGO;

    /// <summary>
    /// Anchored position of the closed panel, 1000 units left of visiblePos, so every slide
    /// interpolates between these two values.
    /// </summary>
    private Vector3 hiddenPos = new Vector3(-1000, 0, 0);
    private Vector3 visiblePos = new Vector3(0, 0, 0);
    /// <summary>
    /// Only the presence of this key is checked, never its stored value.
    /// </summary>
    private const string KEY_FB_LIKE = "keyFbLike";

    /// <summary>
    /// Initialize.
    /// </summary>
    void Awake()
    {
        // The first instance stays in the static field; later instances neither replace it nor get
        // destroyed.
        instance = instance == null ? this : instance;
    }
    /// <summary>
    /// Start event.
    /// </summary>
    void Start()
    {
        // The backdrop starts inactive, and only ShowMoreMenu turns it on.
        blackLayerGO.SetActive(false);
    }

    /// <summary>
    /// On enable event.
    /// </summary>
    void OnEnable()
    {
        // Runs on every enable so the like button follows the saved PlayerPrefs state, including a
        // press from an earlier session.
        CheckToHideFBLikeButton();
    }

    /// <summary>
    /// On disable event.
    /// </summary>
    void OnDisable()
    {
        // A disable part-way through an animation leaves no coroutine to finish it, so the closed
        // position and flag are forced here.
        moreMenuHolder.anchoredPosition = hiddenPos;
        isMoreMenuOpen = false;
    }

    /// <summary>
    /// The button callback when the more menu button is pressed.
    /// </summary>
    public void ShowMoreMenu()
    {
        // A slide or fade still running from an earlier call stops here, so it can't undo this one.
        StopAllCoroutines();

        // Set before the animations run, so other code sees the menu as open during the slide-in.
        isMoreMenuOpen = true;

        // Activate black layer.
        blackLayerGO.SetActive(true);

        // Both fades start from the image's current colour and change only alpha, so a fade that
        // was cut short continues from its reached alpha; here the target is 0.8.
        Color fromColor = blackLayerImage.color;
        Color toColor = new Color(blackLayerImage.color.r, blackLayerImage.color.g, blackLayerImage.color.b, 0.8f);

        // Fade to black layer.
        StartCoroutine(FadeIn(fromColor, toColor));

        // Slide in more menu.
        StartCoroutine(MoveTo(moreMenuHolder.anchoredPosition, visiblePos, 0.2f));
    }

    /// <summary>
    /// Hides more menu.
    /// </summary>
    public void HideMoreMenu()
    {
        StopAllCoroutines();

        // Fades from the current alpha down to 0 while keeping the RGB values.
        Color fromColor = blackLayerImage.color;
        Color toColor = new Color(blackLayerImage.color.r, blackLayerImage.color.g, blackLayerImage.color.b, 0.0f);

        // Fade out black layer.
        StartCoroutine(FadeOut(fromColor, toColor));

        // The slide starts from whatever position the panel has reached.
        StartCoroutine(MoveTo(moreMenuHolder.anchoredPosition, hiddenPos, 0.2f));
    }

    /// <summary>
    /// Move the more menus panel.
    /// </summary>
    /// <param name="from">From the specified world position.</param>
    /// <param name="to">To the specified world position.</param>
    /// <param name="time">The duration of the animation.</param>
    IEnumerator MoveTo(Vector3 from, Vector3 to, float time = 0.2f)
    {
        // t is advanced after each yield, so the first frame draws p = 0; at 60 fps (deltaTime
        // about 0.0167) the loop runs about 13 frames.
        float t = 0;
        while (t <= time)
        {
            // time must be above zero for this division.
            float p = t / time;

            moreMenuHolder.anchoredPosition = Vector3.Lerp(from, to, p);

            yield return null;

            t += Time.deltaTime;
        }

        // The last loop step has p below 1, so the exact target is assigned once the loop ends.
        moreMenuHolder.anchoredPosition = to;
    }

    /// <summary>
    /// Fade in more menus panel.
    /// </summary>
    /// <param name="startColor">Start color.</param>
    /// <param name="endColor">End color.</param>
    IEnumerator FadeIn(Color startColor, Color endColor)
    {
        float time = 0.2f;
        float t = 0;
        while (t <= time)
        {
            float percentage = t / time;

            blackLayerImage.color = Color.Lerp(startColor, endColor, percentage);

            yield return null;

            t += Time.deltaTime;
        }
    }

    /// <summary>
    /// Fade out more menus panel.
    /// </summary>
    /// <param name="startColor">Start color.</param>
    /// <param name="endColor">End color.</param>
    IEnumerator FadeOut(Color startColor, Color endColor)
    {
        // Same timing as FadeIn; the backdrop is deactivated only after the loop, so it keeps
        // blocking the screen until the fade finishes.
        float time = 0.2f;
        float t = 0;
        while (t <= time)
        {
            float percentage = t / time;

            blackLayerImage.color = Color.Lerp(startColor, endColor, percentage);

            yield return null;

            t += Time.deltaTime;
        }

        // Deactivate black layer.
        blackLayerGO.SetActive(false);
        // Cleared only here, so the menu still counts as open while it is closing.
        isMoreMenuOpen = false;
    }

    /// <summary>
    /// Check to hide facebook like button in more menu.
    /// </summary>
    void CheckToHideFBLikeButton()
    {
        // Hidden once the key exists in any form; shown otherwise.
        if (PlayerPrefs.HasKey(KEY_FB_LIKE))
        {
            this.facebookLikeGO.SetActive(false);
        }
        else
        {
            this.facebookLikeGO.SetActive(true);
        }
    }

    /// <summary>
    /// The button callback when the facebook like button is pressed.
    /// </summary>
    public void FacebookLike()
    {
        // Any stored value would do; the follow-up check hides the button immediately.
        PlayerPrefs.SetInt(KEY_FB_LIKE, 1);
        this.CheckToHideFBLikeButton();
    }
}
