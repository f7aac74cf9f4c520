namespace RalbeVex.Public
{
	/// <summary>Result codes of the SDK's callbacks.</summary>
	public static class AY_ERROR
	{
		public const int SUCCEED = 0;
		public const int FAIL = 1;
		public const int USER_CANCEL = 2;
		public const int PRIVATE_INVALID = 3;
	}

	public enum AY_EventType
	{
		MusicMuteChange,
		SoundMuteChange
	}

	public enum TargetType
	{
		/// <summary>
		/// Values are explicit because AY_Utils.GetTargetType returns them as int and callers
		/// compare against these casts.
		/// </summary>
		AppStore = 1,
		GooglePlay = 2,
		Amazon = 3
	}

	/// <summary>How a view treats the ad banner.</summary>
	public enum ADBannerMode
	{
		show,
		hide
	}
}
