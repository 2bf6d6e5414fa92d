using UnityEngine;

/// <summary>
/// The circuit's waypoints in order; the route runs W0, W1, ... and back to W0.
/// </summary>
public class WaypointCircuit : MonoBehaviour
{
	public Transform[] Waypoints;

	public struct RoutePoint
	{
		public Vector3 position;
		public Vector3 direction;

		public RoutePoint(Vector3 position, Vector3 direction)
		{
			this.position = position;
			this.direction = direction;
		}
	}

	// The point dist along the closed route, a distance past the loop's length wrapping round, with
	// the unit direction of the leg it lies on.
	public RoutePoint GetRoutePoint(float dist)
	{
		float length = 0;
		for (int i = 0; i < Waypoints.Length; i++)
		{
			length += Leg(i).magnitude;
		}
		dist = ((dist % length) + length) % length;
		int n = 0;
		while (dist > Leg(n).magnitude && n < Waypoints.Length - 1)
		{
			dist -= Leg(n).magnitude;
			n++;
		}
		return new RoutePoint(Waypoints[n].position + Leg(n).normalized * dist, Leg(n).normalized);
	}

	private Vector3 Leg(int n)
	{
		return Waypoints[(n + 1) % Waypoints.Length].position - Waypoints[n].position;
	}
}
