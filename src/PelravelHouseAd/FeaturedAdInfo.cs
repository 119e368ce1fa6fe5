using UnityEngine;

namespace PelravelHouseAd
{
	/// <summary>
	/// Full-screen image of a featured game; isBroken when it failed to load.
	/// </summary>
	public struct FeaturedAdInfo
	{
		public Texture2D texture;
		public bool isBroken;
	}
}
