using TMPro;
using UnityEngine;

public class Level : MonoBehaviour
{
    public static Level instance;

    [Header("Editor")]
    public CanvasGroup btEndTurn;
    public TextMeshPro TotalCardsDeck;
    public TextMeshProUGUI labelRoundStart;
    public GameObject CoinGameObject;
    public GameObject ScoreGameObject;
    public formHelp dialogHelp;
    public formNewBooster dialogNewBooster;
    public BuyBooster BuyBooster;
    public formMistake dialogMistake;

    [Header("Runtime")]
    public bool Playing;

    void Awake()
    {
        instance = this;
    }

    public bool Undo(Vector3 fromPos)
    {
        return CardBoard.instance.UndoCardFromDeckVirado(fromPos);
    }
}
