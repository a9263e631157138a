/*
 * Runs one level: a single live instance, reached through a static field, links the level, deck,
 * GUI, undo and results components. Moving to another level destroys this object and instantiates
 * a fresh one, passing the location, level and a load flag through static fields that the new
 * instance's Awake consumes. Each frame UpdateInput raycasts under the cursor and sends a click,
 * by priority, to a held tool, a button, a card or the draw pile. On difficulty 1, a one-second
 * timer draws from the deck by itself when it runs out. The class also holds the matching rule,
 * the combo multiplier, resource tallies, random wild and joker conversions after the intro
 * animation, and the shuffle animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class s_Game : MonoBehaviour {

    /// <summary>
    /// When set, Awake deactivates the game object and skips all level setup.
    /// </summary>
    public static bool buildingMode = false;

    /// <summary>
    /// These statics outlive the destroyed game object, which is how RecreateGameObject hands the
    /// next level to the new instance.
    /// </summary>
    public static int loadLocation;
    public static int loadLevel;
    /// <summary>
    /// Consumed once by AwakeAction, which clears it before loading.
    /// </summary>
    public static bool doLoad = false;
    
    /// <summary>
    /// Set first thing in Awake, so it points at the most recently awoken game object.
    /// </summary>
    public static s_Game instance;

    public s_Level sLevel;
    public s_Deck sDeck;
    public Transform shuffleTr;
    public s_Alpha shuffleAlpha;
    public s_WildCards sWildCards;
    public s_Gui sGui;
    public s_Undo sUndo;
    public s_Results sResults;
    public s_ComboText sComboText;
    public s_Caption comboCaption;

    /// <summary>
    /// Gates all click handling; IShuffle clears it for the animation's length, and
    /// CheckForFinishGame clears it once no level cards are left.
    /// </summary>
    [HideInInspector]
    public bool updateInput = true;
    /// <summary>
    /// World-space cursor position, recomputed on each input pass before raycasting.
    /// </summary>
    public Vector2 mPos = new Vector2(0, 0);

    /// <summary>
    /// Raised in CheckForCombo by 0.1 per combo step past the threshold.
    /// </summary>
    public float multiplier = 1;

    public Transform invisibleDeckTr;
    public int money = 0;
    public int moneyMax = 0;
    public int moneyCollected = 0;

    public int mana = 0;
    public int manaMax = 0;
    public int manaCollected = 0;

    public int cardsMatched = 0;
    public int combo = 0;

    public int undosLeft = 1;

    [HideInInspector]
    public bool thisIsLastOrPreviousLevel = false;

    public int deckUsing = 0;
    /// <summary>
    /// While above zero, CheckForFinishGame does not open the results screen.
    /// </summary>
    public int flyingResources = 0;

    public int undosAnimCount = 0;

    /// <summary>
    /// Set by the first Fire1 press, so the difficulty-1 move timer does not run before the player
    /// has acted.
    /// </summary>
    private bool moveWasDone = false;

    /// <summary>
    /// The flag is set before Instantiate because the new object's Awake runs during that call and
    /// reads it. The old instance is captured beforehand because that Awake overwrites instance.
    /// </summary>
    public static void RecreateGameObject() {
        doLoad = true;
        s_Game sGame = instance;
        GameObject go = Instantiate(s_Prefabs.instance.pGame, new Vector3(0, 0, 0), Quaternion.identity);
        go.name = "Game";
        if (sGame != null) {
            Destroy(sGame.gameObject);
        }
    }

    public static void NextLevel() {
        // Keeps the current location and advances the level by one.
        loadLevel = s_Level.instance.level + 1;
        loadLocation = s_Location.instance.location;
        RecreateGameObject();
    }

    /// <summary>
    /// instance is assigned before anything else. In building mode, or when a dialog is pending,
    /// the object stays inactive and AwakeAction is skipped, but the move timer is still reset and
    /// music still starts.
    /// </summary>
    void Awake() {
        instance = this;
        if (s_Game.buildingMode) {
            gameObject.SetActive(false);
        }
        else {
            if (s_Dialog.CheckForDialog()) {
                gameObject.SetActive(false);
            }
            else {
                AwakeAction();
            }
        }
        s_Player.time = s_Const.moveTime;

        InitializeGameMusic();
    }

    /// <summary>
    /// Restores saved bonus progress only for slots whose matching upgrade, at index 5 + slot, is
    /// owned. It then sets undos from upgrade 1, or to 999 under the cheat flag.
    /// </summary>
    public void AwakeAction() {

        if (doLoad) {
            doLoad = false;
            sLevel.Load(loadLocation, loadLevel);
        }

        for (int i = 0; i < s_Player.bonusesCount; i++) {
            if (s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[5 + i] > 0) {
                sGui.bonuses[i].Progress = s_Player.saveData.data[s_Player.saveData.difficulty].bonuses[i];
            }
        }
        undosLeft = (int)s_Player.GetUpgradeValue(1);
        if (s_Common.cheatUndos) {
            undosLeft = 999;
        }

        s_Spider.ShowSpider();

    }

    /// <summary>
    /// With the last opened level at 7, the flag is true for levels 7 and 6 only.
    /// </summary>
    void Start() {
        int lastLevelIndex = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
        thisIsLastOrPreviousLevel = (sLevel.level == lastLevelIndex) || (sLevel.level == lastLevelIndex - 1);
        comboCaption.AssignText(s_TextData.game_comboText);

        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_startLevel);
        s_Location.FadeIn();
    }

    /// <summary>
    /// Lets just one IDecTime run per second. OnEnable sets it again because disabling the object
    /// stops the coroutine before it can.
    /// </summary>
    bool decTime = true;

    void OnEnable() {
        decTime = true;
    }

    /// <summary>
    /// The timer ticks only on difficulty 1, outside the tutorial, with input unblocked and
    /// accepted, after a first click, and with nothing held when a cursor exists.
    /// </summary>
    void Update() {
        UpdateInput();
        if (s_Player.saveData.difficulty == 1 && ! s_Common.isTutorialNow && ! s_Common.inputIsBlocked) {
            if (updateInput) {
                if (moveWasDone) {
                    if (decTime) {
                        if (s_Cursor.instance != null) {
                            if (s_Cursor.instance.picked == TPickedObject.None) {
                                StartCoroutine(IDecTime());
                            }
                        }
                        else {
                            StartCoroutine(IDecTime());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts down one step per second. At zero it tries an automatic draw and restores the full
    /// time only if the draw started. Otherwise the value stays 0 and the draw is retried a second
    /// later. For example, a time of 1 drops to 0, DeckClick runs, and on success time returns to
    /// moveTime.
    /// </summary>
    IEnumerator IDecTime() {
        decTime = false;
        s_Player.time--;
        if (s_Player.time <= 0) {
            s_Player.time = 0;
            if (DeckClick())
                s_Player.time = s_Const.moveTime;
        }
        sGui.timeCaption.text = s_Player.time.ToString();
        yield return new WaitForSeconds(1);
        decTime = true;
    }

    /// <summary>
    /// RaycastAll with a zero direction returns every collider under the cursor point. The passes
    /// below run in priority order, and the tool passes return early so a lower pass never sees the
    /// same click.
    /// </summary>
    void UpdateInput() {
        if (! s_Common.inputIsBlocked) {
            if (updateInput) {

                if (s_Common.cheats) {
                    if (Input.GetKeyDown(KeyCode.F1)) {
                        sGui.sGameCheats.Visible = true;
                    }
                }

                mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D[] hits = Physics2D.RaycastAll(mPos, Vector2.zero);
                bool anyHit = false;

                // Any left click counts as the first move for the timer, whatever it lands on.
                if (Input.GetButtonDown("Fire1")) {
                    moveWasDone = true;
                }

                // Right click or Cancel drops the held object, except during the tutorial.
                if (Input.GetButtonDown("Fire2") || Input.GetButtonDown("Cancel")) {
                    if (s_Cursor.instance.picked != TPickedObject.None) {
                        if (! s_Common.isTutorialNow) {
                            s_Cursor.instance.UnPick();
                        }
                    }
                }

                // 1st priority - торч, который может убить паука
                foreach (RaycastHit2D hit in hits) {
                    Transform tr = hit.transform;
                    if (tr != null) {
                        if (s_Cursor.instance.picked == TPickedObject.BurningTorch) {
                            if (tr.CompareTag("Spider")) {
                                // Merely hovering the spider with a burning torch ends input
                                // handling for the frame, so buttons and cards below it get no
                                // hover or click.
                                anyHit = true;
                                if (Input.GetButtonDown("Fire1")) {
                                    if (s_Tutorial.CheckForTutorialAction(TTutorialAction.SpiderClick)) {
                                        s_Cursor.instance.ReleaseBurningTorch();
                                        s_Spider.instance.Kill();
                                        s_Cursor.instance.UnPick(false);
                                    }
                                }
                                return;
                            }
                        }
                    }
                }

                // 1st priority - коса, которая может очистить корни
                foreach (RaycastHit2D hit in hits) {
                    Transform tr = hit.transform;
                    if (tr != null) {
                        if (s_Cursor.instance.picked == TPickedObject.Scythe) {
                            if (tr.CompareTag("Roots")) {
                                anyHit = true;
                                if (Input.GetButtonDown("Fire1")) {
                                    // The scythe is spent only when the tutorial allows a roots
                                    // click; otherwise the early return still swallows the click.
                                    if (s_Tutorial.CheckForTutorialAction(TTutorialAction.RootsClick)) {
                                        s_Cursor.instance.ReleasePickedScythe();
                                        s_Roots.instance.Hit();
                                        s_Cursor.instance.UnPick(false);
                                    }
                                }
                                return;
                            }
                        }
                    }
                }

                // 1st priority - лампа, которая может очистить туман
                foreach (RaycastHit2D hit in hits) {
                    Transform tr = hit.transform;
                    if (tr != null) {
                        if (s_Cursor.instance.picked == TPickedObject.Lamp) {
                            if (tr.CompareTag("Mist")) {
                                anyHit = true;
                                if (Input.GetButtonDown("Fire1")) {
                                    if (s_Tutorial.CheckForTutorialAction(TTutorialAction.MistClick)) {
                                        s_Mist mist = tr.GetComponent<s_Mist>();
                                        if (mist != null) {
                                            // If the mist is busy or has no clouds left, anyHit is
                                            // reset so the click can reach the final step and drop
                                            // the lamp, unless a later hit sets it again. Unlike
                                            // the torch and scythe, hovering mist does not end the
                                            // pass.
                                            if (! mist.isAnimating && mist.GetCloudsCount() > 0) {
                                                s_Cursor.instance.ReleasePickedLamp();
                                                mist.Hit();
                                                s_Cursor.instance.UnPick(false);
                                                return;
                                            }
                                            anyHit = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // 2nd priority - кнопки
                foreach (RaycastHit2D hit in hits) {
                    Transform tr = hit.transform;
                    if (tr != null) {
                        if (tr.CompareTag("Button")) {
                            // Buttons respond only with nothing held; a button that reports
                            // handling stops the scan of remaining hits.
                            if (s_Cursor.instance.picked == TPickedObject.None) {
                                bool res = s_Button.UpdateButtonTr(tr);
                                if (res) {
                                    break;
                                }
                            }
                        }
                        else if (tr.CompareTag("Card")) {
                            anyHit = true;
                            s_LevelCard card = tr.GetComponent<s_LevelCard>();
                            if (card != null) {
                                // A wild card in the deck always ends the scan. Other cards end it
                                // only when OnClick reports the click was used, so an unused click
                                // falls through to the next collider beneath.
                                if (card.status == TCardStatus.WildInDeck) {
                                    card.OnOverWild();
                                    if (Input.GetButtonDown("Fire1")) {
                                        card.OnClick();
                                    }
                                    break;
                                }
                                else {
                                    card.OnOver();
                                    bool useOutFire = false;
                                    if (Input.GetButtonDown("Fire1")) {
                                        useOutFire = card.OnClick();
                                    }
                                    if (useOutFire) {
                                        break;
                                    }
                                }
                            }
                        }
                        else if (tr.CompareTag("Deck")) {
                            s_LevelCard card = instance.sDeck.GetLastDeckCard();
                            if (card != null) {
                                card.OnOver();
                                if (Input.GetButtonDown("Fire1")) {
                                    DeckClick();
                                }
                            }
                        }
                    }
                }

                // 3rd - если ничего не попало, значит, деы использования ресурса надо отменить
                if (!anyHit) {
                    if (Input.GetButtonDown("Fire1")) {
                        if (s_Cursor.instance.picked != TPickedObject.None) {
                            if (! s_Common.isTutorialNow) {
                                s_Cursor.instance.UnPick();
                            }
                        }
                    }
                }

				if (Input.GetButtonDown("Cancel")) {
                    // Outside the tutorial, Cancel opens the menu, possibly in the same frame it
                    // dropped a held object above. During the tutorial it opens the menu only when
                    // nothing is held. The return skips the tutorial click report below.
                    if (! s_Common.isTutorialNow || s_Cursor.GetPickedObjectStatus() == TPickedObject.None) {
                        sGui.MenuButtonClick();
                        return;
                    }
				}

                if (Input.GetButtonDown("Fire1")) {
                    // Every click that reaches this point is reported to the tutorial as a generic
                    // click.
                    s_Tutorial.CheckForTutorialAction(TTutorialAction.Click);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when a draw animation actually started. It returns false for an empty
    /// pile, a tutorial that forbids the draw, or a draw already animating. The card is activated
    /// first because SortDeckCards may have hidden it.
    /// </summary>
    bool DeckClick() {
            s_LevelCard card = instance.sDeck.GetLastDeckCard();
            if (card != null) {
				card.OnOver();
				if (s_Tutorial.CheckForTutorialAction(TTutorialAction.DeckClick)) {
					if (! sDeck.isOpenFromDeckAnimationNow) {
						card.gameObject.SetActive(true);
						StartCoroutine(card.IOpenFromDeck());
						return true;
					}
				}
            }
        return false;
    }

    /// <summary>
    /// Two cards match when their numbers are neighbours and neither is a key, torch, fire, hummer,
    /// water, scythe or lamp card; wild cards are not excluded.
    /// </summary>
    public bool CompareCards(s_Card a, s_Card b) {
        bool res = CompareCardsNum(a.cardInfo.number, b.cardInfo.number);
        res = res && (a.cardInfo.kind != TCardKind.Key);
        res = res && (b.cardInfo.kind != TCardKind.Key);
        res = res && (a.cardInfo.kind != TCardKind.Torch);
        res = res && (b.cardInfo.kind != TCardKind.Torch);
        res = res && (a.cardInfo.kind != TCardKind.Fire);
        res = res && (b.cardInfo.kind != TCardKind.Fire);
        res = res && (a.cardInfo.kind != TCardKind.Hummer);
        res = res && (b.cardInfo.kind != TCardKind.Hummer);
        res = res && (a.cardInfo.kind != TCardKind.Water);
        res = res && (b.cardInfo.kind != TCardKind.Water);
        res = res && (a.cardInfo.kind != TCardKind.Scythe);
        res = res && (b.cardInfo.kind != TCardKind.Scythe);
        res = res && (a.cardInfo.kind != TCardKind.Lamp);
        res = res && (b.cardInfo.kind != TCardKind.Lamp);
        return res;
    }

    /// <summary>
    /// Numbers wrap within 2..14, and a second argument of 15 matches anything. For 10, 9 or 11
    /// matches. For 2, the lower neighbour 1 wraps to 14, so 14 or 3 matches. For 14, the upper
    /// neighbour 15 wraps to 2, so 13 or 2 matches.
    /// </summary>
    public bool CompareCardsNum(int levCard, int deckCard) {
        int levMinus = levCard - 1;
        int levPlus = levCard + 1;
        if (levMinus <= 1) {
            levMinus = 14;
        }
        if (levPlus >= 15) {
            levPlus = 2;
        }
        return (deckCard == levMinus) || (deckCard == levPlus) || (deckCard == 15);
    }

    /// <summary>
    /// Adds to both the level's own tally and the saved total for the current difficulty.
    /// </summary>
    public void AddMoney(int iCount) {
        money += iCount;
        s_Player.saveData.data[s_Player.saveData.difficulty].money += iCount;
        sGui.moneyLightUp.LightUp();
    }

    /// <summary>
    /// The caption shows the saved running total, not just what this level collected.
    /// </summary>
    public void AddMana(int iCount) {
        mana += iCount;
        s_Player.saveData.data[s_Player.saveData.difficulty].mana += iCount;
        sGui.manaCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].mana.ToString();
        sGui.manaLightUp.LightUp();
    }

    // level finish check

    public void CheckForFinishGame() {
        // Input stops as soon as no level cards remain. Results open only when no resources are
        // flying and results aren't already showing. If resources are in flight, opening depends
        // on a later call after the count reaches zero.
        int count = sLevel.GetLevelCardsLeft();
        if (count <= 0) {
            updateInput = false;
            if (flyingResources <= 0) {
                if (! sResults.gameObject.activeSelf) {
                    sResults.Open(3);
                }
            }
        }
    }

    // combo 

    public void CheckForCombo(TEventName iEvent) {
        if (iEvent == TEventName.onDeckStartOpening) {
            if (combo >= s_Const.comboStartsAt) {
                multiplier += (float) (combo - s_Const.comboStartsAt + 1 + s_Player.GetUpgradeValue(4)) * 0.1f;

                Vector3 pos = sDeck.GetAverageDeckPosition();
                s_MultiplierImpulse.CreateImpulse(pos);

                if (sDeck.GetCardsLeft() <= 0) {
                    sGui.ButtonFade(sGui.finishButton, true, 1.5f);
                }
                else {
                    sGui.ButtonFade(sGui.comboButton, false, 2.5f);
                }
            }
        }
        else if (iEvent == TEventName.onLevelCardStartMatching) {
            if (combo == s_Const.comboStartsAt) {
                Vector3 pos = sDeck.GetAverageDeckPosition();
                sGui.comboButton.transform.position = pos;

                if (sDeck.GetCardsLeft() <= 0) {
                    if (! sGui.finishButton.gameObject.activeSelf) {
                        sGui.ButtonFade(sGui.finishButton, true, 1.5f);
                    }
                }
                else {
                    sGui.ButtonFade(sGui.comboButton, true, 2.5f);
                }

                // The outer condition already guarantees this, so the combo text shows each time
                // the threshold is reached.
                if (combo == s_Const.comboStartsAt) {
                    sComboText.Show();
                }
            }
            else {
                if (sDeck.GetCardsLeft() <= 0) {
                    if (! sGui.finishButton.gameObject.activeSelf) {
                        sGui.ButtonFade(sGui.finishButton, true, 1.5f);
                    }
                }
            }
        }
        else if (iEvent == TEventName.onUndo) {
            if (combo < s_Const.comboStartsAt) {
                if (sGui.comboButton.gameObject.activeSelf) {
                    sGui.ButtonFade(sGui.comboButton, false, 2.5f);
                }
            }
            else {
                if (! sGui.comboButton.gameObject.activeSelf) {
                    sGui.ButtonFade(sGui.comboButton, true, 2.5f);
                }
            }
        }
    }

    /// <summary>
    /// Turns up to iCount randomly chosen closed level cards face up; with fewer candidates, all of
    /// them are turned.
    /// </summary>
    public void ShowSomeCards(int iCount) {
        List<s_LevelCard> list = sLevel.GetClosedSimpleLevelCards(true, false);
        F.Shuffle<s_LevelCard>(ref list);
        // выбрали iCount карт
        int count = list.Count;
        if (count > iCount) {
            count = iCount;
        }
        for (int i = 0; i < count; i++) {
            StartCoroutine(list[i].iRotate(true));
        }
    }

    /// <summary>
    /// Converts up to iCount random closed cards to the wild kind. UpdateCard runs before the flip
    /// so the card turns over already showing its new kind.
    /// </summary>
    public void CreateWildCards(int iCount) {
        List<s_LevelCard> list = sLevel.GetClosedSimpleLevelCards(true, true);
        F.Shuffle<s_LevelCard>(ref list);
        // выбрали iCount карт
        int count = list.Count;
        if (count > iCount) {
            count = iCount;
        }
        for (int i = 0; i < count; i++) {
            list[i].cardInfo.kind = TCardKind.Wild;
            list[i].UpdateCard();
            StartCoroutine(list[i].iRotate(true));
        }
        
    }

    /// <summary>
    /// Like CreateWildCards, but it also sets number 15, the value CompareCardsNum treats as
    /// matching anything when passed second.
    /// </summary>
    public void CreateJokerCards(int iCount) {
        List<s_LevelCard> list = sLevel.GetClosedSimpleLevelCards(true, true);
        F.Shuffle<s_LevelCard>(ref list);
        // выбрали iCount карт
        int count = list.Count;
        if (count > iCount) {
            count = iCount;
        }
        for (int i = 0; i < count; i++) {
            list[i].cardInfo.kind = TCardKind.Wild;
            list[i].cardInfo.number = 15;
            list[i].UpdateCard();
            StartCoroutine(list[i].iRotate(true));
        }

    }

    /// <summary>
    /// On levels 0 and 1 nothing happens unless upgrade 2 is owned. Wild cards on the level plus
    /// those in the wild deck must stay under wildCardsMax. The integer roll lies in 0..99, so with
    /// upgrade level 2 and a value of 10 the chance is 20, hitting on rolls 0..19.
    /// </summary>
    public void GenerateRandomWildCard() {
        if (sLevel.level <= 1) {
            if (s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[2] <= 0) {
                return;
            }
        }
        int lCount = sLevel.GetLevelWildCardsCount();
        int deckCount = sWildCards.GetLastIndex();
        int allCount = lCount + deckCount;
        if (allCount < s_Const.wildCardsMax) {
            float chance = s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[2] * s_Player.GetUpgradeValue(2);
            float roll = Random.Range(0, 100);
            if (roll < chance) {
                CreateWildCards(1);
            }
        }
    }

    /// <summary>
    /// Same gate and roll as the wild version but driven by upgrade 3. It shares the same wild-card
    /// cap, so wilds and jokers limit each other.
    /// </summary>
    public void GenerateRandomJokerCard() {
        if (sLevel.level <= 1) {
            if (s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[3] <= 0) {
                return;
            }
        }
        int lCount = sLevel.GetLevelWildCardsCount();
        int deckCount = sWildCards.GetLastIndex();
        int allCount = lCount + deckCount;
        if (allCount < s_Const.wildCardsMax) {
            float chance = s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[3] * s_Player.GetUpgradeValue(3);
            float roll = Random.Range(0, 100);
            if (roll < chance) {
                CreateJokerCards(1);
            }
        }
    }

    // start anim end checker

    public void DecreaseStartAnimCardsCount() {
        s_Level.instance.startAnimCardsCount--;
        if (s_Level.instance.startAnimCardsCount <= 0) {
            s_Common.inputIsBlocked = false;

            GenerateRandomWildCard();
            GenerateRandomJokerCard();

            if (s_Common.openCardsBonusActive) {
                ShowSomeCards((int) s_Player.GetUpgradeValue(10));
            }

            s_Roots.StartRootsAnim();
            s_Mists.StartMistsAnim();

            s_Tutorial.CheckForTutorial();
        }
    }

    /// <summary>
    /// Always frees the suit's armor, but bonus progress grows only if that suit's upgrade, at
    /// index 5 + suit, is owned.
    /// </summary>
    public void ProgressSuit(int iSuit) {
        sLevel.FreeArmor(iSuit);
        if (s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[5 + iSuit] > 0) {
            s_Player.saveData.data[s_Player.saveData.difficulty].bonuses[iSuit] += s_Player.GetUpgradeValue(9);
            sGui.bonuses[iSuit].Progress = s_Player.saveData.data[s_Player.saveData.difficulty].bonuses[iSuit];
        }
    }

    public void Shuffle() {
        // Undo history is cleared first, so no undo step reaches back across the shuffle.
        sUndo.ClearAll();
        StartCoroutine(IShuffle());
    }

    /// <summary>
    /// Runs two phases of about one second each. In the first, cards move to the origin, shrink by
    /// up to 0.25 and spin toward −360°, while the overlay fades in and turns 0° to −90°. The
    /// numbers are then shuffled between cards while they overlap, and the second phase plays the
    /// motion back. The final loop snaps each transform to its saved values.
    /// </summary>
    IEnumerator IShuffle() {
        updateInput = false;
        shuffleTr.gameObject.SetActive(true);
        shuffleAlpha.Alpha = 0;

        s_DisplacementCamera.instance.displacementsCount++;

        float speed = 1;
        float rotPower = 90;
        List<s_LevelCard> cards = sLevel.GetCardsForShuffle();
        int length = cards.Count;
        Vector3[] startPoses = new Vector3[length];
        Vector3[] startScales = new Vector3[length];
        Vector3[] startRotation = new Vector3[length];
        for (int i = 0; i < length; i++) {
            startPoses[i] = cards[i].transform.position;
            startScales[i] = cards[i].transform.localScale;
            startRotation[i] = cards[i].transform.eulerAngles;
        }

        Vector3 targetCenter = new Vector3(0, 0, 0);
        AnimationCurve curve = s_Common.instance.curves[0];
        float t = 0;
        Vector3 targetRot = new Vector3(0, 0, -360);
        while (t < 1) {
            t += Time.deltaTime * speed;
            if (t > 1)
                t = 1;

            float lerpValue = curve.Evaluate(t);
            float scaleValue = -lerpValue * 0.25f;

            for (int i = 0; i < length; i++) {
                cards[i].transform.position = Vector3.Lerp(startPoses[i], targetCenter, lerpValue);
                cards[i].transform.localScale = startScales[i] + new Vector3(scaleValue, scaleValue, 1);
                // Interpolating Euler angles toward −360 makes every card spin the long way round.
                cards[i].transform.eulerAngles = Vector3.Lerp(startRotation[i], targetRot, lerpValue);
            }
            shuffleTr.eulerAngles = new Vector3(0, 0, -t * rotPower);

            float tScale = 0.25f - t * 0.25f;
            shuffleTr.localScale = new Vector3(1 + tScale, 1 + tScale, 1);

            shuffleAlpha.Alpha = lerpValue;

            yield return new WaitForEndOfFrame();
        }

        // Only the numbers are redistributed among the same card objects, and UpdateCard refreshes
        // each one to show its new value.
        F.ShuffleNumbers<s_LevelCard>(ref cards);
        for (int i = 0; i < length; i++) {
            cards[i].UpdateCard();
        }

        t = 0;
        while (t < 1) {
            t += Time.deltaTime * speed;
            if (t > 1)
                t = 1;

            float lerpValue = curve.Evaluate(t);
            float scaleValue = -(1 - lerpValue) * 0.25f;

            for (int i = 0; i < length; i++) {
                cards[i].transform.position = Vector3.Lerp(targetCenter, startPoses[i], lerpValue);
                cards[i].transform.localScale = startScales[i] + new Vector3(scaleValue, scaleValue, 1);
                cards[i].transform.eulerAngles = Vector3.Lerp(targetRot, startRotation[i], lerpValue);
            }

            shuffleAlpha.Alpha = 1 - lerpValue;

            // The overlay keeps turning from −90° to −180° while its scale grows from 1 back to
            // 1.25.
            shuffleTr.eulerAngles = new Vector3(0, 0, -rotPower  - t * rotPower);
            float tScale = 0.25f - (1 - t) * 0.25f;
            shuffleTr.localScale = new Vector3(1 + tScale, 1 + tScale, 1);

            yield return new WaitForEndOfFrame();
        }
        for (int i = 0; i < length; i++) {
            cards[i].transform.position = startPoses[i];
            cards[i].transform.localScale = startScales[i];
            cards[i].transform.eulerAngles = startRotation[i];
        }

        shuffleTr.gameObject.SetActive(false);
        shuffleAlpha.Alpha = 0;

        // Paired with the increment at the start, so the displacement counter returns to its
        // earlier value.
        s_DisplacementCamera.instance.displacementsCount--;

        updateInput = true;

        yield break;
    }

    /// <summary>
    /// Starts music only when a music instance exists.
    /// </summary>
    void InitializeGameMusic() {
        s_MusicAndAmbience mus = s_MusicAndAmbience.instance;
        if (mus != null) {
            mus.StartPlaying();
        }
    }

}
