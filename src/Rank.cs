/*
 * Holds the race data for each car and orders cars so that a sort puts the leader first: finished
 * cars come before running ones, finished cars go by currentPosition, and running cars go by
 * larger progressDistance.
 */
using UnityEngine;

public class Rank : MonoBehaviour, System.IComparable<Rank>
{	
	public float progressDistance = 0;
	public int lapsCompleted = 0;
	public float distanceTraveled = 0;
	public float raceTime = 0;
	public int waypointsPassed = 0;
	public int currentPosition = 5;
	public int totalLaps = 2;
	public RaceState state = RaceState.COUNTDOWN;

    // Sort based off of the current furthest distance a player has went
    public int CompareTo(Rank other)
    {
		if (state == RaceState.FINISHED)
		{
			if (other.state != RaceState.FINISHED)
			{
				return -1;
			}
			else
			{
				// Equal positions return 1, never 0.
				return currentPosition < other.currentPosition ? -1 : 1;
			}
		}
		else
		{
	        if (other.state == RaceState.FINISHED)
	        {
	            return 1;
	        }
	        if (progressDistance > other.progressDistance)
	        {
	            return -1;
	        }
	        else if (progressDistance < other.progressDistance)
	        {
	            return 1;
	        }
	        else
	        {
	            return 0;
	        }
		}
    }
}
