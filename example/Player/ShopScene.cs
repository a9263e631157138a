// The host's part of the shop (in the Map and Location scenes) and of the results panel in the Game object.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>Two pages: the twelve upgrades, and the wild cards and jokers with the seven in hand.</summary>
        static void Shop()
        {
            // The root starts inactive, so every field of s_Shop is filled before its scripts
            // wake; the root is activated only at the end.
            GameObject root = Ui.Root("Shop");
            s_Shop shop = root.AddComponent<s_Shop>();
            shop.shopObj = Ui.Child(root.transform, "shop");
            shop.shadowRend = Ui.Image(shop.shopObj.transform, "shadow");
            shop.objTr = Ui.Child(shop.shopObj.transform, "body").transform;
            // An invisible 12 by 9.6 button covers the body, with no click action, break or sound,
            // in the same way as Ui.Panel's background.
            s_Button background = Ui.Button(shop.objTr, "background", root, 0, 0, null, 12, 9.6f);
            background.invisible = true;
            background.doBreak = background.doSound = false;

            shop.page_0 = Ui.Child(shop.objTr, "page_0").transform;
            shop.sAlpha_0 = shop.page_0.gameObject.AddComponent<s_Alpha>();
            shop.titleCaption = Ui.Caption(shop.page_0, "title", 0, 4.2f);
            shop.coinsCaption_0 = Ui.Caption(shop.page_0, "coins", 4, 4.2f);
            shop.descriptionCaptions = new s_Caption[12];
            // Indices 0–5 fill the left column (x = -3) and 6–11 the right (x = 3), with rows
            // falling 1.1 from y = 3. For example, i = 7 lands at (3, 1.9).
            for (int i = 0; i < 12; i++)
            {
                float x = i < 6 ? -3 : 3, y = 3 - 1.1f * (i % 6);
                // upgrades and wildCards are not allocated here, so s_Shop must already hold
                // arrays of at least 12 and 7 entries, or these writes fail.
                s_shopUpgrade upgrade = shop.upgrades[i] = Ui.Child(shop.page_0, "upgrade_" + i, x, y).AddComponent<s_shopUpgrade>();
                upgrade.index = i;
                shop.descriptionCaptions[i] = Ui.Caption(upgrade.transform, "description", -1, 0);
                upgrade.priceCaption = Ui.Caption(upgrade.transform, "price", 1, 0.3f);
                // Buy is bound to this upgrade's own instance, so each button buys through its own
                // index.
                upgrade.buyButton = Ui.Button(upgrade.transform, "buttonBuy", root, 2, -0.1f, upgrade.Buy, 1, 0.5f);
                upgrade.levelMarks = new GameObject[3];
                // Three marks sit at x = 0.6, 0.9 and 1.2, just under the price.
                for (int m = 0; m < 3; m++) upgrade.levelMarks[m] = Ui.Image(upgrade.transform, "level_" + m, 0.6f + 0.3f * m, -0.3f).gameObject;
            }
            shop.closeButton_0 = Ui.Button(shop.page_0, "buttonClose", root, 5, -4, shop.CloseButtonClick, 1.6f);
            // The same button goes into both buttonWildShop and wildShopButton.
            shop.buttonWildShop = shop.wildShopButton = Ui.Button(shop.page_0, "buttonWildShop", root, 2.6f, -4, shop.WildShopButtonClick, 1.8f);

            shop.page_1 = Ui.Child(shop.objTr, "page_1").transform;
            shop.sAlpha_1 = shop.page_1.gameObject.AddComponent<s_Alpha>();
            shop.wildTitleCaption = Ui.Caption(shop.page_1, "title", 0, 4.2f);
            shop.coinsCaption_1 = Ui.Caption(shop.page_1, "coins", 4, 4.2f);
            for (int i = 0; i < 7; i++)
            {
                // Cards are copies of s_Prefabs.instance.pDeckCard, so that instance must be set
                // before Shop runs. Their x runs from -4.5 in steps of 1.5, so card 6 sits at 4.5
                // and the row is centred.
                GameObject card = Object.Instantiate(s_Prefabs.instance.pDeckCard);
                // Passing false keeps the card's local values, which the next line then
                // overwrites.
                card.transform.SetParent(shop.page_1, false);
                card.transform.localPosition = new Vector3(-4.5f + 1.5f * i, 1.5f, 0);
                shop.wildCards[i] = card.GetComponent<s_Card>();
                // Each card is made a wild card in the deck, whatever the prefab's own kind and
                // status.
                shop.wildCards[i].cardInfo.kind = TCardKind.Wild;
                shop.wildCards[i].status = TCardStatus.WildInDeck;
            }
            shop.wildPriceCaption = Ui.Caption(shop.page_1, "wildPrice", -2, -1.4f);
            shop.jokerPriceCaption = Ui.Caption(shop.page_1, "jokerPrice", 2, -1.4f);
            shop.buttonBuyWild = Ui.Button(shop.page_1, "buttonBuyWild", root, -2, -2.2f, shop.BuyWildCard, 2);
            shop.buttonBuyJoker = Ui.Button(shop.page_1, "buttonBuyJoker", root, 2, -2.2f, shop.BuyJoker, 2);
            // The switch button on this page calls the same WildShopButtonClick as page 0's.
            shop.buttonShop = Ui.Button(shop.page_1, "buttonUpgrades", root, 2.6f, -4, shop.WildShopButtonClick, 1.8f);
            shop.closeButton_1 = Ui.Button(shop.page_1, "buttonClose", root, 5, -4, shop.CloseButtonClick, 1.6f);
            // The search includes inactive objects, so every button under shopObj gets the flag,
            // the background and both pages' buttons included.
            foreach (s_Button button in shop.shopObj.GetComponentsInChildren<s_Button>(true)) button.unscaledMode = true;
            shop.shopObj.SetActive(false);
            root.SetActive(true);
        }

        /// <summary>The results of a level: medal, stars (each with its "Fx" burst), coins, mana and cards, and the
        /// Replay, Continue and Map buttons.</summary>
        static s_Results Results(Transform game)
        {
            // The panel hangs under the given game transform and is deactivated before it is
            // returned, so it stays hidden until the scripts show it.
            GameObject root = Ui.Child(game, "Results");
            s_Results results = root.AddComponent<s_Results>();
            results.shadowRend = Ui.Image(root.transform, "shadow");
            results.panelTr = Ui.Child(root.transform, "panel").transform;
            results.alpha = results.panelTr.gameObject.AddComponent<s_Alpha>();
            // Both absolute-alpha flags are set, as Ui.Panel does for its bodies.
            results.alpha.spritesAbsoluteAlpha = results.alpha.txtsAbsoluteAlpha = true;
            results.captionLevel = Ui.Caption(results.panelTr, "level", 0, 3.5f);
            results.captionMedal = Ui.Caption(results.panelTr, "medal", 0, 2.8f);
            results.stars = new SpriteRenderer[3];
            // Stars sit at x = -1.5, 0 and 1.5. Each gets an "Fx" child with a ParticleSystem that
            // no field here keeps.
            for (int i = 0; i < 3; i++)
            {
                results.stars[i] = Ui.Image(results.panelTr, "star_" + i, -1.5f + 1.5f * i, 1.8f);
                Ui.Child(results.stars[i].transform, "Fx").AddComponent<ParticleSystem>();
            }
            results.captionCoins_title = Ui.Caption(results.panelTr, "coinsTitle", -2, 0.8f);
            results.captionCoins_value = Ui.Caption(results.panelTr, "coins", 2, 0.8f);
            results.captionMana_title = Ui.Caption(results.panelTr, "manaTitle", -2, 0);
            results.captionMana_value = Ui.Caption(results.panelTr, "mana", 2, 0);
            results.captionCards_title = Ui.Caption(results.panelTr, "cardsTitle", -2, -0.8f);
            results.captionCards_value = Ui.Caption(results.panelTr, "cards", 2, -0.8f);
            // The small coin sits at x = 3 in the cards row (y = -0.8), past the cards value.
            results.smallCoinTr = Ui.Image(results.panelTr, "smallCoin", 3, -0.8f).transform;
            // Replay, Continue and Map are 2.5 apart on one row at y = -2.5, all owned by the
            // results root.
            results.buttonReplay = Ui.Button(results.panelTr, "buttonReplay", root, -2.5f, -2.5f, results.Replay);
            results.buttonContinue = Ui.Button(results.panelTr, "buttonContinue", root, 0, -2.5f, results.Continue);
            results.buttonMap = Ui.Button(results.panelTr, "buttonMap", root, 2.5f, -2.5f, results.Map);
            root.SetActive(false);
            return results;
        }
    }
}
