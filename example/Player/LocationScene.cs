// The host's part of the Location_<n> scenes: the town, the cursor and its light, the in-game menu, the shop and
// the building screen, then the Game object cloned from s_Prefabs.pGame, whose Awake loads the level asked for.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        public static void Location(int number)
        {
            Ui.Camera().gameObject.AddComponent<s_DisplacementCamera>().mat = new Material();
            Cursor();
            GameObject light = Ui.Root("CursorLight");
            light.AddComponent<Light>();
            s_CursorLight cursorLight = light.AddComponent<s_CursorLight>();
            cursorLight.tr = light.transform;
            cursorLight.min = new Vector2(-6.5f, -4.8f);
            cursorLight.max = new Vector2(6.5f, 4.8f);
            light.SetActive(true);
            Music("location_" + number);

            GameObject location = Ui.Root("Location");
            s_Location sLocation = location.AddComponent<s_Location>();
            sLocation.location = number;
            sLocation.townAlpha = Ui.Image(location.transform, "town").gameObject.AddComponent<s_Alpha>();
            location.SetActive(true);

            Shop();
            BuildingScreen();
            GameObject pause = Ui.Root("Pause");
            s_Pause sPause = pause.AddComponent<s_Pause>();
            sPause.sIgm = Igm();
            sPause.sOptions = Options();
            sPause.sBacksPanel = BacksPanel();
            pause.SetActive(true);

            Object.Instantiate(s_Prefabs.instance.pGame, Vector3.zero, Quaternion.identity).name = "Game";
        }

        /// <summary>The game's cursor with the tools that it carries.</summary>
        static void Cursor()
        {
            s_Cursor cursor = Ui.Cursor();
            cursor.pickedObjects = Ui.Child(cursor.transform, "picked");
            Transform picked = cursor.pickedObjects.transform;
            Transform[] tools = new Transform[8];
            string[] names = { "key", "torch", "fire", "burningTorch", "asteroid", "water", "scythe", "lamp" };
            for (int i = 0; i < tools.Length; i++)
            {
                tools[i] = Ui.Image(picked, names[i]).transform;
                tools[i].gameObject.SetActive(false);
            }
            cursor.pickedKeyTr = tools[0]; cursor.pickedTorchTr = tools[1]; cursor.pickedFireTr = tools[2]; cursor.pickedBurningTorch = tools[3];
            cursor.pickedAsteroid = tools[4]; cursor.pickedWaterTr = tools[5]; cursor.pickedScytheTr = tools[6]; cursor.pickedLampTr = tools[7];
        }

        static s_IGM Igm()
        {
            Panel p = Ui.Panel("IGM", 6, 7);
            s_IGM igm = p.root.AddComponent<s_IGM>();
            igm.sAlpha = p.alpha; igm.objTr = p.body; igm.shadowRend = p.shadow;
            igm.sButtonContinue = Ui.Button(p.body, "buttonContinue", p.root, 0, 2, igm.Continue);
            igm.sButtonReplay = Ui.Button(p.body, "buttonReplay", p.root, 0, 1, igm.Replay);
            igm.sButtonOptions = Ui.Button(p.body, "buttonOptions", p.root, 0, 0, igm.Options);
            igm.sButtonMap = Ui.Button(p.body, "buttonMap", p.root, 0, -1, igm.Map);
            igm.sButtonExit = Ui.Button(p.body, "buttonExit", p.root, 0, -2, igm.Exit);
            foreach (s_Button button in p.body.GetComponentsInChildren<s_Button>(true)) button.unscaledMode = true;
            return igm;
        }

        static void Shop()
        {
            GameObject root = Ui.Root("Shop");
            s_Shop shop = root.AddComponent<s_Shop>();
            shop.upgrades = new s_shopUpgrade[0];
            shop.shopObj = Ui.Child(root.transform, "shop");
            shop.shopObj.SetActive(false);
            root.SetActive(true);
        }

        static void BuildingScreen()
        {
            GameObject root = Ui.Root("BuildingScreen");
            s_BuildingScreen screen = root.AddComponent<s_BuildingScreen>();
            screen.stages = new s_BuildStage[0];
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
            screen.obj.SetActive(false);
            root.SetActive(true);
        }
    }
}
