/*
 * Pooled floating label for a spent gold or diamond amount. It pops in, drifts up 200 units over
 * 2.5 s and fades out after 2 s.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class GoldDiamondUse : MonoBehaviour
{
    public TextMeshPro label;
    public TMP_ColorGradient Blue;
    public TMP_ColorGradient Yellow;

    public void Animate(int goldvalue, int diamondValue)
    {
        // Gold wins whenever it is positive. For example, (0, 5) shows 5 after sprite 2 with the
        // Blue gradient.
        label.text = goldvalue > 0 ? $"<sprite=0>{goldvalue}" : $"<sprite=2>{diamondValue}";
        label.colorGradientPreset = goldvalue > 0 ? Yellow : Blue;
        
        GameUtils.ChangeAlpha(label, 1);
        transform.localScale = new Vector3(0, 0, 1);
        transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack);
        transform.DOLocalMoveY(200, 2.5f).SetRelative();
        label.DOFade(0, 0.5f).SetDelay(2f);
    }
    
    public static void Spawn(int goldvalue, int diamondValue, Vector3 position)
    {
        PathologicalGames.PoolManager.Pools["level"].Spawn("GoldDiamondUse", position, Quaternion.identity).GetComponent<GoldDiamondUse>().Animate(goldvalue, diamondValue);
    }

}
