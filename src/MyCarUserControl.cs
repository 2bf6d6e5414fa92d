/*
 * Follows a car around a WaypointCircuit by advancing a waypoint index, counting laps and, after
 * the last lap, stopping the vehicle and opening the end-race panel. It also keeps the inherited
 * progressDistance near the car's spot on the route, which Rank.CompareTo uses to order cars.
 * Start must find the circuit before it calls Reset, because Reset and the later methods index
 * circuit.Waypoints.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon;

public class MyCarUserControl : Rank
{
    public WaypointCircuit circuit; // A reference to the waypoint-based route we should follow
	public Transform target; //Target to aim for
	/// <summary>
	/// Index of the waypoint at the start of the car's current segment, wrapped modulo the waypoint
	/// count.
	/// </summary>
	private int progressNum = 0;
	private Vector3 lastPosition;
	private float offsetDistance = 0;
	private Vector3 dir;
	private Vector3 dir2;
	private Vector3 vel;
	/// <summary>
	/// Count of waypoints passed since the start; it never wraps and drives lap counting.
	/// </summary>
	private int totalRouteNum = 0;
	private float pointToPointThreshold = 4.0f;
	
    public WaypointCircuit.RoutePoint targetPoint { get; private set; }
    public WaypointCircuit.RoutePoint speedPoint { get; private set; }
    public WaypointCircuit.RoutePoint progressPoint { get; private set; }

    private void Start()
    {
		if (target == null)
		{
			target = new GameObject(name + " Waypoint Target").transform;
		}
		lastPosition = transform.position;
        // find the waypoint circuit
		if (circuit == null) 
		{
			circuit = GameObject.FindWithTag("waypoints").GetComponent<WaypointCircuit>();
		}
		Reset ();
    }
	
	public void Reset()
	{
		progressDistance = 0;
		progressNum = 0;
		target.position = circuit.Waypoints[progressNum].position;
		target.rotation = circuit.Waypoints[progressNum].rotation;
		// dir is the current segment and dir2 the one after it; both wrap, so with three waypoints
		// at index 2 they reach waypoints 0 and 1.
		dir = circuit.Waypoints [(progressNum + 1) % circuit.Waypoints.Length].position - circuit.Waypoints [progressNum].position;
		dir2 = circuit.Waypoints[(progressNum+2)%circuit.Waypoints.Length].position - circuit.Waypoints[(progressNum+1)%circuit.Waypoints.Length].position;
	}
	
	
	/// <summary>
	/// Returns the signed distance of point from the plane through p whose normal is the current
	/// segment, and refreshes dir as a side effect.
	/// </summary>
	private float getDistance(Vector3 p, Vector3 point)
	{		
		dir = circuit.Waypoints [(progressNum + 1) % circuit.Waypoints.Length].position - circuit.Waypoints [progressNum].position;
		float c = -(dir.x * p.x + dir.y * p.y + dir.z * p.z);
		return ((dir.x * point.x + dir.y * point.y + dir.z * point.z + c) / dir.magnitude);
	}
	
	private void calcNewDir()
	{
		dir = circuit.Waypoints [(progressNum + 1) % circuit.Waypoints.Length].position - circuit.Waypoints [progressNum].position;
		dir2 = circuit.Waypoints[(progressNum+2)%circuit.Waypoints.Length].position - circuit.Waypoints[(progressNum+1)%circuit.Waypoints.Length].position;
	}
	
	public bool WrongWay { get 
		{
			// True when the car faces more than 90 degrees away from the route direction at its
			// progress point.
			if (Vector3.Dot(transform.forward, progressPoint.direction) < 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}}

	void Update()
	{		
		if (state == RaceState.RACING) 
		{
			raceTime += Time.deltaTime;			
		} 
		else if (state == RaceState.FINISHED) 
		{
			// Runs only once after FINISHED, because the component then disables itself and Update
			// stops.
			lapsCompleted--;
			this.enabled = false;
		}
	}
	
	void showEndRacePanel()
	{
		GameObject.Find("CarManager").GetComponent<CarManager>().showEndRace();
	}
	
	
    private void FixedUpdate()
    {
		if (state == RaceState.FINISHED)
		{
			return;
		}

		Vector3 offp = transform.position - circuit.Waypoints[progressNum].position;
		float dis = Vector3.Dot(dir, offp);

		// Moves to the next waypoint once the car is more than one unit ahead of the current
		// waypoint along the segment direction.
		if (dis/dir.magnitude > 1) {
			progressNum = (progressNum + 1) % circuit.Waypoints.Length;
			totalRouteNum++;
			// With 10 waypoints this first holds at 11 passed, then at 21 and 31, so each lap
			// counts one waypoint past the start.
			if (totalRouteNum > circuit.Waypoints.Length - 1 && totalRouteNum%circuit.Waypoints.Length == 1)
			{
				lapsCompleted++;
				if (lapsCompleted >= totalLaps)
				{
					vehicleController c = GetComponent<vehicleController>();
					c.isControl = false;     
					c.inputX = 0;
					c.inputY = 0;
					state = RaceState.FINISHED;
					showEndRacePanel();
				}
			}
			calcNewDir ();
		}

		if (Time.deltaTime > 0f)
		{
		    // Displacement over one step rather than a per-second velocity; it keeps its previous
		    // value while time is frozen.
		    vel = (transform.position - lastPosition);
		}
		lastPosition = transform.position;
		
		
		progressPoint = circuit.GetRoutePoint(progressDistance);
		Vector3 targetDir = progressPoint.position - transform.position;

		// If the progress point is behind a car that moves forward, it moves ahead by half the
		// gap, so it closes in over several steps.
		if (Vector3.Dot (targetDir, progressPoint.direction) < 0)
		{
			if (Vector3.Dot (vel, progressPoint.direction) > 0)
			{
				progressDistance += (targetDir.magnitude*.5f);
			}
		}
		
		// The mirror case, for a car that reverses past the progress point.
		if (Vector3.Dot (targetDir, progressPoint.direction*-1f) < 0) 
		{
			if (Vector3.Dot (vel, progressPoint.direction*-1f) > 0)
			{
				progressDistance -= (targetDir.magnitude*.5f);
			}
		}
		


    }
	
	
	/// <summary>
	/// Reachable only by name, for example through SendMessage("resetPos"); places the car one unit
	/// above the progress point, facing along the route.
	/// </summary>
	private void resetPos()
	{
		Vector3 point = progressPoint.position;
		transform.position = point + new Vector3(0,1f,0);
		transform.rotation = Quaternion.LookRotation(progressPoint.direction);
	}

	void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(progressPoint.position, 1);
        }
    }
}
