using System.Runtime.InteropServices;

/// <summary>
/// The summary of a saved game that the game lists show.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct ShortSaveStruct
{
	public uint setFlags;
	public uint promoFlags;
	public int startingHonorAdjustment;
	public int roundNumber;
}
