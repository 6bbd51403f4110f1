namespace WELRIRIO
{
	/// The game's director component (scConnect_main adds it); registers as MonoSingleton<DirectorBase>.
	public class Director : HDModel.DirectorBase
	{
	}
}
