/*
 * Each frame, moves the camera rig toward a target and blends the main camera's zoom, local
 * position and rotation toward one of three fixed framings: gameplay while GlobalData.isInGamePlay
 * is set, a wheel view while the incentive wheel object is active, and a menu view otherwise.
 * Awake registers the first instance and records the starting camera rotation, which the menu view
 * returns to.
 */
using UnityEngine;

public class CameraService : MonoBehaviour
{
    public static CameraService Instance;
    public static Camera mainCamera;

    public Transform target;
    public Transform incentiveWheelTransform;
    public Quaternion initialRotation;
    public Vector3 initialPositon;
    public Vector3 fortunePosition;
    public Animator shakeAnimator;

    public float moveSpeed = 0.3f;


    /// <summary>
    /// Only the first instance sets the static references; any later instance leaves them as they
    /// are.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            mainCamera = Camera.main;
            initialRotation = mainCamera.gameObject.transform.localRotation;
        }
    }
    void Update()
    {
        // With no target nothing is moved, so the camera holds its current framing.
        if (target != null)
        {
            Vector3 des = target.position;
            des.x = 0;
            // Each frame covers deltaTime/moveSpeed of the remaining distance, e.g. 0.016/0.3 ≈
            // 0.053, so motion eases out; Lerp clamps that fraction at 1 on long frames.
            transform.position = Vector3.Lerp(transform.position, des, Time.deltaTime / moveSpeed);

            if (GlobalData.isInGamePlay == true)
            {
                Vector3 destination = mainCamera.transform.localPosition;
                destination.y = 9.5f;
                mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, 11f, Time.deltaTime / moveSpeed);

                mainCamera.gameObject.transform.localPosition = Vector3.Lerp(mainCamera.gameObject.transform.localPosition, destination, Time.deltaTime / moveSpeed);
            }
            else
            {
                // incentiveWheelTransform must be assigned whenever gameplay is off.
                if (incentiveWheelTransform.gameObject.activeSelf)
                {
                    Vector3 destination = mainCamera.transform.localPosition;
                    destination.x = 0f;
                    destination.y = 1.9f;
                    mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, 8.5f, Time.deltaTime / moveSpeed);
                    mainCamera.gameObject.transform.localPosition = Vector3.Lerp(mainCamera.gameObject.transform.localPosition, destination, Time.deltaTime / moveSpeed);
                    // Rotation uses a shorter 0.2 s time scale than position and aims at the
                    // wheel's world rotation.
                    mainCamera.gameObject.transform.rotation = Quaternion.Slerp(mainCamera.gameObject.transform.rotation, incentiveWheelTransform.rotation, Time.deltaTime / 0.2f);
                }
                else
                {
                    Vector3 destination = mainCamera.transform.localPosition;
                    destination.x = 4.252517f;
                    destination.y = 3.69f;
                    mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, 8.5f, Time.deltaTime / moveSpeed);
                    mainCamera.gameObject.transform.localPosition = Vector3.Lerp(mainCamera.gameObject.transform.localPosition, destination, Time.deltaTime / moveSpeed);
                    // Eases back to the local rotation captured in Awake.
                    mainCamera.gameObject.transform.localRotation = Quaternion.Slerp(mainCamera.gameObject.transform.localRotation, initialRotation,
                        Time.deltaTime / 0.2f);
                }


            }

        }
    }

    public void FocusToPlayer()
    {
        Vector3 destination = mainCamera.transform.localPosition;
        destination.y = 9.5f;

    }

    public void DoShake()
    {
        shakeAnimator.SetTrigger("isTrigger");
    }
}
