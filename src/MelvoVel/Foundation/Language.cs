namespace MelvoVel.Foundation
{
	/// <summary>
	/// Saved as an int under "locale_string"; the lower-case name is the word list in Resources/Csv.
	/// </summary>
	public enum Language
	{
		English
	}
}
