/// <summary>
/// Enumerates game phases as short values 0 to 5, with NULL last.
/// </summary>
public enum GameState :short{
	WAIT = 0,
	START_GAME	= 1,
	PLAY_GAME	= 2,
	PAUSE_GAME	= 3,
	ACHIEVEMENT	= 4,
	NULL = 5
}
