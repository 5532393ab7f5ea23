using System.Runtime.InteropServices;

/// <summary>
/// The profile of the game's old version, as the rules library reads it back.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct OldProfileInfo
{
	public int animationSpeed;
	public int gameSpeed;
	public int cultistScreams;
	public int music;
	public int soundEffects;
	public int currentTheme;
}
