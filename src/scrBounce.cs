/*
 * A bouncing projectile: it gets one push along bounceDir, then on each collision has its speed
 * reset to a value that grows with the bounce count. It is destroyed on touching a Player-tagged
 * object or after too many bounces.
 */
using UnityEngine;
using UnityEngine.Networking;

public class scrBounce : NetworkBehaviour {
    [SyncVar] public Vector2 bounceDir = Vector2.zero;
    private float bounceSpeed = 270;
    private float bounceMax = 8;
    private float bounceCount = 0;

    private bool shot = false;

    void FixedUpdate() {
        if (shot) {
            return; //only once
        }
        // Waits until the synced direction is non-zero, then pushes only once.
        if (bounceDir != Vector2.zero) {
            GetComponent<Rigidbody>().AddForce(bounceDir * bounceSpeed);
            shot = true;
        }
    }

    void OnCollisionEnter(Collision col) {
        // Speed becomes 3 × (0.4 × count + 2): 6 on the first hit, then 7.2, 8.4. The count
        // reaches 9 on the ninth collision, which exceeds bounceMax.
        GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * 3f * (bounceCount * 0.4f + 2);
        bounceCount++;
        if (bounceCount > bounceMax || col.gameObject.tag == "Player") {
            Destroy(gameObject);
        }
    }
}
