namespace ELLEDEX.GameState
{
	public static class GameStateManager
	{
		public static bool bGamePaused { get; set; }

		//	the story runs unless it is turned off
		public static bool bStoryEnabled { get; set; } = true;
	}
}
