/*
 * Shows the local car's speed, lap, race position and wrong-way warning on the offline HUD,
 * reading the car's Rigidbody and race-control component every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CarGUIOffline : MonoBehaviour
{

    public Text speedGUI;
    public Text positionGUI;
    public Text lapGUI;
    public Text messagesGUI;


	private Rigidbody m_rigidbody;		
	private MyCarUserControl carRaceControl;
	// Use this for initialization
	void Start () 
	{
		m_rigidbody = GetComponent<Rigidbody> ();
		carRaceControl = GetComponent<MyCarUserControl> ();
		// Each Text is looked up under the "GUIOffline" object by panel and child name, which
		// replaces any value set in the Inspector.
		speedGUI = GameObject.Find ("GUIOffline").transform.FindChild("speed-panel").FindChild("speed-text").GetComponent<Text>();
		positionGUI = GameObject.Find ("GUIOffline").transform.FindChild("position-panel").FindChild("position-text").GetComponent<Text>();
		lapGUI = GameObject.Find ("GUIOffline").transform.FindChild("lap-panel").FindChild("lap-text").GetComponent<Text>();
		messagesGUI = GameObject.Find ("GUIOffline").transform.FindChild("messages-panel").FindChild("messages-text").GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The velocity magnitude is multiplied by the metres-per-second to miles-per-hour factor,
		// and the result is truncated to a whole number.
		speedGUI.text = (int)(m_rigidbody.velocity.magnitude*2.2369363f) + "";
		// Shows the lap in progress: with 0 laps completed of 2, it reads "1/2".
		lapGUI.text = (carRaceControl.lapsCompleted+1) + "/" + carRaceControl.totalLaps;
		positionGUI.text = "" + carRaceControl.currentPosition;
		// Outside RACING the message text keeps whatever it was last set to.
		if (carRaceControl.state == RaceState.RACING)
		{
			if (carRaceControl.WrongWay)
			{
				messagesGUI.text = "Wrong Way!";
			}
			else
			{
				messagesGUI.text = "";
			}
		}
	
	}
}
