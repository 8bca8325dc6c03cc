// What the missing "level" scene file held: the level's root behaviours, its dialogs and what they read.
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the level's behaviours and hides the parts that only show later. The dialogs are set
    /// up before BoostersScene runs because it reads level.BuyBooster, so that order must stay.
    /// </summary>
    static void LevelScene()
    {
        var level = Root<Level>("Level");
        level.btEndTurn = Child<CanvasGroup>(level.gameObject, "btEndTurn");
        level.btEndTurn.gameObject.SetActive(false);
        level.dialogHelp = Form<formHelp>(level, "dialogHelp", help => help.Close);
        level.dialogHelp.gameObject.AddComponent<Button>();
        level.dialogHelp.gameObject.AddComponent<Image>();
        level.dialogHelp.BlackCardBoard = Child<Image>(Child<RectTransform>(level.dialogHelp.gameObject, "BlackPanel").gameObject, "BlackCardBoard");
        // Hides the whole BlackPanel, the parent of BlackCardBoard, not just the card board image.
        level.dialogHelp.BlackCardBoard.transform.parent.gameObject.SetActive(false);
        level.dialogNewBooster = Form<formNewBooster>(level, "dialogNewBooster", form => form.Close);
        level.BuyBooster = Form<BuyBooster>(level, "BuyBooster", buy => buy.Close);
        // Unlike the three dialogs above, dialogMistake is given no close callback.
        level.dialogMistake = Form<formMistake>(level, "dialogMistake");

        var cardBoard = Root<CardBoard>("CardBoard");
        // Each CardBoard gets its own new SpriteAtlas, and Star likewise makes a fresh one for
        // every star.
        cardBoard.SpriteAtlas = new SpriteAtlas();
        cardBoard.gameObject.AddComponent<Thinksquirrel.CShake.CameraShake>();
        cardBoard.MesaGameObject = Child<Transform>(cardBoard.gameObject, "MesaGameObject").gameObject;
        cardBoard.DeckGameObject = Child<Transform>(cardBoard.gameObject, "DeckGameObject").gameObject;
        // The decks lie in a row at y -350: the deck at x -300, DeckViradoGameObject 150 to its
        // right at -150, and the power-ups at 250.
        cardBoard.DeckGameObject.transform.localPosition = new Vector3(-300, -350, 0);
        cardBoard.DeckViradoGameObject = Child<Transform>(cardBoard.gameObject, "DeckViradoGameObject").gameObject;
        cardBoard.DeckViradoGameObject.transform.localPosition = new Vector3(-150, -350, 0);
        cardBoard.DeckPowerUpsGameObject = Child<Transform>(cardBoard.gameObject, "DeckPowerUpsGameObject").gameObject;
        cardBoard.DeckPowerUpsGameObject.transform.localPosition = new Vector3(250, -350, 0);

        BoostersScene(level, cardBoard, Root<LevelBoosters>("LevelBoosters"), Root<LevelHelp>("LevelHelp"));
        var tasks = Root<BoardTasks>("BoardTasks");
        tasks.gameObject.AddComponent<Button>();

        var score = Root<ScoreCombo>("ScoreCombo");
        // Keeps the fill image's rectTransform rather than the Image itself.
        score.ComboFillAdd = Child<Image>(score.gameObject, "ComboFillAdd").rectTransform;
        score.Star1 = Star(score, "Star1");
        score.Star2 = Star(score, "Star2");
        score.Star3 = Star(score, "Star3");
    }

    // A star of the score bar: its skull sprite, and the big star that flies in when it is won.
    static Image Star(ScoreCombo score, string name)
    {
        var star = Child<Image>(score.gameObject, name);
        // The sprite is looked up by name in a new SpriteAtlas on each call.
        star.sprite = new SpriteAtlas().GetSprite("skull_star");
        Child<Image>(star.gameObject, "BigStar").gameObject.SetActive(false);
        return star;
    }
}
