// Stand-in for the Unity engine's networking, host only: this machine serves and plays, and the
// stand-in plays the network's part for clients that join it. Written from the calls that src/ makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct NetworkPlayer
    {
        // This machine's own IPv4 address, loopback where it has no other.
        public string ipAddress => NetworkInterface.GetAllNetworkInterfaces()
            .SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(u => u.Address)
            .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))?.ToString() ?? "127.0.0.1";
    }

    public static class Network
    {
        public static NetworkPlayer player => new NetworkPlayer();
    }
}

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    // Marks only: on a host its own player's Commands and every ClientRpc run where they are called.
    public class CommandAttribute : Attribute { }

    public class ClientRpcAttribute : Attribute { }

    public class NetworkConnection
    {
        public int connectionId;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => NetworkServer.active;

        // The player of the host's own connection.
        public bool isLocalPlayer => NetworkServer.owners.TryGetValue(gameObject, out NetworkConnection conn) && conn.connectionId == 0;
    }

    public static class NetworkServer
    {
        public static bool active;
        internal static readonly Dictionary<GameObject, NetworkConnection> owners = new Dictionary<GameObject, NetworkConnection>();
        static int connections;

        internal static void Reset()
        {
            active = false;
            owners.Clear();
            connections = 0;
        }

        // On a host the object already stands in its scene.
        public static void Spawn(GameObject obj) { }

        // A client joins the running host: a new connection, numbered in join order, gets its player.
        public static void Join()
        {
            Object.FindObjectsOfType<NetworkManager>()[0].OnServerAddPlayer(new NetworkConnection { connectionId = ++connections }, 0);
        }

        // A Command from a client arrives and runs on the host's copy of its player, each argument
        // read by the parameter's type and place.
        public static void Deliver(int connectionId, string command, Func<Type, int, object> read)
        {
            GameObject player = owners.First(o => o.Value.connectionId == connectionId).Key;
            foreach (NetworkBehaviour b in player.components.OfType<NetworkBehaviour>())
            {
                MethodInfo m = b.GetType().GetMethod(command, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                m.Invoke(b, m.GetParameters().Select((p, i) => read(p.ParameterType, i)).ToArray());
                return;
            }
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            owners[player] = conn;
            return true;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        public string onlineScene;

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }

        // Keeps this object, serves, loads the online scene and, once it is loaded, adds the host's player.
        public void StartHost()
        {
            DontDestroyOnLoad(gameObject);
            NetworkServer.active = true;
            SceneManager.LoadScene(onlineScene);
            Engine.onLoad = () => OnServerAddPlayer(new NetworkConnection(), 0);
        }
    }

    public class NetworkManagerHUD : MonoBehaviour
    {
        // H is the HUD's host button.
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.H) && !NetworkServer.active) GetComponent<NetworkManager>().StartHost();
        }
    }

    public class NetworkStartPosition : MonoBehaviour { }
}

namespace UnityEngine.Networking.Match { }

namespace UnityEngine.Networking.NetworkSystem { }
