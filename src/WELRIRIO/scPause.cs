namespace WELRIRIO
{
	// The game's own pause of play (not the application pause). Nothing in the game pauses play,
	// so it is always playing.
	public static class scPause
	{
		public static bool IsPlaying
		{
			get { return true; }
		}
	}
}
