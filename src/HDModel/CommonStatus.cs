namespace HDModel
{
	/// Status shared by the network code (held through StatusHolder<CommonStatus>).
	public class CommonStatus
	{
		public SecValueInt32 ActionCountMissMatchCount = SecValueInt32.Single(0);
	}
}
