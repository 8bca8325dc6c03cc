using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelBooster : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[Header("Editor")]
	public Animator Animator;

	public SpecialCardConfig SpecialCardConfig;

	public Image CardSprite;

	public Image ItemSprite;

	public Image PadLock;

	public TextMeshProUGUI labelQtde;

	public RectTransform labelPlus;

	[Header("Runtime")]
	public bool UseInfoVisible;

	public BoosterSave BoosterSave;

	public void UpdateBoosterInfo()
	{
		Animator = gameObject.GetComponent<Animator>();

		BoosterSave = Main.main.Player.SaveData.BoosterSave(SpecialCardConfig.CardType);

		Animator.SetBool("Locked", BoosterSave.Locked);

		UpdateBoosterImage();
	}

	public void Start()
	{
		if(!Application.isPlaying)
		{
			UpdateBoosterImage();
		}
	}

	public void UpdateBoosterImage()
	{
		CardSprite.sprite = SpecialCardConfig.CardSprite;
		ItemSprite.sprite = SpecialCardConfig.CardItemSprite;
		ItemSprite.transform.localPosition = SpecialCardConfig.Position;
		ItemSprite.transform.localScale = SpecialCardConfig.Scale;

		if(Application.isPlaying)
		{
			if(BoosterSave.Locked)
			{
				PadLock.gameObject.SetActive(true);

				ItemSprite.color = new Color(1f, 1f, 1f, 0.3f);
			}
			else
			{
				PadLock.gameObject.SetActive(false);

				ItemSprite.color = Color.white;
			}
		}
	}

	public void Unlock()
	{
		BoosterSave.Locked = false;
		BoosterSave.Qtde++;

		transform.DOKill(true);

		Animator.SetTrigger("Unlock");
		Animator.SetBool("Locked", false);

		MasterAudio.PlaySound("sfx_show");
	}

	private void Update()
	{
		if(Application.isPlaying == false)
		{
			ItemSprite.sprite = SpecialCardConfig.CardItemSprite;
			
			CardSprite.sprite = SpecialCardConfig.CardSprite;

			gameObject.name = "Booster_" + SpecialCardConfig.CardType;

			UpdateBoosterImage();
		}

		labelQtde.transform.parent.gameObject.SetActive(!BoosterSave.Locked && (BoosterSave.Qtde > 0));

		labelPlus.transform.gameObject.SetActive(!BoosterSave.Locked && (BoosterSave.Qtde == 0));

		labelQtde.text = $"{BoosterSave.Qtde}";

		if(UseInfoVisible)
		{
			if(Input.GetMouseButtonDown(1))
			{
				CancelAllUsingPowerups();

				LevelBoosters.instance.Close();
			}
		}
	}

	public static void CancelAllUsingPowerups()
	{
		CardBoard.instance.UsingHammer = null;

		CardBoard.instance.UsingKey = null;

		CardBoard.instance.UsingMagicWand = false;

		CardBoard.instance.UsingJusticeSword = false;
	}

	public void ShowInfo()
	{
		if(!BoosterSave.Locked)
		{
			Level.instance.BuyBooster.Show(this);

			MasterAudio.PlaySound("sfx_show");
		}
	}

	public void ClickBooster()
	{
		if(CardBoard.instance.AnimatingPowerUp)
		{
			return;
		}

		if(!BoosterSave.Locked)
		{
			if(BoosterSave.Qtde <= 0)
			{
				ShowInfo();

				return;
			}

			if(UseInfoVisible)
			{
				return;
			}

			MasterAudio.PlaySound("sfx_show");

			UseInfoVisible = true;

			LevelBoosters.instance.ShowUseInfo(this);
		}
		else
		{
			MasterAudio.PlaySound("sfx_wrongcard");
		}
	}

	public int Price(int qtde)
	{
		if(qtde == 1)
		{
			return SpecialCardConfig.Price;
		}
		else if(qtde == 2)
		{
			return SpecialCardConfig.Price2X;
		}
		else if(qtde == 5)
		{
			return SpecialCardConfig.Price5X;
		}

		return 0;
	}


	public bool BuyBooster(int qtde)
	{
		int price = Price(qtde);

		if(Main.main.Player.SaveData.Diamond < price)
		{
			return false;
		}
		else
		{
			MasterAudio.PlaySound("sfx_use_coin");

			Main.main.Player.SaveData.Diamond -= price;

			Main.main.Player.SaveData.BoosterSave(SpecialCardConfig.CardType).Qtde += qtde;

			labelQtde.transform.parent.DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f, 1);
		}

		return true;
	}

	public void ExplodeParticle()
	{
		GetComponentInChildren<ParticleSystem>().Play();

		MasterAudio.PlaySound("");
		MasterAudio.PlaySound("sfx_book_item");
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if(!BoosterSave.Locked)
		{
			LevelBoosters.instance.ShowInfo(this);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if(!BoosterSave.Locked)
		{
			LevelBoosters.instance.HideInfo();
		}
	}

	private void OnDrawGizmos()
	{
        #if UNITY_EDITOR
        UpdateBoosterInfo();
#endif
	}
}
