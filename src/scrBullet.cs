/*
 * Moves each frame along bulletDir at 9 units per second and destroys itself on entering a Wall-
 * or Player-tagged trigger.
 */
using UnityEngine;
using UnityEngine.Networking;

public class scrBullet : NetworkBehaviour {
    [SyncVar] public Vector2 bulletDir = Vector2.zero;
    private float bulletSpeed = 9f;

    void Update() {
        if (bulletDir != Vector2.zero) {
            transform.Translate(bulletDir * bulletSpeed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider col) {
        if (col.tag == "Wall" || col.tag == "Player") {
            Destroy(gameObject);
        }
    }
}
