/*
 * Moves toward grenadePos at 3 units per second. On reaching it the grenade scales up and enables
 * its sphere collider as the blast, then destroys itself 1 second later.
 */
using UnityEngine;
using UnityEngine.Networking;

public class scrGrenade : NetworkBehaviour {
    [SyncVar] public Vector2 grenadePos = Vector2.zero;
    private float grenadeSpeed = 3;
    private float boomTime;
    private float boomClear = 1f;

    void Update() {
        // A zero target counts as not yet synced, so a grenade aimed at the world origin never
        // moves.
        if (grenadePos == Vector2.zero) {
            return;
        }
        // Only x and y are compared, so arrival ignores depth.
        if ((Vector2)transform.position != grenadePos) {
            transform.position = Vector3.MoveTowards(transform.position, grenadePos, grenadeSpeed * Time.deltaTime);
        } else if (boomTime == 0) {
            boomTime = Time.time;
            transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
            GetComponent<SphereCollider>().enabled = true;
        } else if (Time.time - boomTime > boomClear) {
            Destroy(gameObject);
        }
    }
}
