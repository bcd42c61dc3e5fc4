/*
 * Flies toward flaskPos. On arrival it grows into a flat area with its sphere collider enabled,
 * lasting boomClear seconds. It then moves away and is destroyed 0.2 seconds later.
 */
using UnityEngine;
using UnityEngine.Networking;

public class scrFlask : NetworkBehaviour {
    [SyncVar] public Vector3 flaskPos = Vector3.zero;
    public byte flaskTeam;
    private float flaskSpeed = 8f;
    private float boomTime;
    private float boomClear = 3f;
    private float destroyTime = -1f;

    //client is responsible for destroying it if they marked it to be destroyed
    void Update() {
        // Does nothing until the synced target arrives.
        if (flaskPos == Vector3.zero) {
            return;
        }
        // destroyTime stays -1 until the flask is marked, so this triggers only 0.2 seconds after
        // marking.
        if (Time.time - 0.2f > destroyTime && destroyTime > 0) {
            Destroy(gameObject);
        }
        if (transform.position != flaskPos) {
            transform.position = Vector3.MoveTowards(transform.position, flaskPos, flaskSpeed * Time.deltaTime);
        } else if (boomTime == 0) {
            boomTime = Time.time;
            transform.localScale = new Vector3(2.5f, 2.5f, 0.25f);
            GetComponent<SphereCollider>().enabled = true;
        } else if (Time.time - boomTime > boomClear) {
            transform.position = new Vector3(100, 100, 0); //move offscreen to prevent double destruction.
            destroyTime = Time.time;
        }
    }
}
