// Makes the level files src/Resources/Locations/Location_<n>/<level>.bytes through the game's own editor path:
// each level is laid out from s_Group and s_LevelCard objects (with s_Spider, s_Roots and s_Mists where it has
// them) and saved with s_levelData.LevelToData and BinaryFormatter, as the game's level editor saves them.
// Plain content: four pyramids of six cards, coins and mana on some cards, and each obstacle with its tool from
// the level whose tutorial explains it on (open on that level, covered after it). Run: dotnet run --project example/Levels
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Rendering;

namespace Levels
{
    /// <summary>
    /// Level builds each level from live components and hands them to s_levelData.LevelToData, so
    /// the saved bytes follow whatever that method reads from s_Level, the cards and the optional
    /// spider, roots and mists.
    /// </summary>
    static class Program
    {
        // obstacles go on the covered cards, tools on the open bottom row, in this order
        static readonly int[][] upperSlots = { new[] { 0, 1 }, new[] { 1, 2 }, new[] { 2, 1 }, new[] { 3, 2 }, new[] { 0, 2 }, new[] { 1, 1 }, new[] { 2, 2 }, new[] { 3, 1 }, new[] { 0, 0 }, new[] { 1, 0 }, new[] { 2, 0 }, new[] { 3, 0 } };
        /// <summary>
        /// Each pair is {group, card index}: bottomSlots uses indices 3 to 5, the open row of a
        /// pyramid, and upperSlots uses indices 0 to 2, the covered ones. Covered and Tool take the
        /// pairs in array order, so reordering them moves obstacles on every level. Level 122 uses
        /// all twelve bottom slots: Wild, Key, Axe, Scissors, Hammer, Water, Torch, Fire, two
        /// Scythes and two Lamps.
        /// </summary>
        static readonly int[][] bottomSlots = { new[] { 0, 3 }, new[] { 1, 4 }, new[] { 2, 5 }, new[] { 3, 4 }, new[] { 0, 5 }, new[] { 1, 3 }, new[] { 2, 4 }, new[] { 3, 5 }, new[] { 0, 4 }, new[] { 1, 5 }, new[] { 2, 3 }, new[] { 3, 3 } };
        // a pyramid: the peak, two cards under it, three open ones at the bottom; each card is covered by the cards linked to it
        static readonly Vector2[] pyramid = { new Vector2(0, 2.6f), new Vector2(-0.55f, 1.8f), new Vector2(0.55f, 1.8f), new Vector2(-1.1f, 1), new Vector2(0, 1), new Vector2(1.1f, 1) };
        /// <summary>
        /// coveredBy[j] lists the pyramid indices that Level adds to card j's blockLinks: card 0
        /// lies under 1 and 2, card 1 under 3 and 4, card 2 under 4 and 5, and cards 3 to 5 have no
        /// links.
        /// </summary>
        static readonly int[][] coveredBy = { new[] { 1, 2 }, new[] { 3, 4 }, new[] { 4, 5 }, new int[0], new int[0], new int[0] };

        static int Main()
        {
            string src = null;
            // Walks up from the build output without stopping at a match, so the highest ancestor
            // holding src/Assembly-CSharp.csproj wins. One such ancestor must exist for the paths
            // below.
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) src = Path.Combine(d.FullName, "src");
            for (int n = 0; n < s_Player.levelsCount_ce; n++)
            {
                Engine.Reset();
                // Integer division groups levels into locations: the first levelsInLocation levels
                // go to Location_0 and the next ones to Location_1, while the file name keeps the
                // global level number n.
                string dir = Path.Combine(src, "Resources", "Locations", "Location_" + n / s_Player.levelsInLocation);
                Directory.CreateDirectory(dir);
                // File.Create replaces an existing file, so a rerun rewrites every level from 0 to
                // levelsCount_ce - 1.
                using (FileStream file = File.Create(Path.Combine(dir, n + ".bytes")))
                    new BinaryFormatter().Serialize(file, Level(n));
            }
            Console.WriteLine(s_Player.levelsCount_ce + " levels written");
            return 0;
        }

