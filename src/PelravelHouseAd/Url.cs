namespace PelravelHouseAd
{
	/// <summary>
	/// Store links of an advertised game.
	/// </summary>
	public struct Url
	{
		public string android;
		public string ios;
	}
}
