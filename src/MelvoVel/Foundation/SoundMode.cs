namespace MelvoVel.Foundation
{
	/// <summary>
	/// Saved as an int under "sound_mode". SoundManager only sets Mute or Sound; the other names
	/// used by the views all mean "sound on".
	/// </summary>
	public enum SoundMode
	{
		Mute,
		Sound,
		All = Sound,
		Normal = Sound,
		SoundOn = Sound,
		Unmuted = Sound
	}

	/// <summary>
	/// Index into SoundConfig.clips, so the order must equal the clip list order.
	/// </summary>
	public enum SoundName
	{
		Button,
		Celebration,
		HitWithPlatform,
		NotEnoughCurrency,
		Point
	}
}
