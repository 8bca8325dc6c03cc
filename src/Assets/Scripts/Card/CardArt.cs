/*
 * Draws one playing card's face: a rank glyph and suit icon from the shared sprite atlas, plus a
 * character portrait chosen by CardChar and placed using a matching SpecialCardConfig. In edit
 * mode Update redraws every frame and renames the object after the card's sprite key. In play mode
 * OnEnable first loads CardChar from GetCardChar, and Update only drives the MouseOver animator
 * flag. Hover is shared through the static CardChar.CardArtMouseOver, which the trigger callbacks
 * set while the dragged portrait overlaps this card and which CardChar reads on drop.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CardArt : MonoBehaviour
{
	[Header("Config")]
	[Range(1, 13)]
	public int CardNumber = 1;
	[Range(1, 24)]
	public int CardChar = 1;
	
	public GameObject CardCharGO;
	public Image CardNumberImage;
	public Image CardNaipeImage;
	
	public Animator Animator;
	/// <summary>
	/// Caches the portrait last applied. Starting at -1 makes the first UpdateCard load it; later
	/// calls skip the config lookup while CardChar is unchanged.
	/// </summary>
	private int _currentCardChar = -1;
	
	public Naipe CardNaipe;
	
	
	private void Awake()
	{
		Animator = gameObject.GetComponent<Animator>();
	}


	/// <summary>
	/// Only the object named CharDragging claims the hover slot. Exit clears it only if this card
	/// still holds it, so entering a neighbour before leaving this card is not undone.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		// Inside CardArt the name CardChar means the int field, so global:: is needed to reach the
		// CardChar class and its static hover slot.
		if (other.gameObject.name == "CharDragging")
			global::CardChar.CardArtMouseOver = this;
	}
	void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.name == "CharDragging" && global::CardChar.CardArtMouseOver == this)
			global::CardChar.CardArtMouseOver = null;
	}
	
	
	public void OnEnable()
	{
		// At runtime the inspector value is replaced by the saved or editor-mode mapping, so the
		// Range(1, 24) slider only takes effect in edit mode.
		if (Application.isPlaying)
			this.CardChar = GetCardChar(this.CardNumber);
		UpdateCard();
	}
	
	public void Update()
	{
		if (!Application.isPlaying)
		{
			UpdateCard();
			// For example, rank 12 of spades with no language suffix is named "Card Q_S".
			gameObject.name = "Card " + GetCardSprite(CardNumber, CardNaipe);
		}
		else
			Animator.SetBool("MouseOver", global::CardChar.CardArtMouseOver == this);
	}


	public void UpdateCard()
	{
		UpdateLetterNaipeSprite(CardNumber, CardNaipe, CardNumberImage, CardNaipeImage);

		UpdateCardLetterPos(CardNumber, CardNumberImage.gameObject);
		
		if (_currentCardChar != CardChar)
		{
			_currentCardChar = CardChar;
			
			// Config assets are named with a two-digit number: CardChar 5 looks up char_05, and
			// CardChar 12 looks up char_12.
			var specialCardConfig = GetSpecialCardConfig(_currentCardChar < 10 ? string.Format("char_0{0}", _currentCardChar) : string.Format("char_{0}", _currentCardChar));
			CardCharGO.GetComponent<Image>().sprite = specialCardConfig.CardItemSprite;
			CardCharGO.GetComponent<Image>().SetNativeSize();
			CardCharGO.transform.localScale = specialCardConfig.Scale;
			CardCharGO.transform.localPosition = specialCardConfig.Position;
		}
	}

	/// <summary>
	/// Maps a rank from 1 to 13 to a portrait number. It uses the fixed table when
	/// CardBoard.instance exists with EditorMode on, and otherwise the player's saved
	/// CardCharConfig slot. A missing CardBoard makes ?. yield null and ?? pick false, so the saved
	/// path is used. Ranks outside 1 to 13 fall through to 1.
	/// </summary>
	public static int GetCardChar(int CardNumber)
	{
		if (CardBoard.instance?.EditorMode ?? false)
		{
			switch (CardNumber)
			{
				case 1:
					return 11;
				case 2:
					return 1;
				case 3:
					return 4;
				case 4:
					return 36;
				case 5:
					return 48;
				case 6:
					return 7;
				case 7:
					return 25;
				case 8:
					return 46;
				case 9:
					return 20;
				case 10:
					return 16;
				case 11:
					return 10;
				case 12:
					return 35;
				case 13:
					return 21;
				default:
					break;
			}
		}
		else
		{
			switch (CardNumber)
			{
				case 1:
					return Main.main.Player.SaveData.CardCharConfig.Card1;
				case 2:
					return Main.main.Player.SaveData.CardCharConfig.Card2;
				case 3:
					return Main.main.Player.SaveData.CardCharConfig.Card3;
				case 4:
					return Main.main.Player.SaveData.CardCharConfig.Card4;
				case 5:
					return Main.main.Player.SaveData.CardCharConfig.Card5;
				case 6:
					return Main.main.Player.SaveData.CardCharConfig.Card6;
				case 7:
					return Main.main.Player.SaveData.CardCharConfig.Card7;
				case 8:
					return Main.main.Player.SaveData.CardCharConfig.Card8;
				case 9:
					return Main.main.Player.SaveData.CardCharConfig.Card9;
				case 10:
					return Main.main.Player.SaveData.CardCharConfig.Card10;
				case 11:
					return Main.main.Player.SaveData.CardCharConfig.Card11;
				case 12:
					return Main.main.Player.SaveData.CardCharConfig.Card12;
				case 13:
					return Main.main.Player.SaveData.CardCharConfig.Card13;
			}
		}

		return 1;
	}

	/// <summary>
	/// Builds the sprite key from the rank, the suit letter and an optional language suffix. Only
	/// face cards take a suffix, and German leaves the king unsuffixed. Examples: rank 11 Club in
	/// French gives J_C_FR, rank 13 Spade in German gives K_S, and rank 7 Heart gives 7_H. Without
	/// Main.main no language suffix is added.
	/// </summary>
	public static string GetCardSprite(int cardNumber, Naipe cardNaipe)
	{
		string pipSufix = "";
		string sufix = "";
		string jackSufix = "";
		string queenSufix = "";
		string kingSufix = "";
		if (Main.main)
		{
			if (Main.main.SaveData.GameLanguage.Contains("German"))
			{
				jackSufix = "_DE";
				queenSufix = "_DE";
			}
			else if (Main.main.SaveData.GameLanguage.Contains("French"))
			{
				jackSufix = "_FR";
				queenSufix = "_FR";
				kingSufix = "_FR";
			}
			else if (Main.main.SaveData.GameLanguage.Contains("Dutch"))
			{
				jackSufix = "_NL";
				queenSufix = "_NL";
				kingSufix = "_NL";
			}
		}
		
		// A suit not listed here leaves pipSufix empty, so the key is just the rank part.
		switch (cardNaipe)
		{
			case Naipe.Club:
				pipSufix = "_C";
				break;
			case Naipe.Diamond:
				pipSufix = "_D";
				break;
			case Naipe.Heart:
				pipSufix = "_H";
				break;
			case Naipe.Spade:
				pipSufix = "_S";
				break;
		}

		// Ranks 2 to 10 print their number and 1 and 11 to 13 take letters. Any other value
		// reaches the default, which formats like 2 to 10, so 0 of diamonds gives 0_D.
		if (cardNumber <= 10 && cardNumber > 1)
			sufix = string.Format("{0}{1}", cardNumber, pipSufix);
		else
		{
			switch (cardNumber)
			{
				case 11:
					sufix = "J" + pipSufix + jackSufix;
					break;
				case 12:
					sufix = "Q" + pipSufix + queenSufix;
					break;
				case 13:
					sufix = "K" + pipSufix + kingSufix;
					break;
				case 1:
					sufix = "A" + pipSufix;
					break;
				default:
					sufix = string.Format("{0}{1}", cardNumber, pipSufix);
					break;
			}
		}
		return sufix;
	}

	/// <summary>
	/// Returns the lower-case glyph prefix used in atlas names: a, j, q and k for 1, 11, 12 and 13,
	/// and the digits otherwise. Rank 10 in a red suit therefore looks up 10_red_small.
	/// </summary>
	public static string GetCardLetter(int cardNumber)
	{
		switch (cardNumber)
		{
			case 11:
				return "j";
			case 12:
				return "q";
			case 13:
				return "k";
			case 1:
				return "a";
		}

		return cardNumber.ToString();
	}
	
	/// <summary>
	/// Moves the rank glyph to a fixed local offset for each rank or rank group. Ranks outside 1 to
	/// 13 leave the position as it was.
	/// </summary>
	public static void UpdateCardLetterPos(int cardNumber, GameObject letterSprite)
	{
		switch (cardNumber)
		{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				letterSprite.transform.localPosition = new Vector3(-32.4f, 53.8f, 0);
				break;
			case 7:
			case 8:
			case 9:
				letterSprite.transform.localPosition = new Vector3(-32.4f, 51.8f, 0);
				break;
			case 10:
				letterSprite.transform.localPosition = new Vector3(-25.84f, 51.08f, 0);
				break;
			case 11:
				letterSprite.transform.localPosition = new Vector3(-32.84f, 47.6f, 0);
				break;
			case 12:
				letterSprite.transform.localPosition = new Vector3(-29.2f, 50.18f, 0);
				break;
			case 13:
				letterSprite.transform.localPosition = new Vector3(-27.77f, 50.9f, 0);
				break;
		}
	}

	/// <summary>
	/// In edit mode this SpriteRenderer variant also fills an empty CardBoard.instance, so later
	/// CardBoard lookups such as GetCardChar's EditorMode check find the board. Diamonds and hearts
	/// get red glyphs, clubs and spades black. An unmatched suit leaves both sprites untouched.
	/// </summary>
	public static void UpdateLetterNaipeSprite(int cardNumber, Naipe cardNaipe, SpriteRenderer cardLetterSprite, SpriteRenderer cardNaipeSprite)
	{
		if (!Application.isPlaying && !CardBoard.instance)
			CardBoard.instance = CardBoard.FindObjectOfType<CardBoard>();
		
		switch (cardNaipe)
		{
			case Naipe.Diamond:
				cardLetterSprite.sprite = Main.main.SpriteAtlas.GetSprite(GetCardLetter(cardNumber) + "_red_small");
				cardNaipeSprite.sprite = Main.main.SpriteAtlas.GetSprite("diamonds_small");
				break;
			case Naipe.Heart:
				cardLetterSprite.sprite = Main.main.SpriteAtlas.GetSprite(GetCardLetter(cardNumber) + "_red_small");
				cardNaipeSprite.sprite = Main.main.SpriteAtlas.GetSprite("heart_small");
				break;
			case Naipe.Club:
				cardLetterSprite.sprite = Main.main.SpriteAtlas.GetSprite(GetCardLetter(cardNumber) + "_black_small");
				cardNaipeSprite.sprite = Main.main.SpriteAtlas.GetSprite("clubs_small");
				break;
			case Naipe.Spade:
				cardLetterSprite.sprite = Main.main.SpriteAtlas.GetSprite(GetCardLetter(cardNumber) + "_black_small");
				cardNaipeSprite.sprite = Main.main.SpriteAtlas.GetSprite("spades_small");
				break;
		}
	}

	/// <summary>
	/// This Image variant is the one UpdateCard calls. It uses the same suit mapping, then
	/// SetNativeSize resizes both images to their new sprites.
	/// </summary>
	public static void UpdateLetterNaipeSprite(int cardNumber, Naipe cardNaipe, Image cardLetterSprite, Image cardNaipeSprite)
	{

		switch (cardNaipe)
		{
			case Naipe.Diamond:
				cardLetterSprite.sprite = Main.main.SpriteAtlas.GetSprite(GetCardLetter(cardNumber) + "_red_small");
				cardNaipeSprite.sprite = Main.main.SpriteAtlas.GetSprite("diamonds_small");
				break;
			case Naipe.Heart:
				cardLetterSprite.sprite = Main.main.SpriteAtlas.GetSprite(GetCardLetter(cardNumber) + "_red_small");
				cardNaipeSprite.sprite = Main.main.SpriteAtlas.GetSprite("heart_small");
				break;
			case Naipe.Club:
				cardLetterSprite.sprite = Main.main.SpriteAtlas.GetSprite(GetCardLetter(cardNumber) + "_black_small");
				cardNaipeSprite.sprite = Main.main.SpriteAtlas.GetSprite("clubs_small");
				break;
			case Naipe.Spade:
				cardLetterSprite.sprite = Main.main.SpriteAtlas.GetSprite(GetCardLetter(cardNumber) + "_black_small");
				cardNaipeSprite.sprite = Main.main.SpriteAtlas.GetSprite("spades_small");
				break;
		}

		cardLetterSprite.SetNativeSize();
		cardNaipeSprite.SetNativeSize();
	}

	/// <summary>
	/// Both lookups, by asset name or by CardType, return the first match in
	/// Main.main.SpecialCardConfigList, or null when none matches.
	/// </summary>
	public static SpecialCardConfig GetSpecialCardConfig(string specialcard)
	{
		return Main.main.SpecialCardConfigList.FirstOrDefault(c => c.name == specialcard);
	}

	public static SpecialCardConfig GetSpecialCardConfig(CardType specialcardtype)
	{
		return Main.main.SpecialCardConfigList.FirstOrDefault(c => c.CardType == specialcardtype);
	}
}
