/*
 * Checks the first-run migration that InitializeAscensionLib performs, using files in the per-test
 * data folder. WriteOldProfile writes an OldProfileInfo struct as raw bytes. The tests check the
 * renamed save files, the preferences taken from the profile and the one-time flag, and that
 * without a profile the existing preferences are kept. Assertions follow AddComponent without
 * stepping a frame, so the migration runs while the component is being added.
 */
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class BootTests : EngineTest
{
	private void WriteOldProfile(int music, int soundEffects)
	{
		OldProfileInfo profile = new OldProfileInfo { animationSpeed = 2, gameSpeed = 3, cultistScreams = 0, music = music, soundEffects = soundEffects, currentTheme = 4 };
		// The buffer is sized by Marshal.SizeOf to fit the struct's layout, and
		// MemoryMarshal.Write copies the struct into it byte for byte.
		byte[] bytes = new byte[Marshal.SizeOf<OldProfileInfo>()];
		MemoryMarshal.Write(bytes, in profile);
		File.WriteAllBytes(Path.Combine(m_DataPath, "oldprofile.dat"), bytes);
	}

	[Fact]
	public void OldSlotsAndProfileMigrateOnce()
	{
		// Old slots 1 and 4 are expected to become game1 and game2, filling the new slots in
		// order, with no game3.
		File.WriteAllBytes(Path.Combine(m_DataPath, "oldsave1.dat"), new byte[] { 1, 2, 3 });
		File.WriteAllBytes(Path.Combine(m_DataPath, "oldsave4.dat"), new byte[] { 4, 5 });
		WriteOldProfile(music: 1, soundEffects: 0);

		new GameObject("Boot").AddComponent<InitializeAscensionLib>();

		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(m_DataPath, "game1.sav")));
		Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(m_DataPath, "game2.sav")));
		Assert.False(File.Exists(Path.Combine(m_DataPath, "game3.sav")));
		// Music 1 becomes a volume of 0.5, and sound effects 0 become 0.
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume", -1f));
		Assert.Equal(0f, PlayerPrefs.GetFloat("EffectsVolume", -1f));
		Assert.Equal(2f, PlayerPrefs.GetFloat("Option_AnimationSpeed", -1f));
		Assert.Equal(0, PlayerPrefs.GetInt("Option_Cultist", -1));
		Assert.Equal(4, PlayerPrefs.GetInt("Ascension_Theme", -1));
		Assert.Equal(3, AscensionLib.GameSpeed);
		// The flag is cleared to 0, so a second boot migrates nothing: game1 stays deleted.
		Assert.Equal(0, PlayerPrefs.GetInt("Ascension_CheckForOldData", -1));

		File.Delete(Path.Combine(m_DataPath, "game1.sav"));
		new GameObject("Boot again").AddComponent<InitializeAscensionLib>();
		Assert.False(File.Exists(Path.Combine(m_DataPath, "game1.sav")));
	}

	[Fact]
	public void WithoutOldProfileThePreferencesStay()
	{
		PlayerPrefs.SetFloat("MusicVolume", 0.9f);
		// Without a profile, game speed comes from Option_GameSpeed.
		PlayerPrefs.SetInt("Option_GameSpeed", 2);

		new GameObject("Boot").AddComponent<InitializeAscensionLib>();

		Assert.Equal(0.9f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(2, AscensionLib.GameSpeed);
		Assert.False(File.Exists(Path.Combine(m_DataPath, "game1.sav")));
	}
}
