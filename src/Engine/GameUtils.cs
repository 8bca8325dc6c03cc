/*
 * Small helpers used across the game. The Vector and Color extensions return changed copies,
 * because those types are structs. The GameObject helpers change the object and its children in
 * place. Shadows are found by name: any child SpriteRenderer whose name ends in "_shadow". The
 * card-type tests depend on the order of CardType's members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class GameUtils
{
    public static Vector3 Translate(this Vector3 v, float x, float y, float z = 0)
    {
        return new Vector3(v.x + x, v.y + y, v.z + z);
    }

    public static Vector2 Translate(this Vector2 v, float x, float y)
    {
        return new Vector2(v.x + x, v.y + y);
    }

    public static Vector3 TranslateX(this Vector3 v, float x)
    {
        return new Vector3(v.x + x, v.y, v.z);
    }

    public static Vector3 ChangeZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Color ChangeAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>
    /// Color is a struct, so the changed copy must be assigned back to sprite.color for the change
    /// to take effect.
    /// </summary>
    public static void ChangeAlpha(SpriteRenderer sprite, float alpha)
    {
        sprite.color = sprite.color.ChangeAlpha(alpha);
    }

    public static void ChangeAlpha(Graphic graphic, float alpha)
    {
        graphic.color = graphic.color.ChangeAlpha(alpha);
    }

    /// <summary>
    /// Without recursive, only go itself changes. With it, GetComponentsInChildren also returns
    /// go's own Transform, and by default it leaves out children on inactive objects, so those keep
    /// their layer.
    /// </summary>
    public static void SetLayer(GameObject go, int layer, bool recursive = false)
    {
        go.layer = layer;
        if (!recursive)
        {
            return;
        }

        foreach (var child in go.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Copies every instance field of T, public or private, from source to target. The fields are
    /// taken from T itself, not from the runtime type. A list field gets a new list of the same
    /// type built from the source's list, so the two don't share it. Other reference fields are
    /// shared.
    /// </summary>
    public static void CopyAll<T>(T source, T target)
    {
        foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            var value = field.GetValue(source);
            if (value is IList list)
            {
                value = Activator.CreateInstance(field.FieldType, list);
            }

            field.SetValue(target, value);
        }
    }

    /// <summary>
    /// Fisher–Yates shuffle: going from the last index down, each item swaps with one at a random
    /// index from 0 up to itself. Random.Range's int upper bound is exclusive, hence i + 1. For 3
    /// items, i=2 swaps with 0..2, then i=1 swaps with 0..1. Lists of 0 or 1 items are left as they
    /// are.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            Swap(list, i, UnityEngine.Random.Range(0, i + 1));
        }
    }

    public static void Swap<T>(IList<T> list, int a, int b)
    {
        (list[a], list[b]) = (list[b], list[a]);
    }

    /// <summary>
    /// True for CharacterCard, or for any type from Joker to MagicWand inclusive in CardType's
    /// order.
    /// </summary>
    public static bool IsSpecialCard(CardType cardType)
    {
        return cardType == CardType.CharacterCard || (cardType >= CardType.Joker && cardType <= CardType.MagicWand);
    }

    public static bool IsSpecialCardOrCoinCard(CardType cardType)
    {
        return IsSpecialCard(cardType) || cardType == CardType.CoinCard;
    }

    /// <summary>
    /// Under an hour this gives m:ss, so 75 gives "1:15". From an hour on it gives h:mm:ss, so 3725
    /// gives "1:02:05".
    /// </summary>
    public static string SecondsToTimeTextWithOutLabels(int seconds)
    {
        var time = TimeSpan.FromSeconds(seconds);
        return time.TotalHours >= 1 ? $"{(int)time.TotalHours}:{time.Minutes:00}:{time.Seconds:00}" : $"{time.Minutes}:{time.Seconds:00}";
    }

    /// <summary>
    /// Alpha is set to 0 at once, so FadeInShadows can later fade the shadows back to full over 2
    /// seconds.
    /// </summary>
    public static void DisableShadows(GameObject go)
    {
        foreach (var shadow in Shadows(go))
        {
            shadow.color = shadow.color.ChangeAlpha(0);
        }
    }

    public static void FadeInShadows(GameObject go)
    {
        foreach (var shadow in Shadows(go))
        {
            shadow.DOFade(1, 2);
        }
    }

    static IEnumerable<SpriteRenderer> Shadows(GameObject go)
    {
        foreach (var sprite in go.GetComponentsInChildren<SpriteRenderer>())
        {
            if (sprite.name.EndsWith("_shadow"))
            {
                yield return sprite;
            }
        }
    }

    public static void StopAllParticles(GameObject go)
    {
        foreach (var particles in go.GetComponentsInChildren<ParticleSystem>())
        {
            particles.Stop();
        }
    }

    public static void PlayAllParticles(GameObject go)
    {
        foreach (var particles in go.GetComponentsInChildren<ParticleSystem>())
        {
            particles.Play();
        }
    }

    /// <summary>
    /// x is the negated world-space offset of the child from the content, and y keeps the content's
    /// current local y.
    /// </summary>
    public static Vector2 GetSnapToPositionToBringChildIntoView(this ScrollRect scrollRect, RectTransform child)
    {
        Vector2 childPosition = child.position - scrollRect.content.position;
        return new Vector2(-childPosition.x, scrollRect.content.localPosition.y);
    }
}
