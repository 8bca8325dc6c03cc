// What the missing scene files held for the cemetery: the map's store items and the cemetery items they place, its
// dialogs and the level list; and Main's cards-collection and customize-deck dialogs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Cemetery's store items, named after its fields; each has its CemeteryItemInfo in Resources/CemeteryItems.
    static readonly string[] StoreItemNames =
    {
        "FirstItem", "Guitar", "Flowers", "Cake", "Chair", "Dog", "Mariachi", "Liqueur", "Offering", "Cat", "Portrait",
        "Coffin", "Lamp", "Skull", "Cross", "StainedGlass", "Cushion", "Altar"
    };

    /// <summary>
    /// Each of the 18 names produces two objects at the same x: a StoreItem in the upper row (y
    /// 400) and a CemeteryItem in the lower row (y -200). Both share one CemeteryItemInfo.
    /// </summary>
    static void CemeteryParts(Cemetery cemetery)
    {
        var content = cemetery.ScrollRect.content;
        cemetery.ScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        // The content is twice the 1920 width of the viewport, which leaves room to scroll
        // sideways.
        content.sizeDelta = new Vector2(3840, 1080);
        for (int i = 0; i < StoreItemNames.Length; i++)
        {
            string name = StoreItemNames[i];
            var info = Resources.Load<CemeteryItemInfo>("CemeteryItems/" + name);
            var storeItem = Child<StoreItem>(content.gameObject, "StoreItem" + name);
            storeItem.CemeteryItemInfo = info;
            storeItem.Animator = storeItem.gameObject.AddComponent<Animator>();
            // x = 200 * i + 100: FirstItem sits at 100, Guitar at 300, and Altar (i = 17) at 3500,
            // inside the 3840-wide content.
            storeItem.transform.localPosition = new Vector3(200 * i + 100, 400, 0);
            cemetery.StoreItems.Add(storeItem);
            // Sets the public field named "StoreItem" plus the name, for example StoreItemGuitar.
            // If Cemetery has no such field, GetField returns null and SetValue throws.
            typeof(Cemetery).GetField("StoreItem" + name).SetValue(cemetery, storeItem);

            var item = Child<CemeteryItem>(content.gameObject, "Store " + name);
            item.CemeteryItemInfo = info;
            // The three stages are named, for example, Guitar_01 to Guitar_03, and take Item1 to
            // Item3 of the item's info in that order.
            item.Item01 = Child<SpriteRenderer>(item.gameObject, name + "_01").gameObject;
            item.Item02 = Child<SpriteRenderer>(item.gameObject, name + "_02").gameObject;
            item.Item03 = Child<SpriteRenderer>(item.gameObject, name + "_03").gameObject;
            item.Item01.GetComponent<SpriteRenderer>().sprite = info.Item1;
            item.Item02.GetComponent<SpriteRenderer>().sprite = info.Item2;
            item.Item03.GetComponent<SpriteRenderer>().sprite = info.Item3;
            item.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(180, 180);
            item.transform.localPosition = new Vector3(200 * i + 100, -200, 0);
            cemetery.CemeteryItemList.Add(item);
        }

        cemetery.btFirstItem = Child<Animator>(cemetery.gameObject, "btFirstItem");
        cemetery.btFirstItem.gameObject.SetActive(false);
        cemetery.formMenu = PlainDialog(cemetery, "formMenu");
        cemetery.formDemoEnded = PlainDialog(cemetery, "formDemoEnded");
        cemetery.FormBuyItem.gameObject.AddComponent<ToggleGroup>();
        cemetery.FormBuyItem.RewardFrame = Child<RectTransform>(Child<RectTransform>(cemetery.FormBuyItem.gameObject, "Reward").gameObject, "RewardFrame");
        var noChar = cemetery.CemeteryDialogNoChar;
        noChar.ArrowHelp = Child<Animator>(Child<RectTransform>(noChar.gameObject, "Arrow").gameObject, "ArrowHelp");
        // The AfterShow event is created here so that ShowCompleted can be bound to it on the next
        // line.
        noChar.GetComponent<Dialog>().AfterShow = new UnityEngine.Events.UnityEvent();
        Engine.Bind(noChar.GetComponent<Dialog>().AfterShow, noChar.ShowCompleted);

        var levels = cemetery.formLevels;
        levels.Content = Child<RectTransform>(levels.gameObject, "Content");
        // 100 level buttons, five to a row and 150 apart. Level 7 gives (1*150, -1*150) = (150,
        // -150), and level 100 gives (600, -2850).
        for (int level = 1; level <= 100; level++)
        {
            var button = Child<LevelButton>(levels.Content.gameObject, "Level" + level);
            button.Level = level;
            button.Animator = button.gameObject.AddComponent<Animator>();
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2((level - 1) % 5 * 150, -(level - 1) / 5 * 150);
        }
    }

    static void CardsCollection(Main main)
    {
        var collection = main.formCardsCollection;
        collection.ScrollRect = Child<ScrollRect>(collection.gameObject, "ScrollRect");
        // The chained assignment stores one RectTransform both as the scroll rect's content and as
        // ScrollRectContent.
        collection.ScrollRectContent = collection.ScrollRect.content = Child<RectTransform>(collection.ScrollRect.gameObject, "Content");
        collection.ScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(1200, 800);
        collection.ScrollRectContent.sizeDelta = new Vector2(1200, 2000);
        collection.SelectedCardRect = Child<RectTransform>(collection.gameObject, "SelectedCardRect");
        collection.SelectedCardChar = Child<Image>(collection.SelectedCardRect.gameObject, "SelectedCardChar");
        collection.SelectedCardRect.gameObject.SetActive(false);
        collection.Black = Child<Image>(collection.gameObject, "Black");
        collection.Black.gameObject.SetActive(false);
        collection.HelpCustom1 = PlainDialog(collection, "HelpCustom1");

        // The deck dialog is a child of Main, not of the collection. Escape calls Cancel, and no
        // Return button is made.
        var deck = Form<formCustomizeDeck>(main, "formCardSelection", form => form.Cancel);
        collection.formCardSelection = deck.GetComponent<Dialog>();
        deck.HelpCustom2 = PlainDialog(deck, "HelpCustom2");
        deck.ScrollRect = Child<ScrollRect>(deck.gameObject, "ScrollRect");
        deck.CardsEnabled = deck.ScrollRect.content = Child<RectTransform>(deck.ScrollRect.gameObject, "CardsEnabled");
        deck.CharDragging = Child<Image>(deck.gameObject, "CharDragging");
        deck.CharDragging.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(80, 80);
        deck.CharDragging.gameObject.SetActive(false);
        deck.CardCharList = new List<CardChar>();
        for (int n = 1; n <= 100; n++)
        {
            // Numbers below 10 are zero-padded: n = 7 loads "SpecialCards/char_07", while n = 42
            // loads "char_42" and n = 100 loads "char_100". A missing config makes the
            // .CardItemSprite access throw.
            var sprite = Resources.Load<SpecialCardConfig>(n < 10 ? "SpecialCards/char_0" + n : "SpecialCards/char_" + n).CardItemSprite;
            var card = Child<CardCollection>(collection.ScrollRectContent.gameObject, sprite.name);
            card.CharImage = Child<Image>(card.gameObject, "CharImage");
            card.CharImage.sprite = sprite;
            card.Animator = card.gameObject.AddComponent<Animator>();
            card.gameObject.AddComponent<CanvasGroup>();
            // Ten cards to a row, 120 apart across and 170 down. Card 23 sits at (2*120, -2*170) =
            // (240, -340).
            card.GetComponent<RectTransform>().anchoredPosition = new Vector2((n - 1) % 10 * 120, -(n - 1) / 10 * 170);

            var cardChar = Child<CardChar>(deck.CardsEnabled.gameObject, "CardChar" + n);
            cardChar.CharNumber = n;
            cardChar.Char = Child<Image>(cardChar.gameObject, "Char");
            cardChar.Char.sprite = sprite;
            // The deck's characters form one row: n = 1 sits at x -780 and n = 100 at x 11100.
            cardChar.transform.localPosition = new Vector3(n * 120 - 900, -300, 0);
            deck.CardCharList.Add(cardChar);
        }

        // The 13 cards, numbered A..K; card N lies at (N * 140 - 980, 250).
        var cards = Child<RectTransform>(deck.gameObject, "Cards");
        for (int number = 1; number <= 13; number++)
        {
            // Each card's name comes from CardArt.GetCardSprite for that number in clubs.
            var card = Child<CardArt>(cards.gameObject, "Card " + CardArt.GetCardSprite(number, Naipe.Club));
            card.CardNumber = number;
            card.CardCharGO = Child<Image>(card.gameObject, "CardCharGO").gameObject;
            card.Animator = card.gameObject.AddComponent<Animator>();
            card.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100, 140);
            card.transform.localPosition = new Vector3(number * 140 - 980, 250, 0);
        }
    }

    /// <summary>
    /// A dialog with only an EscapeButton bound to Dialog.CloseDialog, hidden until shown.
    /// </summary>
    static Dialog PlainDialog(MonoBehaviour owner, string name)
    {
        var dialog = Keys(Child<Dialog>(owner.gameObject, name));
        dialog.gameObject.SetActive(false);
        return dialog;
    }
}
