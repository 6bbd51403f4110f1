using System.Collections;

namespace HDModel
{
	/// A table model that DataManager loads: loadDataFile() then parseData().
	public interface IModelBase
	{
		IEnumerator loadDataFile();
		IEnumerator parseData();
	}

	public abstract class ModelBase<T> : NonMonoSingleton<T>, IModelBase where T : ModelBase<T>, new()
	{
		public abstract IEnumerator loadDataFile();
		public abstract IEnumerator parseData();
	}
}
