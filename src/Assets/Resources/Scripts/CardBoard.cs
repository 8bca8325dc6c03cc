/*
 * A Unity singleton that owns the card lists for the table (Mesa), the draw pile (Deck), the
 * flipped pile (DeckVirado) and power-ups, and loads and saves levels as JSON. Load calls
 * PreLoadLevel, which reads the level config and up to five sub-level saves into LevelA..LevelE,
 * then hands the chosen save to FinishLevelLoading. Save writes the config and the current board,
 * filled by CardBoardSave.GetSaveData, back to disk. FixedUpdate flips the top Deck card whenever
 * DeckVirado is empty, but only after PlayingTickCount passes 1.6 s, and FlyCardsFromDeck sets
 * that counter negative so the first flip waits for the fly-in animation. Coroutines animate bonus
 * cards, jokers and crystal-ball reveals, tracked through the shared Stats object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;

public class CardBoard : MonoBehaviour
{
    [Header("Sprite Atlas")]
    public UnityEngine.U2D.SpriteAtlas SpriteAtlas;
    #region PlayArea
    public GameObject MesaGameObject;
    public GameObject DeckGameObject;
    public GameObject DeckViradoGameObject;
    public GameObject DeckPowerUpsGameObject;
    public GameObject BackgroundGameObject;
    #endregion
    #region PowerUps & Particles
    [Header("Powerups")]
    public GameObject Tesla;
    public GameObject TeslaDestino;
    public GameObject Sword;
    public GameObject MagicWand;
    public GameObject Key;
    public GameObject Hammer;
    public ParticleSystem CrystalBallParticle;
    #endregion
    
    /// <summary>
    /// Set in Awake, so the most recently awakened board wins; several methods here reach the lists
    /// through it rather than through this.
    /// </summary>
    public static CardBoard instance;
    [Header("Runtime")]
    public System.Action OnLevelLoaded;
    public System.Action OnLevelSaved;
    /// <summary>
    /// Set by FlyCardsFromDeck and cleared by FixedUpdate once PlayingTickCount climbs back to
    /// zero, at which point every table card gets FinishFlyAnimation.
    /// </summary>
    public bool NeedFinishFlyAnimation = false;
    public bool UsingJusticeSword = false;
    public bool UsingMagicWand = false;
    public Card UsingKey = null;
    public Card UsingHammer = null;
    /// <summary>
    /// Assigning a non-null card replaces the whole selection with that single card; assigning null
    /// only clears the field and leaves SelectionArea's list as it was.
    /// </summary>
    public Card DraggingCard
    {
        get => _draggingCard;
        set
        {
            _draggingCard = value;
            if (!_draggingCard)
                return;
            SelectionArea.instance.CardsInSelection.Clear();
            SelectionArea.instance.CardsInSelection.Add(value);
        }
    }
    public Level GameLevel = null;
    public bool EditorMode = false;
    /// <summary>
    /// Public backing field; writing it directly skips the selection update done by DraggingCard.
    /// </summary>
    public Card _draggingCard = null;
    public Card FocusedCard = null;
    public bool Playing = false;
    /// <summary>
    /// Goes negative after FlyCardsFromDeck, so the auto-flip threshold of 1.6 s is measured from
    /// the end of the fly-in.
    /// </summary>
    public float PlayingTickCount = 0;
    public Cannon Cannon = null;
    /// <summary>
    /// Flips since a deck card was last rewritten by ViraCartaSeTiverNoDeck; compared against the
    /// current entry of CartasSemUtilizadaAVerificarLista.
    /// </summary>
    public int TotalViradasSemUtilidade = 0;
    /// <summary>
    /// Index into CartasSemUtilizadaAVerificarLista; wraps to 0 after the last entry.
    /// </summary>
    public int CartasSemUtilidadeAVerificar = 0;
    public Vector3 LastCardPosition = new Vector3();
    public float LoadedLevelTickCount = 0;
    public bool IgnoreNextCardClick = false;
    [Header("Loaded Level")]
    public CardBoardConfig Config = null;
    /// <summary>
    /// LevelA to LevelE hold the saves for sub-level suffixes "", "b", "c", "d" and "e", filled by
    /// PreLoadLevel.
    /// </summary>
    public CardBoardSave LevelA;
    public CardBoardSave LevelB;
    public CardBoardSave LevelC;
    public CardBoardSave LevelD;
    public CardBoardSave LevelE;

    #region Editor
    [Header("Editor")] 
    public List<Card> Mesa = new List<Card>();
    public List<Card> Deck = new List<Card>();
    public List<Card> DeckVirado = new List<Card>();
    public List<Card> DeckPowerUps = new List<Card>();
    public List<Card> CrystallBallCards = new List<Card>();
    /// <summary>
    /// Snapshot that UndoCardFromDeckVirado copies back into Stats after a successful undo.
    /// </summary>
    public CoardBoardStatistics StatsBeforeUndo = new CoardBoardStatistics();
    public CoardBoardStatistics Stats = new CoardBoardStatistics();
    public bool _canUseUndowNow = false;
    public bool CanUseUndowNow
    {
        get => _canUseUndowNow;
        set => _canUseUndowNow = value;
    }
    /// <summary>
    /// -1 until a level is loaded; Save compares it with Config.Level to decide whether the config
    /// can be reused.
    /// </summary>
    public int Level = -1;
    public string SubLevel = "";
    public int Background = 1;
    public static bool TestingFromEditor = false;
    #endregion

    public bool CanClickOnCardNow = true;

    private void Awake()
    {
        instance = this;
        CanClickOnCardNow = true;
    }

    void Update()
    {
        if (Playing)
        {
            PlayingTickCount += Time.deltaTime;
            LoadedLevelTickCount += Time.deltaTime;
            // Tracks the peak number of WaterCards seen while playing.
            if (Stats.WaterCards.Count > Stats.MaxFirePower)
                Stats.MaxFirePower = Stats.WaterCards.Count;
        }
            
        // While in editor mode or during a power-up animation the cursor objects are left exactly
        // as they are.
        if (EditorMode || AnimatingPowerUp)
            return;

        Sword.gameObject.SetActive(UsingJusticeSword);
        MagicWand.gameObject.SetActive(UsingMagicWand);

        if (UsingJusticeSword)
            Sword.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (UsingMagicWand)
            MagicWand.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        Key.gameObject.SetActive(UsingKey);
        // The key grows by deltaTime per axis each frame and is capped at 1.1; from scale 1 at 60
        // fps that takes about six frames. It snaps back to 1 as soon as UsingKey is cleared.
        if (UsingKey)
        {
            Key.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Key.transform.localScale = new Vector3(Key.transform.localScale.x + Time.deltaTime,
                Key.transform.localScale.y + Time.deltaTime, Key.transform.localScale.z + Time.deltaTime);
            if (Key.transform.localScale.x > 1.1f)
                Key.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        else Key.transform.localScale = Vector3.one;

        Hammer.gameObject.SetActive(UsingHammer);
        // Same grow-and-cap rule as the key, driven by UsingHammer.
        if (UsingHammer)
        {
            Hammer.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Hammer.transform.localScale = new Vector3(Hammer.transform.localScale.x + Time.deltaTime,
                Hammer.transform.localScale.y + Time.deltaTime, Hammer.transform.localScale.z + Time.deltaTime);
            if (Hammer.transform.localScale.x > 1.1f)
                Hammer.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        else Hammer.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Places each Deck card at DeckCardPosition(index + 1); crystal-ball cards keep their x and y
    /// and only take the new z so they stay in their revealed spot. With animating set, only cards
    /// not already in place are tweened over 0.5 s.
    /// </summary>
    public void AlignCardsDeck(bool animating = false)
    {
        for (var d = Deck.Count - 1; d >= 0; d--)
        {
            var card = Deck[d];
            // Example: index 0 goes to (-58, 0, -1), index 4 to (-50, 0, -5).
            var destVector3 = CrystallBallCards.Contains(card) ? new Vector3(card.transform.localPosition.x, card.transform.localPosition.y, instance.DeckCardPosition(d +1).z) : instance.DeckCardPosition(d +1);
            if (animating && card.transform.localPosition != destVector3) 
                card.transform.DOLocalMove(destVector3, 0.5f).SetEase(Ease.OutSine);
            else
                card.transform.localPosition = destVector3;
        }
    }

    /// <summary>
    /// Mesa is always emptied; the three deck lists are emptied only when ResetDeck is true, so a
    /// partial reset keeps the player's deck.
    /// </summary>
    public void RemoveAllCards(bool ResetDeck = true)
    {
        foreach (Card el in Mesa)
            Destroy(el.gameObject);
        Mesa.Clear();
        if (ResetDeck)
        {
            foreach (Card el in Deck)
                Destroy(el.gameObject);
            foreach (Card el in DeckVirado)
                Destroy(el.gameObject);
            foreach (Card el in DeckPowerUps)
                Destroy(el.gameObject);
            Deck.Clear();
            DeckVirado.Clear();
            DeckPowerUps.Clear();
        }

    }
    
    public void Save()
    {
        // A config still at -1 adopts the current level instead of being replaced.
        if (Config.Level == -1)
            Config.Level = instance.Level;

        // Switching to a different level starts a new config, dropping the sub-level entries of
        // the previous one.
        if (Config.Level != instance.Level)
            Config = new CardBoardConfig() {Level = instance.Level};

        // The entry key joins level and suffix, e.g. level 7 with SubLevel "b" gives "7b".
        var current = Config.GetLevel(instance.Level + instance.SubLevel);
        current.Level = instance.Level + instance.SubLevel;

        // Only CardType.Card entries on the table are counted, not other card types.
        var cards = 0;
        foreach (var el in instance.Mesa)
            if (el.Info.CardType == CardType.Card) cards++;
        current.Cards = cards;

        // Recomputed as the sum over every stored sub-level, so it stays consistent after any one
        // of them changes.
        Config.TotalCards = 0;
        foreach (var el in Config.Levels)
            Config.TotalCards += el.Cards;


        var level = instance.Level;
        // Zero-padded to three digits: 7 gives "007.cfg.txt", 42 gives "042.cfg.txt", 123 gives
        // "123.cfg.txt".
        var _path = Main.main.SaveFolder + "/levels/" +
                    (level < 10 ? "00" + level : (level < 100 ? "0" + level : level.ToString())) + ".cfg.txt";
        var json = JsonUtility.ToJson(Config);
        if (json != "")
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(json);
            File.WriteAllBytes(_path, bytes);
        }

        var save = new CardBoardSave();
        save.GetSaveData();

        // The board file adds the suffix, e.g. "007b.txt"; OnLevelSaved fires only after this
        // second write succeeds.
        _path = Main.main.SaveFolder + "/levels/" +
                (level < 10 ? "00" + level : (level < 100 ? "0" + level : level.ToString())) + instance.SubLevel + ".txt";
        json = JsonUtility.ToJson(save);
        if (json != "")
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(json);
            File.WriteAllBytes(_path, bytes);
            OnLevelSaved?.Invoke();
        }
    }

    /// <summary>
    /// Same three-digit padding used for the file paths.
    /// </summary>
    public string LevelName(int _level)
    {
        if (_level < 10) return string.Format("00{0}",_level);
        return _level < 100 ? string.Format("0{0}",_level) : string.Format("{0}",_level);
    }

    /// <summary>
    /// In level-editor mode files come from SaveFolder/levels with ".cfg.txt" and ".txt" names;
    /// otherwise they come from Resources under "Levels/", where Resources.Load takes paths without
    /// an extension.
    /// </summary>
    public void PreLoadLevel(int _level)
    {
        if (_level < 1)
            _level = 1;

        byte[] txt;
        
        var levelEditor = Main.main.Config.LevelEditor;
        var _path = levelEditor
            ? Main.main.SaveFolder + "/levels/" +
              (_level < 10 ? "00" + _level : (_level < 100 ? "0" + _level : _level.ToString())) + ".cfg.txt"
            : "Levels/" +
              (_level < 10 ? "00" + _level : (_level < 100 ? "0" + _level : _level.ToString())) + ".cfg";
        if (levelEditor)
        {
            if (File.Exists(_path))
            {
                txt = File.ReadAllBytes(_path);
                var json = "";
                json = System.Text.Encoding.UTF8.GetString(txt, 0, txt.Length);
                Config = new CardBoardConfig();
                // An empty file still yields a fresh config tagged with the requested level.
                if (json != "")
                    JsonUtility.FromJsonOverwrite(json, Config);
                else
                {
                    Config = new CardBoardConfig() {Level = _level};
                }
            }
            else
                Config = new CardBoardConfig() {Level = _level};
        }
        else
        {
            var ResourceAsset = Resources.Load(_path, typeof(TextAsset)) as TextAsset;
            if (ResourceAsset != null)
            {
                txt = ResourceAsset.bytes;
                var json = System.Text.Encoding.UTF8.GetString(txt, 0, txt.Length);
                Config = new CardBoardConfig();
                if (json != "")
                    JsonUtility.FromJsonOverwrite(json, Config);
                else
                {
                    Debug.LogError("Failed to Load Level...");
                }
            }
            else
            {
                Debug.LogError("Failed to Load Level...");
                // A missing config resource stops here, so LevelA..LevelE keep whatever the
                // previous load left in them.
                return;
            }
        }

        var subLevel = "";
        // All five fields start as one shared new CardBoardSave; a suffix with no file, or an
        // empty one, keeps that object.
        LevelA = LevelB = LevelC = LevelD = LevelE = new CardBoardSave();

        // Tries suffixes "", "b", "c", "d", "e" in order and stops at the first missing file;
        // after "e" it also probes "f", which is never stored and ends the loop.
        while (true)
        {
            
            var subLevelPath = "";
            if (levelEditor)
            {
                subLevelPath = Main.main.SaveFolder + "/levels/" + LevelName(_level) + subLevel + ".txt";
            }
            else
            {
                subLevelPath = "Levels/" + LevelName(_level) + subLevel;
            }

            txt = null;

            if (levelEditor)
            {
                if(!File.Exists(subLevelPath))
                    break;
                txt = File.ReadAllBytes(subLevelPath); 
            }else
            {
                var ResourceAsset = Resources.Load(subLevelPath, typeof(TextAsset)) as TextAsset;
                if (!ResourceAsset)
                    break;
                txt = ResourceAsset.bytes;
            }

            if (txt != null)
            {
                var json = System.Text.Encoding.UTF8.GetString(txt, 0, txt.Length);
                // An empty file leaves that sub-level at the placeholder save.
                if (json != "")
                {
                    var level = JsonUtility.FromJson<CardBoardSave>(json);
                    switch (subLevel)
                    {
                        case "":
                            LevelA = level;
                            break;
                        case "b":
                            LevelB = level;
                            break;
                        case "c":
                            LevelC = level;
                            break;
                        case "d":
                            LevelD = level;
                            break;
                        case "e":
                            LevelE = level;
                            break;
                    }
                }
            }

            if (subLevel == "")
                subLevel = "b";
            else if (subLevel == "b")
                subLevel = "c";
            else if (subLevel == "c")
                subLevel = "d";
            else if (subLevel == "d")
                subLevel = "e";
            else if (subLevel == "e")
                subLevel = "f";
            else
                break;
        }
    }

    /// <summary>
    /// Every call re-reads all sub-level files through PreLoadLevel before picking one by suffix;
    /// Stats is reset only when the deck is reset, so moving between rounds keeps statistics.
    /// </summary>
    public bool Load(int level, string subLevel = "", bool resetDeck = true)
    {
        if (level < 1)
            level = 1;

        PreLoadLevel(level);
        LoadedLevelTickCount = 0;
        this.Level = level;
        SubLevel = subLevel;
        
        if(resetDeck)
            Stats = new CoardBoardStatistics();

        // Listeners run after Level and SubLevel are set but before FinishLevelLoading builds the
        // board.
        OnLevelLoaded?.Invoke();
        
        switch (SubLevel)
        {
            case "": return FinishLevelLoading(LevelA, resetDeck);
            case "b": return FinishLevelLoading(LevelB, resetDeck);
            case "c": return FinishLevelLoading(LevelC, resetDeck);
            case "d": return FinishLevelLoading(LevelD, resetDeck);
            case "e": return FinishLevelLoading(LevelE, resetDeck);
        }

        // Any suffix other than "" and "b" to "e" loads nothing and returns false.
        return false;
    }

    /// <summary>
    /// A save whose Background is -1 is refused and nothing is built.
    /// </summary>
    public bool FinishLevelLoading(CardBoardSave save, bool resetDeck)
    {
        if (save.Background == -1)
            return false;
        save.FinishLoading(resetDeck);
        // Power-ups are recreated and the deck realigned only outside the "editor" scene and only
        // on a full reset.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "editor" && resetDeck)
        {
            save.RecreatePlayerPowerUps();
            AlignCardsDeck();
        }
        return true;
    }
    
    /// <summary>
    /// Presets use two-digit names, 5 giving "05.txt"; a missing file throws from
    /// File.ReadAllBytes, otherwise the result is always true.
    /// </summary>
    public bool LoadPreset(int preset)
    {
        var pathPreset = Main.main.SaveFolder + "/presets/" +
                         (preset < 10 ? "0" + preset : preset.ToString()) + ".txt";
        var txt = File.ReadAllBytes(pathPreset);
        var json = System.Text.Encoding.UTF8.GetString(txt, 0, txt.Length);

        var levelSave = JsonUtility.FromJson<CardBoardSave>(json);
        levelSave.FinishLoadingPreset();
        return true;
    }
    public Card AddCard(CardPosition positon, CardType cardtype, int cardNumber, Naipe naipe, bool fliped = false, string obstacle = "",
        bool _Fixed = false, String charInCard = "")
    {
        // The editor instantiates a fresh prefab, play mode spawns from the "level" pool.
        var card = EditorMode ? ((GameObject) Instantiate(Resources.Load("prefabs/CardBoard/Card"))).GetComponent<Card>() :
            PoolManager.Pools["level"].Spawn("Card").GetComponent<Card>();
		
        // The card joins the list matching its position and records that position on itself; an
        // unlisted CardPosition adds it to no list.
        switch (positon)
        {
            case CardPosition.Deck:
                Deck.Add(card);
                card.CardPosition = CardPosition.Deck;
                break;
            case CardPosition.Table:
                Mesa.Add(card);
                card.CardPosition = CardPosition.Table;
                break;
            case CardPosition.DeckActive:
                DeckVirado.Add(card);
                card.CardPosition = CardPosition.DeckActive;
                break;
            case CardPosition.DeckPowerUps:
                DeckPowerUps.Add(card);
                card.CardPosition = CardPosition.DeckPowerUps;
                break;
        }

        // Ice cards are always initialised flipped, whatever was passed.
        if (obstacle == "ice")
            fliped = true;
        card.Init(cardtype, cardNumber, naipe, fliped, obstacle, _Fixed, charInCard);

        return card;
    }

    public bool PlayingForMoreThanOneSecond()
    {
        // Despite the name the threshold is 1.6 s, and it stays false while the fly-in still needs
        // finishing.
        return Playing && PlayingTickCount >= 1.6f && !NeedFinishFlyAnimation;
    }

    public void FixedUpdate()
    {
        // PlayingTickCount starts negative after FlyCardsFromDeck, so this fires once the fly-in
        // delay has elapsed.
        if (PlayingTickCount >= 0 && NeedFinishFlyAnimation)
        {
            NeedFinishFlyAnimation = false;
            foreach (var card in Mesa)
                card.FinishFlyAnimation();
        }
        
        // Auto-flips whenever the flipped pile is empty; clearing CanUseUndowNow afterwards stops
        // that flip from counting toward the forced-card rule or being undone.
        if (PlayingForMoreThanOneSecond() && DeckVirado.Count == 0)
        {
            ViraCartaSeTiverNoDeck();
            CanUseUndowNow = false;
        }
    }

    /// <summary>
    /// Thresholds cycled through by ViraCartaSeTiverNoDeck: after a forced card, the next is forced
    /// after 2 flips, then 1, then 3, then 1 again.
    /// </summary>
    public int[] CartasSemUtilizadaAVerificarLista = new[] {1, 2, 1, 3};

    /// <summary>
    /// The counter rises on every call, but a deck card is rewritten only when CanUseUndowNow is
    /// set, the deck is not empty and the current threshold is reached; the counter then resets to
    /// 0.
    /// </summary>
    public void ViraCartaSeTiverNoDeck()
    {
        TotalViradasSemUtilidade++;
        if (CanUseUndowNow && Deck.Count > 0 && TotalViradasSemUtilidade >= CartasSemUtilizadaAVerificarLista[CartasSemUtilidadeAVerificar])
        {
            CartasSemUtilidadeAVerificar++;
            if (CartasSemUtilidadeAVerificar >= CartasSemUtilizadaAVerificarLista.Length)
                CartasSemUtilidadeAVerificar = 0;
            
            var val = CardNumberQuePrecisa();
            // When crystal-ball cards are revealed, the rewrite goes to the second card from the
            // top instead of the top one.
            if (CrystallBallCards.Count > 0 && Deck.Count - 2 >=0)
            {
                Deck[Deck.Count - 2].CardNumber = val;
                Deck[Deck.Count - 2].AdjustCardSprite(true, true);
            }
            else
            {
                Deck[Deck.Count - 1].CardNumber = val;
                Deck[Deck.Count - 1].AdjustCardSprite(true, true);
            }

            TotalViradasSemUtilidade = 0;
        }
        
        // Re-enabled on every manual flip; the auto-flip in FixedUpdate clears it right after
        // calling here.
        CanUseUndowNow = true;

        if (Deck.Count <= 0)
            return;
        
        Deck[Deck.Count - 1].FlipToDeckVirado();
        DarkTonic.MasterAudio.MasterAudio.PlaySound("flip+place");
        // Combo bonus on flip: 25 or more gives 3 cards, 20 to 24 gives 2, 16 to 19 gives 1; 15 or
        // less gives none. The combo always resets.
        if (Stats.CardsCombo >= 25)
            PlusCardsBonus(3);
        else if (Stats.CardsCombo >= BonusMultipluer)
            PlusCardsBonus(2);
        else if (Stats.CardsCombo > 15)
            PlusCardsBonus(1);
        Stats.CardsCombo = 0;
    }

    /// <summary>
    /// Picks a random uncovered table card that PodeCombinar and returns a neighbouring number,
    /// 50/50 up or down with wrap: 13 gives 1 or 12, 1 gives 2 or 13. With no candidate the result
    /// is 1.
    /// </summary>
    private int CardNumberQuePrecisa()
    {
        var validCards = new List<Card>();
        var ret = 1;
        foreach (var card in instance.Mesa)
        {
            if (card.Info.CardType == CardType.Card && !card.HasCardOnTop && card.PodeCombinar())
                validCards.Add(card);
        }

        if (validCards.Count > 0)
        {
            var card = validCards[UnityEngine.Random.Range(0, validCards.Count)];
            ret = UnityEngine.Random.Range(0, 100) < 50
                ? (card.CardNumber < 13 ? card.CardNumber + 1 : 1)
                : (card.CardNumber > 1 ? card.CardNumber - 1 : 13);
        }

        // Maps a computed 0 to 1 so the result stays a valid card number.
        if (ret == 0)
            ret = 1;
        return ret;
    }

    /// <summary>
    /// Activates every table card and launches them in pairs, the delay growing 0.1 s per pair.
    /// With 5 cards the delays are 0, 0, 0.1, 0.1, 0.2, so PlayingTickCount becomes -0.7.
    /// </summary>
    public void FlyCardsFromDeck()
    {
        NeedFinishFlyAnimation = true;
        var delay = 0f;
        var c = 0;
        foreach (var card in Mesa)
        {
            card.gameObject.SetActive(true);
            card.FlyFromDeck(delay);
            c++;
            if (c >= 2)
            {
                c = 0;
                delay += 0.1f;
            }
        }
        
        PlayingTickCount = -(delay + 0.5f);
        
        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_flycards", 1f, null, 0.1f);
    }
    /// <summary>
    /// The label scales in over 0.5 s and out again after a 2 s delay; UI input is blocked for the
    /// 2.5 s this takes.
    /// </summary>
    public void ShowLevelStartMessage()
    {
        GameLevel.labelRoundStart.gameObject.SetActive(true);
        GameLevel.labelRoundStart.SetText(I2.Loc.LocalizationManager.GetTranslation("round"), ActiveRound(),
            TotalRounds());
        GameLevel.labelRoundStart.transform.localScale = new Vector3(0, 0, 1);

        GameLevel.labelRoundStart.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        GameLevel.labelRoundStart.transform.DOScale(new Vector3(0, 0, 1), 0.5f)
            .SetEase(Ease.InBack).SetDelay(2f);

        Main.main.SetBlockedUITickCount(2.5f);
    }

    public Card CartaDeckVirado()
    {
        return DeckVirado?.LastOrDefault();
    }

    /// <summary>
    /// Precondition: DeckVirado must not be empty, since the last element is read by index. Stats
    /// roll back to StatsBeforeUndo only when the card's own Undo succeeds, and undo is then
    /// disabled.
    /// </summary>
    public bool UndoCardFromDeckVirado(Vector3 pos)
    {
        var card = DeckVirado[DeckVirado.Count - 1];
        if (card == null)
            return false;

        if (!card.Undo(pos))
            return false;
        
        CanUseUndowNow = false;
        GameUtils.CopyAll(StatsBeforeUndo, Stats);
        
        return true;
    }

    /// <summary>
    /// Each existing power-up shifts the next slot 30 units along x and one unit nearer in z; with
    /// two already held the slot is at x + 60, z - 2.
    /// </summary>
    public Vector3 DeckPowerUpsFreePosition()
    {
        return new Vector3(DeckPowerUpsGameObject.transform.position.x + DeckPowerUps.Count * 30,
            DeckPowerUpsGameObject.transform.transform.position.y,
            DeckPowerUpsGameObject.transform.transform.position.z - DeckPowerUps.Count);
    }

    /// <summary>
    /// Replaces the player's saved power-ups with the current DeckPowerUps cards, storing each
    /// one's local position and rotation in its Info first.
    /// </summary>
    public void SavePowerUps()
    {
        Main.main.Player.SaveData.PowerUps.Clear();
        foreach (Card card in DeckPowerUps)
        {
            card.Info.Position = card.transform.localPosition;
            card.Info.Rotation = card.transform.localEulerAngles;
            Main.main.Player.SaveData.PowerUps.Add(card.Info);
        }
    }

    /// <summary>
    /// x starts at -60 and rises 2 per position, capped at 0; z is -position so later cards sit
    /// nearer. Position 10 gives (-40, 0, -10), and 35 gives (0, 0, -35).
    /// </summary>
    public Vector3 DeckCardPosition(int position)
    {
        var offset = -60 + (position * 2);
        if (offset > 0)
            offset = 0;
        return new Vector3(offset, 0, -position);
    }

    public void UseJoker(Vector3 pos)
    {
        StartCoroutine(UseJokerCoroutine(pos));
    }

    /// <summary>
    /// The joker joins the Deck at the next slot, appears at pos, pauses 0.2 s, then moves and
    /// spins into place over 0.5 s before being flipped onto DeckVirado; it stays on the CanvasMain
    /// layer during the flight.
    /// </summary>
    public IEnumerator UseJokerCoroutine(Vector3 pos)
    {
        var card = AddCard(CardPosition.Deck, CardType.Joker, -1, Naipe.Club, false, "");
        card.Info.Flipped = true;
        GameUtils.SetLayer(card.gameObject, LayerMask.NameToLayer("CanvasMain"));
        // The deck slot is read in local space before the world position is overwritten with pos.
        card.transform.localPosition = instance.DeckCardPosition(instance.Deck.Count);
        var positionToMove = card.transform.localPosition;
        card.transform.position = pos;

        DarkTonic.MasterAudio.MasterAudio.PlaySound("found_item_map");
        
        yield return new WaitForSeconds(0.2f);
        card.transform.DOLocalMove(positionToMove, 0.5f);
        card.transform.DORotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360);
        
        yield return new WaitForSeconds(0.5f);
        
        card.FlipToDeckVirado();
        GameUtils.SetLayer(card.gameObject, LayerMask.NameToLayer("Default"));
    }

    /// <summary>
    /// Fades out the end-turn button if it is visible and starts the cards from (0, 1000, 0).
    /// </summary>
    public void PlusCardsBonus(int qtdeCartas)
    {
        if (global::Level.instance.btEndTurn.gameObject.activeSelf)
        {
            global::Level.instance.btEndTurn.DOFade(0, 0.5f);
        }

        StartCoroutine(PlusCardsBonusCoroutine(qtdeCartas, new Vector3(0, 1000, 0)));
    }

    public void PlusCardsBonus(int qtdeCartas, Vector3 pos)
    {
        StartCoroutine(PlusCardsBonusCoroutine(qtdeCartas, pos));
    }

    /// <summary>
    /// Crystal-ball cards are parked aside with their positions remembered; then each bonus card is
    /// inserted at the bottom of Deck and flies to the top card's position, staggered 0.2 s apart.
    /// PlusCardsAnimating counts down on each arrival and is forced to 0 once all are done.
    /// </summary>
    IEnumerator PlusCardsBonusCoroutine(int qtdeCartas, Vector3 originalPos)
    {
        // Captured once at the start: the current top card's position, or the deck anchor when the
        // deck is empty.
        Vector3 deckPos = (Deck != null && Deck.Count > 0) ? Deck[Deck.Count -1].transform.position : DeckGameObject.transform.position;
        
        foreach (var crystalBallCard in CrystallBallCards)
        {
            crystalBallCard.CurrentVector3Position = crystalBallCard.transform.position;
            crystalBallCard.transform.DOMove(
                GameUtils.ChangeZ(new Vector3(-450f, -90f, 0), (int)crystalBallCard.transform.position.z), 0.5f).SetEase(Ease.InOutSine);
        }
        
        DarkTonic.MasterAudio.MasterAudio.PlaySound("found_item_map");
        Main.main.SetBlockedUITickCount(1f);
        yield return new WaitForSeconds(0.5f);
        DarkTonic.MasterAudio.MasterAudio.PlaySound("plusfivecards");
        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_flycards");
        yield return new WaitForSeconds(0.5f);
        CanUseUndowNow = false;

        var delay = 0f;
        Stats.PlusCardsAnimating = qtdeCartas;
        
        for (var c = 1; c <= qtdeCartas; c++)
        {
            var card = AddRandomCardCard();

            // AddCard appends to Deck; moving the card to index 0 places it at the opposite end
            // from the card flipped next.
            Deck.Remove(card);
            Deck.Insert(0, card);
            card.transform.localPosition = DeckCardPosition(0);
            
            card.transform.position = originalPos;
            GameUtils.SetLayer(card.gameObject, LayerMask.NameToLayer("CanvasMain"));
            card.transform.localScale = Vector3.zero;
            card.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);

            card.transform.DOMove(deckPos, 1f).SetDelay(0f + delay).SetEase(Ease.InOutSine)
                .OnComplete(() =>
                {
                    Stats.PlusCardsAnimating--;
                    GameUtils.SetLayer(card.gameObject, LayerMask.NameToLayer("Default"));
                });            
            card.transform.DORotate(new Vector3(0, 0, -1080), 0.8f, RotateMode.FastBeyond360).SetDelay(0f + delay)
                .SetEase(Ease.OutSine);

            delay += 0.2f;
        }

        // For 3 cards the delays are 0, 0.2 and 0.4, leaving delay at 0.6; the wait below is 1.6
        // s, after the last move ends at 1.4 s.
        Main.main.SetBlockedUITickCount(0f + delay);

        yield return new WaitForSeconds(0f + delay + 1f);
        ZeraPlusCardsAnimating();

        AlignCardsDeck(true);
        
        // Crystal-ball cards go back to their remembered x and y, with z taken from their new
        // index after the inserted cards shifted the deck.
        foreach (var crystalBallCard in CrystallBallCards)
            crystalBallCard.transform.DOMove(
                    GameUtils.ChangeZ(crystalBallCard.CurrentVector3Position, instance.DeckCardPosition(instance.Deck.IndexOf(crystalBallCard)+2).z), 0.5f)
                .SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Random.Range with integers excludes the upper bound, so the suit is one of four cases and
    /// the number is 1 to 13.
    /// </summary>
    private Card AddRandomCardCard()
    {
        var naipe = Naipe.Club;
        
        switch (UnityEngine.Random.Range(1, 5))
        {
            case 1:
                naipe = Naipe.Club;
                break;
            case 2:
                naipe = Naipe.Diamond;
                break;
            case 3:
                naipe = Naipe.Heart;
                break;
            case 4:
                naipe = Naipe.Spade;
                break;
        }

        return AddCard(CardPosition.Deck, CardType.Card , UnityEngine.Random.Range(1, 14), naipe, false, "");
    }

    /// <summary>
    /// Forces the animation counter to 0 and pulses the deck counter's parent to 1.05 and back
    /// through a two-loop yoyo.
    /// </summary>
    public void ZeraPlusCardsAnimating()
    {
        Stats.PlusCardsAnimating = 0;
        global::Level.instance.TotalCardsDeck.transform.parent
            .DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.25f).SetEase(Ease.InOutBack).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Records each affected card's rotation, position and flip state, then sends it out left or
    /// right with even odds. The list is cleared 2 s later by name through Invoke, so renaming
    /// ShuffleOnFinish stops that.
    /// </summary>
    public void DoShuffle()
    {
        foreach (var card in LevelBoosters.instance.CardsBoosterWillAffect)
        {
            card.RotationBeforeShuffle = card.transform.localEulerAngles;
            card.PositionBeforeShuffle = card.transform.position;
            card.FlippedBeforeShuffle = card.Info.Flipped;
            card.JaFezShuffle = false;

            if (UnityEngine.Random.Range(0, 50) < 25)
                card.MoveOutToLeft();
            else
                card.MoveOutToRight();
        }

        Invoke("ShuffleOnFinish", 2f);
        Main.main.BlockedUITickCount = 2.3f;
    }

    public void ShuffleOnFinish()
    {
        LevelBoosters.instance.CardsBoosterWillAffect.Clear();
    }

    /// <summary>
    /// Maps the suffix to a round number for the start label: "" is 1 up to "d" is 4; any other
    /// suffix gives 0.
    /// </summary>
    public int ActiveRound()
    {
        switch (SubLevel)
        {
            case "": 
                return 1;
            case "b": 
                return 2;
            case "c": 
                return 3;
            case "d": 
                return 4;
        }
        return 0;
    }

    /// <summary>
    /// Fixed round count shown next to ActiveRound in the start label.
    /// </summary>
    public int TotalRounds()
    {
        return 3;
    }

    /// <summary>
    /// A missing sprite is logged and the empty result returned; SpriteAtlas.GetSprite returns a
    /// clone, so "(Clone)" is stripped from the name.
    /// </summary>
    public UnityEngine.Sprite GetSprite(string spriteName)
    {
        var sprite = SpriteAtlas.GetSprite(spriteName);
        if (!sprite)
        {
            Debug.LogError("Sprite <b>" + spriteName + "</b> not found on HudAtlas");
            return sprite;
        }

        sprite.name = sprite.name.Replace("(Clone)", "");
        return sprite;
    }

    /// <summary>
    /// Precondition: Deck must not be empty, since Deck[0] is the particle's target. After the
    /// particle flight, up to five cards from the top end are recorded as crystal-ball cards,
    /// flipped and nudged by (-15, -2, -index).
    /// </summary>
    public IEnumerator RevealNext5DeckCards(Vector3 originPos)
    {
        CrystalBallParticle.gameObject.SetActive(true);
        CrystalBallParticle.transform.position = originPos;
        CrystalBallParticle.Play();

        var firstDeckCard = Deck[0];

        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_magic");
        yield return new WaitForSeconds(0.3f);
        
        CrystalBallParticle.transform.DOMove(firstDeckCard.transform.position, 1f);
        
        yield return new WaitForSeconds(1f);
        CrystalBallParticle.Stop();
        
        // With 3 cards in Deck the loop visits indices 2, 1 and 0, then stops because Deck.Count -
        // i drops below 0.
        for (var i = 1 ; Deck.Count - i >= 0 && i <= 5 ; i++)
        {
            var c = (Deck.Count - i);

            if (c >= Deck.Count) continue;
            
            CrystallBallCards.Add(Deck[c]);
            
            Deck[c].FlipAnimating();
            Deck[c].transform.DOLocalMove(new Vector3(-15f,-2f,-c), 0.5f).SetRelative();
        }
        
        DarkTonic.MasterAudio.MasterAudio.PlaySound("found_item_map");
        yield return new WaitForSeconds(1f);
        CrystalBallParticle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starting from the first card's z, each later card sits one unit nearer; with a first z of 0
    /// the cards get 0, -1, -2. Rotations of card and base are zeroed.
    /// </summary>
    public void UpdateDeckViradoZOrder()
    {
        var z = DeckVirado.Count > 0 ? DeckVirado[0].transform.localPosition.z : 0;
        foreach (var card in DeckVirado)
        {
            card.Base.transform.localEulerAngles = Vector3.zero;
            card.transform.localEulerAngles = Vector3.zero;
            card.transform.localPosition = GameUtils.ChangeZ(card.transform.localPosition, z);
            z--;
        }
    }
    
    /// <summary>
    /// While true, Update leaves the power-up cursor objects untouched.
    /// </summary>
    public bool AnimatingPowerUp = false;
    /// <summary>
    /// Combo size at which ViraCartaSeTiverNoDeck grants two bonus cards.
    /// </summary>
    public const int BonusMultipluer = 20;
}
