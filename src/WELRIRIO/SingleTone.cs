/*
 * Lazily creates one shared instance per derived type when Instance is first read.
 */
namespace WELRIRIO
{
	public class SingleTone<T> where T : SingleTone<T>, new()
	{
		/// <summary>
		/// Each closed generic type has its own static field.
		/// </summary>
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new T();
				}
				return _instance;
			}
		}
	}
}
