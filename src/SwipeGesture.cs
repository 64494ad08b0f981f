/*
 * Detects mouse swipes by storing the press position and time and, on release, computing
 * displacement and speed in pixels. Swipes faster than 500 px/s and longer than 20 px are classed
 * by their angle to the axes as right, left, up or down, and broadcast through the static OnSwipe
 * event with two Euler rotations each. Update does nothing until a handler subscribes.
 */
using UnityEngine;

public class SwipeGesture : MonoBehaviour {
    public delegate void Swipe(string swipeDirection,Vector3 swipeRotation, Vector3 playerRotateDirection);
    public static event Swipe OnSwipe;

    Vector2 startPos, endPos;

    float startTime, endTime;

    // the minimum velocity for a swipe
    float minVelocity = 500.0f; 

    // min swipe distance (in pixels)
    float minSwipeDistance = 20.0f;

    Vector2 mXAxis = new Vector2(1, 0);      //right = 0,left = 180
    Vector2 mYAxis = new Vector2(0, 1);      //up = 90, down = 270

    float angleRange = 45;

    void Update()
    {
        if (OnSwipe==null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            startPos = Input.mousePosition;
            startTime = Time.time;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            endPos = Input.mousePosition;
            float swipeTime = Time.time - startTime;
            Vector2 swipeVector = endPos - startPos;
            // If press and release fall in the same frame, swipeTime is 0 and any movement gives
            // infinite velocity, which passes the speed test.
            float velocity = swipeVector.magnitude / swipeTime;
            CheckForSwipe(velocity, swipeVector);
        }
    }

    void CheckForSwipe(float velocity, Vector2 swipeVector)
    {
        if (velocity > minVelocity && swipeVector.magnitude > minSwipeDistance)
        {
            swipeVector.Normalize();
            // The dot product of a unit vector with the x axis is the cosine of the angle between
            // them, so Acos gives 0–180 degrees. A (1,1) swipe gives 45, fails the strict < 45
            // test for both right and left, gives 45 again against y, and raises no event.
            float angleOfSwipe = Vector2.Dot(swipeVector, mXAxis);
           
            angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;
           
            if (angleOfSwipe < angleRange)
            {
                OnSwipe("right", new Vector3(0, 0, -90), new Vector3(0, 0, -90));
            }
            else if ((180 - angleOfSwipe) < angleRange)
            {
                OnSwipe("left", new Vector3(0, 0, 90), new Vector3(0, 0, 90));
            }
            else
            {
                angleOfSwipe = Vector2.Dot(swipeVector, mYAxis);
                angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;             

                if (angleOfSwipe < angleRange)
                {
                    OnSwipe("up", new Vector3(90, 0, 0), new Vector3(0, 0, 0));
                }
                else if ((180 - angleOfSwipe) < angleRange)
                {
                    OnSwipe("down", new Vector3(-90, 0, 0), new Vector3(0, 0, 180));
                }

            }
        }
    }
}
