// The host's part of the Location_<n> scenes: the town, the cursor and its light, the in-game menu, the shop and
// the building screen, then the Game object cloned from s_Prefabs.pGame, whose Awake loads the level asked for.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds one location scene in a fixed order: camera, cursor and its light, music, town,
        /// shop, building screen, pause panels, and last the Game clone. number picks the music
        /// track and, through BuildingScreen, the stage count and dialogs, so it must be a valid
        /// index into stagesOf, 0 to 6.
        /// </summary>
        public static void Location(int number)
        {
            Ui.Camera().gameObject.AddComponent<s_DisplacementCamera>().mat = new Material();
            Cursor();
            GameObject light = Ui.Root("CursorLight");
            light.AddComponent<Light>();
            s_CursorLight cursorLight = light.AddComponent<s_CursorLight>();
            cursorLight.tr = light.transform;
            // The light's bounds form a box 13 units wide and 9.6 high, centred on the origin: x
            // from -6.5 to 6.5, y from -4.8 to 4.8.
            cursorLight.min = new Vector2(-6.5f, -4.8f);
            cursorLight.max = new Vector2(6.5f, 4.8f);
            light.SetActive(true);
            // The track name comes from the location number, so location 2 plays "location_2".
            Music("location_" + number);

            GameObject location = Ui.Root("Location");
            // s_Location gets its number and the s_Alpha added to the town image, which is its
            // only handle on that image.
            s_Location sLocation = location.AddComponent<s_Location>();
            sLocation.location = number;
            sLocation.townAlpha = Ui.Image(location.transform, "town").gameObject.AddComponent<s_Alpha>();
            location.SetActive(true);

            // The shop is built before the building screen and the pause object. The pause object
            // then gets its own IGM, options and backs panels, from the same builders the main
            // menu and map call for their own copies.
            Shop();
            BuildingScreen(number);
            GameObject pause = Ui.Root("Pause");
            s_Pause sPause = pause.AddComponent<s_Pause>();
            sPause.sIgm = Igm();
            sPause.sOptions = Options();
            sPause.sBacksPanel = BacksPanel();
            pause.SetActive(true);

            // Cloned only once every object above exists, and the clone is renamed "Game".
            Object.Instantiate(s_Prefabs.instance.pGame, Vector3.zero, Quaternion.identity).name = "Game";
        }

        /// <summary>The game's cursor with the tools that it carries.</summary>
        static void Cursor()
        {
            s_Cursor cursor = Ui.Cursor();
            cursor.pickedObjects = Ui.Child(cursor.transform, "picked");
            Transform picked = cursor.pickedObjects.transform;
            // tools and names are parallel arrays of eight: the image at index i is named
            // names[i], and each one starts hidden.
            Transform[] tools = new Transform[8];
            string[] names = { "key", "torch", "fire", "burningTorch", "asteroid", "water", "scythe", "lamp" };
            for (int i = 0; i < tools.Length; i++)
            {
                tools[i] = Ui.Image(picked, names[i]).transform;
                tools[i].gameObject.SetActive(false);
            }
            // The fields are filled by index, key at 0 through lamp at 7, so reordering names
            // means reordering these assignments too.
            cursor.pickedKeyTr = tools[0]; cursor.pickedTorchTr = tools[1]; cursor.pickedFireTr = tools[2]; cursor.pickedBurningTorch = tools[3];
            cursor.pickedAsteroid = tools[4]; cursor.pickedWaterTr = tools[5]; cursor.pickedScytheTr = tools[6]; cursor.pickedLampTr = tools[7];
        }

        static s_IGM Igm()
        {
            // As in every panel builder here, the panel's root carries the script, and the script
            // gets the panel's alpha, body and shadow.
            Panel p = Ui.Panel("IGM", 6, 7);
            s_IGM igm = p.root.AddComponent<s_IGM>();
            igm.sAlpha = p.alpha; igm.objTr = p.body; igm.shadowRend = p.shadow;
            // The five buttons differ only in the fifth argument, which runs from 2 down to -2 one
            // step apart, in the order Continue, Replay, Options, Map, Exit.
            igm.sButtonContinue = Ui.Button(p.body, "buttonContinue", p.root, 0, 2, igm.Continue);
            igm.sButtonReplay = Ui.Button(p.body, "buttonReplay", p.root, 0, 1, igm.Replay);
            igm.sButtonOptions = Ui.Button(p.body, "buttonOptions", p.root, 0, 0, igm.Options);
            igm.sButtonMap = Ui.Button(p.body, "buttonMap", p.root, 0, -1, igm.Map);
            igm.sButtonExit = Ui.Button(p.body, "buttonExit", p.root, 0, -2, igm.Exit);
            // Every s_Button found under the body, the five above among them, is switched to
            // unscaledMode once all have been created.
            foreach (s_Button button in p.body.GetComponentsInChildren<s_Button>(true)) button.unscaledMode = true;
            return igm;
        }

        // a location's stages (each rebuilds two groups of two steps) follow its story: one stage a "part rebuilt" dialog
        static readonly int[] stagesOf = { 5, 4, 5, 6, 8, 2, 2 };

        /// <summary>The building screen: the current stage's build buttons over the town's buildings, each with its
        /// ruin, preview and build effect; a stage's completion effect, and its dialog where the story has one.</summary>
        static void BuildingScreen(int location)
        {
            GameObject root = Ui.Root("BuildingScreen");
            s_BuildingScreen screen = root.AddComponent<s_BuildingScreen>();
            screen.obj = Ui.Child(root.transform, "screen");
            Transform panels = screen.obj.transform;
            screen.buildPanelObj = Ui.Child(panels, "buildPanel", 0, -3);
            screen.manaPanelObj = Ui.Child(panels, "manaPanel", 0, 4.2f);
            screen.arrowsPanelObj = Ui.Child(panels, "arrowsPanel", 0, -3);
            screen.manaCaption = Ui.Caption(screen.manaPanelObj.transform, "mana");
            screen.nextCaption = Ui.Caption(panels, "next", 0, 3.4f);
            screen.leftButton = Ui.Button(screen.arrowsPanelObj.transform, "buttonLeft", null, -5.5f, 0, screen.LeftButtonClick, 1, 1);
            screen.rightButton = Ui.Button(screen.arrowsPanelObj.transform, "buttonRight", null, 5.5f, 0, screen.RightButtonClick, 1, 1);
            screen.buttonMap = Ui.Button(screen.manaPanelObj.transform, "buttonMap", null, -5, 0, screen.MapButtonClick);
            screen.buttonContinue = Ui.Button(screen.manaPanelObj.transform, "buttonContinue", null, 5, 0, screen.PlayButtonClick);
            screen.defaultPriceColor = Color.white;
            screen.naPriceColor = new Color(0.5f, 0.5f, 0.5f, 1);
            screen.spriteMana = Ui.Blank("mana");
            screen.spriteMana_gs = Ui.Blank("mana_gs");

            Transform town = Ui.Child(null, "Town").transform;
            // Skips the dialogs of every earlier location plus one more per location. For location
            // 2 it gives 1 + (5+1) + (4+1) = 12, so stage s there takes dialogs[12 + s].
            int firstDialog = 1;
            for (int l = 0; l < location; l++) firstDialog += stagesOf[l] + 1;
            screen.stages = new s_BuildStage[stagesOf[location]];
            for (int s = 0; s < screen.stages.Length; s++)
            {
                s_BuildStage stage = screen.stages[s] = Ui.Child(screen.buildPanelObj.transform, "stage_" + s).AddComponent<s_BuildStage>();
                // A stage whose dialog index runs past the dialogs array gets no dialog instead of
                // throwing.
                if (firstDialog + s < s_Common.instance.sCommonPrefabs.dialogs.Length)
                    stage.dialog = s_Common.instance.sCommonPrefabs.dialogs[firstDialog + s];
                // The completion effect hangs under the town, not under the build panel, as
                // stageComplete_<s>. It has one ParticleSystem on its own object and a "completed"
                // image.
                stage.completeStageFx = Ui.Child(town, "stageComplete_" + s).AddComponent<s_StageComplete_effect>();
                stage.completeStageFx.completeObj = Ui.Image(stage.completeStageFx.transform, "completed", 0, 3).gameObject;
                stage.completeStageFx.fxs = new[] { stage.completeStageFx.gameObject.AddComponent<ParticleSystem>() };
                stage.groups = new s_BuildGroup[2];
                for (int g = 0; g < 2; g++)
                {
                    // Two groups per stage, offset -2 and 2, each holding two buttons.
                    stage.groups[g] = Ui.Child(stage.transform, "group_" + g, -2 + 4 * g, 0).AddComponent<s_BuildGroup>();
                    stage.groups[g].buttons = new s_BuildButton[2];
                    for (int k = 0; k < 2; k++)
                        stage.groups[g].buttons[k] = BuildButton(stage.groups[g].transform, town, "building_" + s + "_" + g + "_" + k, 3 + 2 * s + g + k);
                }
            }
            // Only the inner screen object is hidden; the root stays active with its
            // s_BuildingScreen.
            screen.obj.SetActive(false);
            root.SetActive(true);
        }

        static s_BuildButton BuildButton(Transform group, Transform town, string name, int price)
        {
            // Created with no click handler; the listeners are added below, once the button
            // exists, because they call its own methods.
            s_BuildButton button = Ui.Button<s_BuildButton>(group, "button", null, 0, 0, null, 1.6f, 1.6f);
            button.price = price;
            button.onClick.AddListener(button.Build);
            // Hovering calls PreviewUpdate(true) on this same button through the captured
            // variable.
            button.onOver.AddListener(() => button.PreviewUpdate(true));
            button.iconObj = Ui.Image(button.transform, "icon").gameObject;
            button.iconObj_gs = Ui.Image(button.transform, "icon_gs").gameObject;
            button.priceObj = Ui.Child(button.transform, "price", 0, -0.6f);
            button.priceTxt = button.priceObj.AddComponent<TMPro.TextMeshPro>();
            button.manaSprRend = Ui.Image(button.priceObj.transform, "mana", -0.4f, 0);

            // The building lives in the town under the button's own name, not in the build panel,
            // and the button reaches it through buildingTarget.
            GameObject go = Ui.Child(town, name, 0, 2);
            s_Building building = button.buildingTarget = go.AddComponent<s_Building>();
            building.buildingObj = Ui.Image(go.transform, "ruin").gameObject;
            building.completedObj = Ui.Image(go.transform, "built").gameObject;
            building.previewObj = Ui.Image(go.transform, "preview").gameObject;
            // The preview starts hidden, and hideOriginalObjOnPreview is set for when it shows.
            building.previewObj.SetActive(false);
            building.hideOriginalObjOnPreview = true;
            building.buildEffect = Ui.Child(go.transform, "buildEffect").AddComponent<s_BuildEffect>();
            building.buildEffect.buildType = TBuildType.Animation;
            building.buildEffect.dispRends = new SpriteRenderer[0];
            // The "build" clip carries two events, AnimationFinish and HideIfNeeded, and it is
            // also set as the animation's clip.
            AnimationClip clip = Ui.Clip("build", 1, "AnimationFinish", 1, "HideIfNeeded", 1);
            building.buildEffect.anim = Ui.Animation(building.buildEffect.gameObject, clip);
            building.buildEffect.anim.clip = clip;
            // The build effect object starts inactive, and dispRends above is set to an empty
            // array rather than left unset.
            building.buildEffect.gameObject.SetActive(false);
            return button;
        }
    }
}
