/*
 * Runs one networked player: the owning client reads input, the server applies damage, healing and
 * respawns, and clients mirror the results for display. The owner sends its position and direction
 * with CmdSyncPos whenever its input direction changes, and every instance then moves itself each
 * physics step from the synced playerDir. Health changes on the server through ChangeHealth and
 * CheckHealth, which push the value to clients with RpcUpdateHealth and tint the sprite. SyncVar
 * hooks switch the consume, stealth, ghost and splat visuals and set the move speed. Joining needs
 * CmdReadyPlayer, then RpcPlayerStart, which calls LoadPSO to set up the visible sprite object
 * PSO.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class PlayerController : NetworkBehaviour
{
	/// <summary>
	/// SB holds the per-skill damage and heal amounts and sends skill casts to the server.
	/// </summary>
	private SpellBook SB;
	private PlayerSync PS;
	private scrNetworkManager NM;
	private GameObject MC;

	/// <summary>
	/// PSO is the object whose SpriteRenderer shows this player. For the local player it is this
	/// object; for anyone else it is a spawned PlayerSync copy.
	/// </summary>
	public GameObject PSO;

	public Sprite kirby;
	public Sprite jiggly;
	public Sprite shyguy;
	public Sprite kitty;

	[SyncVar] public byte playerTeam;
	[SyncVar] public byte playerClass;
	public int playerId;
	public bool playerJoined;
	public bool playerReady;

	[SyncVar] private Vector2 playerDir = Vector2.zero;
	private GameObject surpriseObj;
	private GameObject consumeObj;
	private GameObject splatObj;
	private float splatLength = 1.5f;

	private float playerHealth = 100;
	[SyncVar] private float playerSpeed = 3.5f;

	private bool damaged;
	private float damageTime;
	private float damageLength = 0.35f;

	private bool inFlask;
	private float flaskTickTime = -1;
	private float flaskTickInterval = 0.25f;
	private bool flaskFriend;
	private bool flaskEnemy;

	private Vector3 mousePos = Vector3.zero;
	private Vector3 respawnPos = Vector3.zero;
	/// <summary>
	/// Bit mask that selects physics layer 8 only, used by the raycast when ghost mode ends.
	/// </summary>
	private LayerMask wallLayer = (1<<8);

	[SyncVar (hook = "HandleConsume")] public bool consuming;
	[SyncVar (hook = "HandleStealth")] public bool isStealth;
	[SyncVar (hook = "HandleGhost")] public bool isGhost;
	public bool friendStealth;
	[SyncVar (hook = "HandleSurprise")] private bool splat;
	private float splatTime;

	public bool smoothCamera;

	private void Awake()
	{
		// Keeps the player alive when the "Main" scene is reloaded by StartNewGame or
		// RpcRestartPlayer.
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		if (isLocalPlayer)
		{
			MC = GameObject.FindGameObjectWithTag("MainCamera");
			MC.GetComponent<CameraFollow>().tPlayer = transform;
		}
		SB = gameObject.GetComponent<SpellBook>();
		// NM is looked up only on the server, and StartNewGame, its only user here, runs only when
		// isServer is true.
		if (isServer) NM = GameObject.FindGameObjectWithTag("NetMan").GetComponent<scrNetworkManager>();
		respawnPos = transform.position;
	}

	private void Update()
	{
		if (isLocalPlayer)
		{
			// After a scene reload the old camera is gone, so it is found again and told to follow
			// this player.
			if (MC == null)
			{
				MC = GameObject.FindGameObjectWithTag("MainCamera");
				MC.GetComponent<CameraFollow>().tPlayer = transform;
			}
			HandleControls();
		}

		if (splat)
		{
			// Runs on every instance, so each peer hides its own splat sprite 1.5 seconds after
			// the hit.
			if (Time.time - splatTime > splatLength)
			{
				splat = false;
				if (isLocalPlayer) splatObj.GetComponent<SpriteRenderer>().enabled = false;
				else PS.splatObj.GetComponent<SpriteRenderer>().enabled = false;
			}
		}

		if (isServer)
		{
			if (inFlask)
			{
				// Flask effects tick at most every 0.25 seconds, which is four heal or damage
				// steps per second while inside.
				if (Time.time - flaskTickTime < flaskTickInterval) return;
				if (flaskFriend) ChangeHealth(SB.flaskHeal);
				if (flaskEnemy) ChangeHealth(-SB.flaskDamage);
				flaskTickTime = Time.time;
			}
		}

		if (damaged)
		{
			if (Time.time - damageTime > damageLength) damaged = false;
		}
	}

	private void FixedUpdate()
	{
		// Every instance moves the player locally from the synced direction, so remote copies keep
		// moving between CmdSyncPos updates.
		if (playerHealth > 0) HandleMovement(playerDir);
		// Velocity is cleared each step so that collisions never push the player; only Translate
		// in HandleMovement moves it.
		if (GetComponent<Rigidbody>().velocity != Vector3.zero) GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	private void OnCollisionEnter(Collision col)
	{
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		if (!isServer) return;
		switch (col.gameObject.tag)
		{
		case "Bounce":
			// While consuming, a bounce hit heals by the damage amount instead of hurting, and no
			// damage flash is set.
			if (consuming) ChangeHealth(SB.bounceDamage);
			else
			{
				ChangeHealth(-SB.bounceDamage);
				damaged = true;
				damageTime = Time.time;
			}
			break;
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (!isServer) return;
		switch (col.gameObject.tag)
		{
		case "Flask":
			if (playerTeam == col.GetComponent<scrFlask>().flaskTeam) flaskFriend = false;
			else flaskEnemy = false;
			inFlask = false;
			break;
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (!isServer) return;
		switch (col.gameObject.tag)
		{
		case "Grenade":
			ChangeHealth(-SB.grenadeDamage);
			damaged = true;
			damageTime = Time.time;
			break;
		case "Flask":
			if (playerTeam == col.GetComponent<scrFlask>().flaskTeam) flaskFriend = true;
			else flaskEnemy = true;
			inFlask = true;
			break;
		case "Bullet":
			if (consuming) ChangeHealth(SB.bulletDamage);
			else
			{
				ChangeHealth(-SB.bulletDamage);
				damaged = true;
				damageTime = Time.time;
			}
			break;
		case "Surprise":
			// Only a triggered trap has any effect; an untriggered one is ignored.
			if (!col.gameObject.GetComponent<scrSurprise>().triggered) return;
			if (col.gameObject.GetComponent<scrSurprise>().team == playerTeam) ChangeHealth(SB.surpriseDamage);
			else ChangeHealth(-SB.surpriseDamage);
			CheckHealth();
			// Stored so that the HandleSurprise hook can destroy the trap when splat turns on.
			surpriseObj = col.gameObject;
			splat = true;
			splatTime = Time.time;
			break;
		case "Snipe":
			if (consuming)
			{
				ChangeHealth(SB.snipeDamage);
				// While consuming, a snipe shot heals and is removed instead of passing through.
				col.GetComponent<scrSnipe>().KillObject();
			}
			else
			{
				ChangeHealth(-SB.snipeDamage);
				damaged = true;
				damageTime = Time.time;
			}
			break;
		case "Slash":
			ChangeHealth(-SB.slashDamage);
			damaged = true;
			damageTime = Time.time;
			break;
		case "Whip":
			ChangeHealth(-SB.whipDamage);
			damaged = true;
			damageTime = Time.time;
			break;
		}
	}

	private void HandleControls()
	{
		// The host can restart the whole game with N at any time.
		if (isServer && Input.GetKeyDown(KeyCode.N))
		{
			StartNewGame();
		}
		// While dead, Return asks the server to respawn. Any other input stops here, so a dead
		// player can neither move nor cast.
		if (playerHealth < 1)
		{
			if (Input.GetKeyDown(KeyCode.Return))
			{
				CmdRespawnPlayer();
			}
			else return;
		}

		Vector2 dir = Vector2.zero;
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
		{
			dir += Vector2.up;
		}
		if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
		{
			dir += Vector2.down;
		}
		if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
		{
			dir += Vector2.left;
		}
		if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
		{
			dir += Vector2.right;
		}
		// Opposite keys cancel out, and diagonals are scaled to length 1. For example, W+D gives
		// (1,1), which becomes about (0.707,0.707).
		dir = dir.normalized;
		// A command is sent only when the direction changes, so a held key costs one message and
		// the server gets a fresh position with each change.
		if (playerDir != dir || (playerDir == Vector2.zero && dir != Vector2.zero) || (playerDir != Vector2.zero && dir == Vector2.zero))
		{
			playerDir = dir;
			CmdSyncPos(transform.position, dir);
		}

		// Ghosts can move but cannot cast any of the four skills.
		if (isGhost) return;

		if (Input.GetMouseButtonDown(0))
		{
			mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Skill slots 0 to 3 map to left mouse, right mouse, Q and E, each aimed at the mouse
			// position in world space.
			SB.CmdCastSkill(playerClass, 0, mousePos, playerTeam);
		}
		if (Input.GetMouseButtonDown(1))
		{
			mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			SB.CmdCastSkill(playerClass, 1, mousePos, playerTeam);
		}
		if (Input.GetKeyDown(KeyCode.Q))
		{
			mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			SB.CmdCastSkill(playerClass, 2, mousePos, playerTeam);
		}
		if (Input.GetKeyDown(KeyCode.E))
		{
			mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			SB.CmdCastSkill(playerClass, 3, mousePos, playerTeam);
		}
	}

	/// <summary>
	/// Positive values heal and negative values hurt. CheckHealth then clamps the result, redraws
	/// the sprite and sends it to clients.
	/// </summary>
	public void ChangeHealth(float health)
	{
		playerHealth += health;
		CheckHealth();
	}

	private void CheckHealth()
	{
		if (playerHealth > 0)
		{
			if (playerHealth > 100) playerHealth = 100;

			// Green and blue fade as health drops, giving a red tint. At 100 health the value is
			// capped at 1 (white); at 40 it is 0.75; at 10 it is 0.45.
			float tempColor = playerHealth + 35;
			if (tempColor > 100) tempColor = 100;
			tempColor /= 100f;
			
			float tempAlpha = 1;
			if (isStealth || isGhost) tempAlpha = 0.5f;
			if (PSO != null) PSO.GetComponent<SpriteRenderer>().color = new Color(1, tempColor, tempColor, tempAlpha);
			RpcUpdateHealth(playerHealth);
		}
		else
		{
			RpcUpdateHealth(0);
			inFlask = false;
			flaskFriend = false;
			flaskEnemy = false;
			// These SyncVars are set on the server, so clients receive the cleared stealth and
			// ghost state with its hooks.
			isStealth = false;
			isGhost = false;
			playerDir = Vector2.zero;
			PSO.GetComponent<SpriteRenderer>().enabled = false;
			GetComponent<SphereCollider>().enabled = false;
		}
	}

	private void HandleMovement(Vector2 dir)
	{
		// Speed is halved before use, so a unit direction at 3.5 speed moves 1.75 units per
		// second.
		if (dir != Vector2.zero) transform.Translate(dir / 2 * playerSpeed * Time.deltaTime);
	}

	private void HandleConsume(bool consumeOn)
	{
		if (consumeOn)
		{
			if (isLocalPlayer) consumeObj.GetComponent<SpriteRenderer>().enabled = true;
			else PS.consumeObj.GetComponent<SpriteRenderer>().enabled = true;
			// Consuming raises speed to 5.5, and ending it sets speed back to the base 3.5.
			playerSpeed = 5.5f;
		}
		else
		{
			if (isLocalPlayer) consumeObj.GetComponent<SpriteRenderer>().enabled = false;
			else PS.consumeObj.GetComponent<SpriteRenderer>().enabled = false;
			playerSpeed = 3.5f;
		}
	}

	private void HandleGhost(bool ghosting)
	{
		if (ghosting)
		{
			flaskFriend = false;
			flaskEnemy = false;
			playerSpeed = 5.5f;
			GetComponent<SphereCollider>().enabled = false;
			if (isLocalPlayer)
			{
				Color temp = GetComponent<SpriteRenderer>().color;
				temp.a = 0.5f;
				GetComponent<SpriteRenderer>().color = temp;
			}
			else
			{
				Color temp = PSO.GetComponent<SpriteRenderer>().color;
				temp.a = 0.5f;
				PSO.GetComponent<SpriteRenderer>().color = temp;
			}
		}
		else
		{
			if (isServer)
			{
				// The ray starts 3 units back on z and points toward the player, 6 units long, so
				// it crosses the player's spot. If a layer-8 wall is there when ghost ends, the
				// player takes 100 damage, which is lethal at any health since the maximum is 100.
				if (Physics.Raycast(transform.position + new Vector3(0,0,-3), transform.position - (transform.position + new Vector3(0,0,-3)), 6, wallLayer))
					ChangeHealth(-100);
			}
			// A player who is already dead keeps the collider off.
			if (playerHealth > 0) GetComponent<SphereCollider>().enabled = true;
			playerSpeed = 3.5f;
			if (isLocalPlayer)
			{
				Color temp = GetComponent<SpriteRenderer>().color;
				temp.a = 1;
				GetComponent<SpriteRenderer>().color = temp;
			}
			else
			{
				if (PSO == null) return;
				Color temp = PSO.GetComponent<SpriteRenderer>().color;
				temp.a = 1;
				PSO.GetComponent<SpriteRenderer>().color = temp;
			}
		}
	}

	public void HandleStealth(bool stealth)
	{
		if (stealth)
		{
			playerSpeed = 4;
			if (isLocalPlayer)
			{
				Color temp = GetComponent<SpriteRenderer>().color;
				temp.a = 0.5f;
				GetComponent<SpriteRenderer>().color = temp;
			}
			else
			{
				// friendStealth decides how a hidden player looks to others: team-mates see the
				// sprite at half alpha, while enemies don't see it at all.
				if (friendStealth)
				{
					Color temp = PSO.GetComponent<SpriteRenderer>().color;
					temp.a = 0.5f;
					PSO.GetComponent<SpriteRenderer>().color = temp;
				}
				else PSO.GetComponent<SpriteRenderer>().enabled = false;
			}
		}
		else
		{
			playerSpeed = 3.5f;
			if (isLocalPlayer)
			{
				Color temp = GetComponent<SpriteRenderer>().color;
				temp.a = 1;
				GetComponent<SpriteRenderer>().color = temp;
			}
			else
			{
				if (PSO == null) return;
				Color temp = PSO.GetComponent<SpriteRenderer>().color;
				temp.a = 1;
				PSO.GetComponent<SpriteRenderer>().color = temp;
				// The sprite comes back only if the player is alive, so ending stealth does not
				// show a dead player.
				if (playerHealth > 0) PSO.GetComponent<SpriteRenderer>().enabled = true;
			}
		}
	}

	private void HandleSurprise(bool surprise)
	{
		if (surprise)
		{
			DestroyObject(surpriseObj);
			if (isLocalPlayer) splatObj.GetComponent<SpriteRenderer>().enabled = true;
			else PS.splatObj.GetComponent<SpriteRenderer>().enabled = true;
		}
		else
		{
			if (isLocalPlayer) splatObj.GetComponent<SpriteRenderer>().enabled = false;
			else PS.splatObj.GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	public void TeleportPlayer(Vector2 targetPos)
	{
		// Direction is zeroed first so that the player does not keep sliding from its old input
		// after the jump.
		playerDir = Vector2.zero;
		RpcSyncTeleport(targetPos);
	}

	private void LoadPSO()
	{
		if (isLocalPlayer)
		{
			// The local player draws with its own SpriteRenderer and keeps its Consume and Splat
			// effects as child objects.
			PSO = gameObject;
			foreach (Transform child in transform)
			{
				switch (child.name)
				{
				case "Consume":
					consumeObj = child.gameObject;
					break;
				case "Splat":
					splatObj = child.gameObject;
					break;
				}
			}
		}
		else
		{
			// Remote players get a separate PlayerSync object loaded from Resources. masterPlayer
			// links it back to this player, and the hooks reach its effects through PS.
			PSO = (GameObject)Instantiate(Resources.Load("PlayerSync"), transform.position, Quaternion.identity);
			PS = PSO.GetComponent<PlayerSync>();
			PS.masterPlayer = gameObject;
		}
	}

	private void StartNewGame()
	{
		NM.RestartGame();
		SceneManager.LoadScene("Main");
		// Turning this component off stops Update and input on the host right after the reload
		// starts.
		enabled = false;
	}

	public void ServerRestartPlayer()
	{
		playerHealth = 100;
		inFlask = false;
		flaskFriend = false;
		flaskEnemy = false;
		isStealth = false;
		isGhost = false;
		// Clearing playerJoined and playerReady lets the ready and start RPCs set the player up
		// again.
		playerJoined = false;
		playerReady = false;
		playerDir = Vector2.zero;
		CheckHealth();
		transform.position = respawnPos;
		if (PSO != null) PSO.GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<SphereCollider>().enabled = true;
		// A remote player's PlayerSync copy is destroyed so that the next LoadPSO can make a fresh
		// one.
		if (!isLocalPlayer && PSO != null) DestroyObject(PSO);
		RpcRespawnPlayer();
	}

	public void SetServerStealth()
	{
		// On the server, each player is marked as a friend if it is on the same team as the player
		// casting stealth.
		GameObject[] pList = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject s in pList)
		{
			PlayerController tempScript = s.GetComponent<PlayerController>();
			if (tempScript.playerTeam == playerTeam) tempScript.friendStealth = true;
			else tempScript.friendStealth = false;
		}
		RpcCheckStealth();
	}

	[ClientRpc]
	public void RpcRestartPlayer()
	{
		playerHealth = 100;
		inFlask = false;
		flaskFriend = false;
		flaskEnemy = false;
		isStealth = false;
		isGhost = false;
		playerJoined = false;
		playerReady = false;
		playerDir = Vector2.zero;
		if (isLocalPlayer)
		{
			// The camera may be parented to this persistent player, so it is detached before the
			// scene reloads.
			if (MC != null) MC.transform.parent = null;
		}
		GetComponent<PlayerSelect>().selectStage = -1;
		SceneManager.LoadScene("Main");
		GetComponent<PlayerSelect>().RestartSelect();
	}

	[Command]
	private void CmdSyncPos(Vector2 pos, Vector2 dir)
	{
		// The server takes the position the owner reports, then passes it on to the other clients.
		transform.position = pos;
		RpcSyncPos(pos);
		playerDir = dir;
	}

	[ClientRpc]
	private void RpcSyncPos(Vector2 pos)
	{
		// The server has already set this position, and the owner is the source of it, so only the
		// other clients apply it.
		if (!isServer && !isLocalPlayer) transform.position = pos;
	}

	[ClientRpc]
	private void RpcSyncTeleport(Vector2 pos)
	{
		if (isLocalPlayer)
		{
			MC.transform.parent = null;
			MC.GetComponent<CameraFollow>().isFollowing = true;
		}
		transform.position = pos;
		if (!isLocalPlayer)
		{
			PS.isWaiting = true;
			PS.isTeleporting = true;
		}
		// On the host, the remote player's PlayerSync copy is moved at once to the new position.
		if (isServer && !isLocalPlayer) PS.transform.position = transform.position;
	}

	[Command]
	private void CmdRespawnPlayer()
	{
		playerHealth = 100;
		transform.position = respawnPos;
		// This runs on the server and expects PSO to exist already, which needs a prior
		// RpcPlayerStart on the host.
		PSO.GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<SphereCollider>().enabled = true;
		RpcRespawnPlayer();
	}

	[ClientRpc]
	private void RpcRespawnPlayer()
	{
		playerHealth = 100;
		transform.position = respawnPos;
		if (PSO != null)
		{
			PSO.transform.position = respawnPos;
			PSO.GetComponent<SpriteRenderer>().color = Color.white;
			PSO.GetComponent<SpriteRenderer>().enabled = true;
		}
		GetComponent<SphereCollider>().enabled = true;
	}

	[ClientRpc]
	private void RpcUpdateHealth(float health)
	{
		// The host has already applied health and color in CheckHealth. Other clients redo the
		// same tint formula here.
		if (isServer) return;
		playerHealth = health;
		float tempColor = playerHealth + 35;
		if (tempColor > 100) tempColor = 100;
		tempColor /= 100f;
		
		float tempAlpha = 1;
		if (isStealth || isGhost) tempAlpha = 0.5f;
		if (health > 0) PSO.GetComponent<SpriteRenderer>().color = new Color(1, tempColor, tempColor, tempAlpha);
		else
		{
			PSO.GetComponent<SpriteRenderer>().enabled = false;
			GetComponent<SphereCollider>().enabled = false;
		}
	}

	[Command]
	public void CmdReadyPlayer()
	{
		// Sends the server's class and team to all clients along with the ready flag.
		// RpcPlayerStart needs that flag.
		RpcReadyPlayer(playerClass, playerTeam);
	}

	[ClientRpc]
	public void RpcReadyPlayer(byte pClass, byte pTeam)
	{
		playerClass = pClass;
		playerTeam = pTeam;
		playerReady = true;
	}

	[ClientRpc]
	public void RpcPlayerStart()
	{
		// Runs once per join: players who have already joined, or who are not ready yet, are
		// skipped.
		if (playerJoined || !playerReady) return;
		LoadPSO();
		// Each class picks its sprite and moves the collider center to fit it. Any class value
		// outside 0 to 3 keeps the current sprite and center.
		switch (playerClass)
		{
		case 0: // KIRBY
			PSO.GetComponent<SpriteRenderer>().sprite = kirby;
			GetComponent<SphereCollider>().center = new Vector3(0.18f, 0.53f, 0);
			break;
		case 1: // JIGGLYPUFF
			PSO.GetComponent<SpriteRenderer>().sprite = jiggly;
			GetComponent<SphereCollider>().center = new Vector3(-0.12f, 0.14f, 0);
			break;
		case 2: // SHYGUY
			PSO.GetComponent<SpriteRenderer>().sprite = shyguy;
			GetComponent<SphereCollider>().center = new Vector3(0, 0.11f, 0);
			break;
		case 3: // KITTY
			PSO.GetComponent<SpriteRenderer>().sprite = kitty;
			GetComponent<SphereCollider>().center = new Vector3(0, 0.11f, 0);
			break;
		}
		PSO.GetComponent<SpriteRenderer>().enabled = true;
		if (isLocalPlayer)
		{
			GameObject MainCam = GameObject.FindGameObjectWithTag("MainCamera");
			// The camera is placed over the player at its own z depth, then parented so that it
			// moves with the player.
			MainCam.transform.position = transform.position + new Vector3(0,0,MainCam.transform.position.z);
			MainCam.transform.parent = transform;
			MainCam.GetComponent<CameraFollow>().tPlayer = transform;
		}
		playerJoined = true;
	}

	[ClientRpc]
	public void RpcCheckSurprise()
	{
		if (!isLocalPlayer) return;
		GameObject[] traps = GameObject.FindGameObjectsWithTag("Surprise");
		foreach (GameObject t in traps)
		{
			scrSurprise temp = t.GetComponent<scrSurprise>();
			// Each triggered trap is checked only once; if it belongs to another team it is marked
			// as an enemy trap.
			if (temp.isChecked || !temp.triggered) continue;
			if (temp.team != playerTeam) temp.enemy = true;
			temp.isChecked = true;
		}
	}

	[ClientRpc]
	public void RpcSetGhost(bool ghosting)
	{
		isGhost = ghosting;
	}

	[ClientRpc]
	public void RpcSetStealth(bool stealth)
	{
		isStealth = stealth;
	}

	[ClientRpc]
	public void RpcCheckStealth()
	{
		// Only the client that owns this player updates the friendStealth flags, comparing each
		// player's team with this player's team.
		if (!isLocalPlayer) return;
		GameObject[] pList = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject s in pList)
		{
			PlayerController tempScript = s.GetComponent<PlayerController>();
			if (tempScript.playerTeam == playerTeam) tempScript.friendStealth = true;
			else tempScript.friendStealth = false;
		}
	}
}
