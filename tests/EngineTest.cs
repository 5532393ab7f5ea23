using System;
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh: no objects, empty preferences, stand-ins cleared.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	// The log: the engine stand-in writes to the console, every clip played among it.
	protected readonly StringWriter m_Log = new StringWriter();

	protected EngineTest()
	{
		Console.SetOut(m_Log);
		PlayerLoop.Reset();
		PlayerPrefs.DeleteAll();
		AscensionLib.Reset();
		SteamApps.ClearOwned();
		SteamFriends.s_StorePagesOpened.Clear();
		UI_NetworkBase.m_localUserID = 0;
		UI_NetworkBase.m_localPlayerProfile = new PlayerProfile();
		Screen.width = 1920;
		Screen.height = 1080;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Directory.CreateDirectory(m_DataPath);
		Application.persistentDataPath = m_DataPath;
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
		Directory.Delete(m_DataPath, true);
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			PlayerLoop.Step(0.02f);
		}
	}

	/// <summary>
	/// Runs frames until the condition holds, or fails after the given real seconds.
	/// </summary>
	protected static void FramesUntil(Func<bool> condition, double seconds = 10)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			Assert.True(DateTime.UtcNow < end, "timed out");
			PlayerLoop.Step(0.02f);
			System.Threading.Thread.Sleep(1);
		}
	}

	protected static T Field<T>(object target, string name)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			System.Reflection.FieldInfo field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
			if (field != null)
			{
				return (T)field.GetValue(target);
			}
		}
		throw new ArgumentException(name);
	}
}
