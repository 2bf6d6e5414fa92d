/*
 * Tracks a car's laps on the waypoint circuit apart from Rank. It sends "stopRace" to its own
 * GameObject once lap reaches StaticManager.lap, and sends "resetPos" when the car stays below
 * speed 2 for more than five seconds. Update runs the race clock and stall timer until
 * isFinishRace is set, and FixedUpdate advances the waypoint index and lap count.
 */
using UnityEngine;

public class Value : MonoBehaviour {

    public WaypointCircuit circuit;      // A reference to the waypoint-based route we should follow
    private vehicleController m_Car;
    public int pos = 0;
    public int lap = 0;
    public float time = 0;
    private float offsetDistance = 0;
    public Transform target; //Target to aim for
    private int progressNum = 0;
    private int totalRouteNum = 0;
    private float progressDistance = 0;
    private Vector3 dir;
    private Vector3 dir2;
    private float timeCount = 0;

    private bool beginCount = false;
    public bool isFinishRace = false;
	// Use this for initialization
	void Start () {
        if (target == null)
        {
            target = new GameObject(name + " Waypoint Target").transform;
        }

        if (circuit == null) 
        {
			circuit = GameObject.FindWithTag("waypoints").GetComponent<WaypointCircuit>();
        }

        // m_Car.rbody supplies the speed for the stall check.
        m_Car = this.gameObject.GetComponent<vehicleController>();
        pos = 0;
        lap = 0;
        time = 0;
        progressDistance = 0;
        progressNum = 0;
        target.position = circuit.Waypoints[progressNum].position;
        target.rotation = circuit.Waypoints[progressNum].rotation;
        // Reset repeats the index and target setup above and also computes dir and dir2.
        Reset();
	}

    public void Reset()
    {
        progressDistance = 0;
        progressNum = 0;
        target.position = circuit.Waypoints[progressNum].position;
        target.rotation = circuit.Waypoints[progressNum].rotation;
        dir = circuit.Waypoints[(progressNum + 1) % circuit.Waypoints.Length].position - circuit.Waypoints[progressNum].position;
        dir2 = circuit.Waypoints[(progressNum + 2) % circuit.Waypoints.Length].position - circuit.Waypoints[(progressNum + 1) % circuit.Waypoints.Length].position;
    }

    private void calcNewDir()
    {
        dir = circuit.Waypoints[(progressNum + 1) % circuit.Waypoints.Length].position - circuit.Waypoints[progressNum].position;
        dir2 = circuit.Waypoints[(progressNum + 2) % circuit.Waypoints.Length].position - circuit.Waypoints[(progressNum + 1) % circuit.Waypoints.Length].position;
    }
    void Update()
    {
        if (this.isFinishRace)
            return;

        this.time += Time.deltaTime;

        // Stall timer: it starts when speed falls below 2, builds up while the speed stays there,
        // and clears once the car speeds up.
        if (beginCount)
        {
            this.timeCount += Time.deltaTime;
            // This check runs before the speed test, so right after a reset a still-slow car
            // restarts the timer from zero in the same frame.
            if (this.timeCount > 5)
            {
                beginCount = false;
                this.timeCount = 0;
                this.SendMessage("resetPos");
            }

            if (m_Car.rbody.velocity.magnitude < 2)
            {
                beginCount = true;
            }
            else
            {
                beginCount = false;
                this.timeCount = 0;
            }
        }
        else
        {
            if (m_Car.rbody.velocity.magnitude < 2)
            {
                this.timeCount = 0;
                this.beginCount = true;
            }
        }
     }
    private void FixedUpdate()
    {
        Vector3 offp = transform.position - circuit.Waypoints[(progressNum + 1) % circuit.Waypoints.Length].position;
        // True once the car is past the plane through the next waypoint whose normal is the
        // following segment; this catches a car that has gone beyond the next waypoint without
        // passing the projection test below.
        if (Vector3.Dot(this.dir2, offp) > 0)
        {
            this.progressNum = (progressNum + 1) % circuit.Waypoints.Length;
            this.totalRouteNum++;
            // Same lap rule as MyCarUserControl: with 8 waypoints, laps count at 9, 17 and 25
            // passed.
            if (this.totalRouteNum > circuit.Waypoints.Length - 1 && totalRouteNum % circuit.Waypoints.Length == 1)
            {
                this.lap++;

                if (this.lap >= StaticManager.lap)
                {
                    this.SendMessage("stopRace");
                    this.isFinishRace = true;
                }
            }
            this.calcNewDir();
        }
        else
        {
            offp = transform.position - circuit.Waypoints[progressNum].position;
            float dis = Vector3.Dot(dir, offp);

            // Moves to the next waypoint once the car is more than one unit ahead of the current
            // waypoint along the segment.
            if (dis / dir.magnitude > 1)
            {
                progressNum = (progressNum + 1) % circuit.Waypoints.Length;
                this.totalRouteNum++;
                if (this.totalRouteNum > circuit.Waypoints.Length - 1 && totalRouteNum % circuit.Waypoints.Length == 1)
                {
                    this.lap++;
                    if (this.lap >= StaticManager.lap)
                    {
                        this.SendMessage("stopRace");
                        this.isFinishRace = true;
                    }
                }
                this.calcNewDir();
            }
        }
    }
}
