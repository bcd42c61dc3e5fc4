using UnityEngine;

public class scrWhip : MonoBehaviour {
	
	private float whipDuration = 0.2f;
	private float whipTime = -1;

	// Use this for initialization
	void Start () {
		whipTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// The effect lives just over 0.2 seconds and is destroyed on the first frame past that.
		if(Time.time - whipTime > whipDuration)
		{
			DestroyObject(gameObject);
		}
	}
}
