using UnityEngine;

/// <summary>
/// Starts the race after the countdown, places the cars each frame and shows the end-race panel.
/// </summary>
public class CarManager : MonoBehaviour
{
	public GameObject endRacePanel;
	public float countdown = 3;

	void Update ()
	{
		countdown -= Time.deltaTime;
		Rank[] cars = FindObjectsOfType<Rank> ();
		System.Array.Sort (cars);
		for (int i = 0; i < cars.Length; i++)
		{
			if (countdown <= 0 && cars[i].state == RaceState.COUNTDOWN)
			{
				cars[i].state = RaceState.RACING;
			}
			cars[i].currentPosition = i + 1;
		}
	}

	public void showEndRace ()
	{
		endRacePanel.SetActive (true);
	}
}
