// The host's part of the level prefabs that s_Prefabs holds: cards, coins, mana, the card set and backs, and the
// Game object with its level, deck, wild cards, HUD and undo, laid out from the game's own components.
using UnityEngine;
using UnityEngine.Rendering;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Fills the card, coin, mana, card-set and Game prefabs, then leaves the effects, spider,
        /// roots and mists to EffectPrefabs.
        /// </summary>
        static void LevelPrefabs(s_Prefabs prefabs)
        {
            prefabs.pBacks = Ui.Blanks("back", 4);
            prefabs.pCardsSet = new[] { CardSet() };
            prefabs.pGroup = GameObject.Prefab("group");
            prefabs.pGroup.AddComponent<s_Group>();
            // Both card prefabs are built by the same method. Only the level card's collider
            // starts enabled.
            prefabs.pLevelCard = Card("card", true);
            prefabs.pDeckCard = Card("deckCard", false);
            prefabs.pCoin = GameObject.Prefab("coin");
            prefabs.pCoin.AddComponent<SpriteRenderer>();
            // s_Coin's sortGroup points at the SortingGroup on the same object, and mana below is
            // built the same way.
            prefabs.pCoin.AddComponent<s_Coin>().sortGroup = prefabs.pCoin.AddComponent<SortingGroup>();
            prefabs.pMana = GameObject.Prefab("mana");
            prefabs.pMana.AddComponent<SpriteRenderer>();
            prefabs.pMana.AddComponent<s_Mana>().sortGroup = prefabs.pMana.AddComponent<SortingGroup>();
            prefabs.pGame = Game();
            EffectPrefabs(prefabs);
        }

        static TCardPrefab CardSet()
        {
            // Numbers have 14 sprites per colour for each of the top and bottom corners, while
            // suits have 4, as do the backs above.
            TCardPrefab set = new TCardPrefab
            {
                suitsTop = Ui.Blanks("suitTop", 4), suitsBottom = Ui.Blanks("suitBottom", 4),
                numbersBlackTop = Ui.Blanks("blackTop", 14), numbersBlackBottom = Ui.Blanks("blackBottom", 14),
                numbersRedTop = Ui.Blanks("redTop", 14), numbersRedBottom = Ui.Blanks("redBottom", 14),
                paperDefault = Ui.Blank("paper"), paperWild_0 = Ui.Blank("paperWild"), paperWild_1 = Ui.Blank("paperJoker"),
                paperSpecial_0 = Ui.Blank("paperSpecial_0"), paperSpecial_1 = Ui.Blank("paperSpecial_1"),
                icons = new TSuitsSprites[5], wildIcons = new TSuitsSprites[5],
                axeIcon = Ui.Blank("axe"), keyIcon = Ui.Blank("key"), torchIcon = Ui.Blank("torch"), fireIcon = Ui.Blank("fire"),
                hummerIcon = Ui.Blank("hammer"), waterIcon = Ui.Blank("water"), scytheIcon = Ui.Blank("scythe"),
                scissorsIcon = Ui.Blank("scissors"), lampIcon = Ui.Blank("lamp"),
            };
            for (int i = 0; i < 5; i++)
            {
                // There are five face entries and five wild entries, each with four suit sprites:
                // i = 0 loads face_11 and wild_11, and i = 4 loads face_15 and wild_15. The
                // assignment writes into the array element itself.
                set.icons[i].suits = Ui.Blanks("face_" + (11 + i), 4);
                set.wildIcons[i].suits = Ui.Blanks("wild_" + (11 + i), 4);
            }
            return set;
        }

        /// <summary>A card with every part that s_Card and s_LevelCard show: faces, back, lights and the obstacles
        /// (two planks, ropes, locks and walls, fire, armour with its four suits, web, roots, mist), whose clips end
        /// with the events that the card's animation scripts wait for.</summary>
        static GameObject Card(string name, bool clickable)
        {
            // card.collide is enabled only when clickable. Face, back and light parts go under
            // cardTr, while the shadow and the obstacles go straight on root.
            GameObject root = GameObject.Prefab(name);
            root.tag = "Card";
            s_LevelCard card = root.AddComponent<s_LevelCard>();
            card.collide = root.AddComponent<BoxCollider2D>();
            card.collide.size = new Vector2(1, 1.4f);
            card.collide.enabled = clickable;
            card.sortingGroup = root.AddComponent<SortingGroup>();
            card.shadowRend = Ui.Image(root.transform, "shadow");
            card.cardTr = Ui.Child(root.transform, "card").transform;
            card.frontObj = Ui.Child(card.cardTr, "front");
            Transform front = card.frontObj.transform;
            card.paper = Ui.Image(front, "paper");
            // The corners mirror each other. Top-left sits at x -0.38 with the number above the
            // suit (0.58 over 0.42), and bottom-right sits at 0.38 with the number below (-0.58
            // under -0.42).
            card.cornerTop_suit = Ui.Image(front, "cornerTop_suit", -0.38f, 0.42f);
            card.cornerTop_num = Ui.Image(front, "cornerTop_num", -0.38f, 0.58f);
            card.cornerBottom_suit = Ui.Image(front, "cornerBottom_suit", 0.38f, -0.42f);
            card.cornerBottom_num = Ui.Image(front, "cornerBottom_num", 0.38f, -0.58f);
            // Ten big suit renderers are all centred on the front.
            card.suitsBigRend = new SpriteRenderer[10];
            for (int i = 0; i < 10; i++) card.suitsBigRend[i] = Ui.Image(front, "suit_" + i);
            card.iconRend = Ui.Image(front, "icon");
            card.freezedRend_front = Ui.Image(front, "freezed");
            card.frontFxObj = Ui.Child(card.cardTr, "frontFx");
            card.burnedObj = Ui.Image(card.frontFxObj.transform, "burned").gameObject;
            // The animation script links back to its card, and the blowout clip's FinishAnim sits
            // at its end, 0.5 into a 0.5 clip.
            card.burnedObj.AddComponent<s_BlowOutCardAnim>().parentCard = card;
            Ui.Animation(card.burnedObj, Ui.Clip("burned_card_blowout_0", 0.5f, "FinishAnim", 0.5f), Ui.Clip("burned_card_idle_0", 1));
            card.backObj = Ui.Child(card.cardTr, "back");
            card.backRend = card.backObj.AddComponent<SpriteRenderer>();
            // Freeze and burn, and mist further down, each get one renderer on the front and one
            // on the back.
            card.freezedRend_back = Ui.Image(card.backObj.transform, "freezed");
            card.burnedObj_back = Ui.Image(card.backObj.transform, "burned").gameObject;
            card.backLightFx = Ui.Image(card.cardTr, "backLight");
            // There are two back-light tints, a blue one named for mana and a gold one named for
            // coins.
            card.backManaLight = new Color(0.4f, 0.6f, 1, 1);
            card.backCoinsLight = new Color(1, 0.85f, 0.3f, 1);
            card.lightOnRend = Ui.Image(card.cardTr, "lightOn");
            card.lightOnRend.gameObject.SetActive(false);

            // Planks, ropes, locks and walls come in two variants, 0 and 1. Ropes and locks each
            // get their animation script, a release clip ending in FinishAnim and an idle clip.
            card.blockedPlanks = new GameObject[2];
            card.tiedWithRopes = new GameObject[2];
            card.lockedObjs = new GameObject[2];
            card.wallObjs = new GameObject[2];
            card.wallsSprites = Ui.Blanks("wall", 3);
            for (int i = 0; i < 2; i++)
            {
                card.blockedPlanks[i] = Ui.Image(root.transform, "plank_" + i).gameObject;
                card.tiedWithRopes[i] = Ui.Image(root.transform, "ropes_" + i).gameObject;
                card.tiedWithRopes[i].AddComponent<s_UntiedCardAnim>().parentCard = card;
                Ui.Animation(card.tiedWithRopes[i], Ui.Clip("card_untied_" + i, 0.5f, "FinishAnim", 0.5f), Ui.Clip("card_tied_idle_" + i, 1));
                card.lockedObjs[i] = Ui.Image(root.transform, "lock_" + i).gameObject;
                card.lockedObjs[i].AddComponent<s_UnlockCardAnim>().parentCard = card;
                Ui.Animation(card.lockedObjs[i], Ui.Clip("card_locked_unlock_" + i, 0.5f, "FinishAnim", 0.5f), Ui.Clip("card_locked_idle_" + i, 1));
                card.wallObjs[i] = Ui.Child(root.transform, "wall_" + i);
                Transform walls = Ui.Child(card.wallObjs[i].transform, "walls").transform;
                // Each variant stacks three wall images at y -0.4, 0 and 0.4 for w = 0, 1 and 2.
                for (int w = 0; w < 3; w++) Ui.Image(walls, "wall", 0, 0.4f * (w - 1));
            }
            card.armorObj = Ui.Image(root.transform, "armor").gameObject;
            card.armorSuits = new GameObject[4];
            // The armour suits sit in a row at y -0.5 and x -0.3, -0.1, 0.1 and 0.3.
            for (int i = 0; i < 4; i++) card.armorSuits[i] = Ui.Image(card.armorObj.transform, "armorSuit_" + i, -0.3f + 0.2f * i, -0.5f).gameObject;
            card.webRend = Ui.Image(root.transform, "web");
            card.rootedRend = Ui.Image(root.transform, "rooted");
            // web and rooted hang on the root outside cardTr, while mist gets one renderer per
            // face.
            card.mistRend_front = Ui.Image(front, "mist");
            card.mistRend_back = Ui.Image(card.backObj.transform, "mist");
            return root;
        }

        /// <summary>The Game object that a Location scene holds and s_Game.RecreateGameObject clones: level, deck,
        /// wild cards, HUD with its buttons and bonuses, undo, combo text, shuffle effect and the results panel.</summary>
        static GameObject Game()
        {
            // Builds the Game object top-down: level, deck, wild cards, undo, shuffle image, HUD,
            // combo text and results. Each part is a child of root, with its script stored on
            // s_Game.
            GameObject root = GameObject.Prefab("Game");
            s_Game game = root.AddComponent<s_Game>();
            root.AddComponent<s_CheatsInput>();
            game.sLevel = Ui.Child(root.transform, "Level").AddComponent<s_Level>();
            // tr is the level's own transform, as the Levels program sets it on its root.
            game.sLevel.tr = game.sLevel.transform;

            game.sDeck = Ui.Child(root.transform, "Deck").AddComponent<s_Deck>();
            game.sDeck.deckTr = Ui.Child(game.sDeck.transform, "deck", -2.5f, -3.2f).transform;
            game.sDeck.deckTr.tag = "Deck";
            // The collider is 3.6 by 1.4 with offset -1.6, so it spans local x from -3.4 to 0.2
            // around deckTr at (-2.5, -3.2).
            BoxCollider2D deckBox = game.sDeck.deckTr.gameObject.AddComponent<BoxCollider2D>();
            deckBox.size = new Vector2(3.6f, 1.4f);
            deckBox.offset = new Vector2(-1.6f, 0);
            game.sDeck.topCardPlace = Ui.Child(game.sDeck.transform, "top", 0, -3.2f).transform;
            game.sDeck.finalCurve_x = Curve(0, 0, 1, 1);
            // finalCurve_y's points rise to 1 at 0.5 and fall back to 0 at 1, while finalCurve_x
            // only rises.
            game.sDeck.finalCurve_y = Curve(0, 0, 0.5f, 1, 1, 0);
            game.sWildCards = Ui.Child(root.transform, "WildCards", 2.4f, -3.4f).AddComponent<s_WildCards>();
            game.sUndo = Ui.Child(root.transform, "Undo").AddComponent<s_Undo>();
            game.shuffleTr = Ui.Image(root.transform, "shuffle").transform;
            game.shuffleAlpha = game.shuffleTr.gameObject.AddComponent<s_Alpha>();
            // The shuffle image starts hidden and carries an s_Alpha.
            game.shuffleTr.gameObject.SetActive(false);
            game.sGui = Gui(root);
            // This combo caption sits directly under the Gui object, while Gui sets its own
            // comboCaption at (0.8, 4.2) under the top panel.
            game.comboCaption = Ui.Caption(game.sGui.transform, "comboTitle", 0.8f, 4.6f);

            GameObject comboText = Ui.Child(root.transform, "ComboText", 0, 0.5f);
            game.sComboText = comboText.AddComponent<s_ComboText>();
            // s_ComboText keeps txt, fx and anim private, so Set fills them by reflection. These
            // strings must match the script's field names.
            Set(game.sComboText, "txt", Ui.AddCaption(Ui.Child(comboText.transform, "text")));
            Set(game.sComboText, "fx", comboText.AddComponent<ParticleSystem>());
            Set(game.sComboText, "anim", Ui.Animation(comboText, Ui.Clip("comboText_show_0", 1.5f)));
            // The combo text starts hidden.
            comboText.SetActive(false);

            game.sResults = Results(root.transform);
            return root;
        }

        static s_Gui Gui(GameObject game)
        {
            // Every play-time element hangs under top or bottom, so each panel's show and hide
            // clips act on its whole group.
            GameObject root = Ui.Child(game.transform, "Gui");
            s_Gui gui = root.AddComponent<s_Gui>();
            Transform top = Ui.Child(root.transform, "top").transform, bottom = Ui.Child(root.transform, "bottom").transform;
            gui.topPanelAnim = Ui.Animation(top.gameObject, Ui.Clip("game_topPanel_show_0", 0.5f), Ui.Clip("game_topPanel_hide_0", 0.5f));
            gui.bottomPanelAnim = Ui.Animation(bottom.gameObject, Ui.Clip("game_bottomPanel_show_0", 0.5f), Ui.Clip("game_bottomPanel_hide_0", 0.5f));
            gui.levelCaption = Ui.Caption(top, "level", -6, 4.6f);
            gui.moneyCaption = Ui.Caption(top, "money", -4.5f, 4.6f);
            gui.manaCaption = Ui.Caption(top, "mana", -3, 4.6f);
            gui.multiplierCaption = Ui.Caption(top, "multiplier", -1.5f, 4.6f);
            gui.comboCaption = Ui.Caption(top, "combo", 0.8f, 4.2f);
            // The target dummies reuse the caption transforms instead of separate objects.
            gui.moneyTargetDummy = gui.moneyCaption.transform;
            gui.manaTargetDummy = gui.manaCaption.transform;
            gui.multiplierTargetDummy = gui.multiplierCaption.transform;
            gui.moneyLightUp = Ui.Image(top, "moneyLight", -4.5f, 4.6f).gameObject.AddComponent<s_LightUp>();
            gui.moneyLightUp.lightRend = gui.moneyLightUp.GetComponent<SpriteRenderer>();
            gui.manaLightUp = Ui.Image(top, "manaLight", -3, 4.6f).gameObject.AddComponent<s_LightUp>();
            gui.manaLightUp.lightRend = gui.manaLightUp.GetComponent<SpriteRenderer>();
            gui.timePanel = Ui.Child(top, "timePanel", 2.5f, 4.6f);
            gui.timeCaption = Ui.Caption(gui.timePanel.transform, "time");
            // buttonShop and shopButton get the same button, as do the other pairs below. The null
            // stands where the extras panels pass their panel root.
            gui.buttonShop = gui.shopButton = Ui.Button(top, "buttonShop", null, 4, 4.6f, gui.ShopButtonClick, 1.6f, 0.5f);
            gui.shopNotification = Ui.Image(gui.shopButton.transform, "notification", 0.7f, 0.2f).gameObject;
            gui.buttonWildShop = gui.wildShopButton = Ui.Button(top, "buttonWildShop", null, 4, 4, gui.WildShopButtonClick, 1.6f, 0.5f);
            gui.buttonMenu = gui.menuButton = Ui.Button(top, "buttonMenu", null, 5.8f, 4.6f, gui.MenuButtonClick, 1.4f, 0.5f);

            gui.undoButton = Ui.Button(bottom, "buttonUndo", null, -5.8f, -4.5f, gui.UndoButtonClick, 1.2f, 0.6f);
            gui.cardsLeftCaption = Ui.Caption(bottom, "cardsLeft", -4.5f, -4.5f);
            // Finish and combo share the spot (-1.2, -1.8). Both start hidden with an s_Alpha, and
            // the combo button gets no click handler here.
            gui.buttonFinish = gui.finishButton = Ui.Button(bottom, "buttonFinish", null, -1.2f, -1.8f, gui.FinishButtonCLick);
            gui.buttonCombo = gui.comboButton = Ui.Button(bottom, "buttonCombo", null, -1.2f, -1.8f, null);
            foreach (s_Button fading in new[] { gui.finishButton, gui.comboButton })
            {
                fading.gameObject.AddComponent<s_Alpha>();
                fading.gameObject.SetActive(false);
            }
            gui.blinkSuiteCurve = Curve(0, 0, 0.5f, 1, 1, 0);
            for (int i = 0; i < 4; i++)
            {
                // The four bonus slots step 1.4 apart from x 1.5: 1.5, 2.9, 4.3 and 5.7.
                // gui.bonuses must already hold four slots, and each bonus's kind is its index.
                GameObject go = Ui.Child(bottom, "bonus_" + i, 1.5f + 1.4f * i, -4.4f);
                s_GuiBonus bonus = gui.bonuses[i] = go.AddComponent<s_GuiBonus>();
                bonus.kind = i;
                bonus.sCroped = Ui.Image(go.transform, "fill").gameObject.AddComponent<s_CropedTexture>();
                bonus.fxLineTr = Ui.Image(go.transform, "fxLine").transform;
                bonus.suitLightRend = Ui.Image(go.transform, "suitLight");
                bonus.activeObj = Ui.Child(go.transform, "active");
                bonus.activeObj.SetActive(false);
                bonus.activateButton = Ui.Button(bonus.activeObj.transform, "buttonActivate", null, 0, 0, bonus.Activate, 1.2f, 1.2f);
                bonus.buyBlock = Ui.Child(go.transform, "buyBlock");
                // The buy button calls the same handler as the shop button in the top panel.
                bonus.buyButton = Ui.Button(bonus.buyBlock.transform, "buttonBuy", null, 0, 0, gui.ShopButtonClick, 1.2f, 1.2f);
            }

            // The cheats panel starts hidden. Its buttons get the panel as their root and call
            // s_gameCheats methods.
            GameObject cheats = Ui.Child(root.transform, "Cheats");
            gui.sGameCheats = cheats.AddComponent<s_gameCheats>();
            Ui.Button(cheats.transform, "buttonComplete", cheats, -3, 0, gui.sGameCheats.CompleteLevel);
            Ui.Button(cheats.transform, "buttonBonuses", cheats, -1, 0, gui.sGameCheats.FillBonuses);
            Ui.Button(cheats.transform, "buttonMana", cheats, 1, 0, gui.sGameCheats.AddMana);
            Ui.Button(cheats.transform, "buttonCoins", cheats, 3, 0, gui.sGameCheats.AddCoins);
            Ui.Button(cheats.transform, "buttonClose", cheats, 0, -1, gui.sGameCheats.Close);
            cheats.SetActive(false);
            return gui;
        }

        /// <summary>Sets a field that the inspector shows but the script keeps private.</summary>
        static void Set(object target, string field, object value)
        {
            // Looks the field up by name among instance fields of either visibility. GetField
            // returns null for a wrong name, and the SetValue call then throws, so the names at
            // the call sites must match exactly.
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
        }
    }
}
