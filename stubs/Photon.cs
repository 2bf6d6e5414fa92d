// Stand-in for Photon PUN and the Photon server, which no registry serves: only the client calls
// the game makes, answered on later frames by an in-process server that keeps the rooms.
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToMaster () { }
		public virtual void OnJoinedLobby () { }
		public virtual void OnJoinedRoom () { }
		public virtual void OnReceivedRoomListUpdate () { }
		public virtual void OnPhotonCreateRoomFailed (object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed (object[] codeAndMsg) { }
	}
}

public enum ClientState { PeerCreated, Connecting, ConnectedToMaster, JoinedLobby, Joined }

public class PhotonPlayer
{
	public string name;
}

public class TypedLobby
{
	public static TypedLobby Default = new TypedLobby ();
}

public class RoomOptions
{
	public bool isVisible = true;
	public int maxPlayers;
}

public class RoomInfo
{
	public string name;
	public int playerCount;
	public int maxPlayers;
	public bool visible;
}

public static class PhotonNetwork
{
	public static PhotonPlayer player = new PhotonPlayer ();
	public static bool connected;
	public static ClientState connectionStateDetailed;
	public static RoomInfo room;
	static List<RoomInfo> rooms = new List<RoomInfo> ();
	static List<System.Action> answers = new List<System.Action> ();

	public static void ConnectUsingSettings (string gameVersion)
	{
		connectionStateDetailed = ClientState.Connecting;
		Engine.onFrame += Answer;
		Engine.onQuit += Disconnect;
		answers.Add (() => {
			connected = true;
			connectionStateDetailed = ClientState.ConnectedToMaster;
			Callback (b => b.OnConnectedToMaster ());
		});
	}

	public static void JoinLobby ()
	{
		answers.Add (() => {
			connectionStateDetailed = ClientState.JoinedLobby;
			Callback (b => b.OnJoinedLobby ());
			Callback (b => b.OnReceivedRoomListUpdate ());
		});
	}

	public static bool JoinOrCreateRoom (string roomName, RoomOptions options, TypedLobby lobby) { return Matchmake (roomName, options, true); }
	public static bool CreateRoom (string roomName, RoomOptions options, TypedLobby lobby) { return Matchmake (roomName, options, false); }
	public static bool JoinRoom (string roomName) { return Matchmake (roomName, null, true); }

	public static RoomInfo[] GetRoomList () { return rooms.FindAll (r => r.visible).ToArray (); }

	/// <summary>
	/// The group argument is ignored and the copy is made only in this process; PUN spawns the
	/// prefab for every client in the room.
	/// </summary>
	public static GameObject Instantiate (string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return (GameObject)Object.Instantiate (Resources.Load (prefabName), position, rotation);
	}

	// Creates the room where options are given and none has the name, joins it where join is set.
	static bool Matchmake (string roomName, RoomOptions options, bool join)
	{
		if (!Ready ()) return false;
		answers.Add (() => {
			if (!Ready ()) return;
			RoomInfo found = rooms.Find (r => r.name == roomName);
			if (found == null ? options == null : !join)
			{
				// Only a message is passed; in PUN codeAndMsg holds the error code first and the
				// message second.
				object[] codeAndMsg = { "Room " + roomName + (join ? " does not exist" : " already exists") };
				Debug.LogError (codeAndMsg[0]);
				Callback (b => { if (join) b.OnPhotonJoinRoomFailed (codeAndMsg); else b.OnPhotonCreateRoomFailed (codeAndMsg); });
				return;
			}
			if (found == null)
			{
				found = new RoomInfo { name = roomName, maxPlayers = options.maxPlayers, visible = options.isVisible };
				rooms.Add (found);
			}
			// maxPlayers is never checked, so a full room still takes the join; Photon refuses it
			// with OnPhotonJoinRoomFailed.
			found.playerCount++;
			room = found;
			connectionStateDetailed = ClientState.Joined;
			Callback (b => b.OnJoinedRoom ());
		});
		return true;
	}

	static bool Ready ()
	{
		if (!connected || room != null) Debug.LogError ("Matchmaking refused: " + (connected ? "already in room " + room.name : "not connected"));
		return connected && room == null;
	}

	static void Answer ()
	{
		System.Action[] now = answers.ToArray ();
		answers.Clear ();
		foreach (System.Action a in now) a ();
	}

	static void Callback (System.Action<Photon.PunBehaviour> call)
	{
		foreach (Photon.PunBehaviour b in Object.FindObjectsOfType<Photon.PunBehaviour> ()) call (b);
	}

	// Leaving play drops the client: empty rooms close.
	static void Disconnect ()
	{
		if (room != null) room.playerCount--;
		rooms.RemoveAll (r => r.playerCount == 0);
		room = null;
		connected = false;
		connectionStateDetailed = ClientState.PeerCreated;
		answers.Clear ();
	}
}
