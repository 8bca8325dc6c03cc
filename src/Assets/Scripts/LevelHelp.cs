/*
 * Shows one-time tutorial hints during a level, each tied to a saved PlayerHelp flag. FixedUpdate
 * waits until the board has been playing for over a second, no help is showing, the UI is not
 * blocked and no modal is open. It then counts down WaitHelp and walks a fixed else-if chain,
 * acting on the first hint whose flag is still false and whose board condition holds. That branch
 * sets the flag, opens the shared help dialog, and raises the cards or UI it talks about above the
 * dialog. It also installs an OnHelpClosed callback that undoes those changes, and most branches
 * use ShowArrowHelp and HideArrowHelp for the pointer arrow.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelHelp : MonoBehaviour {
	[Header("Runtime")]
	public float WaitHelp = 1f;
	/// <summary>
	/// While true, FixedUpdate returns at once, pausing both the countdown and hint selection.
	/// </summary>
	public bool ShowingHelp;

	/// <summary>
	/// Assigned in Awake; the last instance to awake is the one other code reaches.
	/// </summary>
	public static LevelHelp instance;
	public SpriteRenderer ArrowHelp;
	/// <summary>
	/// Second pointer, used only by the key/lock hint, which must point at two cards at once.
	/// </summary>
	public SpriteRenderer ArrowHelp2;
	/// <summary>
	/// Kept in a field so the lower/higher hint's close callback can return the same card to its
	/// default layer.
	/// </summary>
	public Card CardToBringToFront;
	/// <summary>
	/// oldParent and oldSiblingIndex record where the score combo or task board sat before being
	/// moved into the dialog, so OnHelpClosed can put it back in the same place and order.
	/// </summary>
	public Transform oldParent;
	public int oldSiblingIndex;

	void Start() {
		
	}

	public void Awake() {
		instance = this;		
	}

	/// <summary>
	/// Each tick shows at most one hint, because the branches are exclusive. Example: on level 4
	/// with Task2 and Dynamite both unseen, Task2 wins this tick and Dynamite comes on a later one.
	/// </summary>
	void FixedUpdate() {
		if (!CardBoard.instance.PlayingForMoreThanOneSecond() || ShowingHelp || Main.main.BlockedUITickCount > 0 || Dialogs.Modals.Count > 0)
			return;
		
		// With WaitHelp 1 and a 0.02 s fixed step, hints start after 50 ticks that pass the gate.
		WaitHelp -= Time.fixedDeltaTime;
		if (WaitHelp > 0f)
			return;

		if (!Main.main.Player.SaveData.PlayerHelp.GoldenSkull && CardBoard.instance.Stats.TotalStars > 0) {
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("help2"), true, -1, -1, true);
			Main.main.Player.SaveData.PlayerHelp.GoldenSkull = true;
			// Arrow sits left of and below the score combo at z -650, tilted 45 degrees, and bobs
			// by (-50,-50).
			ShowArrowHelp(new Vector3(ScoreCombo.instance.transform.position.x - 50, ScoreCombo.instance.transform.position.y - 30, -650), new Vector3(0, 0, 45), new Vector3(-50, -50, 0));
			// Parent and index must be captured before the delayed reparent below moves the
			// element.
			oldParent = ScoreCombo.instance.GetComponent<RectTransform>().transform.parent;
			oldSiblingIndex = ScoreCombo.instance.GetComponent<RectTransform>().GetSiblingIndex();
			// After half a second the combo is moved under the dialog and made its last sibling so
			// it draws above the dialog overlay. Its local scale is reset to one so it takes the
			// dialog's scale.
			DOVirtual.DelayedCall(0.5f, () => { ScoreCombo.instance.transform.SetParent(Level.instance.dialogHelp.transform); ScoreCombo.instance.transform.localScale = Vector3.one; ScoreCombo.instance.GetComponent<RectTransform>().SetAsLastSibling(); });
			Level.instance.dialogHelp.OnHelpClosed = () => {
				ScoreCombo.instance.transform.SetParent(oldParent);
				ScoreCombo.instance.GetComponent<RectTransform>().SetSiblingIndex(oldSiblingIndex);

				HideArrowHelp();
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.HelpLowerHigherCard && CardBoard.instance.DeckVirado.Count > 0 && !DOTween.IsTweening(CardBoard.instance.DeckVirado[0].transform) && Main.main.Player.SaveData.ActiveLevel == 1) {
			// Fires on level 1 once a turned deck card exists and the first one has stopped
			// tweening, so the highlight lands on a settled card.
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("help1"), false, 225, -1, true);
			Main.main.Player.SaveData.PlayerHelp.HelpLowerHigherCard = true;
			// Picks the first table card with nothing on top, moves it onto the CanvasMain layer
			// and stops searching.
			foreach (var c in CardBoard.instance.Mesa) {
				if (!c.HasCardOnTop) {
					GameUtils.SetLayer(c.gameObject, LayerMask.NameToLayer("CanvasMain"), true);
					CardToBringToFront = c;
					break;
				}
			}

			// If no uncovered card was found, the branch ends here, after the dialog and flag but
			// without an arrow or close callback.
			if (!CardToBringToFront)
				return;

			ShowArrowHelp(new Vector3(CardToBringToFront.transform.position.x + 100, CardToBringToFront.transform.position.y + 120, -650), new Vector3(0, 0, 230), new Vector3(50, 50, 0));

			CardToBringToFront.BringToFrontLayer();
			// Raises the last card of DeckVirado, so the player sees both cards being compared.
			CardBoard.instance.DeckVirado[CardBoard.instance.DeckVirado.Count - 1].BringToFrontLayer();
			
			Level.instance.dialogHelp.OnHelpClosed = () => {				
				// The index is read again at close time, so it targets whichever card is last in
				// DeckVirado when the dialog closes.
				CardBoard.instance.DeckVirado[CardBoard.instance.DeckVirado.Count - 1].MoveBackToDefaultLayer();
				CardToBringToFront.MoveBackToDefaultLayer();
				HideArrowHelp();
			};

		}
		else if (!Main.main.Player.SaveData.PlayerHelp.Task1 && CardBoard.instance.Level == 1 && CardBoard.instance.SubLevel == "b") {
			// Fires on level 1, sublevel "b". The task board is opened first if needed so the
			// reparented panel shows its contents.
			if (!BoardTasks.instance.isOpen)
				BoardTasks.instance.OpenClose();

			Main.main.Player.SaveData.PlayerHelp.Task1 = true;
			ShowArrowHelp(new Vector3(BoardTasks.instance.transform.position.x + 15, CardBoard.instance.DeckGameObject.transform.position.y + 350, 0), new Vector3(0, 0, 90), new Vector3(0, -50, 0));
			oldParent = BoardTasks.instance.GetComponent<RectTransform>().transform.parent;
			oldSiblingIndex = BoardTasks.instance.GetComponent<RectTransform>().GetSiblingIndex();

			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("tutorial_task"), true, -50, -1, true);
			// The button is disabled while the board sits inside the dialog, so taps there cannot
			// trigger it during the tutorial.
			DOVirtual.DelayedCall(0.5f, () => { BoardTasks.instance.transform.SetParent(Level.instance.dialogHelp.transform); BoardTasks.instance.transform.localScale = Vector3.one; BoardTasks.instance.GetComponent<RectTransform>().SetAsLastSibling(); BoardTasks.instance.GetComponent<Button>().interactable = false; });

			Level.instance.dialogHelp.OnHelpClosed = () => {
				BoardTasks.instance.transform.SetParent(oldParent);
				BoardTasks.instance.GetComponent<RectTransform>().SetSiblingIndex(oldSiblingIndex);

				BoardTasks.instance.GetComponent<Button>().interactable = true;
				// OpenClose runs only after the arrow's shrink finishes, pairing with the call
				// made when this hint began.
				HideArrowHelp(() => {
					BoardTasks.instance.OpenClose();
				});
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.Task2 && CardBoard.instance.Level == 4) {
			// Same reparent-and-restore pattern as the first task hint, but the button stays
			// interactive and the arrow points from the right.
			Main.main.Player.SaveData.PlayerHelp.Task2 = true;
			ShowArrowHelp(new Vector3(BoardTasks.instance.transform.position.x + 200, CardBoard.instance.DeckGameObject.transform.position.y + 430, -650), new Vector3(0, 0, 145), new Vector3(-50, 50, 0));
			oldParent = BoardTasks.instance.GetComponent<RectTransform>().transform.parent;
			oldSiblingIndex = BoardTasks.instance.GetComponent<RectTransform>().GetSiblingIndex();

			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("tutorial_task2"), true, 100, -1, false);
			DOVirtual.DelayedCall(0.5f, () => { BoardTasks.instance.transform.SetParent(Level.instance.dialogHelp.transform); BoardTasks.instance.transform.localScale = Vector3.one; BoardTasks.instance.GetComponent<RectTransform>().SetAsLastSibling(); });
			Level.instance.dialogHelp.OnHelpClosed = () => {
				HideArrowHelp();
				BoardTasks.instance.transform.SetParent(oldParent);
				BoardTasks.instance.GetComponent<RectTransform>().SetSiblingIndex(oldSiblingIndex);
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.Deck && Main.main.Player.SaveData.Level(2).Played) {
			// Fires after level 2 has been played. The dialog's own Image is hidden and
			// ShowBlackCardBoard is used instead. The Image is re-enabled on close.
			Main.main.Player.SaveData.PlayerHelp.Deck = true;
			Level.instance.dialogHelp.GetComponent<Image>().enabled = false;
			ShowArrowHelp(new Vector3(CardBoard.instance.DeckGameObject.transform.position.x - 140, CardBoard.instance.DeckGameObject.transform.position.y + 150, -650), new Vector3(0, 0, 270), new Vector3(0, 50, 0));
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("tutorial_deck"), true, 100, -1, true);
			Level.instance.dialogHelp.ShowBlackCardBoard();
			
			// A 10 of clubs is added to the deck and the deck realigned, so there is something to
			// point at.
			CardBoard.instance.AddCard(CardPosition.Deck, CardType.Card, 10, Naipe.Club, false, "", false);
			CardBoard.instance.AlignCardsDeck(false);
			Level.instance.dialogHelp.OnHelpClosed = () => {
				HideArrowHelp();
				Level.instance.dialogHelp.GetComponent<Image>().enabled = true;
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.KeyLock && CardBoard.instance.Stats.TemCardKeyLock.Count > 0) {
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("helpkeylock"), true, -240, -1, true);
			Main.main.Player.SaveData.PlayerHelp.KeyLock = true;
			Card key = null;
			Card kelock = null;
			// Takes the first key card and the first card with a "lock" obstacle, raising each one
			// once.
			foreach (var c in CardBoard.instance.Stats.TemCardKeyLock) {
				if (c.Info.CardType == CardType.Key && !key) {
					key = c;
					c.BringToFrontLayer();
				}
				if (c.Obstacle == "lock" && !kelock) {
					kelock = c;
					c.BringToFrontLayer();
				}
			}

			// Both arrows are set up inline rather than through ShowArrowHelp, because that helper
			// only drives ArrowHelp. The values are the same: 130 above the card, rotated 270,
			// scale from 0 to 0.8, 50-unit bob.
			ArrowHelp.gameObject.SetActive(true);
			ArrowHelp.transform.position = new Vector3(key.transform.position.x, key.transform.position.y + 130, -650);
			ArrowHelp.transform.localEulerAngles = new Vector3(0, 0, 270);
			ArrowHelp.transform.localScale = new Vector3(0, 0, 1);
			ArrowHelp.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.5f).SetEase(Ease.OutBack);
			ArrowHelp.transform.DOLocalMove(new Vector3(0, 50, 0), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetRelative();

			ArrowHelp2.gameObject.SetActive(true);
			ArrowHelp2.transform.position = new Vector3(kelock.transform.position.x, kelock.transform.position.y + 130, -650);
			ArrowHelp2.transform.localEulerAngles = new Vector3(0, 0, 270);
			ArrowHelp2.transform.localScale = new Vector3(0, 0, 1);
			ArrowHelp2.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.5f).SetEase(Ease.OutBack);
			ArrowHelp2.transform.DOLocalMove(new Vector3(0, 50, 0), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetRelative();
			
			// Mirrors HideArrowHelp for both arrows, then lowers the two raised cards.
			Level.instance.dialogHelp.OnHelpClosed = () => {
				ArrowHelp.transform.DOKill();
				ArrowHelp.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
					ArrowHelp.gameObject.SetActive(false);
				});
				ArrowHelp2.transform.DOKill();
				ArrowHelp2.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
					ArrowHelp2.gameObject.SetActive(false);
				});

				key.MoveBackToDefaultLayer();
				kelock.MoveBackToDefaultLayer();
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.HammerRock && CardBoard.instance.Stats.TemHammerRock.Count > 0) {
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("helphammerrock"), true, 275, -1, true);
			Main.main.Player.SaveData.PlayerHelp.HammerRock = true;
			// The first and last entries are raised. With a single entry both indexes name the
			// same card.
			CardBoard.instance.Stats.TemHammerRock[0].BringToFrontLayer();
			CardBoard.instance.Stats.TemHammerRock[CardBoard.instance.Stats.TemHammerRock.Count - 1].BringToFrontLayer();

			Level.instance.dialogHelp.OnHelpClosed = () => {
				CardBoard.instance.Stats.TemHammerRock[0].MoveBackToDefaultLayer();
				CardBoard.instance.Stats.TemHammerRock[CardBoard.instance.Stats.TemHammerRock.Count - 1].MoveBackToDefaultLayer();
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.WaterFire && CardBoard.instance.Stats.FireCards.Count > 0) {
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("helpwaterfire"), true, -264, -1, true);
			Main.main.Player.SaveData.PlayerHelp.WaterFire = true;
			Card fire = null;
			foreach (var c in CardBoard.instance.Stats.WaterCards) {
				c.BringToFrontLayer();
			}
			// The loop leaves fire as the last entry of FireCards.
			foreach (var c in CardBoard.instance.Stats.FireCards) {
				fire = c;		
			}

			fire.BringToFrontLayer();
			// The fire's particle renderers move to CanvasMain at order 500 so the effect draws
			// above the dialog. On close they return to Default at order 0.
			foreach (var particle in fire.GetComponentsInChildren<ParticleSystem>()) {
				particle.GetComponent<Renderer>().sortingLayerName = "CanvasMain";
				particle.GetComponent<Renderer>().sortingOrder = 500;
			}

			// Clearing before Play restarts the effect from empty, so the player sees it start
			// over.
			fire.FireAnimation.GetComponent<ParticleSystem>().Clear(true);
			fire.FireAnimation.GetComponent<ParticleSystem>().Play();

			Level.instance.dialogHelp.OnHelpClosed = () => {
				foreach (var c in CardBoard.instance.Stats.WaterCards) {
					c.MoveBackToDefaultLayer();
				}
				fire.MoveBackToDefaultLayer();
				foreach (var particle in fire.GetComponentsInChildren<ParticleSystem>()) {
					particle.GetComponent<Renderer>().sortingLayerName = "Default";
					particle.GetComponent<Renderer>().sortingOrder = 0;
				}
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.Vine && CardBoard.instance.Stats.TemVine.Count > 0) {
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("helpvine"), true, -200, -1, true);
			Main.main.Player.SaveData.PlayerHelp.Vine = true;
			// Every vine card is raised and every one is lowered on close.
			foreach (var c in CardBoard.instance.Stats.TemVine) {
				c.BringToFrontLayer();
			}

			Level.instance.dialogHelp.OnHelpClosed = () => {
				foreach (var c in CardBoard.instance.Stats.TemVine) {
					c.MoveBackToDefaultLayer();
				}
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.Tesla && CardBoard.instance.Level == 2 && CardBoard.instance.Stats.TemCardTesla != null) {
			// Tesla help runs only on level 2, and only when a tesla card was recorded.
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("helptesla"), false, -1, -175, true);
			Main.main.Player.SaveData.PlayerHelp.Tesla = true;

			var posArrow = new Vector3(CardBoard.instance.Stats.TemCardTesla.transform.position.x, CardBoard.instance.Stats.TemCardTesla.transform.position.y + 130, -650);
			ShowArrowHelp(posArrow, new Vector3(0, 0, 270), new Vector3(0, 50, 0));

			CardBoard.instance.Stats.TemCardTesla.BringToFrontLayer();
			Level.instance.dialogHelp.OnHelpClosed = () => {
				HideArrowHelp();
				CardBoard.instance.Stats.TemCardTesla.MoveBackToDefaultLayer();
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.Dynamite && CardBoard.instance.Level == 4) {
			// Dynamite help depends only on level 4 and uses TemCardDynamite without a null check,
			// unlike tesla and rocket.
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("helpdynamite"), true, -190, 0, true);
			Main.main.Player.SaveData.PlayerHelp.Dynamite = true;

			ShowArrowHelp(new Vector3(CardBoard.instance.Stats.TemCardDynamite.transform.position.x, CardBoard.instance.Stats.TemCardDynamite.transform.position.y + 130, -650), new Vector3(0, 0, 270), new Vector3(0, 50, 0));

			CardBoard.instance.Stats.TemCardDynamite.BringToFrontLayer();
			Level.instance.dialogHelp.OnHelpClosed = () => {
				HideArrowHelp();
				CardBoard.instance.Stats.TemCardDynamite.MoveBackToDefaultLayer();
			};
		}
		else if (!Main.main.Player.SaveData.PlayerHelp.Rocket && CardBoard.instance.Stats.TemCardRocket != null) {
			// Rocket help has no level condition and appears on any level where a rocket card was
			// recorded.
			Level.instance.dialogHelp.Show(I2.Loc.LocalizationManager.GetTranslation("helprocket"), true, -1, 90, true);
			Main.main.Player.SaveData.PlayerHelp.Rocket = true;

			ShowArrowHelp(new Vector3(CardBoard.instance.Stats.TemCardRocket.transform.position.x, CardBoard.instance.Stats.TemCardRocket.transform.position.y + 130, -650), new Vector3(0, 0, 270), new Vector3(0, 50, 0));

			CardBoard.instance.Stats.TemCardRocket.BringToFrontLayer();
			Level.instance.dialogHelp.OnHelpClosed = () => {
				HideArrowHelp();

				CardBoard.instance.Stats.TemCardRocket.MoveBackToDefaultLayer();
			};
		}

	}

	/// <summary>
	/// Shows the arrow at a world position and local rotation. It scales from zero to 0.8 with an
	/// overshoot over 0.5 s and bobs forever by the relative offset anim. Example: anim (0,50,0)
	/// moves it 50 units up and back, 0.5 s each way.
	/// </summary>
	public void ShowArrowHelp(Vector3 pos, Vector3 rotation, Vector3 anim) {
		ArrowHelp.gameObject.SetActive(true);
		ArrowHelp.transform.position = pos;
		ArrowHelp.transform.localEulerAngles = rotation;
		ArrowHelp.transform.localScale = Vector3.zero;
		ArrowHelp.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.5f).SetEase(Ease.OutBack);
		ArrowHelp.transform.DOLocalMove(anim, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetRelative();
	}

	/// <summary>
	/// DOKill stops the endless bob and any unfinished scale-in before the arrow shrinks to zero
	/// over 0.3 s. The arrow is deactivated first, then onComplete runs.
	/// </summary>
	public void HideArrowHelp(Action onComplete = null) {
		ArrowHelp.transform.DOKill();
		ArrowHelp.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
			ArrowHelp.gameObject.SetActive(false);
			onComplete?.Invoke();
		});
	}
}
