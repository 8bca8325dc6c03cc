/*
 * Drives the in-level booster bar as a singleton: Start loads each LevelBooster's save state, and
 * Update auto-scrolls the bar and handles a cheat key. When a booster is clicked, ShowUseInfo
 * opens a panel for it, stores it in ActiveBooster, collects the cards its effect would touch and
 * decides whether the use button shows. UseBooster then spends one charge, applies the effect and
 * calls Close. Close runs DelayedClose, which clears ActiveBooster and resets the CardBoard
 * power-up flags. UseBooster and NeedUseButton read ActiveBooster, so ShowUseInfo has to run
 * before them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelBoosters : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public ScrollRect ScrollRect;

	public Animator Animator;

	public List<LevelBooster> Boosters;
	public int Pos;

	public RectTransform btUse;
	public TextMeshProUGUI BoosterNameText;
	public TextMeshProUGUI BoosterInfoText;
	public Image BoosterImage;

	public CanvasGroup BoosterName;
	public TextMeshProUGUI BoosterNameLabel;

	/// <summary>
	/// Filled by ShowUseInfo for the active booster; UseBooster later acts on it for ColorSwitch
	/// and CardTwist.
	/// </summary>
	public List<Card> CardsBoosterWillAffect = new List<Card>();

	[Header("Runtime")]
	public float ShowNextTickCount = 0;
	public LevelBooster ActiveBooster;
	public float PlayingTickCount = 0;
	/// <summary>
	/// True while a DelayedClose coroutine is pending, so repeated Close calls do not queue more
	/// coroutines.
	/// </summary>
	private bool EsperandoFechar = false;
	/// <summary>
	/// Set once in Start; auto-scrolling only happens when at least four boosters are unlocked.
	/// </summary>
	public bool MoreThan3Unlocked = false;

	public bool MouseOver = false;

	public static LevelBoosters instance;

	/// <summary>
	/// Shuffled cannon candidates; in this class it decides whether the cannon's use button shows.
	/// </summary>
	private List<Card> CannonWillKill = new List<Card>();

	public void ShowInfo(LevelBooster booster)
	{
		BoosterName.gameObject.SetActive(true);

		// Completing any running fade first lets the alpha reset below start a fresh fade from
		// zero.
		BoosterName.DOKill(true);

		BoosterName.alpha = 0;

		BoosterName.DOFade(1, 0.3f);

		// Only x follows the hovered booster; the label keeps its own height.
		BoosterName.transform.position = new Vector3(booster.transform.position.x, BoosterName.transform.position.y, 0);

		BoosterNameLabel.text = LocalizationManager.GetTranslation(booster.SpecialCardConfig.CardType.ToString());
	}

	public void HideInfo()
	{
		BoosterName.DOKill();

		BoosterName.gameObject.SetActive(false);
	}

	private void Awake()
	{
		// Set in Awake so that LevelBooster code calling instance finds it once the scene starts.
		instance = this;

		ScrollRect.horizontalNormalizedPosition = 0;
	}

	private void Start()
	{
		foreach(LevelBooster booster in Boosters)
		{
			booster.UpdateBoosterInfo();
		}

		// Has to come after the loop, because UpdateBoosterInfo is what assigns each booster's
		// BoosterSave.
		MoreThan3Unlocked = Boosters.Count(b => !b.BoosterSave.Locked) > 3;
	}

	private void Update()
	{
		PlayingTickCount += Time.deltaTime;

		if(Dialogs.IsThereAnyVisible)
		{
			ShowNextTickCount = 0;
		}

		if(MoreThan3Unlocked && !MouseOver && !Dialogs.IsThereAnyVisible)
		{
			ShowNextTickCount += Time.deltaTime;

			// Every 10 seconds without hover or dialog, the bar tweens one step of 0.148 to the
			// right over 1 second; for example, 0.5 becomes 0.648.
			if(ShowNextTickCount > 10f)
			{
				ShowNextTickCount = 0;

				ScrollRect.DONormalizedPos(ScrollRect.normalizedPosition + new Vector2(0.148f, 0), 1f).SetEase(Ease.InOutSine);
			}
		}

		if(Main.main.IsCheatEnabled())
		{
			if(Input.GetKeyDown(KeyCode.U))
			{
				// Cheat: sets every saved booster to unlocked with quantity 1, then runs Unlock on
				// each bar item for its animation and sound.
				foreach(BoosterSave boosterSave in Main.main.Player.SaveData.BoostersSave)
				{
					boosterSave.Locked = false;
					boosterSave.Qtde = 1;
				}

				foreach(LevelBooster levelBooster in Boosters)
				{
					levelBooster.Unlock();

					levelBooster.UpdateBoosterImage();
				}
			}
		}
	}

	/// <summary>
	/// Manual scrolling moves by the same 0.148 step as the auto-scroll, but over 0.2 seconds.
	/// </summary>
	public void Right()
	{
		ScrollRect.DONormalizedPos(ScrollRect.normalizedPosition + new Vector2(0.148f, 0), 0.2f).SetEase(Ease.InOutSine);
	}

	public void Left()
	{
		ScrollRect.DONormalizedPos(ScrollRect.normalizedPosition - new Vector2(0.148f, 0), 0.2f).SetEase(Ease.InOutSine);
	}

	public void ShowUseInfo(LevelBooster booster)
	{
		Animator.SetTrigger("Show");

		ActiveBooster = booster;

		BoosterNameText.text = LocalizationManager.GetTranslation(booster.SpecialCardConfig.CardType.ToString());

		BoosterInfoText.text = LocalizationManager.GetTranslation(booster.SpecialCardConfig.CardType.ToString() + "_info");
		BoosterInfoText.color = Color.white;

		BoosterImage.sprite = booster.ItemSprite.sprite;

		// Starting visibility comes from the booster type; the checks after the switch can still
		// hide the button or, for Undo, show it.
		btUse.gameObject.SetActive(NeedUseButton);

		CardsBoosterWillAffect.Clear();

		switch(booster.SpecialCardConfig.CardType)
		{
			case CardType.Sword:
				// Sword targets flipped plain or power-up cards with no obstacle or only water,
				// and with nothing on top.
				CardBoard.instance.UsingJusticeSword = true;

				foreach(Card card in CardBoard.instance.Mesa)
				{
					if(card.Info.CardType == CardType.Card || card.Info.IsPowerUp)
					{
						if(card.Info.Flipped)
						{
							if(card.Info.Obstacle == "" || card.Info.Obstacle == "water")
							{
								if(!card.HasCardOnTop)
								{
									CardsBoosterWillAffect.Add(card);
								}
							}
						}
					}
				}
				break;

			case CardType.MagicWand:
				CardBoard.instance.UsingMagicWand = true;

				foreach(Card card in CardBoard.instance.Mesa)
				{
					if(card.CanBeKilledByMagicWand)
					{
						CardsBoosterWillAffect.Add(card);
					}
				}
				break;

			// Shuffle and ColorSwitch share one filter: plain cards with an empty obstacle.
			case CardType.Shuffle:
			case CardType.ColorSwitch:
				foreach(Card card in CardBoard.instance.Mesa)
				{
					if(card.Info.CardType == CardType.Card && card.Info.Obstacle == "")
					{
						CardsBoosterWillAffect.Add(card);
					}
				}
				break;

			case CardType.Cannon:
				CannonWillKill = new List<Card>();

				foreach(Card card in CardBoard.instance.Mesa)
				{
					if(card.Info.CardType == CardType.Card)
					{
						if(card.Info.Flipped)
						{
							if(card.Info.Obstacle == "" || card.Info.Obstacle == "water")
							{
								if(!card.HasCardOnTop)
								{
									CannonWillKill.Add(card);
								}
							}
						}
					}
				}

				// Giving each card a random sort key shuffles the list.
				CannonWillKill = CannonWillKill.OrderBy(c => UnityEngine.Random.Range(0f, 1f)).ToList();

				foreach(Card card in CannonWillKill)
				{
					CardsBoosterWillAffect.Add(card);
				}
				break;

			case CardType.CardTwist:
			{
				// Takes at most 5 unflipped cards in Mesa order; with 7 unflipped cards the
				// counter reaches 0 after the fifth and the loop stops.
				int total = 5;

				foreach(Card card in CardBoard.instance.Mesa)
				{
					if(!card.Info.Flipped)
					{
						CardsBoosterWillAffect.Add(card);

						total--;
					}

					if(total <= 0)
					{
						break;
					}
				}
				break;
			}
		}

		// CrystalBall hides its button while revealed crystal-ball cards are still listed.
		if(booster.SpecialCardConfig.CardType == CardType.CrystalBall && CardBoard.instance.CrystallBallCards.Count > 0)
		{
			btUse.gameObject.SetActive(false);
		}

		if(booster.SpecialCardConfig.CardType == CardType.CardTwist && CardsBoosterWillAffect.Count <= 0)
		{
			btUse.gameObject.SetActive(false);
		}

		if(booster.SpecialCardConfig.CardType == CardType.Cannon && CannonWillKill.Count <= 0)
		{
			btUse.gameObject.SetActive(false);
		}

		if(booster.SpecialCardConfig.CardType == CardType.MagicWand && CardsBoosterWillAffect.Count <= 0)
		{
			btUse.gameObject.SetActive(false);
		}

		if(booster.SpecialCardConfig.CardType == CardType.Undo)
		{
			// When undo is not possible, the info text is replaced by the "noundo" message in red
			// and the affected list is emptied.
			if(!CardBoard.instance.CanUseUndowNow)
			{
				btUse.gameObject.SetActive(false);
				BoosterInfoText.text = LocalizationManager.GetTranslation("noundo");
				BoosterInfoText.color = new Color32(255, 139, 139, 255);

				CardsBoosterWillAffect.Clear();
			}
			else
			{
				btUse.gameObject.SetActive(true);
			}
		}
	}

	public void Close()
	{
		if(!EsperandoFechar)
		{
			StartCoroutine(DelayedClose(0));
		}
	}

	public IEnumerator DelayedClose(float delay)
	{
		// Set before the wait, so a Close during the delay does nothing.
		EsperandoFechar = true;

		yield return new WaitForSeconds(delay);

		EsperandoFechar = false;

		if(ActiveBooster)
		{
			ActiveBooster.UseInfoVisible = false;
		}

		Animator.SetTrigger("Hide");

		ActiveBooster = null;

		MasterAudio.PlaySound("sfx_show");

		Main.main.SetBlockedUITickCount(0.1f);

		// Clears the flags that ShowUseInfo set for Sword and MagicWand, as well as the hammer and
		// key selections.
		LevelBooster.CancelAllUsingPowerups();
	}

	public void UseBooster()
	{
		if(ActiveBooster)
		{
			// The charge is spent up front; CrystalBall with an empty deck and a failed Undo give
			// back both the charge and the usage stat.
			ActiveBooster.BoosterSave.Qtde--;
		}

		CardBoard.instance.Stats.TotalBoostersUsados++;

		// Sword and MagicWand have no case here and are not in NeedUseButton; for those,
		// ShowUseInfo only sets the CardBoard flags.
		switch(ActiveBooster.SpecialCardConfig.CardType)
		{
			case CardType.ColorSwitch:
				foreach(Card card in CardsBoosterWillAffect)
				{
					card.DoColorSwitch();
				}

				MasterAudio.PlaySound("sfx_colorswitch");
				Close();
				break;

			case CardType.Shuffle:
				CardBoard.instance.DoShuffle();

				MasterAudio.PlaySound("sfx_shuffle");
				MasterAudio.PlaySound("sfx_flycards");

				Close();
				break;

			case CardType.CrystalBall:
				if(CardBoard.instance.Deck.Count > 0)
				{
					StartCoroutine(CardBoard.instance.RevealNext5DeckCards(ActiveBooster.transform.position));
				}
				else
				{
					ActiveBooster.BoosterSave.Qtde++;

					CardBoard.instance.Stats.TotalBoostersUsados--;
				}

				Close();
				break;

			case CardType.ExtraCards:
				CardBoard.instance.PlusCardsBonus(5, ActiveBooster.transform.position);

				Close();
				break;

			case CardType.Joker:
				CardBoard.instance.UseJoker(ActiveBooster.transform.position);

				Close();
				break;

			case CardType.Undo:
				if(!CardBoard.instance.CanUseUndowNow)
				{
					return;
				}

				if(!Level.instance.Undo(ActiveBooster.transform.position))
				{
					ActiveBooster.BoosterSave.Qtde++;

					CardBoard.instance.Stats.TotalBoostersUsados--;
				}

				Close();
				break;

			case CardType.CardTwist:
				foreach(Card card in CardsBoosterWillAffect)
				{
					card.FlipAnimating();
				}

				MasterAudio.PlaySound("card_flip_bonus");
				// Five flip sounds start 0.1 seconds apart, one per possible twisted card.
				MasterAudio.PlaySound("card_flip_bonus", 1f, null, 0.1f);
				MasterAudio.PlaySound("card_flip_bonus", 1f, null, 0.2f);
				MasterAudio.PlaySound("card_flip_bonus", 1f, null, 0.3f);
				MasterAudio.PlaySound("card_flip_bonus", 1f, null, 0.4f);

				// Emptied so the next ShowUseInfo starts from an empty list.
				CardsBoosterWillAffect.Clear();

				Close();
				break;

			case CardType.Cannon:
				CardBoard.instance.Cannon.Play(ActiveBooster.ItemSprite.transform.position, 5);

				Close();
				break;
		}
	}

	/// <summary>
	/// Scrolls to the first booster of the given type; nothing happens if no booster has that type.
	/// </summary>
	public void TrazPraPrimeiro(CardType cardType)
	{
		foreach(LevelBooster levelBooster in Boosters)
		{
			if(levelBooster.SpecialCardConfig.CardType == cardType)
			{
				StartCoroutine(MoveBoosterCardToVisible(levelBooster));
				return;
			}
		}
	}

	private IEnumerator MoveBoosterCardToVisible(LevelBooster levelBooster)
	{
		// Compares the booster's position, converted from screen to viewport, with 10% of the
		// width, and scrolls one frame at a time until it crosses that line or the scroll reaches
		// 0 or 1. Each frame moves by deltaTime, so one second of scrolling covers the whole
		// range. A position of exactly 0.1 causes no scroll.
		if(Camera.main.ScreenToViewportPoint(levelBooster.transform.position).x < 0.1f)
		{
			while(Camera.main.ScreenToViewportPoint(levelBooster.transform.position).x < 0.1f && ScrollRect.horizontalNormalizedPosition > 0f)
			{
				ScrollRect.horizontalNormalizedPosition -= Time.deltaTime;

				yield return new WaitForEndOfFrame();
			}
		}
		else if(Camera.main.ScreenToViewportPoint(levelBooster.transform.position).x > 0.1f)
		{
			while(Camera.main.ScreenToViewportPoint(levelBooster.transform.position).x > 0.1f && ScrollRect.horizontalNormalizedPosition < 1f)
			{
				ScrollRect.horizontalNormalizedPosition += Time.deltaTime;

				yield return new WaitForEndOfFrame();
			}
		}
	}

	private bool NeedUseButton
	{
		get
		{
			// Types listed here show a use button; reading ActiveBooster means ShowUseInfo must
			// have assigned it.
			return ActiveBooster.SpecialCardConfig.CardType == CardType.Undo ||
				   ActiveBooster.SpecialCardConfig.CardType == CardType.Joker ||
				   ActiveBooster.SpecialCardConfig.CardType == CardType.Shuffle ||
				   ActiveBooster.SpecialCardConfig.CardType == CardType.ExtraCards ||
				   ActiveBooster.SpecialCardConfig.CardType == CardType.CardTwist ||
				   ActiveBooster.SpecialCardConfig.CardType == CardType.Cannon ||
				   ActiveBooster.SpecialCardConfig.CardType == CardType.ColorSwitch ||
				   ActiveBooster.SpecialCardConfig.CardType == CardType.CrystalBall;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// While the pointer is over the bar, the auto-scroll timer in Update stops advancing.
		MouseOver = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		MouseOver = false;
	}

	public void UnlockAnimation(CardType cardType)
	{
		// Finds the first booster of this type, brings it into view and runs its Unlock animation.
		foreach(LevelBooster levelBooster in Boosters)
		{
			if(levelBooster.SpecialCardConfig.CardType == cardType)
			{
				TrazPraPrimeiro(cardType);

				levelBooster.Unlock();

				StartCoroutine(MoveBoosterCardToVisible(levelBooster));

				return;
			}
		}
	}
}
