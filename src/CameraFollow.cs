/*
 * While following, Update begins a glide toward the player whenever their x/y positions differ,
 * offsetting the target by the camera's own z. FixedUpdate moves the camera along it over
 * lerpDuration seconds. Near the end the camera snaps onto the player, becomes its child and stops
 * following, so the parent link does later tracking.
 */
using UnityEngine;


public class CameraFollow : MonoBehaviour {

	public bool isFollowing;

	public Transform tPlayer;


	private bool isLerping;
	private float lerpTime;
	private Vector3 startPos;
	private Vector3 endPos;
	private float lerpDuration = 0.3f; 

	void Update() {

		if(!isFollowing)
			return;

		if(!isLerping && (Vector2)transform.position != (Vector2)tPlayer.transform.position)
		{
			StartLerping(tPlayer.transform.position + new Vector3(0,0, transform.position.z));
		}



	}


	void FixedUpdate() {

		if(isLerping)
		{
			float timeSince = (Time.time - lerpTime);
			// 0.15s elapsed gives 0.5.
			float percentageComplete = timeSince / lerpDuration;

			if(percentageComplete > 1.0f)
				percentageComplete = 1;

			transform.position = Vector3.Lerp(startPos, endPos, percentageComplete);

			// Stopping at 0.95 leaves the snap below to cover the last few percent.
			if(percentageComplete >= 0.95f)
			{
				isLerping = false;
				isFollowing = false;
				transform.parent = tPlayer;
				transform.position = tPlayer.transform.position + new Vector3(0,0, transform.position.z);
			}
		}
	}



	void StartLerping(Vector3 target) {
		isLerping = true;
		lerpTime = Time.time;
		startPos = transform.position;
		endPos = target;
	}


}
