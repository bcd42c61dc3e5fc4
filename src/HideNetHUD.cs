/*
 * Once the active scene is named Main, turns off this object's NetworkManagerHUD, then this
 * checking component.
 */
using UnityEngine;
using UnityEngine.Networking;

public class HideNetHUD : NetworkBehaviour {


	void FixedUpdate() {

		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main")
		{
			GetComponent<NetworkManagerHUD>().enabled = false;
			GetComponent<HideNetHUD>().enabled = false;
		}

	}


}
