using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class InitializeAscensionLib : MonoBehaviour
{
    [SerializeField]
    private bool m_RunSoakTest;
    [SerializeField]
    private bool m_HidePromoPack6 = true;
    [SerializeField]
    private bool m_HideValleyOfTheAncients = true;
    [SerializeField]
    private bool m_HideDelirium = true;

    /// <summary>
    /// The flags are written to PlayerPrefs before AscensionLib.Initialize, so any read during
    /// initialization sees the values from this run.
    /// </summary>
    private void Awake()
    {
        Debug.Log("Initializing AscensionLib...");
        PlayerPrefs.SetInt("Ascension_RunSoakTest", m_RunSoakTest ? 1 : 0);
        PlayerPrefs.SetInt("Ascension_HidePP6", m_HidePromoPack6 ? 1 : 0);
        PlayerPrefs.SetInt("Ascension_HideVotA", m_HideValleyOfTheAncients ? 1 : 0);
        PlayerPrefs.SetInt("Ascension_HideDeli", m_HideDelirium ? 1 : 0);
        // Since streaming assets can live in differing locations on different platforms, the runtime
        // is passed the location to find streaming assets, from there it will know what to build from.
        string dataPath = Path.Combine(Application.streamingAssetsPath, "Lua");
        Debug.Log("        dataPath = " + dataPath);
        Debug.Log("        SystemInfo.processorCount = " + SystemInfo.processorCount);
        Debug.Log("    AscensionLib.Initialize:");
        AscensionLib.Initialize(dataPath, SystemInfo.processorCount);
        Debug.Log("    AscensionLib.SetSaveDataFunc:");
        AscensionLib.SetSaveDataFunc(AscensionGame.OnSaveData);
        Debug.Log("    AscensionLib.SetGameOptionsListener:");
        AscensionLib.SetGameOptionsListener(null);
        Debug.Log("AscensionLib");
        // The default of 1 makes a fresh install attempt the migration once. The flag is set to 0
        // afterwards, even when nothing was found.
        int checkForOldData = PlayerPrefs.GetInt("Ascension_CheckForOldData", 1);
        if (checkForOldData == 1)
        {
            // gameNumber advances only when a slot loads. Migrated games are therefore numbered
            // contiguously from 1 no matter which of the 6 old slots were empty. The filenames are
            // set before each attempt so that a successful load is saved under them.
            int gameNumber = 1;
            for (int i = 0; i < 6; i++)
            {
                ScreenManager.s_shortFilename = UIC_OfflineGameList.GetShortFileName(gameNumber);
                ScreenManager.s_fullFilename = UIC_OfflineGameList.GetFullFileName(gameNumber);
                if (AscensionLib.AttemptToLoadOldSaveData(i))
                {
                    ++gameNumber;
                }
            }
            byte[] buffer = new byte[128];
            // The buffer is pinned so the native call can write into it without the GC moving it.
            // The handle is freed only after PtrToStructure has copied the data out.
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            IntPtr pBuffer = handle.AddrOfPinnedObject();
            int size = AscensionLib.AttemptToLoadOldProfileData(pBuffer, buffer.Length);
            // A size of 0 means there was no old profile, and the existing preferences are left as
            // they are.
            if (size != 0)
            {
                OldProfileInfo oldProfileInfo = (OldProfileInfo)Marshal.PtrToStructure(pBuffer, typeof(OldProfileInfo));
                PlayerPrefs.SetFloat("Option_AnimationSpeed", (float)oldProfileInfo.animationSpeed);
                PlayerPrefs.SetInt("Option_GameSpeed", oldProfileInfo.gameSpeed);
                PlayerPrefs.SetInt("Option_Cultist", oldProfileInfo.cultistScreams);
                // The old profile stored audio only as on or off, so "on" maps to a volume of 0.5
                // and "off" maps to 0.
                PlayerPrefs.SetFloat("MusicVolume", (oldProfileInfo.music != 0) ? 0.5f : 0f);
                PlayerPrefs.SetFloat("EffectsVolume", (oldProfileInfo.soundEffects != 0) ? 0.5f : 0f);
                PlayerPrefs.SetInt("Ascension_Theme", oldProfileInfo.currentTheme);
            }
            PlayerPrefs.SetInt("Ascension_CheckForOldData", 0);
            handle.Free();
        }
        // This runs on every start, so the speed comes from either the migrated value or the
        // current preference, with 1 as the default.
        int gameSpeed = PlayerPrefs.GetInt("Option_GameSpeed", 1);
        AscensionLib.SetGameSpeed(gameSpeed);
    }
}
