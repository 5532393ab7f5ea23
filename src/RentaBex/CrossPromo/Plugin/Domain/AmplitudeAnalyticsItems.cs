/*
 * Defines one analytics event per class, each a typed view over the header dictionary handed to
 * the base AnalyticsItem. Each constructor sets the event name in MetricName and appends to
 * EventHeaders the keys that form the event's own properties. Each property then reads or writes
 * one of those same keys in Headers, so the list and the properties stay in step only if both are
 * edited together. Several classes use the same keys, such as launch_method, match_session_id,
 * mode and time_active_sec.
 */
using System;
using System.Collections.Generic;

namespace RentaBex.CrossPromo.Plugin.Domain
{
	public class AnalyticsObject_AppBoot : AnalyticsItem
	{
		public AnalyticsObject_AppBoot(Dictionary<string, object> headers) : base(headers)
		{
			MetricName = "app_boot";
			EventHeaders.Add("launch_method");
		}

		/// <summary>
		/// Stored under launch_method, the same key StartGame uses for LaunchMethod.
		/// </summary>
		public string BootMethod
		{
			// String getters use as, so a stored value of another type reads as null instead of
			// throwing.
			get { return Headers["launch_method"] as string; }
			set { Headers["launch_method"] = value; }
		}
	}

	public class AnalyticsObject_SettingChange : AnalyticsItem
	{
		public AnalyticsObject_SettingChange(Dictionary<string, object> headers) : base(headers)
		{
			MetricName = "setting_change";
			EventHeaders.Add("setting");
			EventHeaders.Add("value_old");
			EventHeaders.Add("value_new");
		}

		public string Setting
		{
			get { return Headers["setting"] as string; }
			set { Headers["setting"] = value; }
		}

		public string OldValue
		{
			get { return Headers["value_old"] as string; }
			set { Headers["value_old"] = value; }
		}

		public string NewValue
		{
			get { return Headers["value_new"] as string; }
			set { Headers["value_new"] = value; }
		}
	}

	public class AnalyticsObject_CreateNordadexAccount : AnalyticsItem
	{
		public AnalyticsObject_CreateNordadexAccount(Dictionary<string, object> headers) : base(headers)
		{
			MetricName = "create_nordadexnet_account";
			EventHeaders.Add("is_email_opt_in");
			EventHeaders.Add("signup_path");
		}

		/// <summary>
		/// Both values are kept as strings, so an opt-in flag is sent as whatever text the caller
		/// sets rather than as a bool.
		/// </summary>
		public string EmailOptIn
		{
			get { return Headers["is_email_opt_in"] as string; }
			set { Headers["is_email_opt_in"] = value; }
		}
		public string SignupPath
		{
			get { return Headers["signup_path"] as string; }
			set { Headers["signup_path"] = value; }
		}
	}

	public class AnalyticsObject_ShopStart : AnalyticsItem
	{
		public AnalyticsObject_ShopStart(Dictionary<string, object> headers) : base(headers)
		{
			// shop_session_id is shared with ShopStop, so the same id value links a shop start to
			// its stop.
			MetricName = "shop_start";
			EventHeaders.Add("shop_session_id");
			EventHeaders.Add("entry_point");
		}

		public string SessionID
		{
			get { return Headers["shop_session_id"] as string; }
			set { Headers["shop_session_id"] = value; }
		}

		public string EntryPoint
		{
			get { return Headers["entry_point"] as string; }
			set { Headers["entry_point"] = value; }
		}
	}

	public class AnalyticsObject_ShopStop : AnalyticsItem
	{
		public AnalyticsObject_ShopStop(Dictionary<string, object> headers): base(headers)
		{
			MetricName = "shop_stop";
			EventHeaders.Add("shop_session_id");
			EventHeaders.Add("did_purchase");
			EventHeaders.Add("time_active_sec");
		}

		public string SessionID
		{
			get { return Headers["shop_session_id"] as string; }
			set { Headers["shop_session_id"] = value; }
		}

