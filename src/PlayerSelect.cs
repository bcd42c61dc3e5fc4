/*
 * Runs a networked player's pre-game menu, where the local player clicks scene objects to pick a
 * class and then a team. Progress lives in selectStage (0 for class, 1 for team, 2 for done), and
 * each stage moves the main camera to its own view and updates the on-screen prompt. Once a team
 * is picked, the choice goes to the server, which enables the PlayerController on every instance
 * and passes class and team to it through its client RPCs. RestartSelect goes back to stage 0 and
 * disables the controller again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class PlayerSelect : NetworkBehaviour
{
    public Text selectText;
    public GameObject MC;

    PlayerController PC;
    scrNetworkManager NM;

    LayerMask wallLayer = 1 << 8;
    /// <summary>
    /// -1 makes Update ignore input until LoadSelect sets 0; stage 2 has no case, so nothing more
    /// happens after the spawn command.
    /// </summary>
    public short selectStage = -1;
    byte playerClass;
    byte playerTeam;

    /// <summary>
    /// Camera positions for the class view and the team view.
    /// </summary>
    Vector3 classPos = new Vector3(0, 50, -10);
    Vector3 teamPos = new Vector3(0, 70, -10);

    public bool inGame;

    // Use this for initialization
    void Start()
    {
        LoadSelect();

        // NM is set only here on the server, which is where CmdCheckActive later runs and uses it.
        if (isServer)
        {
            NM = GameObject.FindGameObjectWithTag("NetMan").GetComponent<scrNetworkManager>();
        }

        if (isLocalPlayer)
        {
            CmdCheckActive();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Checked before the early return, so Escape quits even after the player is in the game.
        if (Input.GetKey(KeyCode.Escape) && isLocalPlayer)
        {
            Application.Quit();
        }

        if (!isLocalPlayer || inGame || selectStage == -1) { return; }

        CheckNulls();

        switch (selectStage)
        {
            case 0:
                // Acts on release of the left button; a hit on an object with any other name
                // leaves the stage unchanged, so the next click tries again.
                if (Input.GetMouseButtonUp(0))
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit, wallLayer))
                    {
                        switch (hit.transform.name)
                        {
                            case "selectKirby":
                                playerClass = 0;
                                selectStage++;
                                break;
                            case "selectJiggly":
                                playerClass = 1;
                                selectStage++;
                                break;
                            case "selectShy":
                                playerClass = 2;
                                selectStage++;
                                break;
                            case "selectKitty":
                                playerClass = 3;
                                selectStage++;
                                break;
                        }
                    }
                }

                // Checked in the same frame as the click, so the team view appears at once after a
                // class is picked.
                if (selectStage == 1)
                {
                    ShowTeams();
                }
                break;

            case 1:
                if (Input.GetMouseButtonUp(0))
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit, wallLayer))
                    {
                        switch (hit.transform.name)
                        {
                            case "selectTeam1":
                                playerTeam = 1;
                                selectStage++;
                                break;
                            case "selectTeam2":
                                playerTeam = 2;
                                selectStage++;
                                break;
                            case "selectTeam3":
                                playerTeam = 3;
                                selectStage++;
                                break;
                            case "selectTeam4":
                                playerTeam = 4;
                                selectStage++;
                                break;
                        }
                    }
                }

                // From here the stage is 2, which no case handles, so the command is sent only
                // once per selection round.
                if (selectStage == 2)
                {
                    selectText.text = string.Empty;
                    CmdSpawnPlayer(playerClass, playerTeam);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resolves the prompt, camera and controller and resets the stage to 0; both Start and
    /// RestartSelect rely on this reset.
    /// </summary>
    void LoadSelect()
    {
        selectText = GameObject.Find("SelectText").GetComponent<Text>();
        MC = GameObject.FindGameObjectWithTag("MainCamera");

        PC = GetComponent<PlayerController>();

        selectStage = 0;
    }

    void ShowTeams()
    {
        selectText.text = "CHOOSE A TEAM";
        MC.transform.position = teamPos;
    }

    public void RestartSelect()
    {
        LoadSelect();

        MC.transform.position = classPos;
        selectText.text = "CHOOSE A CLASS";
        DisablePlayer();
    }

    /// <summary>
    /// Repeats LoadSelect's lookups for any reference that compares equal to null, before each
    /// frame's input is handled.
    /// </summary>
    void CheckNulls()
    {
        if (selectText == null)
        {
            selectText = GameObject.Find("SelectText").GetComponent<Text>();
        }

        if (MC == null)
        {
            MC = GameObject.FindGameObjectWithTag("MainCamera");
        }

        if (PC == null)
        {
            PC = GetComponent<PlayerController>();
        }
    }

    /// <summary>
    /// Runs on the server, which enables its own controller before telling clients to enable theirs
    /// and passing class and team on.
    /// </summary>
    [Command]
    void CmdSpawnPlayer(byte pClass, byte pTeam)
    {
        PC.enabled = true;
        RpcEnablePlayer();

        PC.RpcReadyPlayer(pClass, pTeam);
        PC.RpcPlayerStart();
    }

    [ClientRpc]
    public void RpcEnablePlayer()
    {
        // The server instance already enabled its controller in CmdSpawnPlayer, so it skips this.
        if (isServer || PC.enabled) { return; }
        PC.enabled = true;
    }

    public void DisablePlayer()
    {
        // On the server an enabled controller is left running; every other case ends disabled.
        if (isServer && PC.enabled)
        { return; }

        PC.enabled = false;
    }

    [Command]
    void CmdCheckActive()
    {
        NM.CheckActive();
    }
}
