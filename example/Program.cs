/*
 * Builds a small race scene in code, then drives it from standard input and prints a status line
 * after each input line. Build hangs the HUD texts under GUIOffline, lays out an eight-point
 * circuit, adds the managers and camera, and parks an inactive CopCar as the prefab that network
 * spawning copies. Status reads the HUD back through the same panel and text names that Build
 * gives, so both must change together.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what the Unity editor and player do: builds the scene and plays it on keys read from
/// standard input, a line "H V S" holding Horizontal at H and Vertical at V for S seconds.
/// </summary>
public static class Program
{
	static GameObject Part (string name, GameObject parent)
	{
		GameObject part = new GameObject (name);
		part.transform.parent = parent.transform;
		return part;
	}

	static GameObject Car (string name, Vector3 position)
	{
		GameObject car = new GameObject (name);
		car.transform.position = position;
		car.AddComponent<Rigidbody> ();
		car.AddComponent<vehicleController> ();
		car.AddComponent<MyCarUserControl> ();
		car.AddComponent<Value> ();
		return car;
	}

	public static void Build ()
	{
		// Clear runs the last scene's onQuit hooks and empties the objects and axes, so Build can
		// be called again, as the tests do, on a clean engine.
		Engine.Clear ();
		GameObject gui = new GameObject ("GUIOffline");
		foreach (string panel in new[] { "speed", "position", "lap", "messages" })
		{
			Part (panel + "-text", Part (panel + "-panel", gui)).AddComponent<Text> ();
		}
		GameObject endPanel = Part ("end-race-panel", gui);
		// While inactive it is invisible to GameObject.Find, which is why Status reaches it
		// through FindChild.
		endPanel.SetActive (false);

		// An octagon of 20 m legs, turning 45 degrees right at each waypoint.
		GameObject track = new GameObject ("Circuit");
		track.tag = "waypoints";
		WaypointCircuit circuit = track.AddComponent<WaypointCircuit> ();
		circuit.Waypoints = new Transform[8];
		Vector3 point = new Vector3 (-2, 2, 0);
		for (int i = 0; i < circuit.Waypoints.Length; i++)
		{
			circuit.Waypoints[i] = Part ("W" + i, track).transform;
			circuit.Waypoints[i].position = point;
			// Leg i heads 45·i degrees right of +z: W0 at (-2,2,0), W1 at (-2,2,20), then W2 at
			// about (12.1,2,34.1). The eight 20 m legs sum to zero, closing a 160 m loop.
			point = point + Quaternion.Euler (0, 45 * i, 0) * Vector3.forward * 20;
		}

		new GameObject ("CarManager").AddComponent<CarManager> ().endRacePanel = endPanel;
		GameObject camera = new GameObject ("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<cam> ();
		new GameObject ("NetworkManager").AddComponent<NetworkManager> ();

		GameObject copCar = Car ("CopCar", new Vector3 ());
		copCar.AddComponent<CarGUIOffline> ();
		copCar.SetActive (false);
		// Kept inactive so finds and the frame loop skip it; Resources.Load returns it under this
		// key for PhotonNetwork.Instantiate to copy.
		Resources.prefabs["CopCar"] = copCar;
		Car ("Rival", new Vector3 (-2, 2, 4));
	}

	static string Show (Vector3 v)
	{
		return string.Format (CultureInfo.InvariantCulture, "{0:0.0},{1:0.0},{2:0.0}", v.x, v.y, v.z);
	}

	static string Text (string panel)
	{
		return GameObject.Find ("GUIOffline").transform.FindChild (panel + "-panel").FindChild (panel + "-text").GetComponent<Text> ().text;
	}

	public static string Status ()
	{
		GameObject camera = GameObject.FindWithTag ("MainCamera");
		GameObject car = camera.GetComponent<cam> ().carObj;
		bool shown = GameObject.Find ("GUIOffline").transform.FindChild ("end-race-panel").gameObject.activeSelf;
		return "speed " + Text ("speed") + " lap " + Text ("lap") + " position " + Text ("position")
			+ " message \"" + Text ("messages") + "\" end-panel " + (shown ? "shown" : "hidden")
			+ (car == null ? "" : " car " + Show (car.transform.position)) + " camera " + Show (camera.transform.position);
	}

	static void Main ()
	{
		Build ();
		string line;
		while ((line = Console.ReadLine ()) != null)
		{
			string[] keys = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (keys.Length == 3)
			{
				// A bad number throws FormatException and ends the loop. The axes stay set across
				// later lines, since only Engine.Clear empties them.
				Input.axes["Horizontal"] = float.Parse (keys[0], CultureInfo.InvariantCulture);
				Input.axes["Vertical"] = float.Parse (keys[1], CultureInfo.InvariantCulture);
				Engine.Play (float.Parse (keys[2], CultureInfo.InvariantCulture));
			}
			else if (keys.Length == 1)
			{
				// A button click on the NetworkManager object.
				GameObject.Find ("NetworkManager").SendMessage (keys[0]);
			}
			Console.WriteLine (Status ());
		}
	}
}
