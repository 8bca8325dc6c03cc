/*
 * An editor palette entry. A click hands its first child's Image to LevelEditor.AddCardChar, and
 * Update renames the object after that sprite, in edit mode too.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CardCharEditor : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		LevelEditor.instance.AddCardChar(transform.GetChild(0).GetComponent<Image>());
	}
	
	private void Update()
	{
		name = "Char" + transform.GetChild(0).GetComponent<Image>().sprite.name;
	}

}
