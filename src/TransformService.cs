/*
 * Runs one timed tween per component instance. Each static entry point adds a fresh
 * TransformService to the target's GameObject and records the start state, goal, duration and
 * callback, along with a mode. Update advances progress by deltaTime/duration and Run applies the
 * mode's interpolation each frame. Once progress passes 1, the callback receives true, a shake
 * starts a Move back to where it began, and the component destroys itself. Tweens on one object
 * run as separate components side by side, and Delay has no Run branch, so it only waits.
 */
using UnityEngine;

public class TransformService : MonoBehaviour
{

    /// <summary>
    /// Set by the static entry points; DELAY has no case in Run.
    /// </summary>
    private enum TRANSFORMS
    {
        MOVE,
        MOVE_RECT,
        FADE,
        ZOOM,
        COLOR,
        SHAKE,
        ROTATE,
        DELAY
    }


    //transforms
    private Transform t;
    private RectTransform rt;
    private SpriteRenderer spriteRenderer;
    private ParticleSystem particleSystem;
    private UnityEngine.UI.Image image;
    private UnityEngine.UI.Text text;

    //service
    private Color startColor;
    private Color targetColor;

    private Vector3 startLocalScale;
    private Vector3 targetLocalScale;

    private Vector3 startPosition;
    private Vector3 targetPosition;

    private Vector3 originalPosition;

    private Quaternion startRotation;
    private Quaternion targetRotation;

    //values used to modify
    private float alpha;

    private float duration;
    private float randomStart;

    private float magnitude;
    private float shakingSpeed;
    private float progress;
    /// <summary>
    /// Called once with true when the tween ends, before the component is removed; null is allowed.
    /// </summary>
    private System.Action<bool> isDone;

    private TRANSFORMS CURRENT_TRANSFORM = TRANSFORMS.MOVE;

    void Update()
    {
        // With duration 0.5 at 60 fps each frame adds about 0.033, so about 31 frames run. The
        // last step can push progress past 1, but Lerp, Color.Lerp and Slerp clamp t, so the
        // target is reached exactly. A duration of 0 makes progress infinite at once, which jumps
        // to the target and finishes on the next frame.
        if (progress <= 1)
        {
            progress += Time.deltaTime / duration;
            Run();
        }
        else
        {
            progress = 0;
            if (isDone != null)
                isDone(true);

            // A shake ends displaced, so a new MOVE component returns t to originalPosition over
            // the same duration; isDone has already fired by then.
            if(CURRENT_TRANSFORM==TRANSFORMS.SHAKE)
              Move(t, originalPosition, duration, null);//return to original position
            // Removes only this component; the GameObject and any other tweens on it remain.
            Destroy(this);
        }
     
    }

    /// <summary>
    /// Each mode reads only the fields its entry point filled, for example t for MOVE and rt for
    /// MOVE_RECT.
    /// </summary>
    void Run()
    {

        switch (CURRENT_TRANSFORM)
        {
            case TRANSFORMS.MOVE:
                Move();
                break;
            case TRANSFORMS.MOVE_RECT:
                MoveRect();
                break;
            case TRANSFORMS.ROTATE:
                Rotate();
                break;
            case TRANSFORMS.ZOOM:
                Zoom();
                break;
            case TRANSFORMS.COLOR:
                ChangeColor();
                break;
            case TRANSFORMS.SHAKE:
                Shake();
                break;
            case TRANSFORMS.FADE:
                Fade();
                break;
        }

    }
    void Move()
    {
        t.localPosition = Vector3.Lerp(startPosition, targetPosition, progress);
    }
    void MoveRect()
    {
        // The RectTransform overload also works on localPosition, not anchoredPosition.
        rt.localPosition = Vector3.Lerp(startPosition, targetPosition, progress);
    }
    void Rotate()
    {
        t.localRotation = Quaternion.Slerp(startRotation, targetRotation, progress);
    }
    void Fade()
    {
        // Only the target field set by the entry point is non-null, so the chain picks it. RGB
        // stays at startColor and only alpha moves: with alpha 1 to 0, progress 0.25 gives 0.75.
        if (spriteRenderer != null)
            spriteRenderer.color = new Color(startColor.r, startColor.g, startColor.b, Mathf.Lerp(startColor.a, alpha, progress));
        else if (particleSystem != null)
            particleSystem.startColor = new Color(startColor.r, startColor.g, startColor.b, Mathf.Lerp(startColor.a, alpha, progress));
        else if (text != null)
            text.color = new Color(startColor.r, startColor.g, startColor.b, Mathf.Lerp(startColor.a, alpha, progress));
        else if (image != null)
            image.color = new Color(startColor.r, startColor.g, startColor.b, Mathf.Lerp(startColor.a, alpha, progress));
    }
    void Zoom()
    {
        t.localScale = Vector3.Lerp(startLocalScale, targetLocalScale, progress);
    }
    void ChangeColor()
    {
        // Unlike Fade, this interpolates all four channels, including alpha.
        if (spriteRenderer != null)
            spriteRenderer.color = Color.Lerp(startColor, targetColor, progress);
        else if (particleSystem != null)
            particleSystem.startColor = Color.Lerp(startColor, targetColor, progress);
        else if (text != null)
            text.color = Color.Lerp(startColor, targetColor, progress);
        else if (image != null)
            image.color = Color.Lerp(startColor, targetColor, progress);
    }
    void Shake()
    {
        // Envelope: it stays 1 for the first half, then falls linearly to 0; progress 0.75 gives 1
        // − 0.5 = 0.5.
        float dif = 1 - Mathf.Clamp((2 * progress) - 1, 0, 1);
        // The random start makes separate shakes sample different noise; shakingSpeed sets how far
        // along the noise the whole shake travels.
        float randomIteration = randomStart + (shakingSpeed * progress);

        // Scaled by 2 and shifted down by 1, so a sample of 0.5 gives no offset and samples of 0
        // and 1 give -1 and 1.
        float distX = (Util.Noise.GetNoise(randomIteration, 0.0, 0.0) * 2) - 1;
        float distY = (Util.Noise.GetNoise(0.0, randomIteration, 0.0) * 2) - 1;

        distX = distX * magnitude * dif;
        distY = distY * magnitude * dif;
        // Eases from the current position toward the jittered point with t = progress, so early
        // frames move only a little and later frames follow the noise closely; z stays fixed.
        t.localPosition = Vector3.Lerp(t.localPosition, new Vector3(originalPosition.x + distX, originalPosition.y + distY, originalPosition.z), progress);
    }

