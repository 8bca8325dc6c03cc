/*
 * Plays the ending scene as a timed chain of DOTween tweens started in Start. From 2 s the sprite
 * fades in and scales up, from 6 s the label types out, at 25 s the label fades, and from 26 s the
 * sprite fades before the credits load.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class Ending : MonoBehaviour
{
    public SpriteRenderer EndingSprite;
    public TextMeshPro EndingLabel;

    void Start()
    {
        EndingSprite.color = new Color(1f, 1f, 1f, 0f);
        // Zero visible characters hides the label until the typing tween begins.
        EndingLabel.maxVisibleCharacters = 0;

        DOTween.ToAlpha(() => EndingSprite.color, x => EndingSprite.color = x, 1f, 4f).SetDelay(2);
        EndingSprite.transform.DOScale(Vector3.one, 15).SetDelay(2);
        DOTween.To(() => EndingLabel.maxVisibleCharacters, x => EndingLabel.maxVisibleCharacters = x, EndingLabel.text.Length, 15).SetDelay(6);
        DOTween.ToAlpha(() => EndingLabel.color, x => EndingLabel.color = x, 0f, 1f).SetDelay(25);
        DOTween.ToAlpha(() => EndingSprite.color, x => EndingSprite.color = x, 0f, 5f).SetDelay(26).OnComplete(() =>
        {
            LoadingScreen.NeedBackTo = "cemetery";
            LoadingScreen.LoadLevel("credits");
        });
    }

    void Update()
    {
        
    }
}
