/*
 * Runs Program's scene on Engine's frame loop and checks driving, HUD text, laps, countdown and
 * placing, wrong-way messages, route wrapping, resetting stalled cars, the lap limit and going
 * online. Most tests start from Player, which rebuilds the scene and plays 0.1 s so the player's
 * car exists; two use Drive to move a car along the route by hand. Each Build begins with
 * Engine.Clear, whose Disconnect hook resets the network state, so no room or object carries into
 * the next test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, so the tests run one at a time on the static engine.
public class GameTests
{
	static GameObject Player ()
	{
		Program.Build ();
		// At the fixed 0.02 s step, 0.1 s is five frames. That is enough for the queued network
		// answers to leave the player's CopCar clone as the camera's carObj.
		Engine.Play (0.1f);
		return GameObject.FindWithTag ("MainCamera").GetComponent<cam> ().carObj;
	}

	static string Text (string panel)
	{
		return GameObject.Find (panel + "-text").GetComponent<Text> ().text;
	}

	static WaypointCircuit Circuit ()
	{
		return GameObject.FindWithTag ("waypoints").GetComponent<WaypointCircuit> ();
	}

	// Holds Vertical and keeps the car on the route, facing along it.
	static void Drive (GameObject car, float from, float to)
	{
		Input.axes["Vertical"] = 1;
		// Steps 0.2 m a frame and sets the pose outright, so distance comes from the loop, not the
		// car's speed: 0 to 159 is about 795 frames.
		for (float d = from; d < to; d += 0.2f)
		{
			WaypointCircuit.RoutePoint p = Circuit ().GetRoutePoint (d);
			car.transform.position = p.position;
			car.transform.rotation = Quaternion.LookRotation (p.direction);
			Engine.Play (Time.deltaTime);
		}
	}

	static void AssertStopped (vehicleController car)
	{
		// Boxed as objects so one assertion checks all three values. 0f must be a float, since a
		// boxed int 0 never equals a boxed float.
		Assert.Equal (new object[] { false, 0f, 0f }, new object[] { car.isControl, car.inputX, car.inputY });
	}

	[Fact]
	public void PlayerDrivesOnTheKeysAndTheRivalStandsStill ()
	{
		GameObject car = Player ();
		float z = car.transform.position.z;
		Input.axes["Vertical"] = 1;
		Engine.Play (0.5f);
		Input.axes["Vertical"] = 0;
		Input.axes["Horizontal"] = 1;
		Engine.Play (0.5f);
		// With Vertical at 1, 25 frames at 10 m/s × 0.02 s move the car 5 m along +z. With
		// Vertical at 0 it then turns in place by 25 × 90°/s × 0.02 s = 45°, so forward.x ≈ 0.707.
		Assert.Equal (z + 5, car.transform.position.z, 2);
		Assert.Equal (0.707f, car.transform.forward.x, 2);
		Assert.Equal (new Vector3 (-2, 2, 4), GameObject.Find ("Rival").transform.position);
	}

	[Fact]
	public void HudShowsSpeedLapAndPosition ()
	{
		Player ();
		Input.axes["Vertical"] = 1;
		Engine.Play (1);
		Assert.Equal (new[] { "22", "1/2", "1" }, new[] { Text ("speed"), Text ("lap"), Text ("position") });
	}

	[Fact]
	public void LapsCountAtTheFirstWaypointAndTheRaceFinishesAfterTotalLaps ()
	{
		GameObject car = Player ();
		car.GetComponent<Value> ().enabled = false;
		MyCarUserControl race = car.GetComponent<MyCarUserControl> ();
		Drive (car, 0, 159);
		Assert.Equal (0, race.lapsCompleted);
		// The loop is 160 m, so W0 comes round again between 159 and 165 m, completing the first
		// lap. At 320 m, inside the next Drive, the car ends the second of StaticManager.lap's two
		// laps.
		Drive (car, 159, 165);
		Assert.Equal (1, race.lapsCompleted);
		Drive (car, 165, 325);
		AssertStopped (car.GetComponent<vehicleController> ());
		Assert.Equal (RaceState.FINISHED, race.state);
		Assert.True (GameObject.Find ("GUIOffline").transform.FindChild ("end-race-panel").gameObject.activeSelf);
		Assert.Equal ("2/2", Text ("lap"));
	}

	[Fact]
	public void CountdownStartsTheRaceAndCarsArePlacedByProgress ()
	{
		MyCarUserControl player = Player ().GetComponent<MyCarUserControl> ();
		MyCarUserControl rival = GameObject.Find ("Rival").GetComponent<MyCarUserControl> ();
		Engine.Play (2.5f);
		Assert.Equal (RaceState.COUNTDOWN, player.state);
		// Counting Player's 0.1 s, play stands at 2.6 s, under the 3 s countdown, and then at 3.6
		// s, so about 0.6 s of racing has passed.
		Engine.Play (1);
		Assert.Equal (new[] { RaceState.RACING, RaceState.RACING }, new[] { player.state, rival.state });
		Assert.True (player.raceTime > 0.3f);
		rival.progressDistance = 10;
		player.progressDistance = 5;
		Engine.Play (Time.deltaTime);
		Assert.Equal (new[] { 1, 2 }, new[] { rival.currentPosition, player.currentPosition });
		player.progressDistance = 20;
		Engine.Play (Time.deltaTime);
		Assert.Equal (new[] { 2, 1 }, new[] { rival.currentPosition, player.currentPosition });
		player.state = RaceState.FINISHED;
		rival.progressDistance = 30;
		Engine.Play (Time.deltaTime);
		Assert.Equal (new[] { 2, 1 }, new[] { rival.currentPosition, player.currentPosition });
	}

	[Fact]
	public void WrongWayShowsWhileFacingAgainstTheRoute ()
	{
		GameObject car = Player ();
		Engine.Play (3.5f);
		// Turns the car to face -z, against the first leg, which runs from W0 toward +z.
		car.transform.rotation = Quaternion.Euler (0, 180, 0);
		Engine.Play (Time.deltaTime);
		Assert.Equal ("Wrong Way!", Text ("messages"));
		car.transform.rotation = Quaternion.identity;
		Engine.Play (Time.deltaTime);
		Assert.Equal ("", Text ("messages"));
	}

	[Fact]
	public void RoutePointWrapsRoundTheLoopWithTheLegsDirection ()
	{
		Program.Build ();
		Transform[] w = Circuit ().Waypoints;
		float length = Enumerable.Range (0, 8).Sum (i => (w[(i + 1) % 8].position - w[i].position).magnitude);
		// Eight 20 m legs give 160 m, so 25 + 160 wraps to 25: 5 m into the second leg, W1 to W2.
		// leg is that 20 m leg times 0.05, which is its unit direction.
		WaypointCircuit.RoutePoint p = Circuit ().GetRoutePoint (25 + length);
		Vector3 leg = (w[2].position - w[1].position) * 0.05f;
		Assert.Equal (0, (p.position - w[1].position - leg * 5).magnitude, 3);
		Assert.Equal (0, (p.direction - leg).magnitude, 3);
	}

	[Fact]
	public void ACarSlowForFiveSecondsIsPutBackOnTheTrack ()
	{
		GameObject car = Player ();
		GameObject rival = GameObject.Find ("Rival");
		rival.transform.rotation = Quaternion.Euler (0, 90, 0);
		Engine.Play (3);
		Input.axes["Vertical"] = 1;
		Engine.Play (Time.deltaTime);
		Input.axes["Vertical"] = 0;
		Vector3 pushed = car.transform.position;
		// The one frame of Vertical moved the player 0.2 m. At about 5.6 s of play only the Rival,
		// which never moved, has been put back; the player is put back only after 3 s more.
		Engine.Play (2.5f);
		Assert.Equal (rival.GetComponent<MyCarUserControl> ().progressPoint.position + Vector3.up, rival.transform.position);
		Assert.Equal (1, rival.transform.forward.z, 3);
		Assert.Equal (pushed, car.transform.position);
		Engine.Play (3);
		Assert.Equal (car.GetComponent<MyCarUserControl> ().progressPoint.position + Vector3.up, car.transform.position);
	}

	[Fact]
	public void ValueStopsTheCarAtTheLapLimit ()
	{
		GameObject car = Player ();
		car.GetComponent<MyCarUserControl> ().enabled = false;
		Value value = car.GetComponent<Value> ();
		Drive (car, 0, 165);
		Assert.Equal (new object[] { 1, false }, new object[] { value.lap, value.isFinishRace });
		Drive (car, 165, 325);
		Assert.Equal (new object[] { 2, true }, new object[] { value.lap, value.isFinishRace });
		AssertStopped (car.GetComponent<vehicleController> ());
		float time = value.time;
		Engine.Play (1);
		Assert.Equal (time, value.time);
	}

	[Fact]
	public void GoingOnlineJoinsOakfieldAndSpawnsThePlayersCar ()
	{
		StringWriter output = new StringWriter ();
		System.Console.SetOut (output);
		GameObject car = Player ();
		Assert.Equal ("Kestrel", PhotonNetwork.player.name);
		Assert.True (PhotonNetwork.room.visible);
		Assert.Single (Object.FindObjectsOfType<CarGUIOffline> ());
		Assert.Equal ("CopCar(Clone)", car.name);
		Assert.Contains (car.transform.position, new[] { new Vector3 (-2, 2, -2), new Vector3 (-2, 2, -4) });
		Assert.True (car.GetComponent<vehicleController> ().isControl);
		Assert.Equal (car.transform.position + new Vector3 (0, 3, -6), GameObject.FindWithTag ("MainCamera").transform.position);
		RoomInfo room = PhotonNetwork.GetRoomList ().Single ();
		Assert.Equal (new object[] { "Oakfield", 1, 10 }, new object[] { room.name, room.playerCount, room.maxPlayers });
		Assert.Same (room, PhotonNetwork.room);
		string[] lines = output.ToString ().Split ('\n').Select (l => l.Trim ()).ToArray ();
		Assert.Equal (new[] { "Connecting" }, lines.Where (l => System.Enum.IsDefined (typeof (ClientState), l)));
	}

	[Fact]
	public void RoomButtonsCreateOrJoinOnlyBeforeTheRoomIsJoined ()
	{
		Program.Build ();
		Engine.Play (0.04f);
		GameObject.Find ("NetworkManager").SendMessage ("createRoom");
		Engine.Play (0.1f);
		// Ready refuses both calls, since the first createRoom has already joined its room; they
		// only log errors.
		GameObject.Find ("NetworkManager").SendMessage ("createRoom");
		GameObject.Find ("NetworkManager").SendMessage ("clickJoinRoom");
		Engine.Play (0.1f);
		RoomInfo room = PhotonNetwork.GetRoomList ().Single ();
		Assert.Equal (new object[] { "Kestrel", 1, 4 }, new object[] { room.name, room.playerCount, room.maxPlayers });
		Assert.Same (room, PhotonNetwork.room);
		Assert.Single (Object.FindObjectsOfType<CarGUIOffline> ());

		Program.Build ();
		Engine.Play (0.04f);
		GameObject.Find ("NetworkManager").SendMessage ("clickJoinRoom");
		// Build's Clear ran Disconnect, which left the Kestrel room and dropped it once empty, so
		// the first half's room is gone before this join.
		Engine.Play (Time.deltaTime);
		Assert.Null (PhotonNetwork.room);
		Assert.Empty (Object.FindObjectsOfType<CarGUIOffline> ());
	}
}
