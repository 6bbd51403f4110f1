namespace HDModel
{
	/// The maker's sound switchboard: remembers whether music and effects are on.
	public class HDSound : NonMonoSingleton<HDSound>
	{
		public bool Initialized { get; private set; }
		public bool UseBGM { get; private set; }
		public bool UseSound { get; private set; }

		public HDSound()
		{
			UseBGM = true;
			UseSound = true;
		}

		public void Initialize()
		{
			Initialized = true;
		}

		public void SetUseBGM(bool use)
		{
			UseBGM = use;
		}

		public void SetUseSound(bool use)
		{
			UseSound = use;
		}
	}
}