		/// <summary>
		/// Value-type getters unbox with a cast, which succeeds only when the stored object is
		/// exactly that type; a null or, say, a boxed double here makes the getter throw.
		/// </summary>
		public bool DidPurchase
		{
			get { return (bool)Headers["did_purchase"]; }
			set { Headers["did_purchase"] = value; }
		}

		public float ActiveTime
		{
			get { return (float)Headers["time_active_sec"]; }
			// Rounds to three decimals through double and back, so 12.34567 is stored as 12.346;
			// since the setter always stores a float, the float getter can unbox it.
			set { Headers["time_active_sec"] = (float)Math.Round(value, 3); }
		}
	}

	public class AnalyticsObject_StartGame : AnalyticsItem
	{
		/// <summary>
		/// The keys listed here become the start event's properties; the getters further down
		/// depend on each having been set first.
		/// </summary>
		public AnalyticsObject_StartGame(Dictionary<string, object> headers) : base(headers)
		{
			MetricName = "start_game";
			EventHeaders.Add("match_session_id");
			EventHeaders.Add("player_count_human");
			EventHeaders.Add("player_count_ai");
			EventHeaders.Add("launch_method");
			EventHeaders.Add("is_online");
			EventHeaders.Add("is_private");
			EventHeaders.Add("is_tutorial");
			EventHeaders.Add("mode");
			EventHeaders.Add("ai_difficulty");
			EventHeaders.Add("dlc_active");
			EventHeaders.Add("nb_honor_points");
		}

		public string MatchId
		{
			get { return Headers["match_session_id"] as string; }
			set { Headers["match_session_id"] = value; }
		}

		/// <summary>
		/// Setting an int boxes it, and reading it back needs a boxed int, so counts must be set
		/// through this property or stored as int.
		/// </summary>
		public int HumanCount
		{
			get { return (int)Headers["player_count_human"]; }
			set { Headers["player_count_human"] = value; }
		}

		public int AICount
		{
			get { return (int)Headers["player_count_ai"]; }
			set { Headers["player_count_ai"] = value; }
		}

		public string LaunchMethod
		{
			get { return Headers["launch_method"] as string; }
			set { Headers["launch_method"] = value; }
		}

		public bool bIsOnline
		{
			get { return (bool)Headers["is_online"]; }
			set { Headers["is_online"] = value; }
		}

		public bool bIsPrivate
		{
			get { return (bool)Headers["is_private"]; }
			set { Headers["is_private"] = value; }
		}

		public bool bIsTutorial
		{
			get { return (bool)Headers["is_tutorial"]; }
			set { Headers["is_tutorial"] = value; }
		}

		/// <summary>
		/// Stored under the mode key.
		/// </summary>
		public string GameType
		{
			get { return Headers["mode"] as string; }
			set { Headers["mode"] = value; }
		}

		public string AIDifficulty
		{
			get { return Headers["ai_difficulty"] as string; }
			set { Headers["ai_difficulty"] = value; }
		}

		/// <summary>
		/// Reads and writes the dlc_active key, as a string.
		/// </summary>
		public string MatchType
		{
			get { return Headers["dlc_active"] as string; }
			set { Headers["dlc_active"] = value; }
		}

		public int ExtraHonor
		{
			get { return (int)Headers["nb_honor_points"]; }
			set { Headers["nb_honor_points"] = value; }
		}
	}

	public class AnalyticsObject_StopGame : AnalyticsItem
	{
		/// <summary>
		/// Uses the same key names as StartGame for the fields both events carry, so a stop event
		/// for a match can be matched to its start by match_session_id, mode and ai_difficulty.
		/// </summary>
		public AnalyticsObject_StopGame(Dictionary<string, object> headers): base(headers)
		{
			MetricName = "stop_game";
			EventHeaders.Add("match_session_id");
			EventHeaders.Add("player_count_human");
			EventHeaders.Add("player_count_ai");
			EventHeaders.Add("time_active_sec");
			EventHeaders.Add("end_reason");
			EventHeaders.Add("player_result");
			EventHeaders.Add("is_online");
			EventHeaders.Add("mode");
			EventHeaders.Add("turn_count");
			EventHeaders.Add("ai_difficulty");
			EventHeaders.Add("dlc_active");
			EventHeaders.Add("nb_honor_points");
			EventHeaders.Add("player_score");
			EventHeaders.Add("is_tutorial");
		}

