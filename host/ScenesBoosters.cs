// What the missing "level" scene file held for the boosters and the special cards: the boosters bar with one
// LevelBooster for each booster card, the buy, new-booster and help dialogs' parts, and CardBoard's tools.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly CardType[] BoosterTypes =
    {
        CardType.Joker, CardType.Shuffle, CardType.ExtraCards, CardType.Undo, CardType.CrystalBall,
        CardType.Sword, CardType.Cannon, CardType.CardTwist, CardType.ColorSwitch, CardType.MagicWand,
    };

    static void BoostersScene(Level level, CardBoard cardBoard, LevelBoosters bar, LevelHelp help)
    {
        // The bar at the foot of the table: a scroll rect whose content holds the boosters side by side.
        bar.transform.localPosition = new Vector3(-300, -500, 0);
        bar.ScrollRect = Child<ScrollRect>(bar.gameObject, "ScrollRect");
        ((RectTransform)bar.ScrollRect.transform).sizeDelta = new Vector2(600, 150);
        bar.ScrollRect.content = Child<RectTransform>(bar.ScrollRect.gameObject, "Content");
        bar.ScrollRect.content.sizeDelta = new Vector2(2100, 150);
        bar.BoosterName = Child<CanvasGroup>(bar.gameObject, "BoosterName");
        bar.BoosterName.gameObject.SetActive(false);
        bar.Boosters = new List<LevelBooster>();
        foreach (var type in BoosterTypes)
        {
            var booster = Child<LevelBooster>(bar.ScrollRect.content.gameObject, "Booster_" + type);
            booster.Animator = booster.gameObject.AddComponent<Animator>();
            booster.SpecialCardConfig = Resources.Load<SpecialCardConfig>("SpecialCards/" + type);
            booster.labelQtde = Child<TextMeshProUGUI>(Child<Image>(booster.gameObject, "Qtde").gameObject, "labelQtde");
            booster.transform.localPosition = new Vector3(150 * (bar.Boosters.Count + 1), 0, 0);
            bar.Boosters.Add(booster);
        }

        var buy = level.BuyBooster;
        buy.BoosterPrice1NotEnoughCoins = NotEnough(buy, "BoosterPrice1NotEnoughCoins");
        buy.BoosterPrice2NotEnoughCoins = NotEnough(buy, "BoosterPrice2NotEnoughCoins");
        buy.BoosterPrice5NotEnoughCoins = NotEnough(buy, "BoosterPrice5NotEnoughCoins");
        help.ArrowHelp = Child<SpriteRenderer>(help.gameObject, "ArrowHelp");
        help.ArrowHelp.gameObject.SetActive(false);
        help.ArrowHelp2 = Child<SpriteRenderer>(help.gameObject, "ArrowHelp2");
        help.ArrowHelp2.gameObject.SetActive(false);

        // CardBoard's tools, hidden until a special card or a booster uses them.
        cardBoard.Tesla = Child<SpriteRenderer>(cardBoard.gameObject, "Tesla").gameObject;
        cardBoard.TeslaDestino = Child<Transform>(cardBoard.Tesla, "TeslaDestino").gameObject;
        cardBoard.Tesla.SetActive(false);
        cardBoard.MagicWand = Child<SpriteRenderer>(cardBoard.gameObject, "MagicWand").gameObject;
        Child<ParticleSystem>(cardBoard.MagicWand, "MagicParticle");
        cardBoard.CrystalBallParticle = Child<ParticleSystem>(cardBoard.gameObject, "CrystalBallParticle");
        cardBoard.CrystalBallParticle.gameObject.SetActive(false);
        cardBoard.Cannon = Child<Cannon>(cardBoard.gameObject, "Cannon");
        cardBoard.Cannon.gameObject.AddComponent<SpriteRenderer>();
        cardBoard.Cannon.gameObject.SetActive(false);
    }

    // The card's parts that special cards and boosters play: its smoke and fire, and the old pips that fade out when
    // its colour switches.
    static void CardEffects(Card card)
    {
        card.Smoke = Particles(card.gameObject, "Smoke");
        card.Smoke.SetActive(false);
        card.FireAnimation = Particles(card.gameObject, "FireAnimation");
        card.CardLetterSprite = Child<SpriteRenderer>(card.gameObject, "CardLetterSprite");
        Child<SpriteRenderer>(card.CardLetterSprite.gameObject, "OldLetter").gameObject.SetActive(false);
        card.CardNaipeSprite = Child<SpriteRenderer>(card.gameObject, "CardNaipeSprite");
        Child<SpriteRenderer>(card.CardNaipeSprite.gameObject, "OldNaipe").gameObject.SetActive(false);
    }

    static GameObject Particles(GameObject parent, string name)
    {
        var particles = Child<ParticleSystem>(parent, name);
        particles.gameObject.AddComponent<Renderer>();
        return particles.gameObject;
    }

    static TextMeshProUGUI NotEnough(BuyBooster buy, string name)
    {
        var label = Child<TextMeshProUGUI>(buy.gameObject, name);
        label.text = "Not enough diamonds";
        label.gameObject.SetActive(false);
        return label;
    }
}
