/// <summary>
/// What the game caches of the rules library's state; UiMode is the kind of choice a selection
/// hint carries.
/// </summary>
public class AscensionDataCache
{
	public enum UiMode
	{
		Confirm,
		Back,
		SelectCard,
		SelectCardsInCenterRow,
		SelectCardsFromArea,
		SelectHand,
		SelectHandAnyDestination,
		MoveCardToNumberLocator,
		EndTurn,
		TakeCardFromCenterRow,
		TakeCardFromBottomRow,
		SelectCardToTake,
		SelectCardToPlay,
		SelectActionCard,
		ActivateTemple,
		BanishCenterRow,
		BanishUniqueCenterRow,
		BanishBottomRow,
		BanishUniqueBottomRow
	}
}
