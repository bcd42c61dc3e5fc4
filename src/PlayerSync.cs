/*
 * Makes this object follow masterPlayer's x and y, easing each move over a short interpolation or
 * snapping at once during a teleport. Update starts an interpolation whenever the two positions
 * differ and none is running, and FixedUpdate advances it. A teleport happens only when other code
 * has set both isTeleporting and isWaiting.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerSync : MonoBehaviour
{
    //Syncing Vars
    public GameObject masterPlayer;
    public GameObject consumeObj;
    public GameObject splatObj;

    //Lerping Vars
    bool isLerping;
    /// <summary>
    /// In seconds. After 0.03 s the body is halfway, 0.5 of the way.
    /// </summary>
    float lerpDuration = 0.06f;
    float lerpTime;
    Vector2 startPos;
    Vector2 endPos;

    //Teleport
    public bool isTeleporting;
    public bool isWaiting;

    // Initialization
    void Start()
    {
        // Finds the Consume and Splat children by name; if two children share a name, the last one
        // wins.
        foreach (Transform child in transform)
        {
            switch (child.name)
            {
                case "Consume":
                    consumeObj = child.gameObject;
                    break;
                case "Splat":
                    splatObj = child.gameObject;
                    break;
            }
        }
    }

    // Updates Once Per Frame
    void Update()
    {
        // With only isTeleporting set, StartLerping and FixedUpdate both do nothing, so the object
        // holds still until isWaiting is set too.
        if (isTeleporting && isWaiting)
        {
            isLerping = false;

            // The Vector2 cast sets z to 0, and the interpolated moves below do the same.
            transform.position = (Vector2)masterPlayer.transform.position;

            isTeleporting = false;
            isWaiting = false;
        }
        else if ((Vector2)transform.position != (Vector2)masterPlayer.transform.position && !isLerping)
        {
            StartLerping(masterPlayer.transform.position);
        }
    }

    //Updates at a set frame-rate
    void FixedUpdate()
    {
        if (isLerping && !isTeleporting)
        {
            float timeSince = (Time.time - lerpTime);
            // For example, 0.03 s after the start gives 0.03 / 0.06 = 0.5, the halfway point.
            float fracMove = timeSince / lerpDuration;

            if (fracMove > 1)
            {
                fracMove = 1;
            }

            transform.position = Vector2.Lerp(startPos, endPos, fracMove);

            // The move snaps to endPos at 90 percent, which is 0.054 s into the 0.06 s duration.
            if (fracMove >= 0.9f)
            {
                isLerping = false;
                transform.position = endPos;
            }
        }
    }

    void StartLerping(Vector2 target)
    {
        if (isTeleporting)
        {
            return;
        }

        isLerping = true;
        lerpTime = Time.time;

        // Starting from the current position lets a new interpolation continue from wherever the
        // last one stopped.
        startPos = transform.position;
        endPos = target;
    }
}
