/// <summary>
/// Defines ushort codes for the choices a player can make, with no behaviour of its own. Each hint
/// is 0xA000 plus a small offset, and related actions share a block of sixteen values: for example,
/// the 0xA04x block holds the defeat actions and the 0xA06x block the banish actions. The ID_OFFSET
/// constants at the end sit outside that range.
/// </summary>
public class SelectionHint
{
    /// <summary>
    /// NONE is the base of every hint code, so every hint lies between 0xA000 and 0xA0FF.
    /// </summary>
    public const ushort NONE = 0xA000;

    public const ushort END_TURN = 0xA001;
    public const ushort CANCEL = 0xA002;

    public const ushort PLAY_CARD = 0xA010;
    public const ushort PLAY_CONSTRUCT = 0xA011;
    public const ushort PLAY_ENTIRE_HAND = 0xA015;

    /// <summary>
    /// The 0xA02x block mixes acquire variants with treasure moves, so a hint from this block is
    /// not always an acquire.
    /// </summary>
    public const ushort ACQUIRE_CARD = 0xA020;
    public const ushort ACQUIRE_CARD_TO_DISCARD = 0xA021;
    public const ushort ACQUIRE_CARD_TO_DECK = 0xA022;
    public const ushort ACQUIRE_CARD_INTO_PLAY = 0xA023;
    public const ushort ACQUIRE_CARD_TO_HAND = 0xA024;
    public const ushort ACQUIRE_CARD_FROM_VOID = 0xA025;
    public const ushort ACQUIRE_CARD_FROM_VOID_TO_DECK = 0xA026;
    public const ushort ACQUIRE_CARD_FROM_VOID_INTO_PLAY = 0xA027;
    public const ushort ACQUIRE_CARD_FROM_VOID_TO_HAND = 0xA028;
    public const ushort ACQUIRE_TEMPLE = 0xA029;
    public const ushort MOVE_TREASURE_FROM_CENTER_ROW = 0xA02A;
    public const ushort MOVE_TREASURE_TO_CENTER_ROW = 0xA02B;
    public const ushort ACQUIRE_PORTAL = 0xA02D;
    public const ushort ACQUIRE_VISION = 0xA02E;
    public const ushort ACQUIRE_VISION_ONGOING = 0xA02F;
    /// <summary>
    /// These codes move cards between zones rather than acquiring them, even though their values
    /// follow straight on from the 0xA02x block.
    /// </summary>
    public const ushort PUT_DISCARD_IN_HAND = 0xA030;
    public const ushort PUT_DISCARD_ON_DECK = 0xA031;
    public const ushort PUT_REVEALED_CARD_ON_DECK = 0xA032;
    public const ushort PUT_REVEALED_CARD_IN_DISCARD = 0xA033;
    public const ushort PUT_CARD_UNDER_CONSTRUCT = 0xA034;
    public const ushort DRAW_CARD = 0xA035;
    public const ushort PUT_CARD_ON_PORTAL_DECK = 0xA036;
    public const ushort TAKE_DISCARD_FROM_OPPONENT = 0xA037;
    public const ushort PUT_VOID_CARD_ON_PORTAL_DECK = 0xA038;

    public const ushort DEFEAT_MONSTER = 0xA040;
    public const ushort DEFEAT_CULTIST = 0xA041;
    public const ushort DEFEAT_MONSTER_IN_VOID = 0xA042;
    public const ushort DEFEAT_MONSTER_TO_DISCARD = 0xA043;
    public const ushort DEFEAT_MONSTER_IN_VOID_TO_DISCARD = 0xA044;
    public const ushort DEFEAT_TROPHY_MONSTER = 0xA045;
    public const ushort DEFEAT_HERO_WITH_POWER = 0xA046;
    public const ushort DEFEAT_MONSTER_INTO_PLAY = 0xA047;
    public const ushort DEFEAT_MONSTER_IN_VOID_INTO_PLAY = 0xA048;
    public const ushort DEFEAT_MONSTER_TO_PORTAL_DECK = 0xA049;

    public const ushort DISCARD_CARD_FROM_HAND = 0xA050;
    public const ushort DISCARD_CONSTRUCT_FROM_PLAY = 0xA051;
    public const ushort DISCARD_ALL_OTHER_CONSTRUCT = 0xA052;
    public const ushort DISCARD_ALL_CONSTRUCTS = 0xA053;
    public const ushort RETURN_CONSTRUCT_TO_HAND = 0xA054;
    public const ushort PREVENT_DESTROY_CONSTRUCT = 0xA055;
    public const ushort DISCARD_CONSTRUCT_FROM_OPP = 0xA056;
    public const ushort ACQUIRE_CONSTRUCT_FROM_OPP = 0xA057;
    public const ushort DISCARD_CARD_TO_PLAYER = 0xA058;
    public const ushort DISCARD_MONSTER = 0xA059;
    public const ushort DISCARD_MONSTER_IN_VOID = 0xA05A;
    public const ushort DISCARD_CARD_ONTO_DECK = 0xA05D;

