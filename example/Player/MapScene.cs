// The host's part of the Map scene: the landscape with a marker for every level and the path between them, its
// parallax layers, ambience and buttons, the cheat panel, and the shop, options, backs and awards panels it opens.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The horizontal distance between consecutive level markers, used by both Marker and the
        /// landscape parts.
        /// </summary>
        const float markerSpacing = 0.25f;

        /// <summary>
        /// Builds the map scene. The shop and the awards panel come first, because the awards
        /// button binds to that panel. Then come the map root with its layers, markers, ambience,
        /// buttons and panels, and last the cheat panel, which starts hidden.
        /// </summary>
        public static void Map()
        {
            Ui.Camera();
            Ui.Cursor();
            Music("map_music");
            Shop();
            s_Awards awards = Awards();

            GameObject root = Ui.Root("Map");
            s_Map map = root.AddComponent<s_Map>();
            map.fadeRend = Ui.Image(root.transform, "fade");
            map.showCurve = Curve(0, 1, 1, 0);
            map.firstShowCurve = Curve(0, 1, 1, 0);
            map.skyTr = Ui.Image(root.transform, "sky").transform;
            map.mistTrs = new Transform[2];
            map.mistScrolledTexs = new s_ScrolledTexture[2];
            // Two mist layers, mist_0 at -3 and mist_1 at -2; each is a scrolled texture kept in
            // both arrays.
            for (int i = 0; i < 2; i++)
            {
                map.mistScrolledTexs[i] = Ui.Image(root.transform, "mist_" + i, 0, -3 + i).gameObject.AddComponent<s_ScrolledTexture>();
                map.mistTrs[i] = map.mistScrolledTexs[i].transform;
            }
            map.smokeScrolledTex = Ui.Image(root.transform, "smoke").gameObject.AddComponent<s_ScrolledTexture>();

            map.landscapeTr = Ui.Child(root.transform, "landscape").transform;
            int levels = s_Player.levelsCount_ce, locations = s_Player.locationsCount_ce, perLocation = s_Player.levelsInLocation;
            map.landscapeParts = new Transform[locations];
            map.landscapeRanges = new TLineF[locations];
            for (int i = 0; i < locations; i++)
            {
                // a part shows while the screen (7 units each side) overlaps its stretch of markers
                float from = i * perLocation * markerSpacing, to = (i + 1) * perLocation * markerSpacing;
                // Part i covers markers i·perLocation up to (i+1)·perLocation - 1 and is centred
                // on their stretch. With perLocation 20, part 1 spans x 5 to 10, is centred at 7.5
                // and gets the range (2, -17).
                map.landscapeParts[i] = Ui.Image(map.landscapeTr, "part_" + i, (from + to) / 2, 0).transform;
                map.landscapeRanges[i] = new TLineF(7 - from, -to - 7);
            }
            map.levelsTr = Ui.Child(map.landscapeTr, "levels").transform;
            GameObject path = Ui.Child(map.landscapeTr, "path");
            map.pathLineAnim = path.AddComponent<s_pathLineAnimation>();
            // One marker per level. Every level after the first also gets a path line at the
            // midpoint between its marker and the previous one, so there are levels - 1 lines. For
            // level 1, (0, -2.2) and (0.25, -1.0) give (0.125, -1.6).
            for (int i = 0; i < levels; i++)
            {
                Vector2 at = Marker(i);
                MapLevel(map.levelsTr, i, at);
                if (i > 0) Ui.Image(path.transform, "pathLine_" + i, (at.x + Marker(i - 1).x) / 2, (at.y + Marker(i - 1).y) / 2).gameObject.AddComponent<s_pathLine>();
            }

            map.mapAmbiences = Ui.Child(root.transform, "ambience").AddComponent<s_mapAmbience>();
            // Four ambience sources. poses[i] runs from 5 - 20i to -25 - 20i, so source 0 gets (5,
            // -25) and source 1 gets (-15, -45): 30 units each, overlapping the next by 10.
            // ambiences and poses are not allocated here and need four slots.
            for (int i = 0; i < 4; i++)
            {
                map.mapAmbiences.ambiences[i] = Ui.Child(map.mapAmbiences.transform, "ambience_" + i).AddComponent<AudioSource>();
                map.mapAmbiences.poses[i] = new TLineF(5 - 20 * i, -25 - 20 * i);
            }

            map.progressCaption = Ui.Caption(root.transform, "progress", 0, 4.5f);
            map.moneyCaption = Ui.Caption(root.transform, "money", -2.2f, 4.5f);
            map.manaCaption = Ui.Caption(root.transform, "mana", 2.2f, 4.5f);
            map.menuButton = Ui.Button(root.transform, "buttonMenu", root, -5.6f, 4.5f, map.MenuButtonClick, 1.6f);
            // Bound to the awards panel built at the top of Map.
            map.achievementsButton = Ui.Button(root.transform, "buttonAwards", root, 5.6f, 4.5f, awards.Open, 1.6f);
            s_Button music = Ui.Button(root.transform, "buttonMusic", root, 4, 4.5f, null, 0.8f);
            // Added after creation so that the lambda can pass the button itself.
            music.onClick.AddListener(() => map.MusicButtonClick(music));
            map.locationButton = Ui.Button(root.transform, "buttonLocation", root, -5.6f, -4.5f, map.BuildingScreenButtonClick, 1.6f);
            map.playButton = Ui.Button(root.transform, "buttonPlay", root, -2.8f, -4.5f, map.PlayButtonClick, 1.6f);
            map.shopButton = Ui.Button(root.transform, "buttonShop", root, 0, -4.5f, map.ShopButtonClick, 1.6f);
            map.optionsButton = Ui.Button(root.transform, "buttonOptions", root, 5.6f, -4.5f, map.OptionsButtonClick, 1.6f);
            map.buttonLeft = Ui.Button(root.transform, "buttonLeft", root, -6.3f, 0, null, 0.6f, 1);
            map.buttonRight = Ui.Button(root.transform, "buttonRight", root, 6.3f, 0, null, 0.6f, 1);
            // The arrows get no click handler. With onPressedMode on, they act through onOver, and
            // each passes itself.
            map.buttonLeft.onPressedMode = map.buttonRight.onPressedMode = true;
            map.buttonLeft.onOver.AddListener(() => map.LeftButtonOver(map.buttonLeft));
            map.buttonRight.onOver.AddListener(() => map.RightButtonOver(map.buttonRight));

            map.sOptions = Options();
            map.sBacksPanel = BacksPanel();
            // Must come after sBacksPanel is assigned, because the delegate binds to that instance
            // when this line runs.
            map.backsPanelButton = Ui.Button(root.transform, "buttonBacks", root, 2.8f, -4.5f, map.sBacksPanel.OpenFromMap, 1.6f);

            GameObject cheats = Ui.Child(root.transform, "MapCheats");
            map.sMapCheats = cheats.AddComponent<s_mapCheats>();
            Ui.Button(cheats.transform, "buttonLevels", cheats, -3, 0, map.sMapCheats.OpenLevels);
            Ui.Button(cheats.transform, "buttonLocations", cheats, -1, 0, map.sMapCheats.UnblockLocations);
            Ui.Button(cheats.transform, "buttonMana", cheats, 1, 0, map.sMapCheats.AddMana);
            Ui.Button(cheats.transform, "buttonCoins", cheats, 3, 0, map.sMapCheats.AddCoins);
            Ui.Button(cheats.transform, "buttonClose", cheats, 0, -1, map.sMapCheats.Close);
            // The cheat panel starts inactive; its five buttons call s_mapCheats directly.
            cheats.SetActive(false);
            root.SetActive(true);
        }

        /// <summary>Where level i's marker lies on the landscape: along the map in a zigzag, a unit from its neighbours.</summary>
        static Vector2 Marker(int level)
        {
            // y cycles every four levels through -2.2, -1.0, 0.2 and 1.4, so level 5 lands at
            // (1.25, -1.0).
            return new Vector2(level * markerSpacing, -2.2f + 1.2f * (level % 4));
        }

        static void MapLevel(Transform parent, int level, Vector2 at)
        {
            GameObject go = Ui.Child(parent, "level_" + level, at.x, at.y);
            s_mapLevel marker = go.AddComponent<s_mapLevel>();
            // Integer division: with 20 levels per location, level 45 is in location 2.
            marker.location = level / s_Player.levelsInLocation;
            marker.objTr = Ui.Image(go.transform, "obj").transform;
            marker.lightedRend = Ui.Image(marker.objTr, "lighted");
            marker.lightedRend.gameObject.SetActive(false);
            // Three stars at x -0.2, 0 and 0.2, each with its completed image as a child;
            // starsEmpty and starsCompleted need three slots.
            for (int i = 0; i < 3; i++)
            {
                marker.starsEmpty[i] = Ui.Image(go.transform, "star_" + i, -0.2f + 0.2f * i, 0.3f).gameObject;
                marker.starsCompleted[i] = Ui.Image(marker.starsEmpty[i].transform, "completed").gameObject;
            }
            marker.completedObj = Ui.Image(go.transform, "completed").gameObject;
            marker.levPanelTr = Ui.Child(go.transform, "panel").transform;
            marker.levCaption = Ui.Caption(marker.levPanelTr, "caption");
            marker.levCaption.gameObject.SetActive(false);
            marker.sortGroup = go.AddComponent<UnityEngine.Rendering.SortingGroup>();
            // The sorting group starts disabled, like the lighted image and the caption, which
            // start hidden.
            marker.sortGroup.enabled = false;
            marker.playerObj = Ui.Image(go.transform, "player", 0, 0.6f).gameObject;
        }
    }
}
