public class StaticManager
{
	// The number of laps a race takes, as Rank.totalLaps.
	public static int lap = 2;
}