    public const ushort BANISH_CARD = 0xA060;
    /// <summary>
    /// ANDing a banish code with this mask clears its low nibble. For example, 0xA063 &amp; 0xFFF0
    /// = 0xA060 = BANISH_CARD, so one comparison matches the base code and all four source
    /// variants. Only codes from 0xA060 to 0xA06F reduce to BANISH_CARD this way.
    /// </summary>
    public const ushort BANISH_CARD_MASK = 0xFFF0;
    public const ushort BANISH_CARD_FROM_HAND = 0xA061;
    public const ushort BANISH_CARD_FROM_DISCARD = 0xA062;
    public const ushort BANISH_CARD_FROM_CENTER = 0xA063;
    public const ushort BANISH_CARD_FROM_DECK = 0xA064;

    public const ushort USE_CONSTRUCT = 0xA070;
    public const ushort USE_TROPHY = 0xA071;

    public const ushort CHOOSE_EFFECT = 0xA080;
    public const ushort COPY_EFFECT = 0xA081;
    public const ushort COPY_LIFEBOUND_FROM_LIST = 0xA082;

    /// <summary>
    /// The four factions take consecutive values, so subtracting 0xA090 gives 0 to 3 in the order
    /// listed here.
    /// </summary>
    public const ushort CHOOSE_FACTION_ENLIGHTENED = 0xA090;
    public const ushort CHOOSE_FACTION_LIFEBOUND = 0xA091;
    public const ushort CHOOSE_FACTION_MECHANA = 0xA092;
    public const ushort CHOOSE_FACTION_VOID = 0xA093;

    public const ushort PAY_RESOURCE_COST = 0xA0C0;

    public const ushort SELECT_DREAMSCAPE_CARD = 0xA0D0;
    public const ushort ADD_CARD_TO_DREAMSCAPE = 0xA0D1;
    public const ushort TAKE_PLAYER_INSIGHT = 0xA0D2;

    /// <summary>
    /// The bid and pass codes are adjacent values, so together they make up the full answer to an
    /// insight auction.
    /// </summary>
    public const ushort AUCTION_INSIGHT_BID = 0xA0D3;
    public const ushort AUCTION_INSIGHT_PASS = 0xA0D4;

    public const ushort PAY_FOR_DELIRIUM_DIE = 0xA0D5;
    public const ushort ROLL_DELIRIUM_ROLL = 0xA0D6;

    public const ushort TAKE_PLAYER_HONOR = 0xA0E0;
    public const ushort NAME_CARD_FROM_DECK = 0xA0E1;

    /// <summary>
    /// The rune count equals the code minus 0xA0E1. For example, 0xA0E4 - 0xA0E1 = 3, which is
    /// CONVERT_3_RUNE_TO_HONOR.
    /// </summary>
    public const ushort CONVERT_1_RUNE_TO_HONOR = 0xA0E2;
    public const ushort CONVERT_2_RUNE_TO_HONOR = 0xA0E3;
    public const ushort CONVERT_3_RUNE_TO_HONOR = 0xA0E4;
    public const ushort CONVERT_4_RUNE_TO_HONOR = 0xA0E5;
    public const ushort CONVERT_5_RUNE_TO_HONOR = 0xA0E6;

    public const ushort YES = 0xA0F0;   
    public const ushort NO = 0xA0F1;

    /// <summary>
    /// Each of these offsets starts its own block of 0x1000 values. Adding an id below 0x1000 keeps
    /// the result inside that block: for example, 0x4000 + 0x2A = 0x402A. ID_OFFSET_FILTER at
    /// 0xF000 lies above every hint code, so filtered ids cannot overlap the 0xA0xx hint range.
    /// </summary>
    public const ushort ID_OFFSET_PLAYER_OWNED_CARD = 0x4000;
    public const ushort ID_OFFSET_RESOLVE_FATE_CARD = 0x5000;
    public const ushort ID_OFFSET_PLAYED_CARD_COPY = 0x7000;
    public const ushort ID_OFFSET_FILTER = 0xf000;
}
