/*
 * Captures and rebuilds card board layouts, reading and writing the shared CardBoard.instance,
 * SelectionArea.instance and Main.main. GetSaveData and GetPresetData write each card's local
 * transform into its CardSave and collect the saves. Only Mesa is serialized, because Deck and
 * DeckVirado are NonSerialized. FinishLoading recreates the table from Mesa, re-rolls eligible
 * table cards in FazShuffle and, when resetDeck is set, builds the deck from the pairs left over.
 * FinishLoadingPreset moves existing deck cards onto the table instead of creating new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using UnityEngine.SceneManagement;


[System.Serializable]
public class CardBoardSave {
	public int Background = -1;
	public List<CardSave> Mesa = new List<CardSave>();
	[NonSerialized]
	public List<CardSave> Deck = new List<CardSave>();
	[NonSerialized]
	public List<CardSave> DeckVirado = new List<CardSave>();

	/// <summary>
	/// The lists are appended to, not cleared, so calling this twice on one object records each
	/// card twice.
	/// </summary>
	public void GetSaveData() {
		Background = CardBoard.instance.Background;
		foreach(Card _Card in CardBoard.instance.Deck) {
			_Card.Info.Position = _Card.transform.localPosition;
			_Card.Info.Rotation = _Card.transform.localEulerAngles;
			Deck.Add(_Card.Info);
		}
		foreach(Card _Card in CardBoard.instance.Mesa) {
			_Card.Info.Position = _Card.transform.localPosition;
			_Card.Info.Rotation = _Card.transform.localEulerAngles;
			Mesa.Add(_Card.Info);
		}
		foreach (Card _Card in CardBoard.instance.DeckVirado) {
			_Card.Info.Position = _Card.transform.localPosition;
			_Card.Info.Rotation = _Card.transform.localEulerAngles;
			DeckVirado.Add(_Card.Info);
		}
	}

	public void GetPresetData() {
		foreach(Card _Card in SelectionArea.instance.CardsInSelection) {
			_Card.Info.Position = _Card.transform.localPosition;
			_Card.Info.Rotation = _Card.transform.localEulerAngles;
			Mesa.Add(_Card.Info);
		}
	}

	/// <summary>
	/// Order matters: the board is cleared first, then table cards are created and re-rolled, and
	/// only then is the deck built, so the deck's contents depend on the re-rolled table.
	/// </summary>
	public void FinishLoading(bool resetDeck = true) {
		CardBoard.instance.Background = Background;
		CardBoard.instance.RemoveAllCards(resetDeck);

		foreach(CardSave _Card in Mesa) {
			// While a level is being played, an already collected special card becomes a plain
			// card with a random suit (0–3) and rank (1–13, since the int upper bound is
			// exclusive), and the CardSave in Mesa is changed too.
			if (GameUtils.IsSpecialCard(_Card.CardType) &&
				Level.instance && Level.instance.Playing &&
				Main.main.Player.SaveData.AlreadyCollectedSpecialCard(_Card)) {
				_Card.CardType = CardType.Card;
				_Card.CardSuit = (Naipe)UnityEngine.Random.Range(0, 4);
				_Card.CardNumber =UnityEngine.Random.Range(1, 14);
			}
			Card _Instance = CardBoard.instance.AddCard(CardPosition.Table, _Card.CardType, _Card.CardNumber, _Card.CardSuit, _Card.Flipped,
				_Card.Obstacle, _Card.FixedCard, _Card.CharInCard);
			_Instance.transform.localPosition = _Card.Position;
			_Instance.transform.localEulerAngles = _Card.Rotation;
			if (GameUtils.IsSpecialCardOrCoinCard(_Card.CardType)) {
				_Instance.AlreadyWasCollectedBefore = Main.main.Player.SaveData.AlreadyCollectedSpecialCard(_Card);
			}
		}
		FazShuffle(resetDeck);
		if (resetDeck) {
			// Adds each of the 52 rank/suit pairs that no table card holds; for example, with 10
			// distinct pairs on the table, 42 cards go to the deck.
			for(int _Num = 1; _Num <= 13; _Num++) {
				for(Naipe _Naipe = Naipe.Club; _Naipe <= Naipe.Spade; _Naipe++) {
					bool _AlreadyHasCard = false;
					foreach(Card _Card in CardBoard.instance.Mesa) {
						if (_Card.CardNumber == _Num && _Card.CardSuit == _Naipe) {
							_AlreadyHasCard = true;
						}
					}
					if (!_AlreadyHasCard) {
						CardBoard.instance.AddCard(CardPosition.Deck, CardType.Card, _Num, _Naipe);
					}
				}
			}
			// In the scene named "level", random deck cards are despawned to the "level" pool, or
			// random cards that may repeat pairs are added, until exactly 25 remain; with 42
			// cards, 17 are removed.
			if (SceneManager.GetActiveScene().name == "level") {
				while(CardBoard.instance.Deck.Count > 25) {
					int _I = UnityEngine.Random.Range(0, CardBoard.instance.Deck.Count);
					Card _Card = CardBoard.instance.Deck[_I];
					CardBoard.instance.Deck.Remove(_Card);
					PoolManager.Pools["level"].Despawn(_Card.transform);
				}
				while(CardBoard.instance.Deck.Count < 25) {
					Naipe _Naipe = Naipe.Club;
					// Range(1, 5) gives 1–4: 1 keeps Club, and 2, 3 and 4 become Diamond, Heart
					// and Spade.
					int _Rand = UnityEngine.Random.Range(1, 5);
					if (_Rand == 2) {
						_Naipe = Naipe.Diamond;
					}
					if (_Rand == 3) {
						_Naipe = Naipe.Heart;
					}
					if (_Rand == 4) {
						_Naipe = Naipe.Spade;
					}
					CardBoard.instance.AddCard(CardPosition.Deck, CardType.Card, UnityEngine.Random.Range(1, 14), _Naipe);
				}
			}
			GameUtils.Shuffle<CardSave>(Deck);
			CardBoard.instance.AlignCardsDeck(false);
		}
	}

	/// <summary>
	/// Gives each plain, non-fixed table card with no obstacle or one of the listed obstacles a new
	/// random suit and rank, retrying until no other table card shares that pair. Cards with
	/// CardNumber -1 keep their values. The loop ends only once a free pair is drawn.
	/// </summary>
	private void FazShuffle(bool resetDeck) {
		foreach (Card _Card in CardBoard.instance.Mesa) {
			if (_Card.Info.CardType == CardType.Card && !_Card.Info.FixedCard && 
				(_Card.Info.Obstacle == "" 
				|| _Card.Info.Obstacle == "lock" 
				|| _Card.Info.Obstacle == "water"
				|| _Card.Info.Obstacle == "fire"
				|| _Card.Info.Obstacle == "root"
				|| _Card.Info.Obstacle == "rock_2")) {
				if (_Card.CardNumber == -1) {
					continue;
				}
				bool _AlreadyHasCard = true;
				while(_AlreadyHasCard) {
					_Card.CardSuit = (Naipe)UnityEngine.Random.Range(0, 4);
					_Card.CardNumber = UnityEngine.Random.Range(1, 14);
					_AlreadyHasCard = false;
					foreach(Card _Card2 in CardBoard.instance.Mesa) {
						if (_Card2 != _Card && _Card2.CardSuit == _Card.CardSuit && _Card2.CardNumber == _Card.CardNumber) {
							_AlreadyHasCard = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the current selection to the deck in reverse order, then moves one card from the end
	/// of the deck to the table for each saved entry, using the saved transform but keeping the
	/// card's own rank and suit. The deck must hold at least Mesa.Count cards.
	/// </summary>
	public void FinishLoadingPreset() {
		for(int _I = SelectionArea.instance.CardsInSelection.Count - 1; _I >= 0; _I--) {
			SelectionArea.instance.CardsInSelection[_I].MoveBackToDeck();
		}
		SelectionArea.instance.CardsInSelection.Clear();
		foreach(CardSave _Card in Mesa) {
			Card _Instance = CardBoard.instance.Deck[CardBoard.instance.Deck.Count - 1];
			CardBoard.instance.Mesa.Add(_Instance);
			CardBoard.instance.Deck.Remove(_Instance);
			_Instance.CardPosition = CardPosition.Table;
			_Instance.transform.localPosition = _Card.Position;
			_Instance.transform.localEulerAngles = _Card.Rotation;
			SelectionArea.instance.CardsInSelection.Add(_Instance);
		}
	}

	/// <summary>
	/// Places one power-up card per saved power-up at the next free power-up slot; FixedCard and
	/// CharInCard are not passed on.
	/// </summary>
	public void RecreatePlayerPowerUps() {
		foreach(CardSave _Card in Main.main.Player.SaveData.PowerUps) {
			Card _Instance = CardBoard.instance.AddCard(CardPosition.DeckPowerUps, _Card.CardType, _Card.CardNumber, 
				_Card.CardSuit, _Card.Flipped, _Card.Obstacle);
			_Instance.transform.position = CardBoard.instance.DeckPowerUpsFreePosition();
		}
	}

}
