/// <summary>
/// The seven game modes, in the order of the saved GameMode.
/// </summary>
public enum GameModeEnum
{
	Tutorial,
	FreeRide,
	Rain,
	Night,
	Arcade,
	Tank,
	Retro
}
