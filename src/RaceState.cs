/// <summary>
/// A car's race phase; CarManager turns COUNTDOWN into RACING at zero.
/// </summary>
public enum RaceState
{
	COUNTDOWN,
	RACING,
	FINISHED
}
