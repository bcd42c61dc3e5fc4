/*
 * Keeps server-side records of joining players in two 16-slot arrays indexed by join order, and
 * spawns each player's object at a NetworkStartPosition. playerCount is both the next free slot
 * and the loop bound for the methods that call into every PlayerController: restart, surprise
 * check, activation and stealth. Those methods only reach slots that OnServerAddPlayer has filled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.NetworkSystem;
 
public class scrNetworkManager : NetworkManager {

    
    // Server
    //=========================================================
    public int playerCount;
    private byte currentTeam = 0;
    private byte maxLives = 3;
    
    public struct PlayerData
    {
        public bool connected;
        public string name;
        public int color;
        public int playerId;
        public byte lives;
        public byte team;
    }

    /// <summary>
    /// Slot i in players and slot i in playerObj describe the same player.
    /// </summary>
    public PlayerData[] players = new PlayerData[16];
    public GameObject[] playerObj = new GameObject[16];
    
    void Start()
    {
        // Display IP address
        string netInfo = "IP: " + Network.player.ipAddress;
        GameObject.Find("IPDisplay").GetComponent<TextMesh>().text = netInfo;
    }

    // Creates player character for a connection
    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        // initializes the player into the network game manager
        players[playerCount] = new PlayerData();
        players[playerCount].connected = true;
        players[playerCount].name = "XXXXXXXXXX";
        // Colour and id both take the slot index, so the third player to join gets 2 for each.
        players[playerCount].color = playerCount;
        players[playerCount].playerId = playerCount;
        players[playerCount].lives = maxLives;
	

        playerObj[playerCount] = (GameObject)Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);

        playerObj[playerCount].GetComponent<PlayerController>().playerTeam = currentTeam;
	playerObj[playerCount].GetComponent<PlayerController>().playerId = playerCount;
	
	NetworkStartPosition[] spawnPos = FindObjectsOfType<NetworkStartPosition>();
        // The spawn point is chosen by slot index, so the scene needs more start positions than
        // the players already joined.
        playerObj[playerCount].transform.position = spawnPos[playerCount].transform.position;

	NetworkServer.AddPlayerForConnection(conn, playerObj[playerCount], playerControllerId);
	
	// The bound is <= because playerCount has not been incremented yet, so the new player is
	// included and every earlier player is sent RpcPlayerStart again.
	for (int i = 0; i <= playerCount; ++i)
	{
	    playerObj[i].GetComponent<PlayerController>().RpcPlayerStart();
	}
	
	// This increments before SetStealth so that its loop covers the player just added.
	playerCount += 1;
	
         SetStealth(); 
    }

    public void RestartGame()
    {
	for (int i = 0; i < playerCount; ++i)
	{
	    // The server-side reset runs before the client RPC for each player.
	    playerObj[i].GetComponent<PlayerController>().ServerRestartPlayer();
	    playerObj[i].GetComponent<PlayerController>().RpcRestartPlayer();
	}
    }
    
    public void FlagSurprise()
    {
	for (int i = 0; i < playerCount; ++i)
	{
	    playerObj[i].GetComponent<PlayerController>().RpcCheckSurprise();
	}
    }
    
    public void CheckActive()
    {
	for(int i = 0; i < playerCount; ++i)
	{
	    // Only players flagged as joined are enabled, readied and started.
	    if(playerObj[i].GetComponent<PlayerController>().playerJoined == true)
	    {
		playerObj[i].GetComponent<PlayerSelect>().RpcEnablePlayer();
		playerObj[i].GetComponent<PlayerController>().CmdReadyPlayer();
		playerObj[i].GetComponent<PlayerController>().RpcPlayerStart();
	    }
	}
    }
    
    public void SetStealth()
    {
	// The host's own player (slot 0) goes last, so the host's view that its RpcCheckStealth sets
	// is not overwritten by the server pass of a player who joined later.
	for(int i = playerCount - 1; i >= 0; --i)
	{
	    playerObj[i].GetComponent<PlayerController>().SetServerStealth();
	}
    }
}
