namespace WELRIRIO
{
	// A reference holder, so a coroutine can hand a result back.
	public class Boxer<T>
	{
		public T value;

		public Boxer(T initial)
		{
			value = initial;
		}
	}
}
