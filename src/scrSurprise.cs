/*
 * Counts from Start. After triggerTime the server sets the synced triggered flag, tells the
 * network manager to flag surprises and enables the collider. Once triggered, enemies hide the
 * sprite and others halve its alpha. Each instance destroys itself after surpriseLength seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

public class scrSurprise : NetworkBehaviour {

    public scrNetworkManager NM;
    
    [SyncVar]
    public bool triggered;
    
    [SyncVar]
    public byte team;
    
    public bool enemy;
    public bool isChecked;
    
    private bool invisible;
    
    private float surpriseTimer;
    private float surpriseLength = 30.0f;
    private float triggerTime = 1.5f;

	// Use this for initialization
	void Start () {
	    surpriseTimer = Time.time;
	}
	
	void FixedUpdate () {
	    // Once past triggerTime this is true on every server FixedUpdate, so FlagSurprise is
	    // called repeatedly until the object is destroyed.
	    if(Time.time - surpriseTimer > triggerTime && isServer == true)
	    {
		triggered = true;
		NM.FlagSurprise();
		GetComponent<CapsuleCollider>().enabled = true;
	    }
	    
	    if(triggered == true && invisible == false)
	    {
		if(enemy == true)
		{
		    GetComponent<SpriteRenderer>().enabled = false;
		    invisible = true;
		} else {
		    Color newcol = GetComponent<SpriteRenderer>().color;
		    newcol.a = 0.5f;
		    GetComponent<SpriteRenderer>().color = newcol;
		}
	    }
	    
	    if(Time.time - surpriseTimer > surpriseLength)
	    {
		DestroyObject(gameObject);
	    }
	}
}
