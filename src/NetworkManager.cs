/*
 * Connects to Photon at start, joins the default lobby once the master server answers, then joins
 * or creates a fixed visible room. Entering a room spawns a networked car, marks it as locally
 * controlled and hands it to the main camera. The callbacks chain in order: connect, master,
 * lobby, room. A connection-state label shows until connected.
 */
using UnityEngine;

public class NetworkManager : Photon.PunBehaviour
{
    private const string roomName = "RoomName";
    public GameObject prefab;
    private RoomInfo[] roomsList;
    // Use this for initialization
    void Start()
    {
        PhotonNetwork.player.name = "Kestrel";
        PhotonNetwork.ConnectUsingSettings("v1.0");
        Debug.Log("Start Game, ket noi mang");
    }


    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby();
        Debug.Log("vao hanh lang");
    }
    public override void OnJoinedLobby()
    {
        Debug.Log("da vao hanh lang");
        RoomOptions roomOptions = new RoomOptions()
        {
            isVisible = true,maxPlayers = 10
        };
        PhotonNetwork.JoinOrCreateRoom("Oakfield", roomOptions, TypedLobby.Default);
    }
    public void createRoom()
    {
        RoomOptions options = new RoomOptions();
        options.maxPlayers = 4;
        // The room is named after the local player and capped at four players.
        PhotonNetwork.CreateRoom(PhotonNetwork.player.name, options, TypedLobby.Default);
    }
    public void clickJoinRoom()
    {
        PhotonNetwork.JoinRoom(roomName);
        Debug.Log("join room");
    }

    public override void OnJoinedRoom()
    {
        Debug.Log("join cmn vao game");
        // The integer Random.Range excludes its upper bound, so it returns -1 or 0. That puts z at
        // -4 or -2, so the spawn lands in one of two lanes.
        GameObject car = PhotonNetwork.Instantiate("CopCar", new Vector3(-2,2,-2+(Random.Range(-1,1)*2)), Quaternion.identity, 0);
        car.GetComponent<vehicleController>().isControl = true;
        GameObject.FindWithTag("MainCamera").GetComponent<cam>().carObj = car;
    }
    public override void OnReceivedRoomListUpdate()
    {
        roomsList = PhotonNetwork.GetRoomList();
    }
    private void OnGUI()
    {
        if (!PhotonNetwork.connected)
        {
            GUILayout.Label(PhotonNetwork.connectionStateDetailed.ToString());
        }
    }
}
