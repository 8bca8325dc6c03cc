/*
 * Drives the in-game combo and score display by polling CardBoard.instance every physics step. It
 * mirrors the combo count into a bar and label, eases a displayed score toward the real score, and
 * maps that displayed score onto a three-segment star bar. Each star is awarded once the real
 * score passes its threshold. A glow loop on the combo fill starts two seconds after Start and is
 * killed on disable. MouseEnter and MouseExit swap the score label for the three star thresholds.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCombo : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to whichever ScoreCombo woke last; other code reaches this
    /// display through it.
    /// </summary>
    public static ScoreCombo instance;
    [Header("Editor")]
    public RectTransform ComboFill;
    public RectTransform ComboFillAdd;
    public RectTransform ComboMax;
    public Image ScoreMark1;
    public Image ScoreMark2;
    public TextMeshProUGUI ComboLabel;
    public RectTransform ScoreFill;
    public TextMeshProUGUI ScoreLabel;
    public TextMeshProUGUI ScoreLabel1Star;
    public TextMeshProUGUI ScoreLabel2Star;
    public TextMeshProUGUI ScoreLabel3Star;
    public Image Star1;
    public Image Star2;
    public Image Star3;
    [Header("Runtime")]
    private int ComboLabelValue = 0;
    /// <summary>
    /// The displayed score, which lags behind Stats.Score; the score label and the star bar are
    /// drawn from this value, not from the real score.
    /// </summary>
    public float ScoreAnim = 0;
    private float yVelocity = 0;
    public Tween GlowTween;
    private void Awake()
    {
        instance = this;
    }
    public void OnDisable()
    {
        GlowTween.Kill();
        StopCoroutine(StartGlow());
        ComboFillAdd.GetComponent<Image>().DOKill();
    }
    private void Start()
    {
        StartCoroutine(StartGlow());
    }
    /// <summary>
    /// Waits 2 s, then sets the overlay to 40% alpha and yoyos it to 70% every 0.3 s with no end;
    /// OnDisable's DOKill on the same Image stops the loop.
    /// </summary>
    public IEnumerator StartGlow()
    {
        yield return new WaitForSeconds(2f);
        ComboFillAdd.GetComponent<Image>().color = new Color(1, 1, 1, .4f);
        ComboFillAdd.GetComponent<Image>().DOFade(.7f, .3f).SetLoops(-1, LoopType.Yoyo);
        yield return null;
    }
    public void FixedUpdate()
    {
        ScoreLabel1Star.text = CardBoard.instance.Config.Score1Star.ToString();
        ScoreLabel2Star.text = CardBoard.instance.Config.Score2Star.ToString();
        ScoreLabel3Star.text = CardBoard.instance.Config.Score3Star.ToString();
        // The pulse plays only when the combo value changes: scale goes to 1.1 over 0.15 s and
        // back, in two yoyo loops that end at the start scale.
        if (ComboLabelValue != CardBoard.instance.Stats.CardsCombo)
        {
            ComboLabelValue = CardBoard.instance.Stats.CardsCombo;
            ComboLabel.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), .15f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutBack);
        }
        ComboLabel.SetText("{0}", CardBoard.instance.Stats.CardsCombo);
        ComboMax.transform.gameObject.SetActive(CardBoard.instance.Stats.MaxCombo > 0);
        // Each combo point adds 205/25 = 8.2 units of width, so a combo of 25 fills 205 units; the
        // overlay copies the size so the glow covers the same area.
        ComboFill.sizeDelta = new Vector2(CardBoard.instance.Stats.CardsCombo * 205f / 25, ComboFill.sizeDelta.y);
        ComboFillAdd.sizeDelta = ComboFill.sizeDelta;
        // The max-combo marker uses the same 8.2 units per point, measured from the fill's x and
        // pulled back 5 units; MaxCombo 10 puts it 77 units right of the fill.
        ComboMax.anchoredPosition = new Vector2(ComboFill.anchoredPosition.x + CardBoard.instance.Stats.MaxCombo * 205f / 25 - 5, ComboMax.anchoredPosition.y);
        // SmoothDamp with a 0.2 s smoothing time raises the display toward the real score; it runs
        // only while the display is at or below the real score, so a lower real score leaves the
        // display unchanged.
        if (ScoreAnim <= CardBoard.instance.Stats.Score)
        {
            ScoreAnim = Mathf.SmoothDamp(ScoreAnim, CardBoard.instance.Stats.Score, ref yVelocity, 0.2f);
        }
        ScoreLabel.SetText("{0}", Mathf.RoundToInt(ScoreAnim));
        // The 152-unit bar is split into star segments: 0–28% up to the first threshold, 28–60% up
        // to the second and 60–92% after that, capped at 152. With Score1Star 1000 and Score2Star
        // 2000, a display of 500 gives 152·0.14 ≈ 21.3 units and 1500 gives 152·0.44 ≈ 66.9.
        if (ScoreAnim <= CardBoard.instance.Config.Score1Star)
        {
            ScoreFill.sizeDelta = new Vector2(Mathf.Min(152, 152 * (ScoreAnim / CardBoard.instance.Config.Score1Star * .28f)), 34);
        }
        else if (ScoreAnim <= CardBoard.instance.Config.Score2Star)
        {
            ScoreFill.sizeDelta = new Vector2(Mathf.Min(152, 152 * ((ScoreAnim - CardBoard.instance.Config.Score1Star) / (CardBoard.instance.Config.Score2Star - CardBoard.instance.Config.Score1Star) * .32000002f + .28f)), 34);
        }
        else
        {
            ScoreFill.sizeDelta = new Vector2(Mathf.Min(152, 152 * ((ScoreAnim - CardBoard.instance.Config.Score2Star) / (CardBoard.instance.Config.Score3Star - CardBoard.instance.Config.Score2Star) * .32f + .6f)), 34);
        }
        CheckStar(1, CardBoard.instance.Config.Score1Star, Star1, ScoreMark1);
        CheckStar(2, CardBoard.instance.Config.Score2Star, Star2, ScoreMark2);
        CheckStar(3, CardBoard.instance.Config.Score3Star, Star3);
    }
    /// <summary>
    /// Awards one star once the real score passes its threshold: it plays the reveal animation,
    /// fades the optional marker and adds the star to Stats.TotalStars.
    /// </summary>
    public void CheckStar(int starnumber, int score, Image star, Image scoreMark = null)
    {
        // A star that already shows the enabled sprite, or whose big-star child is still active
        // mid-reveal, is skipped, so the repeated calls from FixedUpdate do not restart a reveal.
        if (star.sprite.name == "skull_star.enable" || star.gameObject.transform.GetChild(0).gameObject.activeSelf)
            return;
        // Uses the real score rather than the animated one, and requires it to be strictly above
        // the threshold: a score of 1000 against a threshold of 1000 awards nothing.
        if (CardBoard.instance.Stats.Score <= score)
            return;
        MasterAudio.PlaySound(string.Format("{0}Star",starnumber));

        Transform bigStar = star.gameObject.transform.GetChild(0);
        bigStar.gameObject.SetActive(true);
        bigStar.transform.localScale = Vector3.zero;
        bigStar.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
        bigStar.transform.DOLocalMoveY(-25, .3f).SetRelative(true);
        // The big star pops from scale 0 to 1 while moving 25 units down. After 0.5 s it shrinks
        // to 0.3 while moving back up. When the shrink starts, CoinBonus.Spawn gets 100 and this
        // object's position. When it ends, the small star takes the enabled sprite and the big
        // star hides.
        bigStar.transform.DOScale(new Vector3(0.3f, 0.3f, 0.3f), .3f).SetEase(Ease.OutBack).SetDelay(0.5f).OnComplete(() =>
       {
           star.sprite = CardBoard.instance.GetSprite("skull_star.enable");
           bigStar.gameObject.SetActive(false);
       }).OnStart(() =>
      {
          CoinBonus.Spawn(100, transform.position);
      });
        bigStar.transform.DOLocalMoveY(25, .3f).SetRelative(true).SetDelay(.5f);
        if (scoreMark)
            scoreMark.DOFade(0, 1);
        // The running total also selects the second sound, so that cue follows how many stars have
        // been won so far.
        CardBoard.instance.Stats.TotalStars++;
        Debug.Log(CardBoard.instance.Stats.TotalStars + " Stars");
        MasterAudio.PlaySound(string.Format("{0}Star",CardBoard.instance.Stats.TotalStars));
    }
    /// <summary>
    /// The threshold labels are shown at zero alpha and faded in over 0.5 s while the score label
    /// fades out; MouseExit reverses the fades but leaves the labels active.
    /// </summary>
    public void MouseEnter()
    {
        ScoreLabel1Star.gameObject.SetActive(true);
        ScoreLabel2Star.gameObject.SetActive(true);
        ScoreLabel3Star.gameObject.SetActive(true);
        ScoreLabel1Star.color = new Color(ScoreLabel1Star.color.r, ScoreLabel1Star.color.g, ScoreLabel1Star.color.b, 0);
        ScoreLabel2Star.color = new Color(ScoreLabel1Star.color.r, ScoreLabel1Star.color.g, ScoreLabel1Star.color.b, 0);
        ScoreLabel3Star.color = new Color(ScoreLabel1Star.color.r, ScoreLabel1Star.color.g, ScoreLabel1Star.color.b, 0);
        ScoreLabel.DOFade(0, .5f);
        ScoreLabel1Star.DOFade(1,.5f);
        ScoreLabel2Star.DOFade(1, .5f);
        ScoreLabel3Star.DOFade(1, .5f);
    }
    public void MouseExit()
    {
        ScoreLabel.DOFade(1, .5f);
        ScoreLabel1Star.DOFade(0, .5f);
        ScoreLabel2Star.DOFade(0, .5f);
        ScoreLabel3Star.DOFade(0, .5f);
    }
}
