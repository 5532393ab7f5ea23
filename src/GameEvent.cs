/*
 * Describes the rules library's events: two uint enums give the event type ids, a third lists the
 * action codes, and each sequential struct mirrors one payload field for field, so field order and
 * width must match the library's layout exactly.
 */
using System.Runtime.InteropServices;

/// <summary>
/// The rules library's game events: their type ids (one id space for both enums) and the
/// sequential structs that the handlers read out of the event buffer.
/// </summary>
public class GameEvent
{
	/// <summary>
	/// Cast to uint these are the keys GameEventBuffer.RegisterEventHandler files handlers under;
	/// Type carries on at 5, so no id in the two enums is shared.
	/// </summary>
	public enum EVENT_TYPE : uint
	{
		OutputEventAnimationCard = 1,
		OutputEventAnimationResource = 2,
		OutputEventAnimationDeliriumDie = 3,
		DeliriumResult = 4
	}

	public enum Type : uint
	{
		PlayerSelectedOption = 5,
		ResetPlayerDiscardPile = 6,
		DefeatMonster = 7,
		AcquireCard = 8,
		AscensionActionEvent = 9
	}

	/// <summary>
	/// No explicit values: PlayedDay is 0 and each next name is one more, so inserting or
	/// reordering a name changes every later code read from ActionEvent.action_event_type.
	/// </summary>
	public enum ActionEventType
	{
		PlayedDay,
		PlayedNight,
		GainReputation,
		AcquiredChampion,
		DefeatedHero,
		AcquiredPortal,
		RallyActionEffect,
		EnergizedConstruct,
		MovedEnergyCard,
		PlayLeprechaun,
		AcquireEmpowerTemple,
		InfestMonster,
		PlayMonsterFromHand,
		CellBlockE,
		PrimeDirective,
		ThicketFamiliar,
		YukTribeOutcast,
		GainControlOfNeutralTemple,
		GainControlOfOppTemple,
		UseTempleEffect,
		SerenityAction,
		EchoAction,
		JubliantMonk,
		FistOfDragon,
		ShuffleSelfBackIntoDeck,
		DiscardEntireDeck,
		AlosyanGuide,
		Delirium,
		DeliriumInitialRoll,
		DeliriumRerollMother,
		DeliriumRerollCrown,
		DeliriumRerollFlame,
		DeliriumRerollGate,
		DeliriumRerollStar,
		Recur,
		InsightAuction
	}

	/// <summary>
	/// Eight uints with no padding between them make a 32-byte payload.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct OutputEventAnimationCard
	{
		public uint card_instance_id;
		public uint animation_source_location;
		public uint animation_source_instance_id;
		public uint animation_destination_location;
		public uint animation_destination_instance_id;
		public uint animation_event_hint;
		public uint animation_extra_data;
		public uint effect_type;
	}

	/// <summary>
	/// Seven uints, so a 28-byte payload; the field order differs from the card event's, with the
	/// type and extra data first.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct OutputEventAnimationResource
	{
		public uint animation_type;
		public uint extra_data;
		public uint animation_source_location;
		public uint animation_source_instance_id;
		public uint animation_destination_location;
		public uint animation_destination_instance_id;
		public uint animation_card_instance_id;
	}

	/// <summary>
	/// Seven uints, 28 bytes, laid out like the card event minus its trailing effect_type.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct OutputEventAnimationDeliriumDie
	{
		public uint delirium_die_instance_id;
		public uint animation_source_location;
		public uint animation_source_instance_id;
		public uint animation_destination_location;
		public uint animation_destination_instance_id;
		public uint animation_event_hint;
		public uint animation_extra_data;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct DeliriumResult
	{
		public int player_instance_id;
		public int result;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PlayerSelectedOption
	{
		public int player_instance_id;
		public int selection_hint;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct ResetPlayerDiscardPile
	{
		public int player_instance_id;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct DefeatMonster
	{
		public int monster_instance_id;
		/// <summary>
		/// ByValTStr makes the string an inline buffer of 64 characters right after the id rather
		/// than a pointer, so the whole buffer is part of the struct's size.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string defeat_monster_audio;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct AcquireCard
	{
		public int acquire_card_instance_id;
		public int acquire_location;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct ActionEvent
	{
		/// <summary>
		/// Holds an ActionEventType code as a plain int.
		/// </summary>
		public int action_event_type;
		public int action_card_instance_id;
	}
}