		public string MatchId
		{
			get { return Headers["match_session_id"] as string; }
			set { Headers["match_session_id"] = value; }
		}

		public float ActiveTime
		{
			get { return (float)Headers["time_active_sec"]; }
			// Same three-decimal rounding as ShopStop.ActiveTime.
			set { Headers["time_active_sec"] = (float)Math.Round(value, 3); }
		}

		public int HumanCount
		{
			get { return (int)Headers["player_count_human"]; }
			set { Headers["player_count_human"] = value; }
		}

		public int AICount
		{
			get { return (int)Headers["player_count_ai"]; }
			set { Headers["player_count_ai"] = value; }
		}

		public string EndMethod
		{
			get { return Headers["end_reason"] as string; }
			set { Headers["end_reason"] = value; }
		}

		public string PlayerResult
		{
			get { return Headers["player_result"] as string; }
			set { Headers["player_result"] = value; }
		}

		public bool bIsOnline
		{
			get { return (bool)Headers["is_online"]; }
			set { Headers["is_online"] = value; }
		}

		public string GameType
		{
			get { return Headers["mode"] as string; }
			set { Headers["mode"] = value; }
		}

		/// <summary>
		/// Stored under turn_count as a boxed int.
		/// </summary>
		public int Turn
		{
			get { return (int)Headers["turn_count"]; }
			set { Headers["turn_count"] = value; }
		}

		public string AIDifficulty
		{
			get { return Headers["ai_difficulty"] as string; }
			set { Headers["ai_difficulty"] = value; }
		}

		public string MatchType
		{
			get { return Headers["dlc_active"] as string; }
			set { Headers["dlc_active"] = value; }
		}

		public int ExtraHonor
		{
			get { return (int)Headers["nb_honor_points"]; }
			set { Headers["nb_honor_points"] = value; }
		}

		// Game Score at the end of the game
		public int Score
		{
			get { return (int)Headers["player_score"]; }
			set { Headers["player_score"] = value; }
		}

		public bool bIsTutorial
		{
			get { return (bool)Headers["is_tutorial"]; }
			set { Headers["is_tutorial"] = value; }
		}
	}

	public class AnalyticsObject_TutorialStep : AnalyticsItem
	{
		/// <summary>
		/// The five keys describe one tutorial step: its id, its position in the sequence, its
		/// status, the time spent and whether the tutorial is complete.
		/// </summary>
		public AnalyticsObject_TutorialStep(Dictionary<string, object> headers) : base(headers)
		{
			MetricName = "tutorial_step";
			EventHeaders.Add("step_id");
			EventHeaders.Add("step_sequence_number");
			EventHeaders.Add("step_status");
			EventHeaders.Add("time_on_step");
			EventHeaders.Add("is_tuto_complete");
		}

		public string StepName
		{
			get { return Headers["step_id"] as string; }
			set { Headers["step_id"] = value; }
		}

		public int StepNumber
		{
			get { return (int)Headers["step_sequence_number"]; }
			set { Headers["step_sequence_number"] = value; }
		}

		public string StepStatus
		{
			get { return Headers["step_status"] as string; }
			set { Headers["step_status"] = value; }
		}

		/// <summary>
		/// Kept as a string, unlike the float time_active_sec elsewhere, so the caller chooses how
		/// the time is formatted.
		/// </summary>
		public string StepTime
		{
			get { return Headers["time_on_step"] as string; }
			set { Headers["time_on_step"] = value; }
		}

		/// <summary>
		/// Unboxes a bool, so is_tuto_complete must be set before this is read.
		/// </summary>
		public bool HasCompleted
		{
			get { return (bool)Headers["is_tuto_complete"]; }
			set { Headers["is_tuto_complete"] = value; }
		}
	}
}
