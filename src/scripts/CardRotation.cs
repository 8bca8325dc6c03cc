/*
 * Runs one card on the game board. It keeps the card's data in Info and redraws the card from that
 * data in AdjustCardSprite. The CardPosition setter keeps the board's zone lists (Deck, Mesa,
 * DeckVirado, DeckPowerUps) and the parent transform in step with the card's zone. The 2D trigger
 * callbacks fill CardsOnTop and CardsBellow by comparing local z, and those lists decide whether a
 * card can be clicked, turns face up on its own in FixedUpdate, or is freed when a card above it
 * leaves. Input arrives through OnMouseDown, which handles Key and Hammer cards itself and passes
 * every other card to Click. Click tries held tools, special card effects and boosters, then
 * applies the match rule in CombinaCom against the top of DeckVirado. Many effects are DOTween
 * tweens or coroutines, so state such as Mesa membership or Obstacle often changes in completion
 * callbacks after the call has returned.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Serialization;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DarkTonic.MasterAudio;
using System;

/// <summary>
/// One instance per card object. Its Info, UndoInfo and neighbour lists are its own, but it reads
/// and writes board-wide state through CardBoard.instance, LevelBoosters.instance and Main.main.
/// </summary>
public class Card : MonoBehaviour
{

	/// <summary>
	/// Holds the data every rule here reads: type, number, suit, Flipped, Obstacle, FixedCard and
	/// CharInCard. Flipped true means the front is shown, as AdjustCardSprite and FlipAnimating
	/// rotate Base to y 0 in that case.
	/// </summary>
	public CardSave Info = new CardSave();
	/// <summary>
	/// Snapshot taken by FlipToDeckVirado just before the card moves to DeckVirado. Undo and
	/// UndoNow read it to put the card back in the zone, position, rotation and flip state it had
	/// before.
	/// </summary>
	public CardUndo UndoInfo = new CardUndo();

	/// <summary>
	/// Cards overlapping this one with a larger local z, which puts them underneath.
	/// OnTriggerEnter2D adds to it, and OnTriggerExit2D, LiberaCarta and ShuffleCard take entries
	/// out.
	/// </summary>
	public List<Card> CardsBellow = new List<Card>();
	/// <summary>
	/// Cards overlapping this one with a smaller local z, which puts them above it. A non-empty
	/// list blocks clicks and the automatic flip.
	/// </summary>
	public List<Card> CardsOnTop = new List<Card>();
	/// <summary>
	/// Every overlapping card seen outside the Deck zone. Entries are added on enter and removed
	/// from both cards on exit.
	/// </summary>
	public List<Card> CardsInCollision = new List<Card>();

    /// <summary>
    /// CardSprite, declared below, is the sprite name of the current face. AdjustCardSprite sets
    /// it, and it becomes the object's name; in the editor, FixedUpdate appends the absolute z to
    /// that name.
    /// </summary>
    [Header("Config")]
    string CardSprite;
    [Header("Editor")]
    public CardDragGridEditor Drag;
	/// <summary>
	/// The attribute makes scene data stored under the name frontSprite load into BackSprite.
	/// </summary>
	[FormerlySerializedAs("frontSprite")]
	public SpriteRenderer BackSprite;
	public SpriteRenderer FrontSprite;

	public SpriteRenderer CardLetterSprite;
	public SpriteRenderer CardNaipeSprite;

	public SpriteRenderer SpecialCardSprite;
	public SpriteRenderer CardChar;

	public SpriteRenderer ObstacleSprite;
	public Animator ObstacleSpriteAnimation;
	public GameObject Base;
	public GameObject Selection;
	public GameObject RedSelection;
	public GameObject Glow;

	public GameObject FireAnimation;
	public GameObject Smoke; //Fumacinha 

	[Header("Level Editor")]
	public TMPro.TextMeshPro LabelZ;
	public TMPro.TextMeshPro LabelFixed;

	/// <summary>
	/// Static registry of enabled cards, filled by OnEnable and emptied by OnDisable, and walked by
	/// UpdateGraphics. Being static, it is shared by every card.
	/// </summary>
	public static List<Card> ListCards = new List<Card>();

	[Header("Runtime")]
	CardPosition _cardPosition;
	/// <summary>
	/// Cached in Awake, and used by OtherCardIntersectsWithSameZ to compare bounds.
	/// </summary>
	public BoxCollider2D Collider2D;

    /// <summary>
    /// Looping scale shake started by FixedUpdate while the card is a booster, key or hammer
    /// target. Null means no shake is running; OnSpawned and OnDespawned reset it.
    /// </summary>
    Tweener ShakeTween = null;

    /// <summary>
    /// PositionBeforeShuffle is read by ShuffleCard as the place this card returns to, or the place
    /// a swap partner moves to.
    /// </summary>
    public Vector3 PositionBeforeShuffle = new Vector3();
    public Vector3 RotationBeforeShuffle = new Vector3();
    /// <summary>
    /// Cached flag that many checks read instead of the list. FixedUpdate recomputes it from
    /// CardsOnTop, and the trigger callbacks also set it directly.
    /// </summary>
    public bool HasCardOnTop;
    /// <summary>
    /// Editor flag set when another card overlaps at the same z. FixedUpdate shows it through
    /// RedSelection and clears it once OtherCardIntersectsWithSameZ finds no overlap.
    /// </summary>
    public bool HasCardOnTopWithSameZ;
    public bool FlippedBeforeShuffle;
    /// <summary>
    /// Set on both cards of a shuffle swap, so that ShuffleCard skips them and does not pick them
    /// again as partners.
    /// </summary>
    public bool JaFezShuffle = false;
    public Material SpriteDefaultMaterial;
    int OffSetXDeck;
    /// <summary>
    /// Obstacle is stored in Info. The setter shows ObstacleSprite with the sprite looked up by the
    /// obstacle name, except for "" and "fire", which hide it; fire is drawn by FireAnimation in
    /// FixedUpdate. Init assigns through this setter, so the sprite is already correct before the
    /// first redraw.
    /// </summary>
    public string Obstacle
    {
        get { return Info.Obstacle; }
        set
        {
            Info.Obstacle = value;
            if (value != "" && value != "fire")
            {
                ObstacleSprite.sprite = CardBoard.instance.GetSprite(value);
                ObstacleSprite.gameObject.SetActive(true);
            }
            else
            {
                ObstacleSprite.gameObject.SetActive(false);
            }

        }
    }
    /// <summary>
    /// The suit and number setters call AdjustCardSprite so the face redraws. Code that writes Info
    /// directly, such as ChangeRandomToAnotherCard, must call AdjustCardSprite itself.
    /// </summary>
    public Naipe CardSuit {
		get {
			return Info.CardSuit;
		}
		set {
			Info.CardSuit = value;
			AdjustCardSprite();
		}
	}

	public int CardNumber {
		get {
			return Info.CardNumber;
		}
		set {
			Info.CardNumber = value;
			AdjustCardSprite();
		}
	}

	/// <summary>
	/// The setter takes the card out of the list for its old zone, adds it to the list for the new
	/// zone if it is missing, and reparents it under that zone's object. Example: Table to
	/// DeckActive removes it from Mesa, appends it to DeckVirado and parents it to
	/// DeckViradoGameObject. Setting the same zone again removes the card and re-appends it at the
	/// end. Zones not named in either switch change only the stored value.
	/// </summary>
	public CardPosition CardPosition {
		get {
			return _cardPosition;
		}

		set {
			// This switch reads the old value, so it has to run before the assignment below.
			switch (_cardPosition) {
				case CardPosition.Deck:
					CardBoard.instance.Deck.Remove(this);
					break;
				case CardPosition.Table:
					CardBoard.instance.Mesa.Remove(this);
					break;
				case CardPosition.DeckActive:
					CardBoard.instance.DeckVirado.Remove(this);
					break;
			case CardPosition.DeckPowerUps:
					CardBoard.instance.DeckPowerUps.Remove(this);
					break;
			}

			_cardPosition = value;

			switch (value) {
				case CardPosition.Deck:
					// The Contains check stops a second entry when the caller has already added
					// the card, as MoveBackToDeck and OnMouseDown do.
					if (!CardBoard.instance.Deck.Contains(this))
						CardBoard.instance.Deck.Add(this);

					// Assigning transform.parent keeps the world position, so the card does not
					// jump when it changes zone.
					transform.parent = CardBoard.instance.DeckGameObject.transform;
					break;
				case CardPosition.Table:
					if (!CardBoard.instance.Mesa.Contains(this))
						CardBoard.instance.Mesa.Add(this);

					transform.parent = CardBoard.instance.MesaGameObject.transform;
					break;
				case CardPosition.DeckActive:
					if (!CardBoard.instance.DeckVirado.Contains(this))
						CardBoard.instance.DeckVirado.Add(this);

					transform.parent = CardBoard.instance.DeckViradoGameObject.transform;
					break;
				case CardPosition.DeckPowerUps:
					if (!CardBoard.instance.DeckPowerUps.Contains(this))
						CardBoard.instance.DeckPowerUps.Add(this);

					transform.parent = CardBoard.instance.DeckPowerUpsGameObject.transform;
					break;
			}
		}
	}

    /// <summary>
    /// In editor mode the drag component is switched on. The card is redrawn here even when Init
    /// was never called.
    /// </summary>
    private void Start()
    {
        if (CardBoard.instance.EditorMode)
        {
            Drag = this.gameObject.GetComponent<CardDragGridEditor>();
            Drag.enabled = true;
        }
        AdjustCardSprite();


    }

    /// <summary>
    /// The front depends on CardType. Character cards show only their character inside a mask on a
    /// plain card and return early. Number cards show letter, suit and a character picked by
    /// number. Every other type shows its special sprite on the front from CardConfig and gets
    /// number -1.
    /// </summary>
    public void AdjustCardSprite(bool first = false,bool updateChar=false)
    {
        // Flipped true turns Base to y 0, which shows the front, and false turns it to 180, which
        // shows the back.
        Base.transform.localEulerAngles = new Vector3(0, Info.Flipped ? 0 : 180, 0);
        FrontSprite.color = Color.white;

        // CardConfig is loaded once. Later calls reuse it even if CardType or CharInCard has
        // changed since.
        if (!CardConfig)
        {
            if (Info.CardType == CardType.CharacterCard)
            {
                CardConfig = CardArt.GetSpecialCardConfig(Info.CharInCard);
            }
            else
            {
                CardConfig = CardArt.GetSpecialCardConfig(Info.CardType);
            }
        }

        // Because this branch returns, the object name, the back sprite and the root/water rule at
        // the end are not applied to character cards.
        if (Info.CardType == CardType.CharacterCard)
        {
            CardSprite = CardConfig.CardItemSprite.name;
            CardChar.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            CardChar.sprite = CardConfig.CardItemSprite;
            CardChar.transform.localScale = CardConfig.ScaleCharacterInCardWithoutNumber;
            CardChar.transform.localPosition = CardConfig.PositionCharacterInCardWithOutNumber;
            CardChar.gameObject.SetActive(true);

            CardLetterSprite.gameObject.SetActive(false);
            CardNaipeSprite.gameObject.SetActive(false);
            SpecialCardSprite.gameObject.SetActive(false);
            FrontSprite.sprite = CardBoard.instance.GetSprite("plaincard");
            return;
        }
        else
        {
            if (Info.CardType == CardType.Card)
            {
                CardSprite = CardArt.GetCardSprite(Info.CardNumber, Info.CardSuit);
                CardArt.UpdateLetterNaipeSprite(CardNumber,CardSuit,CardLetterSprite, CardNaipeSprite);
                CardArt.UpdateCardLetterPos(CardNumber,CardLetterSprite.gameObject);
                CardLetterSprite.gameObject.SetActive(true);
                CardNaipeSprite.gameObject.SetActive(true);

                // The config key is padded to two digits: character 7 gives "char_07" and
                // character 12 gives "char_12".
                int charOnCard = CardArt.GetCardChar(CardNumber);
                SpecialCardConfig config = CardArt.GetSpecialCardConfig(charOnCard < 10 ? $"char_0{charOnCard}" : $"char_{charOnCard}");
                CardChar.sprite = config.CardItemSprite;
                CardChar.transform.localPosition = config.Position;
                CardChar.transform.localScale = config.Scale;
                CardChar.gameObject.SetActive(true);

                SpecialCardSprite.gameObject.SetActive(false);
                FrontSprite.sprite = CardBoard.instance.GetSprite("plaincard");
            }
            else
            {
                CardSprite = CardConfig.CardItemSprite.name;
                // No number from 1 to 13 is within one of -1, and -1 is neither 1 nor 13, so
                // CombinaCom's number tests never match a special card's own number.
                Info.CardNumber = -1;
                FrontSprite.sprite = CardConfig.CardSprite;
                SpecialCardSprite.sprite = CardConfig.CardItemSprite;
                SpecialCardSprite.transform.localScale = CardConfig.Scale;
                SpecialCardSprite.transform.localPosition = CardConfig.Position;
                SpecialCardSprite.gameObject.SetActive(true);
                CardLetterSprite.gameObject.SetActive(false);
                CardNaipeSprite.gameObject.SetActive(false);
                CardChar.gameObject.SetActive(false);
            }
        }
        // The name is set only on the paths that do not return early.
        name = CardSprite;

        // The back sprite name comes from the saved CardDeck value: 3 gives "backcard03".
        BackSprite.sprite = CardBoard.instance.GetSprite($"backcard0{(Main.main.SaveData.CardDeck)}");

        // Root and water cards are forced face up. The Base rotation above was already set from
        // the earlier value, so the turn shows on the next call.
        if (Obstacle == "root" || Obstacle == "water")
        {
            Info.Flipped = true;
        }
    }


	/// <summary>
	/// Runs every physics step. It renames the card in the editor, thins the DeckVirado pile, runs
	/// the target shake, shows fire, refreshes HasCardOnTop, keeps the editor labels up to date,
	/// lifts a hovered power-up and flips uncovered table cards face up.
	/// </summary>
	private void FixedUpdate() {
		//DEBUG
		if ( Application.isEditor ) {
			// The debug name shows depth, for example "<sprite name> - 3" at z -3.
			name = CardSprite + " - " + (Mathf.Abs(transform.position.z));
		}

		if (CardPosition == CardPosition.DeckActive)
		{
			// In DeckActive, a card with three or more cards on top hides both sprites, so only
			// the upper cards of the pile are drawn.
			if (CardsOnTop.Count >= 3)
			{
				FrontSprite.gameObject.SetActive(false);
				BackSprite.gameObject.SetActive(false);
			}
			else
			{
				FrontSprite.gameObject.SetActive(true);
				BackSprite.gameObject.SetActive(true);
			}
		}
        // The card shakes while it is on the active booster's target list, while it is hovered and
        // locked as a key is held, or while it is hovered and has a rock obstacle as a hammer is
        // held.
        var shake = (LevelBoosters.instance && LevelBoosters.instance.ActiveBooster && LevelBoosters.instance.CardsBoosterWillAffect.Contains(this)) ||

                (CardBoard.instance.UsingKey && CardBoard.instance.FocusedCard == this && Info.IsLockedNeedKey) ||
                (CardBoard.instance.UsingHammer && CardBoard.instance.FocusedCard == this && Info.IsWithRockObstacle);
        // A shake starts only for a Table card. Once the condition ends, the tween is killed and
        // the scale eases back to 1 over 0.2 s.
        if (ShakeTween == null)
        {
            if (shake)
            {
                if (CardPosition == CardPosition.Table)
                {
					// Shakes for 1 s with strength 0.05 on x and y, vibrato 30 and randomness 90;
					// SetLoops(-1) repeats it until it is killed.
					ShakeTween = transform.DOShakeScale(1f, new Vector3(0.05f, 0.05f, 0f), 30, 90, true).SetLoops(-1);
				}
            }

        }else if(!shake)
        {
			ShakeTween.Kill();
			ShakeTween = null;
			transform.DOScale(new Vector3(1f,1f, 1f),0.2f);
		}

		if (!CardBoard.instance.NeedFinishFlyAnimation) {
            // Fire shows only once the fly-in animation is done, and only in the editor or after
            // the level has played for more than a second.
            FireAnimation.gameObject.SetActive(Obstacle == "fire" && (CardBoard.instance.EditorMode || CardBoard.instance.PlayingForMoreThanOneSecond()));
		}

		// Recomputed each step from the list, which replaces any value the trigger callbacks
		// wrote.
		HasCardOnTop = CardsOnTop.Count > 0;

		//Editor E
		if (CardBoard.instance.EditorMode) {

			// The flag is only turned off here; the trigger callbacks turn it on.
			if (HasCardOnTopWithSameZ) {
				HasCardOnTopWithSameZ = OtherCardIntersectsWithSameZ();
			}

			// Both label prefabs are loaded from Resources together the first time this runs, so
			// checking LabelZ is enough for both.
			if (!LabelZ)
			{
				GameObject LabelzModel = (GameObject)Instantiate(Resources.Load("Prefabs/CardBoard/CardlabelZ"), transform);
				LabelZ = LabelzModel.GetComponent<TMPro.TextMeshPro>();

				GameObject LabelFixedModel = (GameObject)Instantiate(Resources.Load("Prefabs/CardBoard/CardlabelFixed"), transform);
				LabelFixed = LabelFixedModel.GetComponent<TMPro.TextMeshPro>();
			}
			LabelZ.gameObject.SetActive(CardBoard.instance.EditorMode
									   && _cardPosition == CardPosition.Table);
			// Shows depth as a positive number: local z -3 is displayed as "3".
			LabelZ.text = (-transform.localPosition.z).ToString();
			LabelFixed.gameObject.SetActive(Info.FixedCard);

			Selection.gameObject.SetActive(SelectionArea.instance.CardsInSelection.Contains(this));
			RedSelection.gameObject.SetActive(HasCardOnTopWithSameZ);
		}
        // A hovered power-up rises at 100 units per second up to y 30, and an unhovered one sinks
        // back to y 0. Inside FixedUpdate, Time.deltaTime is the fixed step: at 0.02 s the card
        // moves 2 units a step and reaches 30 after 15 steps.
        if(CardPosition == CardPosition.DeckPowerUps)
        {
            // The move is skipped while DOTween reports a tween whose target is this component.
            if ((CardBoard.instance.FocusedCard == this) && !DOTween.IsTweening(this))
            {
                transform.Translate(0, Time.deltaTime * 100, 0);
                if(transform.localPosition.y > 30)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, 30, transform.localPosition.z);
                }

            }
            else if (!Mathf.Approximately(transform.localPosition.y, 0) && !DOTween.IsTweening(this))
            {
                transform.Translate(0, -Time.deltaTime * 100, 0);
                if (transform.localPosition.y < 0)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
                }
            }
        }

		// A face-down table card with nothing on top turns face up on its own. This waits until
		// the level has played more than a second, no booster is active, the UI is not blocked and
		// no power-up animation is running. PodeVirar keeps lock, rock and fire cards face down.
		if (CardBoard.instance.PlayingForMoreThanOneSecond() && LevelBoosters.instance.ActiveBooster == null && Main.main.BlockedUITickCount <= 0 && !CardBoard.instance.AnimatingPowerUp) {
			if (CardPosition == CardPosition.Table && !HasCardOnTop && !Info.Flipped && PodeVirar()) {

				FlipAnimating();
			}
		}
	}

	/// <summary>
	/// Only objects tagged "Card" count. In the Deck zone, HasCardOnTop is set to whether this card
	/// is the last entry of Deck. Elsewhere the other card is filed by local z: with this at -2 and
	/// the other at -3, the other goes into CardsOnTop. Equal z goes into neither list.
	/// </summary>
	public void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag("Card"))
        {
			if (CardPosition==CardPosition.Deck) {
				HasCardOnTop = FirtCardOnDeck();
				HasCardOnTopWithSameZ = false;
			} else {
				CardsInCollision.Add(other.GetComponent<Card>());
				// The Contains check only guards the other card's list; this card's own Add above
				// is unconditional.
				if (!other.GetComponent<Card>().CardsInCollision.Contains(this))
					other.GetComponent<Card>().CardsInCollision.Add(this);

				if (other.transform.localPosition.z > transform.localPosition.z)
					CardsBellow.Add(other.GetComponent<Card>());
		
				if (other.transform.localPosition.z < transform.localPosition.z) {
					CardsOnTop.Add(other.GetComponent<Card>());
					HasCardOnTop = true;
				}

                // Power-up deck cards never raise the same-z flag.
                HasCardOnTopWithSameZ = CardPosition != CardPosition.DeckPowerUps && Mathf.Approximately(other.transform.localPosition.z, transform.localPosition.z);
			}
        }
    }

	/// <summary>
	/// True when this card is the last entry of Deck. Deck must not be empty here; its only caller
	/// runs while this card is in the Deck zone.
	/// </summary>
	private bool FirtCardOnDeck() {
		return CardBoard.instance.Deck [CardBoard.instance.Deck.Count - 1] == this;
	}

	/// <summary>
	/// In editor mode this re-raises both flags every step while an overlap lasts, so they stay set
	/// against other code clearing them.
	/// </summary>
	public void OnTriggerStay2D(Collider2D other) {
		if (CardBoard.instance.EditorMode) {
			if (other.CompareTag("Card") && other.transform.localPosition.z < transform.localPosition.z) {
                HasCardOnTop = !(CardPosition == CardPosition.DeckPowerUps);
            }

			if (other.CompareTag("Card") && Mathf.Approximately(other.transform.localPosition.z, transform.localPosition.z)) {
				HasCardOnTopWithSameZ = !(CardPosition == CardPosition.DeckPowerUps);
			}
        }
	}

    /// <summary>
    /// Returns at once for colliders without a Card. Otherwise the pair is removed from all three
    /// lists on both cards and HasCardOnTop is recomputed. LiberaCartasEmBaixo also calls this by
    /// hand, passing the upper card's collider.
    /// </summary>
    public void OnTriggerExit2D(Collider2D other)
    {
        Card otherCard = other.GetComponent<Card>();
        if (!otherCard)
            return;

        otherCard.CardsInCollision.Remove(this);
        CardsInCollision.Remove(otherCard);
        CardsOnTop.Remove(otherCard);
		CardsBellow.Remove(otherCard);
        otherCard.CardsOnTop.Remove(this);
        otherCard.CardsBellow.Remove(this);
        HasCardOnTop = (CardsOnTop.Count) > 0;
		

        // Clears the same-z flag only when the departing card sat at this card's z.
        if (Mathf.Approximately(other.transform.localPosition.z, transform.localPosition.z))
        {
            HasCardOnTopWithSameZ = false;
        }
    }

	/// <summary>
	/// Each card below is told that this card's collider has left, as if a physics exit had
	/// happened. That call removes the lower card from this CardsBellow, so the loop runs backwards
	/// to keep the indexes valid.
	/// </summary>
	public void LiberaCartasEmBaixo() {

		for (int i = CardsBellow.Count - 1; i >= 0; i--) {
			Card c = CardsBellow[i];
			if (c) {
				c.OnTriggerExit2D(this.GetComponent<BoxCollider2D>());
			}
		}

	}

    /// <summary>
    /// Special-card art and type, loaded lazily by AdjustCardSprite and read by
    /// MoveNewBoosterCardToStore.
    /// </summary>
    public SpecialCardConfig CardConfig;

    /// <summary>
    /// Each card builds its own material from the built-in "Sprites/Default" shader. OnSpawned puts
    /// it back on ObstacleSprite when a pooled card is reused.
    /// </summary>
    public void Awake() {
        
        SpriteDefaultMaterial = new Material(Shader.Find("Sprites/Default"));
        ObstacleSprite.material = SpriteDefaultMaterial;
        ObstacleSprite.gameObject.SetActive(false);
		Collider2D = gameObject.GetComponent<BoxCollider2D>();
    }

	//-----------------------------------------------------------------//

	public bool CheckHasCardsOnTop() {
		// Returns false at once when the flag is clear. Otherwise cards above that are now in
		// another zone, such as one already moved to DeckVirado, are unlinked in both directions,
		// and the result is whether any cards above remain. Null entries are left in place and
		// still count.
		if (!HasCardOnTop) {
			return false;
		}
		for (int i = CardsOnTop.Count - 1; i >= 0; i--) {
			var cot = CardsOnTop[i];
			if (cot) {
				if (cot.CardPosition != CardPosition) {
					cot.CardsBellow.Remove(this);
					CardsOnTop.Remove(cot);
				}
			}
		}
		return CardsOnTop.Count > 0;
	}

	/// <summary>
	/// Returns true when the card's type used up the click, which stops Click there. Returning
	/// false lets the ordinary match logic run, for example for dynamite under an obstacle or a
	/// power-up in the Deck zone.
	/// </summary>
	public bool CheckSpecialCards() {

		switch (Info.CardType) {
			case CardType.CharacterCard:
				// Keys are level, truncated world x and y, and type: level 5 at (120.7, -40.2)
				// gives "5_120_-40_CharacterCard".
				Main.main.Player.SaveData.SpecialCardsAlreadyFound.Add($"{Main.main.Player.SaveData.ActiveLevel}_{(int)(transform.position.x)}_{(int)(transform.position.y)}_{Info.CardType}");
				Main.main.Player.SaveData.CharacterFoundList.Add(this.CardChar.sprite.name);
				
				// Reveal: the front fades over 1 s and the character leaves the mask. Over 2 s the
				// character grows to 1.5x, moves to the world origin and straightens, then fades
				// after a 2 s delay and Kill runs. Moving it to the CanvasMain layer draws it over
				// the board.
				this.FrontSprite.DOFade(0f, 1);
				this.CardChar.maskInteraction = SpriteMaskInteraction.None;

				this.CardChar.transform.DOScale(Vector3.one * 1.5f, 2f);
				this.CardChar.transform.DOMove(Vector3.zero, 1f);
				this.CardChar.transform.DORotate(Vector3.zero, 0.5f).SetEase(Ease.InBack);
				
				this.CardChar.DOFade(0f, 1).SetDelay(2f).OnComplete(Kill);

				GameUtils.SetLayer(this.CardChar.gameObject, LayerMask.NameToLayer("CanvasMain"), true);
				MasterAudio.PlaySound("found_item");

				return true;
			case CardType.Dynamite:
				// Dynamite explodes only when it has no obstacle and the Justice Sword is not in
				// use; otherwise the click falls through.
				if (Info.Obstacle == "" && !CardBoard.instance.UsingJusticeSword) {
					ExplodeDynamite();
					return true;
				}

				break;
			case CardType.CoinCard:
				MasterAudio.PlaySound("match1");
				Main.main.Player.SaveData.SpecialCardsAlreadyFound.Add($"{Main.main.Player.SaveData.ActiveLevel}_{(int)(transform.position.x)}_{(int)(transform.position.y)}_{Info.CardType}");
				// A coin card gives 200 coins, or 20 when AlreadyWasCollectedBefore is set.
				CoinBonus.Spawn(!AlreadyWasCollectedBefore ? 200 : 20, transform.position);

				// The card shrinks to (0,0,1) and is then dropped from Mesa and deactivated
				// without Kill. OnDisable's LiberaCarta still unlinks its neighbours.
				transform.DOScale (new Vector3(0, 0, 1f), 0.5f).SetEase (Ease.InBack).OnComplete (() => {
					CardBoard.instance.Mesa.Remove (this);
					gameObject.SetActive (false);
				});
				return true;
			case CardType.RocketLeft:
			case CardType.RocketRight:
			case CardType.RocketUp:
			case CardType.RocketDown:
				if (!CardBoard.instance.UsingJusticeSword) {
                    RocketExplode(Info.CardType);
					return true;
				}
				break;
			case CardType.Tesla:
				// The Tesla coroutine runs on Main.main rather than on this card. This card is
				// killed when the fade ends, and a deactivated object stops its own coroutines.
				Main.main.StartCoroutine(UseTesla());
				SpecialCardSprite.color = new Color(1, 1, 1, 0);
				FrontSprite.DOFade(0f, 1).OnComplete(Kill);
                return true;
			case CardType.Joker:
			case CardType.Shuffle:
			case CardType.ExtraCards:
			case CardType.Undo:
			case CardType.CrystalBall:
			case CardType.Sword:
			case CardType.Cannon:
			case CardType.CardTwist:
			case CardType.ColorSwitch:
				// On the table the booster is recorded as found. It grows 1.4x with a bounce, then
				// after 1.5 s spins two turns and shrinks to zero. It is then killed, and the
				// unlock dialog opens if it has not been shown before. In DeckPowerUps the card
				// goes to DeckVirado instead; in any other zone the click falls through.
				if (!CardBoard.instance.UsingJusticeSword) {
					CardBoard.instance.CanUseUndowNow = false;
					switch (CardPosition) {
						case CardPosition.Table:
							Main.main.Player.SaveData.SpecialCardsAlreadyFound.Add($"{Main.main.Player.SaveData.ActiveLevel}_{(int)(transform.position.x)}_{(int)(transform.position.y)}_{Info.CardType}");
							GameUtils.SetLayer(FrontSprite.gameObject, LayerMask.NameToLayer("CanvasMain"), true);
							FrontSprite.transform.DOScale (Vector3.one * 1.4f, 1f).SetEase(Ease.OutBounce);
							FrontSprite.transform.DOLocalRotate (new Vector3 (0f, 0f, 720f), 1, RotateMode.FastBeyond360).SetEase(Ease.InSine).SetDelay(1.5f);
							FrontSprite.transform.DOScale (Vector3.zero, 1).SetEase (Ease.InBack).SetDelay(1.5f).OnComplete(() => {
								FrontSprite.transform.localEulerAngles = Vector3.zero;
								GameUtils.SetLayer(FrontSprite.gameObject, LayerMask.NameToLayer("Default"), true);
								Kill ();
								if (Main.main.Player.SaveData.BoosterSave(Info.CardType).ShowedUnlockedMessage==false)
								{
									Level.instance.dialogNewBooster.Show(this);
								}
							});
							MasterAudio.PlaySound ("found_item");
							return true;
						case CardPosition.DeckPowerUps:
							FlipToDeckVirado ();
							MasterAudio.PlaySound("sfx_wildcard");
							return true;
						default:
							CardBoard.instance.TotalViradasSemUtilidade = 0;
							break;
					}
				}
				break;
			case CardType.MagicWand:
				// Same flow as the other boosters, but gated on the wand not being in use, and
				// without the grow-and-spin reveal on the table.
				if (!CardBoard.instance.UsingMagicWand) {
					CardBoard.instance.CanUseUndowNow = false;
					if (CardPosition == CardPosition.Table) {
						Main.main.Player.SaveData.SpecialCardsAlreadyFound.Add($"{Main.main.Player.SaveData.ActiveLevel}_{(int)(transform.position.x)}_{(int)(transform.position.y)}_{Info.CardType}");
						if (Main.main.Player.SaveData.BoosterSave(CardType.MagicWand).ShowedUnlockedMessage==false)
						{
							Level.instance.dialogNewBooster.Show(this);
						}
						Kill ();
						return true;
					} else if (CardPosition == CardPosition.DeckPowerUps) {
						FlipToDeckVirado ();
						MasterAudio.PlaySound("sfx_wildcard");
						return true;
					} else {
						CardBoard.instance.TotalViradasSemUtilidade = 0;
					}
                }
				break;
		}
		return false;
	}

	public void CheckCardDeck() {
		//Faz o check do Deck apenas se estiver Clicando no proprio Deck
		if (CardPosition == CardPosition.Deck) {
			// Runs only when the clicked card is in the Deck zone. Drawing while an uncovered
			// table card still matches the DeckVirado top counts one mistake and shakes the first
			// such card. The loop breaks, so a click counts at most one mistake. The draw in
			// ViraCartaSeTiverNoDeck happens either way.
			if (CardBoard.instance.DeckVirado.Count > 0) {

				foreach (Card cardOnMesa in CardBoard.instance.Mesa) {
					if (!cardOnMesa.HasCardOnTop && cardOnMesa.PodeCombinar()) {
						// Here the table card is the receiver, so the Joker test in CombinaCom
						// looks at the table card.
						if (cardOnMesa.CombinaCom(CardBoard.instance.DeckVirado[CardBoard.instance.DeckVirado.Count - 1])) {
							cardOnMesa.Treme();
							CardBoard.instance.Stats.Mistakes++;
							MasterAudio.PlaySound("sfx_miss");
							CardBoard.instance.TotalViradasSemUtilidade = 0;
							break;
						}
					}
				}
            }

			CardBoard.instance.ViraCartaSeTiverNoDeck();
		}
	}

	public void CheckCardOnTable() {
		//Ta na mesa
		if (CardPosition == CardPosition.Table) {
			// The value becomes 1 only when DeckVirado has a top card and that card combines with
			// this one; any other value means no match.
			int podeViar = -1;

			if (CardBoard.instance.CartaDeckVirado() && CardBoard.instance.CartaDeckVirado().CombinaCom(this)) {
				podeViar = 1;
			}

			if (podeViar > -1) {
				// A root card is not played. The DeckVirado top is used up instead: it flies below
				// the root, spins and drops off screen, and after 1.5 s the root is cleared with a
				// RootUnlock effect. The card stays on the table.
				if (Obstacle == "root") {
					var lastCard = CardBoard.instance.DeckVirado.LastOrDefault();
					if (lastCard)
					{
						CardBoard.instance.DeckVirado.Remove(lastCard);

						lastCard.transform.DOMove(new Vector3(
							   transform.position.x,
							   transform.position.y - 50,
							   -100), 1.5f).SetEase(Ease.OutQuint);
						lastCard.transform.DORotate(new Vector3(0, 0, 2880f), 2.5f, RotateMode.FastBeyond360);
						lastCard.transform.DOMoveY(-1500, 1).SetDelay(1.5f).SetEase(Ease.OutBack);

						MasterAudio.PlaySound("sfx_rootunlock");
						// Moving to the current position for 1.5 s adds no movement; it only
						// carries the delayed OnComplete.
						transform.DOMove(transform.position, 1.5f).OnComplete(() =>
						{
							Obstacle = "";
							RootUnlock.Spawn(transform.position, transform.rotation);
						});
					}
					else
					{
						// With DeckVirado empty, nothing is used up and the stats stay as they
						// were.
						return;
                    }
					CardBoard.instance.Stats.SetLastCard(this);
					CardBoard.instance.CanUseUndowNow = false;
				} else {
					CardBoard.instance.Stats.CardsCombo += 1;
					MasterAudio.PlaySound("match1");
					FlipToDeckVirado();
					CardBoard.instance.LastCardPosition = transform.position;
					// The score grows with the combo: combo 1 gives 100, combo 4 gives 100 + 3 ×
					// 20 = 160.
					ScoreBonusText.Spawn((int)(100f + (CardBoard.instance.Stats.CardsCombo - 1) * 20), transform.position);
					LiberaCarta();
					CardBoard.instance.TotalViradasSemUtilidade = 0;
					CardBoard.instance.Stats.SetLastCard(this);
				}
			} else {
                // No match: one mistake and a shake.
                CardBoard.instance.Stats.Mistakes++;
                Treme();
            }
		}
	}
    /// <summary>
    /// While the wand is in use, every table click returns true, so clicks on cards outside the
    /// target list do nothing. A target card uses one wand, closes the booster panel and starts
    /// KillWithMagicWand.
    /// </summary>
    private bool CheckCardMesa_UsingMagicWand()
    {
        if (CardBoard.instance.UsingMagicWand)
        {            
            if (LevelBoosters.instance.CardsBoosterWillAffect.Contains(this))
            {
                Main.main.Player.SaveData.BoosterSave(CardType.MagicWand).Qtde--;

                LevelBoosters.instance.Close();
                StartCoroutine(KillWithMagicWand());
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Timeline: the wand slides 100 units in 0.5 s, wobbles for 0.5 s, and its particles fly to
    /// the card in 0.5 s. After a 1 s wait the obstacle is removed, followed by a further wait of
    /// the seconds that KillObstacleIfHaveAny returns: 1 for a lock, otherwise 0. AnimatingPowerUp
    /// stays true the whole time, which pauses the automatic flip in FixedUpdate.
    /// </summary>
    public IEnumerator KillWithMagicWand()
    {
        CardBoard.instance.AnimatingPowerUp = true;
        CardBoard.instance.MagicWand.transform.DOLocalMoveX(100,0.5f).SetRelative().SetEase(Ease.OutSine);

        yield return new WaitForSeconds(0.5f);

        ParticleSystem ps = CardBoard.instance.MagicWand.transform.GetChild(0).GetComponent<ParticleSystem>();
        Vector3 oldPos = ps.transform.localPosition;
        // Turns 15 degrees relative and back again, as two yoyo loops.
        CardBoard.instance.MagicWand.transform.DOLocalRotate(new Vector3(0,0,15), 0.5f).SetRelative().SetLoops(2,LoopType.Yoyo);

 
        yield return new WaitForSeconds(0.5f);
        MasterAudio.PlaySound("sfx_magic");
        ps.Play();
        ps.transform.DOMove(this.transform.position,0.5f).SetEase(Ease.InSine);
        CardBoard.instance.MagicWand.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);

        yield return new WaitForSeconds(1);
        // The wand is put back in its rest state afterwards: rotation zero, particle position
        // restored, hidden and opaque.
        yield return new WaitForSeconds(KillObstacleIfHaveAny());
        CardBoard.instance.UsingMagicWand = false;
        AdjustCardSprite();
        ScoreBonusText.Spawn(100, transform.position);
        CardBoard.instance.Stats.SetLastCard(this);
        CardBoard.instance.MagicWand.transform.localEulerAngles = Vector3.zero;
        ps.transform.localPosition = oldPos;
        CardBoard.instance.AnimatingPowerUp = false;

        CardBoard.instance.MagicWand.gameObject.SetActive(false);
        CardBoard.instance.MagicWand.GetComponent<SpriteRenderer>().color = Color.white;


    }
    /// <summary>
    /// Same gating as the wand: while the sword is in use, every table click is taken. A target
    /// card loses its water first, uses one sword, and the sword moves to an offset of 62, -24 from
    /// the card. The character slides down 100, and when that ends CortaCarta is spawned and the
    /// sprites are hidden.
    /// </summary>
    private bool CheckCardMesa_UseJusticeSword()
    {
        if (CardBoard.instance.UsingJusticeSword)
        {
            if (LevelBoosters.instance.CardsBoosterWillAffect.Contains(this))
            {
                CardBoard.instance.AnimatingPowerUp = true; 
                if (Obstacle == "water")
                {
                    ExplodeWater();
                }
                Main.main.Player.SaveData.BoosterSave(CardType.Sword).Qtde--;
                LevelBoosters.instance.Close();
                CardBoard.instance.Sword.transform.DOLocalMove(GameUtils.Translate(transform.position, 62, -24, 0), 1);
                CardBoard.instance.UsingJusticeSword = true;

                MasterAudio.PlaySound("sfx_goaway");
                ((CardChar.GetComponentInChildren<SpriteRenderer>()).transform).DOLocalMoveY(-100, 1).SetEase(Ease.InBack).SetRelative().OnComplete(() =>
                {

                    CortaCarta.Spawn(transform, this);
                    FrontSprite.gameObject.SetActive(false);
                    BackSprite.gameObject.SetActive(false);

                    CardBoard.instance.UsingJusticeSword = false;
                    CardBoard.instance.Sword.gameObject.SetActive(false);
                    CardBoard.instance.Sword.transform.localEulerAngles = Vector3.zero;
                });

                ScoreBonusText.Spawn(100, transform.position);
                // A 0.01 s move with a 1 s delay works as a delayed jump down by 1000, after which
                // the card is deactivated.
                gameObject.transform.DOMoveY(-1000, 0.01f).SetDelay(1f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// The gates run in this order: editor, blocked UI, Key or Hammer cards (OnMouseDown handles
    /// those), covered cards, a held key, a held hammer, lock feedback, special cards, table
    /// boosters, PodeCombinar, then the Deck check and the table check. The held key and hammer
    /// come before CheckSpecialCards, so a click on a locked target uses the tool first.
    /// </summary>
    public void Click() {

        if (CardBoard.instance.EditorMode)
            return;

        if (Main.main.BlockedUITickCount > 0)
            return;

       

        if (Info.CardType == CardType.Hammer || Info.CardType == CardType.Key)
            return;

        if (CheckHasCardsOnTop())
			return;

        // A key or hammer the player holds, with several locks or rocks on the table, goes to the one he picks.
        if (CardBoard.instance.UsingKey && Info.IsLockedNeedKey)
        {
            // The held key card is used up and the key state cleared, so the next click acts
            // normally.
            KeyUnlock.Unlock(CardBoard.instance.UsingKey.transform.position, this);
            CardBoard.instance.CanUseUndowNow = false;
            CardBoard.instance.UsingKey.Kill();
            CardBoard.instance.UsingKey = null;
            return;
        }

        if (CardBoard.instance.UsingHammer && Info.IsWithRockObstacle)
        {
            Hammer.UseHammer(CardBoard.instance.UsingHammer.transform.position, this);
            CardBoard.instance.CanUseUndowNow = false;
            CardBoard.instance.UsingHammer.Kill();
            CardBoard.instance.UsingHammer = null;
            return;
        }


        // The lock only shakes and plays a sound here, without returning; PodeCombinar then stops
        // a plain locked card below.
        if (Info.Obstacle == "lock")
        {
            // The shake starts only when none is running, so repeated clicks do not stack shakes.
            if (!DOTween.IsTweening(ObstacleSprite.transform))
            {
                ObstacleSprite.transform.DOShakeRotation(0.3f, new Vector3(0, 0, 5), 10, 90, true);
            }
            MasterAudio.PlaySound("sfx_locked");
        }

        if (CheckSpecialCards())
            return;

        if (CardPosition == CardPosition.Table)
        {
            if (CheckCardMesa_UseJusticeSword())
                return;

            if (CheckCardMesa_UsingMagicWand())
                return;
        }

		//------------------------------------------------------

		if (!PodeCombinar()) {
			// Lock, rock and fire cards stop here.
			return;
		}

        // Both run in turn; each returns at once unless the card is in its zone.
        CheckCardDeck();
        CheckCardOnTable();
    }
    /// <summary>
    /// True only for no obstacle, root or water; lock, rock_1, rock_2 and fire keep the card face
    /// down.
    /// </summary>
    bool PodeVirar()
    {
        return Obstacle == "" || Obstacle == "root" || Obstacle == "water";
    }
    /// <summary>
    /// The same three obstacle values allow a match.
    /// </summary>
    public bool PodeCombinar()
    {
        return Obstacle == "" || Obstacle == "water" || Obstacle == "root";
    }
    /// <summary>
    /// Only the type from the card's CardConfig is passed on to LevelBoosters.
    /// </summary>
    public void MoveNewBoosterCardToStore(Card card, bool showUseDialog = false)
    {
        LevelBoosters.instance.UnlockAnimation(card.CardConfig.CardType);
    }

    /// <summary>
    /// The help dialog is closed, undo is locked, the pooled "ExplodeBomb" effect is spawned at the
    /// card, and the card leaves Mesa and is deactivated.
    /// </summary>
    private void ExplodeDynamite()
    { 
        if (Level.instance.dialogHelp.gameObject.activeSelf)
        {
            Level.instance.dialogHelp.Close();
        }
        CardBoard.instance.CanUseUndowNow = false;
        if (LevelHelp.instance.ShowingHelp) {
            Level.instance.dialogHelp.Close ();
		}

        PoolManager.Pools[nameof(Pools.level)].Spawn("ExplodeBomb", transform.position, Quaternion.identity);

        CardBoard.instance.Mesa.Remove (this);
		gameObject.SetActive (false);
		MasterAudio.PlaySound ("sfx-bomb-explode");
	}
	
    /// <summary>
    /// Spawns the pooled "Rocket" effect and hands it the rocket direction type, then takes the
    /// card off the table.
    /// </summary>
    private void RocketExplode(CardType _direction)
    {
		CardBoard.instance.CanUseUndowNow = false;
		if (LevelHelp.instance.ShowingHelp) {
			Level.instance.dialogHelp.Close ();
		}
        PoolManager.Pools[nameof(Pools.level)].Spawn("Rocket", transform.position, Quaternion.identity).GetComponent<RocketExplode>().Play(_direction);
        CardBoard.instance.Mesa.Remove (this);
		gameObject.SetActive (false);
	}

	/// <summary>
	/// The running shake from Treme. It is kept so that a new Treme can finish the old one first.
	/// </summary>
	public Tweener Tremidinha;
	/// <summary>
	/// The rotation saved before a shake. ActiveCollider restores it.
	/// </summary>
	public Vector3 OldRotation;
	public Vector3 CurrentVector3Position;
    /// <summary>
    /// Chooses 20 instead of 200 coins for a coin card.
    /// </summary>
    public bool AlreadyWasCollectedBefore;

    /// <summary>
    /// Kill(true) completes the old shake, which fires ActiveCollider and restores the rest
    /// rotation. That happens before OldRotation is read, so a mid-shake angle is never saved.
    /// </summary>
    void Treme() {
		if (Tremidinha != null) {
			Tremidinha.Kill (true);
			Tremidinha = null;
		}
		OldRotation = transform.localEulerAngles;
		Tremidinha = transform.gameObject.transform.DOShakeRotation (0.3f, new Vector3 (0f, 0f, 15f), 30, 90, true).OnComplete (ActiveCollider);

		MasterAudio.PlaySound ("sfx_wrongcard");
	}
	
	/// <summary>
	/// Runs when the shake ends: the collider is re-enabled and the saved rotation put back.
	/// </summary>
	void ActiveCollider() {
		this.GetComponent<BoxCollider2D> ().enabled = true;
		this.transform.localEulerAngles = OldRotation;
	}

	/// <summary>
	/// True when this card is a Joker, when the numbers differ by one, or across the 1/13 wrap.
	/// Examples: a 7 combines with a 6 or an 8, and a 1 combines with a 2 or a 13. Only the
	/// receiver's type is checked for Joker.
	/// </summary>
	public bool CombinaCom(Card card) {
		return ((Info.CardType == CardType.Joker) || card.Info.CardNumber == Info.CardNumber - 1 || card.Info.CardNumber == Info.CardNumber + 1 || (card.CardNumber == 1 && Info.CardNumber == 13) || (card.CardNumber == 13 && Info.CardNumber == 1));
	}

	/// <summary>
	/// Toggles Flipped and turns Base to y 180 (back) or y 0 (front) over 0.2 s, keeping x and
	/// negating z.
	/// </summary>
	public void FlipAnimating() {
		if (Info.Flipped == true) {
			Info.Flipped = false;
			Base.transform.DORotate (
				new Vector3 (Base.gameObject.transform.eulerAngles.x, 180f, -Base.gameObject.transform.eulerAngles.z), 0.2f, RotateMode.Fast).SetEase (Ease.InSine);
		} else {
			Info.Flipped = true;
			Base.transform.DORotate (
				new Vector3 (Base.gameObject.transform.eulerAngles.x, 0f, -Base.gameObject.transform.eulerAngles.z), 0.2f, RotateMode.Fast).SetEase (Ease.OutSine);
		}

		MasterAudio.PlaySound ("card_flip");
	}
	
	/// <summary>
	/// Data is written first, then the Obstacle setter runs, the local position is reset and the
	/// card is redrawn. Dynamite, rocket and Tesla cards fill a single Stats slot, so the last one
	/// initialised wins; key and hammer cards are appended to lists.
	/// </summary>
	public void Init(CardType cardtype, int cardNumber, Naipe cardnaipe, bool flipped, string obstacle , bool _Fixed = false, string _charInCard="") {
		
		Info.CardType = cardtype;
		Info.CardNumber = cardNumber;
		Info.CardSuit = cardnaipe;
		Info.Flipped = flipped;
		Info.FixedCard = _Fixed;
		Info.CharInCard= _charInCard;
		Obstacle = obstacle;
		

        transform.localPosition = Vector3.zero;
        AdjustCardSprite(true,true);

		
		switch (cardtype) {
			case CardType.Dynamite:
				CardBoard.instance.Stats.TemCardDynamite = this;
				break;
			case CardType.RocketLeft:
                CardBoard.instance.Stats.TemCardRocket = this; break;
			case CardType.RocketRight:
				CardBoard.instance.Stats.TemCardRocket = this; break;
			case CardType.RocketUp:
				CardBoard.instance.Stats.TemCardRocket = this; break;
			case CardType.RocketDown:
				CardBoard.instance.Stats.TemCardRocket = this; break;
			case CardType.Tesla:
				CardBoard.instance.Stats.TemCardTesla = this; break;
			case CardType.Key:
				CardBoard.instance.Stats.TemCardKeyLock.Add (this); break;
			case CardType.Hammer:
				CardBoard.instance.Stats.TemHammerRock.Add (this); break;
		}
    }

    /// <summary>
    /// The order matters. A blocked UI refuses the click. A card already on the CanvasMain layer
    /// accepts it. Editor mode accepts it. A visible dialog other than help refuses it. Otherwise
    /// the board's own flag decides.
    /// </summary>
    public bool CanClickCardNow()
    {
        if (Main.main.IsUiBlocked)
        {
            return false;
        }
        if (gameObject.layer == LayerMask.NameToLayer("CanvasMain"))
        {
			return true;
        }

        if (CardBoard.instance && CardBoard.instance.EditorMode)
            return true;


        if (!Level.instance.dialogHelp.gameObject.activeSelf && Dialogs.IsThereAnyVisible)
            return false;

        if (!CardBoard.instance.CanClickOnCardNow)
            return false;

        return true;
    }

	public void OnMouseDown() {
        if (!CanClickCardNow())
            return;

		// In the editor a click starts a drag. A card that is already selected is set through
		// _draggingCard, which bypasses the DraggingCard property.
		if (CardBoard.instance.EditorMode && CardBoard.instance.DraggingCard == null) {


			if (!SelectionArea.instance.CardsInSelection.Contains (this)) {
				CardBoard.instance.DraggingCard = this;
			} else {
				CardBoard.instance._draggingCard = this;
			}


			// Dragging a card out of the deck puts it on the table at z -1. It is added to Mesa
			// before CardPosition is set, and the setter's Contains check prevents a second entry.
			if(CardBoard.instance.Deck.IndexOf(this) >= 0) {
				CardBoard.instance.Deck.Remove (this);
				CardBoard.instance.Mesa.Add (this);
				CardPosition = CardPosition.Table;
				this.transform.localPosition = new Vector3 (this.transform.localPosition.x, this.transform.localPosition.y, -1f);
			}

		}
		else if (!HasCardOnTop) {
			// Only uncovered Key and Hammer cards are handled here; every other card, and any
			// covered card, goes to Click.
			switch (Info.CardType) {
				case CardType.Key:
					List<Card> cardsToShowKey = new List<Card> ();
					foreach (Card c in CardBoard.instance.Mesa) {
						if (c.Obstacle == "lock" && !c.HasCardOnTop) {
							cardsToShowKey.Add (c);
						}
					}
					// The count is of uncovered lock cards. With none, the key gives 50 coins and
					// vanishes. With one, it unlocks that card at once. With two or more, it
					// becomes the held key, and every locked table card, covered or not, becomes a
					// target for the next Click.
					switch (cardsToShowKey.Count) {
						case 0:
							CoinBonus.Spawn(50, transform.position);
							ScaleDownAndKill ();
							break;
						case 1:
			
							KeyUnlock.Unlock (transform.position, cardsToShowKey[0]);
							CardBoard.instance.CanUseUndowNow = false;
							Kill ();
							break;
						default:
							CardBoard.instance.UsingKey = this;
							CardBoard.instance.UsingKey.SpecialCardSprite.gameObject.SetActive(false);
							LevelBoosters.instance.CardsBoosterWillAffect.Clear();
							LevelBoosters.instance.CardsBoosterWillAffect.AddRange(CardBoard.instance.Mesa.Where(c=>c.Info.IsLockedNeedKey));
							break;
					}
					break;
				case CardType.Hammer:
					List<Card> cardsToShow = new List<Card>();
					// As with the key, but for uncovered rock cards, and no coins are given when
					// there are none.
					cardsToShow.AddRange(CardBoard.instance.Mesa.Where(c => ((c.HasRockObstacle) && !c.HasCardOnTop)));
	
					switch (cardsToShow.Count) {
						case 0:
							ScaleDownAndKill ();
							break;
						case 1:
							Hammer.UseHammer(transform.position, cardsToShow[0]);
							CardBoard.instance.CanUseUndowNow = false;
							Kill();
							break;
						default:
							CardBoard.instance.UsingHammer = this;
							CardBoard.instance.UsingHammer.SpecialCardSprite.gameObject.SetActive(false);
							LevelBoosters.instance.CardsBoosterWillAffect.Clear();
							LevelBoosters.instance.CardsBoosterWillAffect.AddRange(CardBoard.instance.Mesa.Where(c => c.Info.IsWithRockObstacle));
							break;
					}
					break;
				default: Click ();
					break;
			}
		} else
			Click ();
	}

	/// <summary>
	/// Spins two turns while shrinking over 0.5 s, then leaves Mesa and is deactivated. OnDisable
	/// does the unlinking.
	/// </summary>
	void ScaleDownAndKill() {
		MasterAudio.PlaySound ("match1");
		transform.DOLocalRotate (new Vector3 (0f, 0f, 720f), 0.5f, RotateMode.FastBeyond360).SetEase (Ease.InSine);
		transform.DOScale (new Vector3(0, 0, 1f), 0.5f).SetEase (Ease.InBack).OnComplete (() => {
			CardBoard.instance.Mesa.Remove (this);
			gameObject.SetActive (false);
		});
	}

	/// <summary>
	/// Clicks only matter here in the editor, where releasing the mouse ends the drag.
	/// </summary>
	public void OnMouseUp() {

        if (!CanClickCardNow())
            return;

        if (CardBoard.instance.EditorMode) {
			CardBoard.instance.DraggingCard = null;
			return;
		}
	}

	/// <summary>
	/// FixedUpdate reads FocusedCard for the target shake and for the power-up hover.
	/// </summary>
	void OnMouseEnter() {
		CardBoard.instance.FocusedCard = this;
	}

	void OnMouseExit() {
		CardBoard.instance.FocusedCard = null;
	}

	/// <summary>
	/// Editor path back to the deck. Deck is filled before the setter, whose Contains check keeps a
	/// single entry. Rotation and selection are reset, then the deck is realigned.
	/// </summary>
	public void MoveBackToDeck() {
		CardBoard.instance.DraggingCard = null;
		CardBoard.instance.Mesa.Remove(this);
		CardBoard.instance.Deck.Add (this);
		CardPosition = CardPosition.Deck;
		transform.localEulerAngles = Vector3.zero;
		SelectionArea.instance.CardsInSelection.Remove (this);

		CardBoard.instance.AlignCardsDeck (false);
	}

	/// <summary>
	/// The collider is switched off during the flight. The final local pose is saved, the card
	/// jumps to 50 units left of the deck at world z 0, and it flies back after 0.5 s plus the
	/// delay. With a delay of 0.3 it arrives at 1.3 s and spins from 1.0 to 1.5 s, and the UI is
	/// blocked for 0.7 + 0.3 + 0.5 = 1.5 s.
	/// </summary>
	public void FlyFromDeck(float _delay) {
		gameObject.GetComponent<BoxCollider2D>().enabled = false;

		Vector3 pos = gameObject.transform.localPosition;
		Vector3 rotation = gameObject.transform.localEulerAngles;

		gameObject.transform.localEulerAngles = Vector3.zero;
		gameObject.transform.position = new Vector3 (CardBoard.instance.DeckGameObject.transform.position.x - 50f, CardBoard.instance.DeckGameObject.transform.position.y, 0f);

		transform.DOMove (pos, 0.5f).SetDelay (0.5f + _delay).SetEase (Ease.InOutSine).OnComplete (() => { //O delay de 0.5f é pro Flip que a carta faz quando está indo pra mesa
			gameObject.GetComponent<BoxCollider2D>().enabled = true;
		});

		transform.DORotate (new Vector3 (rotation.x, rotation.y, rotation.z + 360f), 0.5f, RotateMode.FastBeyond360).SetEase (Ease.OutElastic).SetDelay (0.7f + _delay);

		Main.main.SetBlockedUITickCount(0.7f + _delay + 0.5f);

		// These obstacles stay hidden until FinishFlyAnimation reveals them.
		if (Obstacle == "rock_2" || Obstacle == "water" || Obstacle == "root" || Obstacle == "lock") {
			ObstacleSprite.gameObject.SetActive(false);
		}
		if (Obstacle == "fire") {
            this.FireAnimation.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Moves a card from the table or a deck onto DeckVirado. A draw from the Deck zone resets
	/// CardsInARow unless the card is a Joker. A table play takes the undo right away from the
	/// current top. The undo snapshot is recorded before anything moves.
	/// </summary>
	public void FlipToDeckVirado() {
        if (CardBoard.instance.CrystallBallCards.Contains(this))
        {
            CardBoard.instance.CrystallBallCards.Remove(this);
        }

        if (LevelHelp.instance.ShowingHelp) {
			Level.instance.dialogHelp.Close ();
		}

		bool FromTable = (CardPosition == CardPosition.Table);

		if (!FromTable) {
			if (Info.CardType != CardType.Joker) {
				CardBoard.instance.Stats.CardsInARow = 0;
			}
        }
        else if (CardBoard.instance.DeckVirado.Count > 0)
        {
            // This runs before the zone change below, so the last DeckVirado entry is still the
            // previous top card.
            CardBoard.instance.DeckVirado[CardBoard.instance.DeckVirado.Count - 1].UndoInfo.CanUndo = false;
        }
        CardBoard.instance.CanUseUndowNow = true;
        UndoInfo.CanUndo = true;
        UndoInfo.Flipped = Info.Flipped;
        UndoInfo.CardPosition = CardPosition;
        UndoInfo.Position = transform.position;
        UndoInfo.Rotation = transform.localEulerAngles;
        FrontSprite.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        BackSprite.color = new Color(1, 1, 1, 1);

		Info.Flipped = true;
		// After the setter the card is a child of DeckViradoGameObject, so childCount below
		// includes it. With 3 children it tweens to z -4.
		CardPosition = CardPosition.DeckActive;

		Vector3 move = this.transform.localPosition;
		// Pushing z back 150 draws the card above the others while it moves.
		move = new Vector3 (move.x, move.y, move.z - 150f);
		this.transform.localPosition = move;

		this.transform.DOLocalMove (new Vector3(0, 0, -CardBoard.instance.DeckViradoGameObject.transform.childCount - 1), 0.4f).SetEase (Ease.InOutSine).OnComplete (CardBoard.instance.UpdateDeckViradoZOrder);

        if (FromTable) {
			this.Base.transform.DORotate (new Vector3(0f, 0f, 360f), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
			this.Base.transform.DOScale (new Vector3(1.3f, 1.3f, 1.3f), 0.15f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutBack);
		} else {
			this.Base.gameObject.transform.DORotate (Vector3.zero, 0.3f, RotateMode.Fast).SetEase (Ease.OutSine);
			this.Base.transform.DOScale (new Vector3(1.3f, 1.3f, 1.3f), 0.15f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutSine);
		}

		// A water card that is played loses its water here, which also starts putting out the
		// fires.
		ExplodeWater ();

		// Level 1 only: when a draw leaves at least two cards in DeckVirado, a random number card
		// is added to the Deck. The first and last Deck entries are then swapped and the deck
		// realigned.
		if (!FromTable) {
			if (Main.main.Player.SaveData.ActiveLevel == 1) {
				if (CardBoard.instance.DeckVirado.Count > 1) {
					Naipe naipe = Naipe.Club;
					// Random.Range with ints excludes the upper bound: 1 to 4 pick Club, Diamond,
					// Heart and Spade, and 1 to 13 picks the number.
					int rnd = UnityEngine.Random.Range (1, 5);
					if (rnd == 2)
						naipe = Naipe.Diamond;
					if (rnd == 3)
						naipe = Naipe.Heart;
					if (rnd == 4)
						naipe = Naipe.Spade;

					CardBoard.instance.AddCard (CardPosition.Deck, CardType.Card, UnityEngine.Random.Range (1, 14), naipe, false);
					GameUtils.Swap<Card> (CardBoard.instance.Deck, 0, CardBoard.instance.Deck.Count-1);
					CardBoard.instance.AlignCardsDeck (false);
				}
			}
		}
    }

	/// <summary>
	/// Only a water card does anything here. It clears its water, drops out of WaterCards, locks
	/// undo, and starts KillFire on every fire card with a random delay of 0.25 to 0.8 s.
	/// </summary>
	public void ExplodeWater() {

		if (Obstacle == "water") {
			Obstacle = "";
			CardBoard.instance.Stats.WaterCards.Remove (this);

			CardBoard.instance.CanUseUndowNow = false;
			MasterAudio.PlaySound ("sfx_water");

            PoolManager.Pools[nameof(Pools.level)].Spawn("water_dust", transform.position, Quaternion.identity);

			foreach (Card fireCard in CardBoard.instance.Stats.FireCards) {
				StartCoroutine (fireCard.KillFire (UnityEngine.Random.Range (0.25f, 0.8f)));
			}
		}
	}

	/// <summary>
	/// The fire's width shrinks with the water left: with 2 of MaxFirePower 4 remaining it is
	/// scaled to 15 by 30. The fire goes out only when no water cards remain, or when called from a
	/// power-up. The pooled smoke despawns after 5 s.
	/// </summary>
	IEnumerator KillFire(float delay, bool fromPowerUp = false) {
		yield return new WaitForSeconds (delay);
		float forca = 30 * ((float)CardBoard.instance.Stats.WaterCards.Count / (float)CardBoard.instance.Stats.MaxFirePower);
		FireAnimation.transform.DOScale (new Vector3 (forca, 30, 1f), 1);

		MasterAudio.PlaySound ("sfx_killfire");

        Transform t = PoolManager.Pools[nameof(Pools.level)].Spawn("Smoke", transform.position, Quaternion.identity);
		t.localScale = FireAnimation.transform.localScale;
		t.GetComponent<ParticleSystem> ().Play ();
		PoolManager.Pools["level"].Despawn (t, 5);

		if (CardBoard.instance.Stats.WaterCards.Count == 0 || fromPowerUp) {
			MasterAudio.PlaySound ("sfx_killfire");
			FireAnimation.GetComponent<ParticleSystem>().Stop ();
			transform.DOShakeRotation (1f, new Vector3 (0f, 0f, 15f), 30, 90, true).OnComplete (() => {
				Obstacle = "";
			});
			CardBoard.instance.Stats.FireCards.Remove (this);
		}
	}

	/// <summary>
	/// The target is 2 units right of and 1 nearer than the last Deck card; with x -40 and z -5 it
	/// becomes (-38, 0, -6). With an empty deck -60 and -1 are used. The setter appends the card to
	/// Deck, and the Remove and Insert at the end move it to index 0.
	/// </summary>
	public void FlipBackFromDeckVirado() {
		float DeckX = -60;
		float DeckZ = -1;
        if (CardBoard.instance.Deck.Count > 0)
        {
			DeckX = CardBoard.instance.Deck[CardBoard.instance.Deck.Count - 1].transform.localPosition.x;
			DeckZ = CardBoard.instance.Deck[CardBoard.instance.Deck.Count - 1].transform.localPosition.z;
		}

        

		Info.Flipped = false;
		CardPosition = CardPosition.Deck;

		// Pulling z forward 50 draws it above its neighbours during the move.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 50f);
		Base.transform.DOLocalRotate (new Vector3(0f, 180f, 0f), 0.3f, RotateMode.Fast).SetEase (Ease.OutSine);
		transform.DOLocalMove (new Vector3(DeckX + 2, 0, DeckZ - 1), 0.5f).SetEase (Ease.InOutSine).OnComplete (() => {
			CardBoard.instance.AlignCardsDeck(false);
		});
		CardBoard.instance.Deck.Remove (this);
		CardBoard.instance.Deck.Insert (0, this);
	}

	/// <summary>
	/// Registers obstacle cards in their Stats lists after the fly-in and starts their reveal,
	/// since FlyFromDeck hid them. Fire needs no reveal here because FixedUpdate shows it.
	/// </summary>
	public void FinishFlyAnimation() {
		if (Obstacle != "") {
			if (Obstacle == "rock_2") {
				StartCoroutine (ShowRockAnimating ());
				CardBoard.instance.Stats.TemHammerRock.Add (this);
			}
			if (Obstacle == "water") {
				StartCoroutine (ShowWaterAnimating ());
				CardBoard.instance.Stats.WaterCards.Add (this);
			}
			if (Obstacle == "fire") {
				CardBoard.instance.Stats.FireCards.Add (this);
			}
			if (Obstacle == "root") {
				StartCoroutine (ShowRootAnimating ());
				CardBoard.instance.Stats.TemVine.Add (this);
			}
			if (Obstacle == "lock") {
				StartCoroutine (ShowLockAnimating ());
				CardBoard.instance.Stats.TemCardKeyLock.Add (this);
			}
		}
	}

	/// <summary>
	/// After a random 1 to 2 s wait, the animator object is switched on. Waiting to the end of the
	/// frame lets it become active before the trigger is sent. FlyAnimationCompleted swaps it back
	/// for the static sprite 0.5 s later.
	/// </summary>
	IEnumerator ShowRockAnimating() {

		yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
		ObstacleSpriteAnimation.gameObject.SetActive(true);

		yield return new WaitForEndOfFrame();
		ObstacleSpriteAnimation.SetTrigger ("ShowRock");

        StartCoroutine (FlyAnimationCompleted (0.5f));

		PoolManager.Pools["level"].Spawn("rock_dust", transform.position, transform.rotation);
		MasterAudio.PlaySound ("sfx-rock");
		yield return null;
	}

	/// <summary>
	/// Water fades its sprite in from clear over 0.5 s after a random 1 to 2 s wait; root and lock
	/// do the same.
	/// </summary>
	IEnumerator ShowWaterAnimating() {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
        ObstacleSprite.gameObject.SetActive(true);
        ObstacleSprite.color = new Color(1, 1, 1, 0);
		DOTween.To (() => ObstacleSprite.color, (x)=> ObstacleSprite.color = x, new Color(1,1,1,1),0.5f);

        PoolManager.Pools["level"].Spawn("water_create", transform.position, transform.rotation);
		MasterAudio.PlaySound ("sfx_water");

		yield return null;
	}

	IEnumerator ShowRootAnimating() {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
        ObstacleSprite.gameObject.SetActive(true);
        ObstacleSprite.color = new Color(1, 1, 1, 0);
        DOTween.To(() => ObstacleSprite.color, (x) => ObstacleSprite.color = x, new Color(1, 1, 1, 1), 0.5f);

        MasterAudio.PlaySound ("sfx_vine");

		yield return null;
	}

	IEnumerator ShowLockAnimating() {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
        ObstacleSprite.gameObject.SetActive(true);
        ObstacleSprite.color = new Color(1, 1, 1, 0);
        DOTween.To(() => ObstacleSprite.color, (x) => ObstacleSprite.color = x, new Color(1, 1, 1, 1), 0.5f);
        // The lock also pops in from zero scale with an OutBack ease.
        ObstacleSprite.transform.localScale = new Vector3(0,0,1);
        ObstacleSprite.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);


        MasterAudio.PlaySound("sfx_lockshow");

		yield return null;
	}

	public IEnumerator FlyAnimationCompleted(float Delay) {
		yield return new WaitForSeconds(Delay);
        // Assigning the value to itself runs the setter, which shows the static obstacle sprite in
        // place of the animator object hidden next.
        Obstacle = Obstacle;
        ObstacleSpriteAnimation.gameObject.SetActive(false);

	}

	/// <summary>
	/// Each enable registers the card for UpdateGraphics.
	/// </summary>
	public void OnEnable()
	{
		ListCards.Add(this);
	}

	public void OnDisable()
	{
		ListCards.Remove(this);
        
        // Any deactivation, whether from Kill, ScaleDownAndKill or a coin pickup, unlinks the card
        // from its neighbours here.
        LiberaCarta();
    }

    public void LiberaCarta()
    {
        // Removes this card from its neighbours' lists only; its own lists keep their entries.
        // Destroyed neighbours are skipped.
        foreach(Card c in CardsBellow)
        {
            if(c)
            c.CardsOnTop.Remove(this);
        }
        foreach (Card c in CardsOnTop)
        {
            if (c)
                c.CardsBellow.Remove(this);
        }
    }


	/// <summary>
	/// Redraws every enabled card, which picks up changes to shared data such as
	/// Main.main.SaveData.CardDeck for the back sprite.
	/// </summary>
	public static void UpdateGraphics() {
		foreach (Card card in ListCards)
			card.AdjustCardSprite();
	}

    /// <summary>
    /// Burns a table card. It refuses before the level's second load tick, off the table, with an
    /// obstacle other than water, and for types other than number cards or board power-ups. A cover
    /// also stops it, unless the only card on top is Dynamite.
    /// </summary>
    public void BombaVaiExplodir(float delay = 1)
    {
        if (CardBoard.instance.LoadedLevelTickCount < 2)
        {
            return;
        }
        if (CardPosition != CardPosition.Table)
        {
            return;
        }

		if (Obstacle != "" && Obstacle != "water") {
			return;
		}
		if (Info.CardType != CardType.Card && !Info.IsBoardPowerUp) {
			return;
		}
		if (HasCardOnTop) {
			if (CardsOnTop.Count > 1) {
				return;
			} else {
                if(CardsOnTop[0].Info.CardType != CardType.Dynamite)
                {
                    return;
                }
			}
		}

        // Every visible sprite fades over 1 s, and each fade removes the card from Mesa. Repeat
        // removals do nothing, because List.Remove just returns false.
        Smoke.gameObject.SetActive(true);

		Smoke.GetComponent<ParticleSystem> ().Play ();
		MasterAudio.PlaySound("sfx_cardburn");
		FrontSprite.DOFade (0f, 1).OnComplete(() => {
			CardBoard.instance.Mesa.Remove(this);
		});

		if (this.SpecialCardSprite.gameObject.activeSelf) {
			SpecialCardSprite.DOFade (0f, 1).OnComplete(() => {
				CardBoard.instance.Mesa.Remove(this);
			});
		}
		if (this.CardChar.gameObject.activeSelf) {
			CardChar.DOFade (0f, 1).OnComplete(() => {
				CardBoard.instance.Mesa.Remove(this);
			});
		}
		if (this.CardNaipeSprite.gameObject.activeSelf) {
			CardNaipeSprite.DOFade (0f, 1).OnComplete(() => {
				CardBoard.instance.Mesa.Remove(this);
			});
		}
		if (this.CardLetterSprite.gameObject.activeSelf) {
			CardLetterSprite.DOFade (0f, 1).OnComplete(() => {
				CardBoard.instance.Mesa.Remove(this);
			});
		}


        // OnStart fires once the delay has passed, setting off any rocket, dynamite or water chain
        // and the +100 score; the card is deactivated 1.5 s later. With delay 1 the chain fires at
        // 1 s and the card disappears at 2.5 s.
        DOVirtual.DelayedCall(1.5f, () =>
        {
            gameObject.SetActive(false);
        }

        ).OnStart(() =>
        {
            if (Info.IsRocket)
            {
                RocketExplode(Info.CardType);
            }

            if (Info.CardType == CardType.Dynamite)
            {
                ExplodeDynamite();
            }

            if (Obstacle == "water")
            {
                ExplodeWater();
            }
            ScoreBonusText.Spawn(100, transform.position);
        }).SetDelay(delay);
    }
    
    /// <summary>
    /// Runs when MoveOutToLeft or MoveOutToRight finishes. Undo is locked even for a card that was
    /// already shuffled. The collider is off and the neighbour lists are cleared, so the triggers
    /// rebuild them once the collider comes back at the new place.
    /// </summary>
    public void ShuffleCard()
    {
        if (!CardBoard.instance)
        {
            return;
        }
        CardBoard.instance.CanUseUndowNow = false;

        if (JaFezShuffle)
        {
            return;
        }

        GetComponent<BoxCollider2D>().enabled = false;

        CardsBellow.Clear();
        CardsOnTop.Clear();

        Card OtherCard = null;
        // With more than one target left, this card trades position, rotation and flip state with
        // a random unshuffled partner. Both are marked and taken off the target list. A lone card
        // gets a random new face instead and returns to its own place.
        if (LevelBoosters.instance.CardsBoosterWillAffect.Count > 1)
        {
            // Draws again until the pick is another card that has not been swapped yet.
            while(OtherCard == null || OtherCard == this || OtherCard.JaFezShuffle)
                OtherCard = LevelBoosters.instance.CardsBoosterWillAffect[UnityEngine.Random.Range(0, LevelBoosters.instance.CardsBoosterWillAffect.Count)];
        
            OtherCard.CardsBellow.Clear();
            OtherCard.CardsOnTop.Clear();

            OtherCard.GetComponent<BoxCollider2D>().enabled = false;

            transform.DOMove(OtherCard.PositionBeforeShuffle, 1f).SetEase(Ease.InOutSine).OnComplete(() => {
                GetComponent<BoxCollider2D>().enabled = true;
            });
            // The z target is the saved z plus 1080, three extra turns, or just 1080 when the
            // saved z truncates to 0: 15.7 gives 1095.7, and 0.4 gives 1080.
            transform.DORotate(new Vector3(OtherCard.RotationBeforeShuffle.x, OtherCard.RotationBeforeShuffle.y, (int)OtherCard.RotationBeforeShuffle.z != 0 ? OtherCard.RotationBeforeShuffle.z + 1080 : 1080f), 1, RotateMode.FastBeyond360).SetEase(Ease.InOutSine);

            Info.Flipped = OtherCard.FlippedBeforeShuffle;
            OtherCard.Info.Flipped = FlippedBeforeShuffle;

            OtherCard.transform.DOMove(PositionBeforeShuffle, 1f).SetEase(Ease.InOutSine).OnComplete(() => {
                OtherCard.GetComponent<BoxCollider2D>().enabled = true;
            });
            OtherCard.transform.DORotate(new Vector3(RotationBeforeShuffle.x, RotationBeforeShuffle.y, (int)RotationBeforeShuffle.z != 0 ? RotationBeforeShuffle.z + 1080 : 1080f), 1, RotateMode.FastBeyond360).SetEase(Ease.InOutSine);

            JaFezShuffle = true;
            OtherCard.JaFezShuffle = true;

            OtherCard.AdjustCardSprite();
            AdjustCardSprite();

            LevelBoosters.instance.CardsBoosterWillAffect.Remove(OtherCard);
            LevelBoosters.instance.CardsBoosterWillAffect.Remove(this);

        }
        else
        {
            ChangeRandomToAnotherCard();

            transform.DOMove(PositionBeforeShuffle, 1f).SetEase(Ease.InOutSine).OnComplete(EnableCollider);
            transform.DORotate(new Vector3(RotationBeforeShuffle.x, RotationBeforeShuffle.y, (int)RotationBeforeShuffle.z != 0 ? RotationBeforeShuffle.z + 1080 : 1080f), 1, RotateMode.FastBeyond360).SetEase(Ease.InOutSine);
            Info.Flipped = FlippedBeforeShuffle;
            AdjustCardSprite();
        }

    }

    /// <summary>
    /// Completion callback for the single-card path.
    /// </summary>
    void EnableCollider()
    {
        GetComponent<BoxCollider2D>().enabled = true;
    }
    /// <summary>
    /// Writes Info directly and redraws once. Suit 1 to 4 maps to Club, Diamond, Heart, Spade, and
    /// the number is 1 to 13.
    /// </summary>
    public void ChangeRandomToAnotherCard()
    {
        Naipe naipe = Naipe.Club;
        var rnd = UnityEngine.Random.Range(1, 5);

        if (rnd == 2)
            naipe = Naipe.Diamond;
        if (rnd == 3)
            naipe = Naipe.Heart;
        if (rnd == 4)
            naipe = Naipe.Spade;

        Info.CardSuit = naipe;
        Info.CardNumber = UnityEngine.Random.Range(1, 14);

        AdjustCardSprite();
        
    }

    /// <summary>
    /// Only a card still holding CanUndo starts the undo animation. FlipToDeckVirado gives it to
    /// the newest DeckVirado card and takes it from the previous one.
    /// </summary>
    public bool Undo(Vector3 pos)
    {
        if (UndoInfo.CanUndo)
        {
            StartCoroutine(UndoNow(pos));
            return true;
        }
        return false;
    }

    /// <summary>
    /// A crystal-ball particle flies from originPos to the saved spot over 1 s. The zone is then
    /// restored through the setter, and the card moves in at z -1000, above everything, before
    /// dropping to its saved z. It flips only if its current state differs from the saved one.
    /// </summary>
    public IEnumerator UndoNow(Vector3 originPos)
    {
        CardBoard.instance.CrystalBallParticle.gameObject.SetActive(true);
        CardBoard.instance.CrystalBallParticle.transform.position = originPos;
        CardBoard.instance.CrystalBallParticle.Play();
        MasterAudio.PlaySound("sfx_magic");
        yield return new WaitForSeconds(0.3f);
        CardBoard.instance.CrystalBallParticle.transform.DOMove(UndoInfo.Position, 1);

        yield return new WaitForSeconds(1f);

        CardBoard.instance.CrystalBallParticle.Stop();
        CardPosition = UndoInfo.CardPosition;
        gameObject.transform.DORotate(UndoInfo.Rotation, 0.3f, RotateMode.Fast).SetEase(Ease.OutSine);
        transform.DOMove(UndoInfo.Position.ChangeZ(-1000), 0.3f).SetEase(Ease.OutSine).OnComplete(()=> {
            transform.position = transform.position.ChangeZ(UndoInfo.Position.z);
            if (Info.Flipped != UndoInfo.Flipped)
            {
                FlipAnimating();
            }
        });
    }

    /// <summary>
    /// Resets the useless-draw counter and frees the cards underneath.
    /// </summary>
    public void Kill()
    {
        CardBoard.instance.TotalViradasSemUtilidade = 0;
        Kill(true);
    }
    /// <summary>
    /// The card is taken off Mesa, moved down 1000 and deactivated. OnDisable already unlinks it
    /// from its neighbours; freeing the cards below also runs their exit handling, which refreshes
    /// their HasCardOnTop.
    /// </summary>
    public void Kill(bool freeCardsBellow)
    {
        CardBoard.instance.Mesa.Remove(this);
		transform.Translate(0, -1000, 0);
        gameObject.SetActive(false);
        if (freeCardsBellow)
        {
            LiberaCartasEmBaixo();
        }
    }

    /// <summary>
    /// Pool callback. Before reuse it restores the character's layer, the obstacle material and
    /// colour, scale and rotation, and drops the tween references.
    /// </summary>
    public void OnSpawned()
    {
        GameUtils.SetLayer(CardChar.gameObject, LayerMask.NameToLayer("Default"), true);
        ObstacleSprite.material = SpriteDefaultMaterial;
        ObstacleSprite.color = Color.white;
        ShakeTween = null;
        Tremidinha = null;
        transform.localScale = Vector3.one;
		transform.localEulerAngles = Vector3.zero;


    }

    /// <summary>
    /// Kills the running shake tweens when the pool takes the card back.
    /// </summary>
    public void OnDespawned()
    {
        if(ShakeTween != null)
        {
            ShakeTween.Kill();
            ShakeTween = null;
        }
        if(Tremidinha != null)
        {
            Tremidinha.Kill();
            Tremidinha = null;
        }

    }

    /// <summary>
    /// Flies off to x -1000 at a random y between -500 and 500 while spinning two turns, then
    /// ShuffleCard brings it back.
    /// </summary>
    public void MoveOutToLeft()
    {
        transform.DOMove(new Vector3(-1000, UnityEngine.Random.Range(-500, 500), transform.position.z), 1).SetEase(Ease.InSine).OnComplete(ShuffleCard);
        transform.DORotate(new Vector3(0f, 0f, -720), 1, RotateMode.FastBeyond360).SetEase(Ease.InSine);

    }

    /// <summary>
    /// Mirror of MoveOutToLeft, to x 1000 spinning the other way.
    /// </summary>
    public void MoveOutToRight()
    {
        transform.DOMove(new Vector3(1000, UnityEngine.Random.Range(-500, 500), transform.position.z), 1).SetEase(Ease.InSine).OnComplete(ShuffleCard);
        transform.DORotate(new Vector3(0f, 0f, 720 ), 1, RotateMode.FastBeyond360).SetEase(Ease.InSine);
    }

	/// <summary>
	/// Moves the object tree to the CanvasMain layer and each face renderer to the CanvasMain
	/// sorting layer at order 100; BackSprite is left as it is. MoveBackToDefaultLayer reverses
	/// this.
	/// </summary>
	public void BringToFrontLayer()
	{
		GameUtils.SetLayer(this.gameObject, LayerMask.NameToLayer("CanvasMain"), true);
		FrontSprite.sortingLayerName = "CanvasMain";
		FrontSprite.sortingOrder = 100;
		ObstacleSprite.sortingLayerName = "CanvasMain";
		ObstacleSprite.sortingOrder = 100;
		SpecialCardSprite.sortingLayerName = "CanvasMain";
		SpecialCardSprite.sortingOrder = 100;
		CardChar.sortingLayerName = "CanvasMain";
		CardChar.sortingOrder = 100;
		CardLetterSprite.sortingLayerName = "CanvasMain";
		CardLetterSprite.sortingOrder = 100;
		CardNaipeSprite.sortingLayerName = "CanvasMain";
		CardNaipeSprite.sortingOrder = 100;

    }
	/// <summary>
	/// Returns the same renderers to the Default sorting layer at order 0.
	/// </summary>
	public void MoveBackToDefaultLayer()
    {
		GameUtils.SetLayer(this.gameObject, LayerMask.NameToLayer("Default"), true);
		FrontSprite.sortingLayerName = "Default";
		FrontSprite.sortingOrder = 0;
		SpecialCardSprite.sortingLayerName = "Default";
		SpecialCardSprite.sortingOrder = 0;
		ObstacleSprite.sortingLayerName = "Default";
		ObstacleSprite.sortingOrder = 0;
		CardChar.sortingLayerName = "Default";
		CardChar.sortingOrder = 0;
		CardLetterSprite.sortingLayerName = "Default";
		CardLetterSprite.sortingOrder = 0;
		CardNaipeSprite.sortingLayerName = "Default";
		CardNaipeSprite.sortingOrder = 0;

    }

    public void DoColorSwitch()
    {
        // Child 0 of the letter and suit renderers gets a copy of the old sprites and fades out
        // over 1 s, while the redrawn ones fade in, which cross-fades the colour change.
        CardLetterSprite.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = CardLetterSprite.sprite;
        CardNaipeSprite.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = CardNaipeSprite.sprite;

        CardLetterSprite.transform.GetChild(0).gameObject.SetActive(true);
        CardNaipeSprite.transform.GetChild(0).gameObject.SetActive(true);

        CardLetterSprite.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
        CardNaipeSprite.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);

        CardLetterSprite.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0, 1).OnComplete(()=> {
            CardLetterSprite.transform.GetChild(0).gameObject.SetActive(false);
        });
        CardNaipeSprite.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0, 1).OnComplete(() => {
            CardNaipeSprite.transform.GetChild(0).gameObject.SetActive(false);
        });

        // Black turns red and red turns black: Club and Diamond swap, and so do Spade and Heart,
        // so two switches restore the suit. The CardSuit setter already redraws the card.
        switch (CardSuit)
        {
            case Naipe.Club:
                CardSuit = Naipe.Diamond;
                PoolManager.Pools[nameof(Pools.level)].Spawn("BlackToRed", GameUtils.Translate(this.transform.position, 0,50, 0), this.transform.rotation);
                break;
            case Naipe.Spade:
                CardSuit = Naipe.Heart;
                PoolManager.Pools[nameof(Pools.level)].Spawn("BlackToRed", GameUtils.Translate(this.transform.position, 0, 50, 0), this.transform.rotation);
                break;
            case Naipe.Diamond:
                CardSuit = Naipe.Club;
                PoolManager.Pools[nameof(Pools.level)].Spawn("RedToBlack", GameUtils.Translate(this.transform.position, 0, 50, 0), this.transform.rotation);
                break;
            case Naipe.Heart:
                CardSuit = Naipe.Spade;
                PoolManager.Pools[nameof(Pools.level)].Spawn("RedToBlack", GameUtils.Translate(this.transform.position, 0, 50, 0), this.transform.rotation);
                break;
        }

        AdjustCardSprite();
        CardLetterSprite.color = new Color(1, 1, 1, 0);
        CardNaipeSprite.color = new Color(1, 1, 1, 0);
        CardLetterSprite.DOFade(1, 1);
        CardNaipeSprite.DOFade(1, 1);




    }

    /// <summary>
    /// The Tesla appears on the card. Up to three random cards are burned, chosen from face-up,
    /// uncovered number cards with no obstacle or only water. With five candidates the list is
    /// shuffled and the first three burn at about 1.2, 2.2 and 3.2 s. Afterwards the effect shrinks
    /// and hides.
    /// </summary>
    private IEnumerator UseTesla()
    {
        if (Level.instance.dialogHelp.gameObject.activeSelf)
        {
            Level.instance.dialogHelp.Close();
        }
        CardBoard.instance.Tesla.gameObject.SetActive(true);
        CardBoard.instance.Tesla.transform.localScale = Vector3.one;
        CardBoard.instance.Tesla.transform.localEulerAngles = transform.localEulerAngles;
        CardBoard.instance.Tesla.GetComponent<SpriteRenderer>().color = Color.white;

        CardBoard.instance.Tesla.transform.position = FrontSprite.transform.position;

        CardBoard.instance.Tesla.transform.DOLocalRotate(Vector3.zero, 0.5f);
        CardBoard.instance.TeslaDestino.transform.localPosition = Vector3.zero;

        List<Card> teslaCards = new List<Card>();

        // The candidates are picked once, before the waits, so later changes to the table are not
        // seen.
        teslaCards.AddRange(CardBoard.instance.Mesa.Where(card => ((card.Info.CardType == CardType.Card && card.Info.Flipped) && (card.Info.Obstacle == "" || card.Info.Obstacle == "water") && !card.HasCardOnTop)));
        GameUtils.Shuffle(teslaCards);

        if (teslaCards.Count > 0)
        {
            MasterAudio.PlaySound("LightningLoop");
            yield return new WaitForSeconds(0.2f);
            Debug.Log("Telas Card 0");
            if (teslaCards[0] != null)
            {
                Card teslaCard = teslaCards[0];
                CardBoard.instance.TeslaDestino.transform.position = teslaCard.transform.position; 
                yield return new WaitForSeconds(1);
                // A zero delay makes the burn chain fire at once.
                teslaCard.BombaVaiExplodir(0);
            }

            Debug.Log("Telas Card 1");
            if (teslaCards.Count > 1 && teslaCards[1] != null)
            {
                Card teslaCard = teslaCards[1];
                CardBoard.instance.TeslaDestino.transform.position = teslaCard.transform.position; 
                yield return new WaitForSeconds(1);
                teslaCard.BombaVaiExplodir(0);
            }

            Debug.Log("Telas Card 2");
            if (teslaCards.Count > 2 && teslaCards[2] != null)
            {
                Card teslaCard = teslaCards[2];
                CardBoard.instance.TeslaDestino.transform.position = teslaCard.transform.position; 
                yield return new WaitForSeconds(1);
                teslaCard.BombaVaiExplodir(0);
            }

            CardBoard.instance.TeslaDestino.transform.position = Vector3.zero;
        }
        CardBoard.instance.TeslaDestino.transform.DOLocalMove(Vector3.zero, 0.5f);
        yield return new WaitForSeconds(0.7f);
        CardBoard.instance.Tesla.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.5f);
        CardBoard.instance.Tesla.gameObject.SetActive(false);
    }
    /// <summary>
    /// Editor check: true when another Mesa card's collider bounds overlap this card's and their
    /// world z values are approximately equal.
    /// </summary>
    public bool OtherCardIntersectsWithSameZ()
    {
        bool res = false;
        foreach (Card card in CardBoard.instance.Mesa)
        {
            if(card != this)
            {
                if(card.Collider2D.bounds.Intersects(Collider2D.bounds) && Mathf.Approximately(card.transform.position.z, transform.position.z))
                {
                    res = true;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Plays removal effects for the current obstacle and clears it. Returns the seconds the caller
    /// should wait: 1 for a lock, whose bounce and fade take 0.5 + 0.5 s, otherwise 0.
    /// </summary>
    public int KillObstacleIfHaveAny()
    {
        if(Obstacle == "water")
        {
            ExplodeWater();
        }

        if (Obstacle == "root")
        {
            RootUnlock.Spawn(transform.position, transform.rotation);
            
        }

        if(HasRockObstacle)
        {

            MasterAudio.PlaySound("rockbreak1");
            PoolManager.Pools[nameof(Pools.level)].Spawn("rock_break", transform.position, transform.rotation);
        }
        if (Obstacle == "fire")
        {
            MasterAudio.PlaySound("sfx_water");
            PoolManager.Pools[nameof(Pools.level)].Spawn("water_dust", transform.position, transform.rotation);
            // fromPowerUp makes the fire go out even if water cards remain.
            StartCoroutine(KillFire(0, true));
        }
        if (Obstacle == "lock")
        {
            ObstacleSprite.transform.DOScale(new Vector3(1, 1.2f, 1f), 0.5f).SetEase(Ease.OutBounce);
            ObstacleSprite.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(0.5f);
            ObstacleSprite.DOFade(0, 0.5f).SetDelay(0.5f);

            MasterAudio.PlaySound("sfx_fademain");
            // Writing Info directly skips the setter, so the sprite stays active while it fades.
            Info.Obstacle = "";
            return 1;
        }

        // The setter hides ObstacleSprite at once for every other obstacle.
        Obstacle = "";
        return 0;


    }

	/// <summary>
	/// True for a face-up, uncovered number card or power-up whose obstacle is anything but none or
	/// water: a face-up 5 with a lock qualifies, and one with water does not.
	/// </summary>
	public bool CanBeKilledByMagicWand { get
		{
			if (Info.CardType == CardType.Card || Info.IsPowerUp)
			{
                if (Info.Flipped && !HasCardOnTop)
                {
                    return Info.Obstacle != "" && Info.Obstacle != "water";
                }
            }
			return false;
        }}

	/// <summary>
	/// Either rock level counts.
	/// </summary>
	public bool HasRockObstacle
	{
		get
		{
			return Obstacle == "rock_2" || Obstacle == "rock_1";
		}
	}

}
