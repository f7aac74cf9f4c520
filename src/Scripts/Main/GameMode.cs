/// <summary>
/// Two game modes; Normal, value 0, is the enum's default.
/// </summary>
public enum GameMode
{
	Normal,
	Daily
}
