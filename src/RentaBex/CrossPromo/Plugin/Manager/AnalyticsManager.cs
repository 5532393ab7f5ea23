/*
 * Sends the game's analytics through AmplitudeWrapper: Awake publishes the instance and Start
 * initialises the wrapper with the serialized key and the device id, so Start must have run before
 * any event is logged. StartGameEvent copies its arguments into a start-game item and logs that
 * item's name, headers and event headers. GenerateAnalyticsStringFromFlags turns the purchase bit
 * flags back into package ids.
 */
using System.Collections.Generic;
using RentaBex.CrossPromo.Plugin.Domain;
using UnityEngine;

namespace RentaBex.CrossPromo.Plugin.Manager
{
	/// <summary>
	/// Logs the game's analytics events through AmplitudeWrapper, under the scene's API key.
	/// </summary>
	public class AnalyticsManager : MonoBehaviour
	{
		public static AnalyticsManager instance;

		[SerializeField]
		private string m_ApiKey;

		private string m_CurrentScreen;
		private string m_CurrentScreenSource;

		private void Awake()
		{
			instance = this;
		}

		private void Start()
		{
			AmplitudeWrapper.Instance.init(m_ApiKey);
			AmplitudeWrapper.Instance.SetDeviceID(SystemInfo.deviceUniqueIdentifier);
		}

		public void StartGameEvent(string gameSessionId, int humanCount, int aiCount, string launchMethod, bool isOnline, string mode, string flags, string aiDifficulty)
		{
			AnalyticsObject_StartGame item = new AnalyticsObject_StartGame(null);
			item.MatchId = gameSessionId;
			item.HumanCount = humanCount;
			item.AICount = aiCount;
			item.LaunchMethod = launchMethod;
			item.bIsOnline = isOnline;
			item.GameType = mode;
			item.MatchType = flags;
			item.AIDifficulty = aiDifficulty;
			AmplitudeWrapper.Instance.logEvent(item.MetricName, item.Headers, item.EventHeaders);
		}

		public void SetCurrentScreen(string screen, string source)
		{
			m_CurrentScreen = screen;
			m_CurrentScreenSource = source;
		}

		/// <summary>
		/// The package IDs of the set bits, comma-joined, by InAppPurchaseWrapper's table.
		/// </summary>
		public static string GenerateAnalyticsStringFromFlags(uint setFlags, uint promoFlags)
		{
			// Card sets come before promo packs; for setFlags 5 (bits 0 and 2) and promoFlags 1
			// the result is the first and third card-set ids, then the first promo id, joined by
			// commas. No set bits give an empty string.
			List<string> packages = new List<string>();
			AddPackageIDs(packages, setFlags, InAppPurchaseWrapper.k_CardSetPackageIDs);
			AddPackageIDs(packages, promoFlags, InAppPurchaseWrapper.k_PromoPackIDs);
			return string.Join(",", packages);
		}

		private static void AddPackageIDs(List<string> packages, uint flags, string[] packageIDs)
		{
			for (int i = 0; i < packageIDs.Length; ++i)
			{
				// Bits at or past the table's length are never tested, so they add nothing.
				if ((flags & (1u << i)) != 0)
				{
					packages.Add(packageIDs[i]);
				}
			}
		}
	}
}