    #region SHAKE

    public static void Shake(Transform t, float duration, float magnitude, float shakingSpeed, System.Action<bool> isDone = null)
    {
        TransformService ts = t.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.SHAKE;
        ts.t = t;

        ts.magnitude = magnitude;
        ts.shakingSpeed = shakingSpeed;

        // This is the point the follow-up move returns to.
        ts.originalPosition = t.localPosition;
        ts.randomStart = Random.Range(-1000.0f, 1000.0f);

        ts.duration = duration;
        ts.isDone = isDone;
    }
    #endregion
    #region MOVE
    public static void Move(Transform t, Vector3 position, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = t.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.MOVE;
        ts.t = t;
        ts.startPosition = t.localPosition;
        ts.targetPosition = position;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    public static void Move(RectTransform t, Vector3 position, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = t.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.MOVE_RECT;
        ts.rt = t;
        ts.startPosition = t.localPosition;
        ts.targetPosition = position;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    #endregion

    #region ROTATE
    /// <summary>
    /// Slerps from the local rotation captured here toward targetRotation, also in local space.
    /// </summary>
    public static void Rotate(Transform t, Quaternion targetRotation, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = t.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.ROTATE;
        ts.t = t;

        ts.startRotation = t.localRotation;
        ts.targetRotation = targetRotation;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    #endregion

    #region ZOOM
    /// <summary>
    /// Scales from the current localScale to size, component by component.
    /// </summary>
    public static void Zoom(Transform t, Vector3 size, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = t.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.ZOOM;
        ts.t = t;
        ts.targetLocalScale = size;
        ts.startLocalScale = t.localScale;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    #endregion
    #region FADE
    public static void Fade(SpriteRenderer spriteRenderer, float alpha, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = spriteRenderer.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.FADE;
        ts.spriteRenderer = spriteRenderer;
        ts.alpha = alpha;
        // The colour captured here provides the fixed RGB and the starting alpha.
        ts.startColor = spriteRenderer.color;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    public static void Fade(ParticleSystem particleSystem, float alpha, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = particleSystem.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.FADE;
        ts.particleSystem = particleSystem;
        ts.alpha = alpha;
        ts.startColor = particleSystem.startColor;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    public static void Fade(UnityEngine.UI.Image image, float alpha, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = image.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.FADE;
        ts.image = image;
        ts.alpha = alpha;
        ts.startColor = image.color;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    public static void Fade(UnityEngine.UI.Text text, float alpha, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = text.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.FADE;
        ts.text = text;
        ts.alpha = alpha;
        ts.startColor = text.color;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    #endregion
    #region CHANGECOLOR
    /// <summary>
    /// Captures the current colour as the start point and blends toward color over duration.
    /// </summary>
    public static void ChangeColor(SpriteRenderer spriteRenderer, Color color, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = spriteRenderer.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.COLOR;
        ts.spriteRenderer = spriteRenderer;
        ts.startColor = spriteRenderer.color;
        ts.targetColor = color;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    public static void ChangeColor(ParticleSystem particleSystem, Color color, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = particleSystem.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.COLOR;
        ts.particleSystem = particleSystem;
        ts.startColor = particleSystem.startColor;
        ts.targetColor = color;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    public static void ChangeColor(UnityEngine.UI.Image image, Color color, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = image.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.COLOR;
        ts.image = image;
        ts.startColor = image.color;
        ts.targetColor = color;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    public static void ChangeColor(UnityEngine.UI.Text text, Color color, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = text.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.COLOR;
        ts.text = text;
        ts.startColor = text.color;
        ts.targetColor = color;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    #endregion


    #region DELAY
    /// <summary>
    /// Attaches to the given behaviour's GameObject and only calls isDone after duration has
    /// elapsed.
    /// </summary>
    public static void Delay(MonoBehaviour monoBehaviour, float duration, System.Action<bool> isDone = null)
    {
        TransformService ts = monoBehaviour.gameObject.AddComponent<TransformService>();
        ts.CURRENT_TRANSFORM = TRANSFORMS.DELAY;
        ts.duration = duration;
        ts.isDone = isDone;
    }
    #endregion




}
