namespace Model
{
	/// Languages the Scripts table holds; NumberOfLanguages means "not chosen yet".
	public enum SupportedLanguages
	{
		English,
		Korean,
		Japanese,
		CN_Simplified,
		CN_Traditional,
		NumberOfLanguages,
	}
}
