/*
 * Runs a paid prize wheel: each spin costs 100 of the "vc" balance, spins a Rigidbody2D with a
 * random impulse torque, and pays out the value of the segment the wheel stops on. RotateWheel
 * starts a spin. Update then marks the wheel ready for checking once at least one second has
 * passed and angular speed is at or below 2. The next OnTriggerStay2D call reads the
 * IncentiveWheelPart under the trigger, flashes it in ChangeColors and opens the result panel,
 * which credits the prize. RotateAgain hides that panel before spinning, and a spin tried with
 * under 100 plays the insufficient-currency sequence instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ExtensionMethods;
using Soomla.Store;
using System;
using com.ralvetro.services.AdManager;

public class IncentiveWheel : MonoBehaviour {
  /// <summary>
  /// Set only by the first instance to wake; later instances leave it pointing at the first.
  /// </summary>
  public static IncentiveWheel Instance;
  public GameObject spinButton;
  public GameObject spinAgainButton;
  public GameObject insufficientMessage;
  public ParticleSystem ps;
  public Rigidbody2D rb;
  public Image UIResultPanel;
  public Text UIResultValue;
  public Text UIBalance;
  public GameObject UIResult;

  public Animator notEnoughCurrencyEffect;
  private bool isToCheckWheel;
  private bool isStartedRotating;
  private float timeToCheckWheel;
  private GameObject lastCollidedPart;

  public Color selectedColor;
  private int currentBalance = 0;
  private int updatedBalance = 0;
  private bool isToUpdateBalance = false;
  private bool isOpenPopUP;
  public ParticleSystem starParticle;

  /// <summary>
  /// Subscribing here and unsubscribing in OnDisable keeps the static ad event from calling a
  /// disabled wheel.
  /// </summary>
  private void OnEnable() {
    AdManager.OnWatchedEntireVideo += onWatchedEntireVideo;
  }

  private void OnDisable() {
    AdManager.OnWatchedEntireVideo -= onWatchedEntireVideo;
  }

  void Awake() {
    if (Instance == null) { Instance = this; }
  }

  void Start() {
    // Read once here; later refreshes of the label come through UpdateBalance.
    currentBalance = IStore.GetBalance("vc");
    UIBalance.text = currentBalance.ToString();
  }

  public void RotateAgain() {


    // Checking before closing the panel means a player with under 100 keeps the result panel open
    // and sees the shortage message; RotateWheel checks the balance again.
    if (IStore.GetBalance("vc") >= 100) {
      CloseResultPanel(delegate (bool isClosed) {
        RotateWheel();
      });

    } else {
      NotEnoughCurrency();
    }

  }

  public void RotateWheel() {
    // While a spin is running, taps are ignored entirely, and the shortage message only appears
    // when the wheel is idle.
    if (!isStartedRotating && IStore.GetBalance("vc") >= 100) {
      SoundManager.Instance.PlaySound(SoundManager.Instance.wheelRotation);
      timeToCheckWheel = 0f;
      isStartedRotating = true;
      isToCheckWheel = false;
      // With int arguments Random.Range excludes the maximum, so the impulse is 45 to 54; the
      // negative sign sets the spin direction.
      rb.AddTorque(-UnityEngine.Random.Range(45, 55), ForceMode2D.Impulse);

      // The cost is taken as the spin starts; the prize is credited later in OpenResultPanel.
      CurrencyManager.instance.TakeVirtualCurrency(100);

      spinButton.transform.Move(new Vector3(0f, -1000f, 0f), 0.3f);
    } else if (!isStartedRotating) {
      NotEnoughCurrency();
    }
  }

  private void BringbackSpinButton() {
    spinButton.transform.Move(new Vector3(0f, 0f, 0f), 0.3f);
  }

  private void NotEnoughCurrency() {
   
    SoundManager.Instance.PlaySound(SoundManager.Instance.notEnoughRuby);
    notEnoughCurrencyEffect.SetTrigger("isTrigger");
    StartCoroutine(ShowInsufficientMessage());

  }

  /// <summary>
  /// The buttons nudge left to -25, slide away to x 900 and 600, and the message overshoots to 25
  /// before settling at 0; after 2 seconds the steps reverse. Moves in one step run together
  /// because each is its own coroutine.
  /// </summary>
  IEnumerator ShowInsufficientMessage() {
    StartCoroutine(spinButton.MoveTo(new Vector2(-25f, spinButton.transform.localPosition.y), 0.2f));

    StartCoroutine(spinAgainButton.MoveTo(new Vector2(-25f, spinAgainButton.transform.localPosition.y), 0.2f));
    yield return PV.P2;
    StartCoroutine(spinAgainButton.MoveTo(new Vector2(900f, spinAgainButton.transform.localPosition.y), 0.2f));
    StartCoroutine(spinButton.MoveTo(new Vector2(600f, spinButton.transform.localPosition.y), 0.2f));

    StartCoroutine(insufficientMessage.MoveTo(new Vector2(25f, insufficientMessage.transform.localPosition.y), 0.2f));
    yield return PV.P2;
    StartCoroutine(insufficientMessage.MoveTo(new Vector2(0f, insufficientMessage.transform.localPosition.y), 0.2f));

    yield return new WaitForSeconds(2f);

    StartCoroutine(spinAgainButton.MoveTo(new Vector2(-25f, spinAgainButton.transform.localPosition.y), 0.2f));
    StartCoroutine(spinButton.MoveTo(new Vector2(-25f, spinButton.transform.localPosition.y), 0.2f));
    StartCoroutine(insufficientMessage.MoveTo(new Vector2(-600f, insufficientMessage.transform.localPosition.y), 0.2f));
    yield return PV.P2;
    StartCoroutine(spinAgainButton.MoveTo(new Vector2(0f, spinAgainButton.transform.localPosition.y), 0.2f));
    StartCoroutine(spinButton.MoveTo(new Vector2(0f, spinButton.transform.localPosition.y), 0.2f));
  }

  public void UpdateBalance() {
    UIBalance.text = IStore.GetBalance("vc").ToString();
  }

  void Update() {
    if (isStartedRotating) {
      timeToCheckWheel += Time.deltaTime;
      // The one-second minimum keeps the check from firing before the spin is under way;
      // angularVelocity is in degrees per second, so 2 means nearly stopped.
      if (timeToCheckWheel >= 1f && Mathf.Abs(rb.angularVelocity) <= 2f) {
        isToCheckWheel = true;
      }
    }
    // Each frame this object's rotation eases toward zero by deltaTime/0.3 of the remaining angle,
    // about 0.056 at 60 fps, undoing the nudges from segment hits.
    gameObject.transform.localRotation = Quaternion.Slerp(gameObject.transform.localRotation, Quaternion.Euler(Vector3.zero), Time.deltaTime / 0.3f);
  }
  void OnTriggerStay2D(Collider2D colliderInfo) {
    // Trigger-stay fires every physics step, so comparing with the last collider gives one tick
    // and one sound per segment on layer 13.
    if (colliderInfo.gameObject.layer == 13 && isStartedRotating && lastCollidedPart != colliderInfo.gameObject) {
      lastCollidedPart = colliderInfo.gameObject;
      transform.Rotate(Quaternion.Euler(new Vector3(0f, 0f, 10f)), 0.1f);
      SoundManager.Instance.PlaySound(SoundManager.Instance.wheelRotationHook);
    }
    // The first collider reported after the wheel settles decides the result. Both flags are
    // cleared at once so only one result starts; a collider without IncentiveWheelPart ends the
    // spin with no payout.
    if (isToCheckWheel) {
      isStartedRotating = false;
      isToCheckWheel = false;
      IncentiveWheelPart part = colliderInfo.gameObject.GetComponent<IncentiveWheelPart>();
      if (part != null) {
        StartCoroutine(ChangeColors(part));
      }
    }
  }

  /// <summary>
  /// Flashes three times between selectedColor and the part's own color, waiting PV.P2 after each
  /// change, before the panel opens.
  /// </summary>
  IEnumerator ChangeColors(IncentiveWheelPart part) {
    SoundManager.Instance.PlaySound(SoundManager.Instance.wheelStopRotation);
    StartCoroutine(part.sprite.gameObject.ChangeColor(selectedColor, 0.2f));
    yield return PV.P2;
    StartCoroutine(part.sprite.gameObject.ChangeColor(part.color, 0.2f));
    yield return PV.P2;
    StartCoroutine(part.sprite.gameObject.ChangeColor(selectedColor, 0.2f));
    yield return PV.P2;
    StartCoroutine(part.sprite.gameObject.ChangeColor(part.color, 0.2f));
    yield return PV.P2;
    StartCoroutine(part.sprite.gameObject.ChangeColor(selectedColor, 0.2f));
    yield return PV.P2;
    StartCoroutine(part.sprite.gameObject.ChangeColor(part.color, 0.2f));
    yield return PV.P2;
    isToUpdateBalance = true;

    // The float value is truncated by the cast, e.g. 12.7 becomes 12.
    OpenResultPanel((int)part.value);
  }

  private void OpenResultPanel(int value) {
    SoundManager.Instance.PlaySound(SoundManager.Instance.videoWatched);
    // Stop then Play restarts the burst even if it is still playing.
    ps.Stop();
    ps.Play();
    isOpenPopUP = true;

    // Crediting here means the balance already includes the prize when CloseResultPanel refreshes
    // the label.
    CurrencyManager.instance.GiveVirtualCurrency(value);
    SoundManager.Instance.PlaySound(SoundManager.Instance.wheelRotationFinish);
    UIResultPanel.gameObject.SetActive(true);
    UIResultPanel.Fade(0.9f, 0.3f);
    UIResult.transform.Zoom(PV.V_1_1_1, 0.3f);
    UIResultValue.text = value.ToString();
  }

  /// <summary>
  /// The callback runs only after the zoom-out ends, so RotateAgain's spin starts once the panel is
  /// hidden; the balance label updates immediately.
  /// </summary>
  private void CloseResultPanel(Action<bool> isClosed) {
    isOpenPopUP = false;
    ps.Fade(0f, 0.2f, delegate (bool isDone) {
      ps.Stop();
    });
    UIResultPanel.Fade(0f, 0.3f);
    UIResult.transform.Zoom(Vector3.zero, 0.3f, delegate (bool isDone) {
      UIResultPanel.gameObject.SetActive(false);
      isClosed(true);
    });

    UpdateBalance();
  }

  /// <summary>
  /// Only requests the ad; the reward effect comes from onWatchedEntireVideo.
  /// </summary>
  public void ShowVideoForRuby() {
    AdScheme.Instance.ShowVideoAd(VideoType.INCENTIVE_BONUS);
  }

  private void onWatchedEntireVideo(bool fullWatched, VideoType type) {
    // Partial views and other video types are ignored.
    if (fullWatched && type == VideoType.INCENTIVE_BONUS) {

      starParticle.Stop();
      starParticle.Play();
      SoundManager.Instance.PlaySound(SoundManager.Instance.videoWatched);
    }
  }

}
