using UnityEngine;

public class scrSlash : MonoBehaviour {
	
	/// <summary>
	/// The effect lives just over 0.2 seconds and is destroyed on the first frame past that.
	/// </summary>
	private float slashDuration = 0.2f;
	private float slashTime = -1;

	// Use this for initialization
	void Start () {
		slashTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time - slashTime > slashDuration)
		{
			DestroyObject(gameObject);
		}
	}
}
