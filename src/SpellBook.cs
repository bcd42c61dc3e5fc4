/*
 * Turns a player's skill requests into effects on the server. CmdCastSkill picks a handler from
 * the class byte and the skill slot. Each handler compares Time.time with its own last-cast
 * timestamp and returns early while on cooldown; otherwise it spawns a networked prefab or changes
 * a PlayerController flag, then stamps the time. Consume, stealth and ghost are switched on by
 * their handlers and switched off by FixedUpdate on the server once their length has passed. Slash
 * and whip spawn nothing on the server: a ClientRpc makes each client build its own local visual.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SpellBook : NetworkBehaviour {
    private PlayerController PC;
    public scrNetworkManager NM;

    private RaycastHit hit;
    /// <summary>
    /// Bit mask that selects only layer 8, so the teleport and dash raycasts stop only at colliders
    /// on that layer.
    /// </summary>
    private LayerMask wallLayer = 1 << 8;

    private byte[] enemies;

    //cooldowns
    private Text cdText;

    private float bulletCooldown = 0.8f;
    /// <summary>
    /// Starts at 0, so the bullet is first usable at Time.time 0.8.
    /// </summary>
    private float bulletTime;
    public float bulletDamage = 5f;

    private float bounceCooldown = 3f;
    /// <summary>
    /// Starting each timestamp below zero by more than its cooldown makes the skill usable at once:
    /// at Time.time 0, 0 - (-4) = 4, which is not below 3.
    /// </summary>
    private float bounceTime = -(3f + 1f);
    private float grenadeCooldown = 5f;
    private float grenadeTime = -(5f + 1f);
    private float consumeCooldown = 9f; // 2.5 sec of use
    /// <summary>
    /// The cooldown counts from the start of the cast, so the 9 seconds include the 2.5 seconds of
    /// effect, leaving 6.5 seconds of wait after it ends.
    /// </summary>
    private float consumeTime = -11f;
    private float consumeLength = 2.5f;
    public float bounceDamage = 10f;
    public float grenadeDamage = 24f; //aoe

    private float surpriseCooldown = 4f;
    private float surpriseTime = -(4f + 1f);
    private float snipeCooldown = 2f;
    private float snipeTime = -(2f + 1f);
    private float teleportCooldown = 8f;
    private float teleportTime = -(8f + 1f);
    public float surpriseDamage = 8f;
    public float snipeDamage = 12f;

    private float flaskCooldown = 8f;
    private float flaskTime = -(8f + 1f);
    private float ghostCooldown = 9f; //3 sec of use
    private float ghostTime = -11f;
    private float ghostLength = 3f;
    private float whipCooldown = 2f;
    private float whipTime = -(2f + 1f);
    public float flaskDamage = 3f; //also heals for tick
    public float flaskHeal = 1f;
    public float whipDamage = 12f;

    private float dashCooldown = 2.5f;
    private float dashTime = -3f;
    private float dashDistance = 3f;
    private float slashCooldown = 1.25f;
    private float slashTime = -3f;
    private float stealthCooldown = 7f; //4 sec of use
    /// <summary>
    /// 0 - (-6) = 6 is below the 7 second cooldown, so stealth is first usable at Time.time 1.
    /// </summary>
    private float stealthTime = -6f;
    private float stealthLength = 4f;
    private float stealthHeal = 10f;
    public float slashDamage = 12f;

    /// <summary>
    /// NM is looked up only on the server, and only the server-run handlers (surprise, stealth) use
    /// it; the cooldown text exists only for the local player.
    /// </summary>
    void Start() {
        PC = GetComponent<PlayerController>();
        if (isServer) {
            NM = GameObject.FindGameObjectWithTag("NetMan").GetComponent<scrNetworkManager>();
        }
        if (isLocalPlayer) {
            cdText = GameObject.Find("CDText").GetComponent<Text>();
        }
    }

    void FixedUpdate() {
        // Repeats the CDText lookup each physics step while the local player still has no
        // reference.
        if (isLocalPlayer && cdText == null) {
            cdText = GameObject.Find("CDText").GetComponent<Text>();
        }
        // Effect expiry is decided only on the server; clients learn of it through the
        // PlayerController flags and Rpcs.
        if (!isServer) {
            return;
        }

        //check for ending effects
        if (PC.consuming && Time.time - consumeTime > consumeLength) {
            PC.consuming = false;
        }
        // Ending here does not touch stealthTime, so after a natural 4 second stealth only 3 more
        // seconds of cooldown remain.
        if (PC.isStealth && Time.time - stealthTime > stealthLength) {
            SwitchStealth(false);
        }
        if (PC.isGhost && Time.time - ghostTime > ghostLength) {
            SwitchGhost(false);
        }
    }

    /// <summary>
    /// Runs on the server when the owning client calls it. The class and team come from the
    /// caller's arguments, and any class or skill number outside 0 to 3 matches no case and does
    /// nothing.
    /// </summary>
    [Command]
    public void CmdCastSkill(byte playerClass, byte skillNum, Vector2 targetPos, byte team) {
        switch (playerClass) {
            case 0:
                switch (skillNum) {
                    case 0:
                        SpawnBullet(targetPos, team);
                        break;
                    case 1:
                        SpawnBounce(targetPos, team);
                        break;
                    case 2:
                        SpawnGrenade(targetPos, team);
                        break;
                    case 3:
                        CastConsume();
                        break;
                }
                break;
            case 1:
                switch (skillNum) {
                    case 0:
                        SpawnBullet(targetPos, team);
                        break;
                    case 1:
                        SpawnSnipe(targetPos, team);
                        break;
                    case 2:
                        // Surprise is placed at the caster's own position; targetPos is not used.
                        SpawnSurprise(transform.position, team);
                        break;
                    case 3:
                        CastTeleport(targetPos);
                        break;
                }
                break;
            case 2:
                switch (skillNum) {
                    case 0:
                        SpawnBullet(targetPos, team);
                        break;
                    case 1:
                        SpawnWhip(targetPos, team);
                        break;
                    case 2:
                        SpawnFlask(targetPos, team);
                        break;
                    case 3:
                        CastGhost();
                        break;
                }
                break;
            case 3:
                switch (skillNum) {
                    case 0:
                        // Attacking out of stealth ends it and restarts the stealth cooldown from
                        // now, even when the bullet itself is still on cooldown and spawns
                        // nothing.
                        if (PC.isStealth) {
                            SwitchStealth(false);
                            stealthTime = Time.time;
                        }
                        SpawnBullet(targetPos, team);
                        break;
                    case 1:
                        if (PC.isStealth) {
                            SwitchStealth(false);
                            stealthTime = Time.time;
                        }
                        SpawnSlash(targetPos, team);
                        break;
                    case 2:
                        CastStealth();
                        break;
                    case 3:
                        CastDash(targetPos);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// The direction is a unit vector from the player to the target; if the target equals the
    /// player's position it is zero, and scrBullet never moves a zero-direction bullet.
    /// </summary>
    void SpawnBullet(Vector2 targetPos, byte team) {
        if (Time.time - bulletTime < bulletCooldown) {
            return;
        }

        Vector2 bulletDir = (targetPos - (Vector2)transform.position).normalized;

        // The bullet starts 0.6 units ahead of the player along its direction.
        GameObject go = (GameObject)Instantiate(Resources.Load("Bullet"), transform.position + (Vector3)bulletDir * 0.6f, Quaternion.identity);
        // The direction is set before NetworkServer.Spawn so the SyncVar value goes out with the
        // spawn.
        go.GetComponent<scrBullet>().bulletDir = bulletDir;
        NetworkServer.Spawn(go);
        bulletTime = Time.time;
    }

    void SpawnGrenade(Vector2 targetPos, byte team) {
        if (Time.time - grenadeTime < grenadeCooldown) {
            return;
        }

        GameObject go = (GameObject)Instantiate(Resources.Load("Grenade"), transform.position, Quaternion.identity);
        go.GetComponent<scrGrenade>().grenadePos = targetPos;
        NetworkServer.Spawn(go);
        grenadeTime = Time.time;
    }

    void SpawnBounce(Vector2 targetPos, byte team) {
        if (Time.time - bounceTime < bounceCooldown) {
            return;
        }

        Vector2 bounceDir = (targetPos - (Vector2)transform.position).normalized;

        // Same pattern as the bullet, starting 0.65 units ahead.
        GameObject go = (GameObject)Instantiate(Resources.Load("Bounce"), transform.position + (Vector3)bounceDir * 0.65f, Quaternion.identity);
        go.GetComponent<scrBounce>().bounceDir = bounceDir;
        NetworkServer.Spawn(go);
        bounceTime = Time.time;
    }

    void CastConsume() {
        if (Time.time - consumeTime < consumeCooldown) {
            return;
        }

        PC.consuming = true;
        consumeTime = Time.time;
    }

    void SpawnSurprise(Vector2 location, byte team) {
        if (Time.time - surpriseTime < surpriseCooldown) {
            return;
        }

        GameObject go = (GameObject)Instantiate(Resources.Load("Surprise"), transform.position + new Vector3(0, 0 ,0.1f), Quaternion.identity);
        go.GetComponent<scrSurprise>().team = team;
        NetworkServer.Spawn(go);
        go.GetComponent<scrSurprise>().NM = NM;

        surpriseTime = Time.time;
    }

    void SpawnSnipe(Vector2 targetPos, byte team) {
        if (Time.time - snipeTime < snipeCooldown) {
            return;
        }

        Vector2 snipeDir = (targetPos - (Vector2)transform.position).normalized;

        // Same pattern as the bullet, starting 0.7 units ahead.
        GameObject go = (GameObject)Instantiate(Resources.Load("Snipe"), transform.position + (Vector3)snipeDir * 0.7f, Quaternion.identity);
        go.GetComponent<scrSnipe>().snipeDir = snipeDir;
        NetworkServer.Spawn(go);
        snipeTime = Time.time;
    }

    void CastTeleport(Vector2 targetPos) {
        if (Time.time - teleportTime < teleportCooldown) {
            return;
        }

        // Teleport has no range cap. A ray along the direction, limited to the target distance,
        // shortens the jump to the first layer-8 hit; the result is pulled back 0.5 and clamped at
        // 0. Example: target 6 away, wall at 4, landing point 3.5 away.
        float targetDist = Vector2.Distance(transform.position, targetPos);
        Vector2 dashDir = (targetPos - (Vector2)transform.position).normalized;
        if (Physics.Raycast(transform.position, dashDir, out hit, targetDist, wallLayer)) {
            targetDist = hit.distance;
        }
        targetPos = (Vector2)transform.position + dashDir * Mathf.Max(targetDist - 0.5f, 0);
        PC.TeleportPlayer(targetPos);
        teleportTime = Time.time;
    }

    void CastDash(Vector2 targetPos) {
        if (Time.time - dashTime < dashCooldown) {
            return;
        }

        float targetDist = Vector2.Distance(transform.position, targetPos);
        // Unlike teleport, dash is capped at 3 units first: a target 10 away with no wall gives 3
        // - 0.5 = 2.5 units of travel.
        if (targetDist > dashDistance) {
            targetDist = dashDistance;
        }
        Vector2 dashDir = (targetPos - (Vector2)transform.position).normalized;
        if (Physics.Raycast(transform.position, dashDir, out hit, targetDist, wallLayer)) {
            targetDist = hit.distance;
        }
        targetPos = (Vector2)transform.position + dashDir * Mathf.Max(targetDist - 0.5f, 0);
        PC.TeleportPlayer(targetPos);
        dashTime = Time.time;
    }

    void SpawnFlask(Vector2 targetPos, byte team) {
        if (Time.time - flaskTime < flaskCooldown) {
            return;
        }

        // Start and target both get z + 0.7, so scrFlask's MoveTowards ends at the same depth and
        // its exact position check can be reached.
        GameObject go = (GameObject)Instantiate(Resources.Load("Flask"), transform.position + new Vector3(0, 0, 0.7f), Quaternion.identity);
        go.GetComponent<scrFlask>().flaskPos = (Vector3)targetPos + new Vector3(0, 0, 0.7f);
        go.GetComponent<scrFlask>().flaskTeam = team;
        NetworkServer.Spawn(go);
        flaskTime = Time.time;
    }

    void SpawnSlash(Vector2 targetPos, byte team) {
        if (Time.time - slashTime < slashCooldown) {
            return;
        }
        // Only the Rpc is sent; the cooldown is stamped on the server.
        RpcSpawnSlash(targetPos);
        slashTime = Time.time;
    }

    void SpawnWhip(Vector2 targetPos, byte team) {
        if (Time.time - whipTime < whipCooldown) {
            return;
        }
        RpcSpawnWhip(targetPos);
        whipTime = Time.time;
    }

    /// <summary>
    /// Sets the flag on the server copy and tells every client through the PlayerController Rpc.
    /// </summary>
    void SwitchStealth(bool stealth) {
        PC.isStealth = stealth;
        PC.RpcSetStealth(stealth);
    }

    void CastStealth() {
        if (Time.time - stealthTime < stealthCooldown) {
            return;
        }
        NM.SetStealth();
        SwitchStealth(true);
        // Casting stealth also heals by stealthHeal, 10.
        PC.ChangeHealth(stealthHeal);
        stealthTime = Time.time;
    }

    void SwitchGhost(bool ghosting) {
        PC.isGhost = ghosting;
        PC.RpcSetGhost(ghosting);
    }
    void CastGhost() {
        if (Time.time - ghostTime < ghostCooldown) {
            return;
        }
        SwitchGhost(true);
        ghostTime = Time.time;
    }

    [ClientRpc]
    void RpcSpawnSlash(Vector2 targetPos) {
        Vector2 slashDir = (targetPos - (Vector2)transform.position).normalized;
        var deg = Mathf.Atan2(slashDir.y, slashDir.x) * 180f / Mathf.PI;
        Vector3 slashPos;
        if (isLocalPlayer) {
            // The cast to Vector2 drops z, which the next step then sets to -0.55.
            slashPos = (Vector2)(transform.position + (Vector3)slashDir * 0.75f);
        } else {
            slashPos = (Vector2)(PC.PSO.transform.position + (Vector3)slashDir * 0.75f);
        }
        slashPos += new Vector3(0, 0, -0.55f);
        GameObject go = (GameObject)Instantiate(Resources.Load("Slash"), slashPos, Quaternion.AngleAxis(deg, Vector3.forward));
        if (isLocalPlayer) {
            // Parenting keeps the visual attached to the player object as it moves.
            go.transform.parent = transform;
        } else {
            go.transform.parent = PC.PSO.transform;
        }
    }

    [ClientRpc]
    void RpcSpawnWhip(Vector2 targetPos) {
        Vector2 whipDir = (targetPos - (Vector2)transform.position).normalized;
        var deg = Mathf.Atan2(whipDir.y, whipDir.x) * 180f / Mathf.PI;
        Vector3 whipPos;
        if (isLocalPlayer) {
            // Same as the slash, but 1.45 units out.
            whipPos = (Vector2)(transform.position + (Vector3)whipDir * 1.45f);
        } else {
            whipPos = (Vector2)(PC.PSO.transform.position + (Vector3)whipDir * 1.45f);
        }
        whipPos += new Vector3(0, 0, -0.55f);
        GameObject go = (GameObject)Instantiate(Resources.Load("Whip"), whipPos, Quaternion.AngleAxis(deg, Vector3.forward));
        if (isLocalPlayer) {
            go.transform.parent = transform;
        } else {
            go.transform.parent = PC.PSO.transform;
        }
    }
}
