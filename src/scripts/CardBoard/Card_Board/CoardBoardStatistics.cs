/*
 * Tracks play statistics for a board: score, combo, streak counters matching the task goals,
 * pending special cards and mistakes. SetLastCard first copies CardBoard.instance.Stats into
 * StatsBeforeUndo, so that copy holds the values from before this card. It then advances or resets
 * every streak by comparing the card with LastCard. Finally it stores the card as LastCard for the
 * next call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class CoardBoardStatistics {
	[SerializeField]
	int _cardsCombo;
	public int MaxCombo;

	/// <summary>
	/// The setter keeps MaxCombo at the highest value ever assigned; lowering the combo leaves
	/// MaxCombo unchanged.
	/// </summary>
	public int CardsCombo {
		get {
			return _cardsCombo;
		}
		set {
			_cardsCombo = value;
			if (_cardsCombo > MaxCombo) {
				MaxCombo = _cardsCombo;
			}
		}
	}
	public int Score;
	public int TotalStars;
	public int TotalBoostersUsados;
	public int PlusCardsAnimating;

	public bool LevelCompleted;

	public int CardsInARow;
	public int CardsInARowAscending;
	public int CardsInARowDescending;
	public int ClubsInaRow;
	public int HeartsInaRow;
	public int SpadesInaRow;
	public int DiamondsInaRow;
	public int RedCardsInaRow;
	public int BlackCardsInaRow;
	public int NoClubsInaRow;
	public int NoHeartsInaRow;
	public int NoSpadesInaRow;
	public int NoDiamondsInaRow;
	public int NoFacedCardsInaRow;
	public int FacedCardsInaRow;
	public int AlterningColorsInaRow;

	public Card LastCard;

	public int MaxFirePower;

	public Card TemCardRocket;
	public Card TemCardTesla;
	public Card TemCardDynamite;

	public List<Card> TemCardKeyLock = new List<Card>();
	public List<Card> TemHammerRock = new List<Card>();
	public List<Card> TemVine = new List<Card>();
	public List<Card> WaterCards = new List<Card>();
	public List<Card> FireCards = new List<Card>();

	public int Mistakes;
	public bool NoMistakes;

	public void SetLastCard(Card card) {
		GameUtils.CopyAll<CoardBoardStatistics>(CardBoard.instance.Stats, CardBoard.instance.StatsBeforeUndo);
		// Counts every call, even one with a null card.
		CardsInARow++;
		// Ascending wraps from King to Ace: a 5 after a 4, or a 1 after a 13, increments. Any
		// other card, a null card or no previous card resets to 0, so the first rising pair gives
		// 1.
		if (card != null && LastCard != null && (card.CardNumber == LastCard.CardNumber + 1 
				|| (card.CardNumber == 1 && LastCard.CardNumber == 13))) {
			CardsInARowAscending++;
		} else {
			CardsInARowAscending = 0;
		}
		// Mirror of the ascending streak, with the wrap going from 1 back to 13.
		if (card != null && LastCard != null && (card.CardNumber == LastCard.CardNumber - 1 
			|| (card.CardNumber == 13 && LastCard.CardNumber == 1))) {
			CardsInARowDescending++;
		} else {
			CardsInARowDescending = 0;
		}
		// Each suit keeps a matching streak and a not-matching streak; a null card resets both.
		if (card != null && card.CardSuit == Naipe.Club) {
			ClubsInaRow++;
		} else {
			ClubsInaRow = 0;
		}
		if (card != null && card.CardSuit != Naipe.Club) {
			NoClubsInaRow++;
		} else {
			NoClubsInaRow = 0;
		}

		if (card != null && card.CardSuit == Naipe.Diamond) {
			DiamondsInaRow++;
		} else {
			DiamondsInaRow = 0;
		}
		if (card != null && card.CardSuit != Naipe.Diamond) {
			NoDiamondsInaRow++;
		} else {
			NoDiamondsInaRow = 0;
		}

		if (card != null && card.CardSuit == Naipe.Heart) {
			HeartsInaRow++;
		} else {
			HeartsInaRow = 0;
		}
		if (card != null && card.CardSuit != Naipe.Heart) {
			NoHeartsInaRow++;
		} else {
			NoHeartsInaRow = 0;
		}

		if (card != null && card.CardSuit == Naipe.Spade) {
			SpadesInaRow++;
		} else {
			SpadesInaRow = 0;
		}
		if (card != null && card.CardSuit != Naipe.Spade) {
			NoSpadesInaRow++;
		} else {
			NoSpadesInaRow = 0;
		}

		if (card != null && (card.CardSuit == Naipe.Club || card.CardSuit == Naipe.Spade)) {
			BlackCardsInaRow++;
		} else {
			BlackCardsInaRow = 0;
		}
		if (card != null && (card.CardSuit == Naipe.Diamond || card.CardSuit == Naipe.Heart)) {
			RedCardsInaRow++;
		} else {
			RedCardsInaRow = 0;
		}

		// Ranks above 10 (11–13) count as face cards, and 10 or lower count as non-face cards.
		if (card != null && card.CardNumber <= 10) {
			NoFacedCardsInaRow++;
		} else {
			NoFacedCardsInaRow = 0;
		}
		if (card != null && card.CardNumber > 10) {
			FacedCardsInaRow++;
		} else {
			FacedCardsInaRow = 0;
		}

		// Increments only when the colour switches from LastCard, black (Club, Spade) to red
		// (Diamond, Heart) or back; the same colour, a null card or no previous card resets the
		// streak.
		if (card != null && LastCard != null && (((card.CardSuit == Naipe.Club || card.CardSuit == Naipe.Spade)
			&& (LastCard.CardSuit == Naipe.Diamond || LastCard.CardSuit == Naipe.Heart)) || 
			((card.CardSuit == Naipe.Diamond || card.CardSuit == Naipe.Heart) 
				&& (LastCard.CardSuit == Naipe.Club || LastCard.CardSuit == Naipe.Spade)))) {
			AlterningColorsInaRow++;
		} else {
			AlterningColorsInaRow = 0;
		}

		// Assigned last so that every comparison above uses the previous card; a null card clears
		// it, which resets the next call's pair-based streaks.
		LastCard = card;
	}


}