        static s_levelData Level(int n)
        {
            GameObject root = GameObject.Prefab("Level");
            s_Level level = root.AddComponent<s_Level>();
            level.tr = root.transform;
            level.level = n;
            level.cardsCount = 40;
            level.deckFixedCards = new TCardInfo[0];
            s_LevelCard[][] cards = new s_LevelCard[4][];
            for (int g = 0; g < 4; g++)
            {
                GameObject group = new GameObject("group_" + g);
                group.transform.SetParent(root.transform, false);
                group.AddComponent<s_Group>();
                cards[g] = new s_LevelCard[pyramid.Length];
                for (int j = 0; j < pyramid.Length; j++)
                {
                    GameObject go = new GameObject("card");
                    go.transform.SetParent(group.transform, false);
                    // Groups are centred 3.1 apart at x = -4.65, -1.55, 1.55 and 4.65. Card 5 of
                    // group 2 sits at (1.55 + 1.1, 1) = (2.65, 1).
                    go.transform.position = new Vector3(-4.65f + 3.1f * g + pyramid[j].x, pyramid[j].y, 0);
                    s_LevelCard card = cards[g][j] = go.AddComponent<s_LevelCard>();
                    // z steps by 10 per group, so each of the 24 cards gets its own value: card 4
                    // of group 1 gets 14.
                    card.z = 10 * g + j;
                    // Adding n shifts the coin and mana pattern by one card per level. k % 4 == 1
                    // means k is odd, so 1 + k % 2 comes to 2. For n = 0, card 1 of group 0 (k =
                    // 1) gets 2 coins and card 2 (k = 2) gets 1 mana.
                    int k = 6 * g + j + n;
                    card.money = k % 4 == 1 ? 1 + k % 2 : 0;
                    card.mana = k % 6 == 2 ? 1 : 0;
                }
                // Links are added in a second pass because coveredBy points to cards with higher
                // indices, which do not exist yet during the first loop.
                for (int j = 0; j < pyramid.Length; j++)
                    foreach (int c in coveredBy[j]) cards[g][j].blockLinks.Add(cards[g][c]);
            }

            int upper = 0, bottom = 0;
            // an obstacle lies open on the level that introduces it, covered on the levels after it
            Func<int, s_LevelCard> Covered = intro => n == intro ? cards[bottomSlots[bottom][0]][bottomSlots[bottom++][1]] : cards[upperSlots[upper][0]][upperSlots[upper++][1]];
            Func<TCardKind, s_LevelCard> Tool = kind => { s_LevelCard c = cards[bottomSlots[bottom][0]][bottomSlots[bottom++][1]]; c.cardInfo.kind = kind; return c; };
            if (n == 0)
            {
                // the first tutorial: the open card of group 3 fits the first card of the pile
                Fix(cards[3][3], 6, 3);
                level.deckFixedCards = new[] { new TCardInfo(0, 5), new TCardInfo(1, 9) };
            }
            // The thresholds and the order of these calls decide which slot each obstacle and tool
            // gets, so changing either one reassigns slots on all later levels. Freeze and armour
            // come without a tool.
            if (n >= 2) Tool(TCardKind.Wild);
            if (n >= 3) { Covered(3).cardInfo.locked = 1; Tool(TCardKind.Key); }
            if (n >= 5) { Covered(5).cardInfo.blocked = 1; Tool(TCardKind.Axe); }
            if (n >= 6) { Covered(6).cardInfo.tied = 1; Tool(TCardKind.Scissors); }
            if (n >= 8) Covered(8).cardInfo.freezed = true;
            if (n >= 11) { Covered(11).cardInfo.wall = 1; Tool(TCardKind.Hummer); }
            if (n >= 14) { Covered(14).cardInfo.burned = true; Tool(TCardKind.Water); }
            if (n >= 23) { s_LevelCard c = Covered(23); c.cardInfo.armor.spades = c.cardInfo.armor.hearts = true; }
            // These stay null on levels below 40, 80 and 120 and are passed to LevelToData as
            // null.
            s_Spider spider = null;
            s_Roots roots = null;
            s_Mists mists = null;
            if (n >= 40)
            {
                s_LevelCard wrapped = Covered(40);
                wrapped.cardInfo.wrapped = true;
                Tool(TCardKind.Torch);
                Tool(TCardKind.Fire);
                spider = GameObject.Prefab("Spider").AddComponent<s_Spider>();
                spider.spiderTr = new GameObject("spider").transform;
                spider.spiderTr.SetParent(spider.transform, false);
                spider.spiderTr.position = new Vector3(0, 3.8f, 0);
                spider.webTr = new GameObject("webs").transform;
                spider.webTr.SetParent(spider.transform, false);
                Obstacle<s_SpiderWeb>(spider.webTr, wrapped);
            }
            if (n >= 80)
            {
                s_LevelCard rooted = Covered(80);
                // Level 80 gets one root hit and later levels get two. One Scythe is laid per hit
                // and the root's health takes the same value, so n = 81 gives rooted 2, two
                // Scythes and health 2.
                rooted.cardInfo.rooted = n >= 81 ? 2 : 1;
                for (int hit = 0; hit < rooted.cardInfo.rooted; hit++) Tool(TCardKind.Scythe);
                roots = GameObject.Prefab("Roots").AddComponent<s_Roots>();
                roots.boxCollider2d = roots.gameObject.AddComponent<BoxCollider2D>();
                // The collider is 1.2 by 1.6, a little larger than the 1 by 1.4 card collider in
                // Player's Card, and is offset to the rooted card's world position.
                roots.boxCollider2d.offset = rooted.transform.position;
                roots.boxCollider2d.size = new Vector2(1.2f, 1.6f);
                roots.rootsTr = roots.transform;
                s_Roots_root root0 = Obstacle<s_Roots_root>(roots.rootsTr, rooted);
                root0.rootRend = root0.baseRend = root0.GetComponent<SpriteRenderer>();
                root0.sortingGroup = root0.gameObject.AddComponent<SortingGroup>();
                root0.health = rooted.cardInfo.rooted;
            }
            if (n >= 120)
            {
                s_LevelCard misted = Covered(120);
                // This follows the same scheme as the roots: one cloud hit on levels 120 and 121
                // and two from 122 on, with one Lamp per hit and a matching cloud health.
                misted.cardInfo.misted = n >= 122 ? 2 : 1;
                for (int hit = 0; hit < misted.cardInfo.misted; hit++) Tool(TCardKind.Lamp);
                mists = GameObject.Prefab("Mists").AddComponent<s_Mists>();
                GameObject mistObj = new GameObject("Mist");
                mistObj.transform.SetParent(mists.transform, false);
                s_Mist mist = mistObj.AddComponent<s_Mist>();
                mists.mists = new[] { mist };
                mist.mistTr = mist.transform;
                mist.mistedCards = new[] { misted };
                mist.boxCollider2d = mist.gameObject.AddComponent<BoxCollider2D>();
                mist.boxCollider2d.offset = misted.transform.position;
                mist.boxCollider2d.size = new Vector2(1.2f, 1.6f);
                s_MistCloud cloud = Obstacle<s_MistCloud>(mist.mistTr, misted);
                cloud.cloudRend = cloud.GetComponent<SpriteRenderer>();
                cloud.sortingGroup = cloud.gameObject.AddComponent<SortingGroup>();
                cloud.health = misted.cardInfo.misted;
            }
            return s_levelData.LevelToData(level, spider, roots, mists);
        }

        static void Fix(s_LevelCard card, int number, int suit)
        {
            card.fixedCard = true;
            card.cardInfo.number = number;
            card.cardInfo.suit = suit;
        }

        /// <summary>A web, root or cloud over a card (template 0).</summary>
        static T Obstacle<T>(Transform parent, s_LevelCard over) where T : Component
        {
            // The SpriteRenderer is added before T so that the callers'
            // GetComponent<SpriteRenderer>() finds it. Parenting keeps local values, and the world
            // position is then set onto the card's.
            GameObject go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent, false);
            go.AddComponent<SpriteRenderer>();
            go.transform.position = over.transform.position;
            return go.AddComponent<T>();
        }
    }
}
