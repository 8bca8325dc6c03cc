/*
 * A draggable character portrait in the deck customizer. Dragging moves a shared proxy image,
 * formCustomizeDeck.Instance.CharDragging, rather than this object, while CardArt trigger
 * callbacks record in the static CardArtMouseOver which card the proxy is over. Dropping on a card
 * saves the portrait to that card's slot and refreshes the card art and every portrait's drag
 * state. Dropping elsewhere tweens the proxy back. Portraits whose sprite name is not in
 * CharacterFoundList are Locked and ignore drags.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class CardChar : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public bool CanDrag = true;
	public Image Char;
	public Image PadLock;
	public int CharNumber;

	[Header("Runtime")]
	public Vector3 DragStartPos;
	
	public static CardArt CardArtMouseOver;
	
	private Vector2 dragOffset;
	public RectTransform canvasRectTransform;
	public static CardChar DraggingCardChar;
	
	/// <summary>
	/// True when the saved CardCharConfig already assigns CharNumber to some card. UpdateCanDrag
	/// uses it to disable portraits that are in use.
	/// </summary>
	public bool IsOnSomeCard => Main.main.Player.SaveData.CardCharConfig.IsUsing(CharNumber);
	public bool Locked;
	
	
	private void Awake()
	{
		PadLock = gameObject.transform.Find("PadLock").GetComponent<Image>();
	}

	public void Start()
	{
		if (Application.isPlaying)
			UpdateCanDrag();

		canvasRectTransform = Main.main.Canvas.GetComponent<RectTransform>();
	}
	
	private void OnEnable()
	{
		// Unlock state is keyed by the portrait sprite's name, so that name must match the entries
		// saved in CharacterFoundList.
		Locked = !Main.main.Player.SaveData.CharacterFoundList.Contains(Char.sprite.name);
		Char.color = Locked ? new Color(0.38f, 0.38f, 0.38f, 0.15f) : Color.white;
		PadLock.gameObject.SetActive(Locked);
	}

	public void Ok()
	{
		Main.main.Save();
		Dialogs.CloseDialog(gameObject);
	}
	
	public void UpdateCanDrag()
	{
		CanDrag = !IsOnSomeCard;
		// Colour priority: a locked portrait gets a faint grey, one in use a dark grey, and any
		// other white. Portraits in use are also reparented to CardsDisabled and deactivated.
		Char.color = Locked ? new Color(0.38f, 0.38f, 0.38f, 0.15f) : !CanDrag ? new Color(0.2f, 0.2f, 0.2f, 0.5f) : Color.white;
		transform.SetParent(CanDrag ? formCustomizeDeck.Instance.CardsEnabled : formCustomizeDeck.Instance.CardsDisabled);
		gameObject.SetActive(CanDrag);
	}

	public void Update()
	{
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (Locked)
			return;

		// The offset keeps the grab point under the pointer instead of snapping the proxy's centre
		// to it. It is computed before the CanDrag check.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, eventData.position, Camera.main, out var localPointPosition))
			dragOffset = (Vector2)this.transform.position - (Vector2)canvasRectTransform.TransformPoint(localPointPosition);

		if (!CanDrag)
			return;

		formCustomizeDeck.Instance.CharDragging.sprite = Char.sprite;
		formCustomizeDeck.Instance.CharDragging.preserveAspect = true;
		formCustomizeDeck.Instance.CharDragging.transform.position = transform.position;
		formCustomizeDeck.Instance.CharDragging.transform.localScale = Vector3.one;
		formCustomizeDeck.Instance.CharDragging.transform.DOScale(Vector3.one * 1.1f, 0.5f).SetEase(Ease.InOutSine);
		formCustomizeDeck.Instance.CharDragging.gameObject.SetActive(true);
		
		// Hides this portrait while the proxy stands in for it; OnEndDrag re-enables it.
		Char.enabled = false;
		
		// Kept so that a drop on no card can tween the proxy back here.
		DragStartPos = Char.transform.position;

		DraggingCardChar = this;
		DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-pop1");
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (Locked)
			return;

		if (!CanDrag)
			return;

		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, eventData.position, Camera.main, out var localPointPosition);
		formCustomizeDeck.Instance.CharDragging.transform.position = canvasRectTransform.TransformPoint(localPointPosition) + (Vector3)dragOffset;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (Locked)
			return;

		Char.enabled = true;
		
		// Unity's bool conversion on the object also treats a destroyed CardArt as no target.
		if (CardArtMouseOver)
		{
			Main.main.Player.SaveData.CardCharConfig.SetCardChar(CardArtMouseOver.CardNumber, CharNumber);
			
			CardArtMouseOver.CardChar = CharNumber;
			CardArtMouseOver.UpdateCard();

			formCustomizeDeck.Instance.CharDragging.gameObject.SetActive(false);
			
			formCustomizeDeck.Instance.UpdateAllCanDrag();
			DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-pop2");
		}
		else
		{
			formCustomizeDeck.Instance.CharDragging.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutSine);
			formCustomizeDeck.Instance.CharDragging.transform.DOMove(DragStartPos, 0.5f).SetEase(Ease.OutSine).OnComplete(() => {
				DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-pop2");
				formCustomizeDeck.Instance.CharDragging.gameObject.SetActive(false);
			});
		}
		
		// Both statics are cleared after each unlocked drop, so a stale hover cannot receive the
		// next drag.
		DraggingCardChar = null;
		CardArtMouseOver = null;
		
		// After a successful drop IsOnSomeCard becomes true for this CharNumber, so this portrait
		// becomes undraggable here and is hidden.
		UpdateCanDrag();
	}
}
