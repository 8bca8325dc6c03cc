/*
 * One portrait on the collection screen, locked until its sprite name appears in
 * CharacterFoundList. A newly found portrait plays its unlock animation once, recorded in
 * CharacterFoundListAlreadyShowedAnimation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CardCollection : MonoBehaviour
{
	public Image CharImage;

	public Animator Animator;

	public bool Locked;

	private void Awake()
	{
		Animator = gameObject.GetComponent<Animator>();
	}
	
	private void OnEnable()
	{
		Locked = !Main.main.Player.SaveData.CharacterFoundList.Contains(CharImage.sprite.name);
		
		// The Locked animator bool stays on until the reveal is scheduled. The name is recorded
		// before the delayed calls, so re-enabling never replays the reveal: Unlock fires after 1
		// s and Locked clears 0.5 s later.
		Animator.SetBool("Locked", !Main.main.Player.SaveData.CharacterFoundList.Contains(CharImage.sprite.name) || !Main.main.Player.SaveData.CharacterFoundListAlreadyShowedAnimation.Contains(CharImage.sprite.name));
		if (Main.main.Player.SaveData.CharacterFoundList.Contains(CharImage.sprite.name) && !Main.main.Player.SaveData.CharacterFoundListAlreadyShowedAnimation.Contains(CharImage.sprite.name))
		{
			Main.main.SetBlockedUITickCount(2);
			
			Main.main.Player.SaveData.CharacterFoundListAlreadyShowedAnimation.Add(CharImage.sprite.name);
			DOVirtual.DelayedCall(1f, () => {
				Animator.SetTrigger("Unlock");
				
				DOVirtual.DelayedCall(0.5f, () => {
					Animator.SetBool("Locked", false);
				});
			});
			StartCoroutine(Main.main.formCardsCollection.MoveBoosterCardToVisible(this));
		}
	}

	public float PosY;
	
	private void Update()
	{
		if (!Application.isPlaying)
			gameObject.name = CharImage.sprite.name ?? "";

		PosY = transform.position.y;
	}

	public void ShowHide()
	{
		// A locked portrait only plays TremeLocked and does not open.
		if (Locked && Animator != null)
		{
			Animator.SetTrigger("TremeLocked");
			return;
		}
		
		formCardsCollection.instance.ShowHide(this);
	}
}
