using System;

namespace WELRIRIO
{
	public class SingleTone<T> where T : SingleTone<T>, new()
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				bool flag = SingleTone<T>._instance == null;
				if (flag)
				{
					SingleTone<T>._instance = Activator.CreateInstance<T>();
				}
				return SingleTone<T>._instance;
			}
		}
	}
}
