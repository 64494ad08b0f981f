/*
 * Acts as a button on a world-space sprite, driven by a physics raycast instead of the UI system.
 * Each frame it casts from the mouse's world point along the object's forward axis. A press on the
 * collider marks it hovered, and a release on the collider fires onClick. The sprite color eases
 * toward the hover or normal color.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonSprite : MonoBehaviour
{
    public SpriteRenderer targetGraphic;
    public BoxCollider boxCollider;
    public Color normalColor;
    public Color hoverColor;
    public float fadeDuration = 0.1f;

    public UnityEvent onClick;

    Camera cam;
    bool isHovered;
    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        // The cast reaches 100 units. When it hits nothing, hit.collider stays null, which also
        // clears the hover state below.
        Physics.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), transform.forward, out hit, 100);

        if (Input.GetMouseButtonDown(0))
        {
            if (hit.collider != null && hit.collider == boxCollider)
            {
                isHovered = true;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (hit.collider != null && hit.collider == boxCollider)
            {
                isHovered = false;
                onClick.Invoke();
            }
        }

        if (isHovered)
        {
            if(hit.collider != boxCollider)
            {
                isHovered = false;
            }
            // The blend factor is deltaTime / fadeDuration, so at 60 fps with 0.1 s it is about
            // 0.167 per frame. The color approaches the target gradually rather than reaching it
            // in a fixed time.
            targetGraphic.color = Color.Lerp(targetGraphic.color, hoverColor, Time.deltaTime / fadeDuration);
        }
        else
        {
            targetGraphic.color = Color.Lerp(targetGraphic.color, normalColor, Time.deltaTime / fadeDuration);

        }
    }
}
