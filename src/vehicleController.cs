using UnityEngine;

/// <summary>
/// Drives the car: inputX turns it about its up axis and inputY drives it along its forward. While
/// isControl, the inputs follow the keys.
/// </summary>
public class vehicleController : MonoBehaviour
{
	public bool isControl = false;
	public float inputX = 0;
	public float inputY = 0;
	public float maxSpeed = 10;
	public float turnSpeed = 90;
	public Rigidbody rbody;

	void Start ()
	{
		rbody = GetComponent<Rigidbody> ();
	}

	void FixedUpdate ()
	{
		if (isControl)
		{
			inputX = Input.GetAxis ("Horizontal");
			inputY = Input.GetAxis ("Vertical");
		}
		transform.Rotate (0, inputX * turnSpeed * Time.deltaTime, 0);
		rbody.velocity = transform.forward * inputY * maxSpeed;
	}

	// Value calls this by name through SendMessage at its lap limit.
	void stopRace ()
	{
		isControl = false;
		inputX = 0;
		inputY = 0;
	}
}
