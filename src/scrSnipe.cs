using UnityEngine;
using UnityEngine.Networking;

public class scrSnipe : NetworkBehaviour {
	
	[SyncVar]
	public Vector2 snipeDir = Vector2.zero;
	private float snipeSpeed = 4.0f;
	
	// Update is called once per frame
	void Update () {
		// A zero direction means the shot has not been aimed yet, so it stays where it is.
		if(snipeDir != Vector2.zero)
		{
			// Translate works in local space. At speed 4, a unit direction moves 4 units per
			// second.
			transform.Translate(snipeDir * snipeSpeed * Time.deltaTime);
		}
	}

    void OnTriggerEnter(Collider col)
	{
		// Destroy itself when colliding with a border
	    if(col.tag == "Border")
	    {
		DestroyObject(gameObject);
	    }
	}
	
	public void KillObject()
	{
	    DestroyObject(gameObject);
	}
}
