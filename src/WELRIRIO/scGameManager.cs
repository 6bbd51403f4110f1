namespace WELRIRIO
{
	// The main scene's manager. Only its members for now; the start logic comes later.
	public class scGameManager : scSingleToneForMB<scGameManager>
	{
		public static bool ReadyToPlay;

		public bool Initialized;
	}
}
