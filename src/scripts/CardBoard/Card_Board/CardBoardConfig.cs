/*
 * Holds serializable level settings: per-level card counts, the task goals a level can set, three
 * star score thresholds and a score-calculation flag. GetLevel finds a level entry by name, and
 * when none matches it creates one, so lookups can grow Levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class CardBoardInfo {
	public string Level;
	public int Cards;
}


[System.Serializable]
public class CardBoardTasks {
	public bool NoErrors;
	public int MinScore;
	public int CardsInARow;
	public int CardsInARowAscending;
	public int CardsInARowDescending;
	public bool ClearAllCards = true;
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
}


[System.Serializable]
public class CardBoardConfig {
	public int Level = -1;
	public CardBoardTasks Tasks = new CardBoardTasks();
	public List<CardBoardInfo> Levels = new List<CardBoardInfo>();
	public int TotalCards;
	public int Score1Star;
	public int Score2Star;
	public int Score3Star;
	public bool CanCalculateScore = true;

	/// <summary>
	/// Linear search by exact string match that returns the first hit, so a duplicate name hides
	/// later entries. A missing name is appended with Cards left at 0, and the appended entry
	/// itself is returned for the caller to fill in.
	/// </summary>
	public CardBoardInfo GetLevel(string _LevelName) {
		foreach(CardBoardInfo _Info in Levels) {
			if (_Info.Level == _LevelName) {
				return _Info;
			}
		}
		CardBoardInfo _NewInfo = new CardBoardInfo();
		_NewInfo.Level = _LevelName;
		Levels.Add(_NewInfo);
		return _NewInfo;
	}

}
