// The host's part of s_CommonPrefabs' story prefabs: the dialogs (one bubble for each line that
// s_TextData.dialogs holds) and the tutorials (one step for each of their texts).
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        // the dialogs that open a location; the others follow a building stage
        static readonly int[] introDialogs = { 0, 6, 11, 17, 24, 33, 36 };

        /// <summary>
        /// Builds one dialog prefab per entry in s_TextData.dialogs, so the texts must already be
        /// loaded. If there are no entries, the result is an empty array.
        /// </summary>
        static s_Dialog[] Dialogs()
        {
            s_Dialog[] dialogs = new s_Dialog[s_TextData.dialogs.Count];
            for (int k = 0; k < dialogs.Length; k++)
            {
                GameObject root = GameObject.Prefab("dialog_" + k);
                s_Dialog dialog = dialogs[k] = root.AddComponent<s_Dialog>();
                dialog.index = k;
                // Dialogs listed in introDialogs finish into Game and all others into
                // StageComplete. For example, dialog 6 gives Game and dialog 7 gives
                // StageComplete.
                dialog.dialogFinish = System.Array.IndexOf(introDialogs, k) >= 0 ? TDialogFinish.Game : TDialogFinish.StageComplete;
                // Each dialog gets one bubble per line of its text, in order.
                for (int i = 0; i < s_TextData.dialogs[k].Count; i++)
                {
                    GameObject go = Ui.Child(root.transform, "bubble_" + i);
                    s_DialogObject bubble = go.AddComponent<s_DialogObject>();
                    bubble.shadowRend = Ui.Image(go.transform, "shadow");
                    bubble.shadowTr = bubble.shadowRend.transform;
                    bubble.panelTr = Ui.Child(go.transform, "panel", i % 2 == 0 ? -2 : 2, -2).transform;
                    bubble.panelSprRend = bubble.panelTr.gameObject.AddComponent<SpriteRenderer>();
                    bubble.sAlpha = bubble.panelTr.gameObject.AddComponent<s_Alpha>();
                    bubble.txt = Ui.Caption(bubble.panelTr, "text");
                    // Every bubble shows at the same speed.
                    bubble.showSpeed = 1.5f;
                    Ui.Image(go.transform, "character", i % 2 == 0 ? -5 : 5, -2);
                }
            }
            return dialogs;
        }

        /// <summary>One step of a tutorial: what it waits for and, for a card, which one (group, index in group).</summary>
        struct Step
        {
            public TTutorialAction action;
            public bool doContinue;
            public int group, index;
            /// <summary>
            /// Only card clicks need a group and index. Every other step keeps 0, 0 and continues
            /// unless told otherwise.
            /// </summary>
            public Step(TTutorialAction action, bool doContinue = true, int group = 0, int index = 0)
            {
                this.action = action; this.doContinue = doContinue; this.group = group; this.index = index;
            }
        }

        /// <summary>
        /// Each field gets its own prefab. The number of steps passed is the number of steps the
        /// tutorial holds, in the order given.
        /// </summary>
        static TTutorialsPrefabs Tutorials()
        {
            // Step is a struct, so each use of click is an independent copy.
            Step click = new Step(TTutorialAction.Click);
            return new TTutorialsPrefabs
            {
                map_0 = Tutorial(TTutorialName.Map, click, click, new Step(TTutorialAction.MapClick)),
                // level 0: play the fitting card of group 3, watch it land, draw from the deck, watch the card turn
                level_0 = Tutorial(TTutorialName.Level_0, new Step(TTutorialAction.CardClick, true, 3, 3), new Step(TTutorialAction.WaitForMatchCard),
                    click, new Step(TTutorialAction.DeckClick), new Step(TTutorialAction.WaitForTurnDeckCard), click),
                building = Tutorial(TTutorialName.Building, click, click, click),
                level_1 = Tutorial(TTutorialName.Level_1, new Step(TTutorialAction.ButtonClick), new Step(TTutorialAction.WaitForShopOpen), click, click,
                    new Step(TTutorialAction.ButtonClick), new Step(TTutorialAction.ButtonClick), new Step(TTutorialAction.WaitForShopClose), click),
                level_2 = Tutorial(TTutorialName.Level_2, click, click, click, click, click, click, click, click, click, click, click, click),
                level_3 = Tutorial(TTutorialName.Level_3, click, click),
                level_5 = Tutorial(TTutorialName.Level_5, click, click),
                level_6 = Tutorial(TTutorialName.Level_6, click, click),
                level_8 = Tutorial(TTutorialName.Level_8, click, click),
                level_11 = Tutorial(TTutorialName.Level_11, click, click),
                level_14 = Tutorial(TTutorialName.Level_14, click, click),
                level_23 = Tutorial(TTutorialName.Level_23, click, click),
                level_40 = Tutorial(TTutorialName.Level_40, click, click),
                level_80 = Tutorial(TTutorialName.Level_80, click, click),
                level_81 = Tutorial(TTutorialName.Level_81, click, click),
                level_120 = Tutorial(TTutorialName.Level_120, click, click),
                level_122 = Tutorial(TTutorialName.Level_122, click, click),
            };
        }

        /// <summary>
        /// The root is named from the enum value, for example tutorial_Map. Steps become children
        /// step_0, step_1 and so on, in argument order.
        /// </summary>
        static s_Tutorial Tutorial(TTutorialName name, params Step[] steps)
        {
            GameObject root = GameObject.Prefab("tutorial_" + name);
            s_Tutorial tutorial = root.AddComponent<s_Tutorial>();
            tutorial.tutorialName = name;
            // The skip button has no owner, unlike panel buttons, and ignoreTutorial marks it so
            // it is not bound by the tutorial's own steps.
            tutorial.skipButton = Ui.Button(root.transform, "buttonSkip", null, 5.4f, -2.2f, tutorial.skipButtonClick);
            tutorial.skipButton.ignoreTutorial = true;
            // A tutorial with no steps would hold only its skip button.
            for (int i = 0; i < steps.Length; i++)
            {
                GameObject go = Ui.Child(root.transform, "step_" + i);
                s_TutorialObject step = go.AddComponent<s_TutorialObject>();
                step.action = steps[i].action;
                step.doContinue = steps[i].doContinue;
                step.groupIndex = steps[i].group;
                step.indexInGroup = steps[i].index;
                step.shadowRend = Ui.Image(go.transform, "shadow");
                step.shadowTr = step.shadowRend.transform;
                // The panel sits 1.2 below the step's origin, with its arrow 1 above the panel's
                // centre. The arrow is kept in no field.
                step.panelTr = Ui.Child(go.transform, "panel", 0, -1.2f).transform;
                step.panelSprRend = step.panelTr.gameObject.AddComponent<SpriteRenderer>();
                step.sAlpha = step.panelTr.gameObject.AddComponent<s_Alpha>();
                step.txt = Ui.Caption(step.panelTr, "text");
                Ui.Image(step.panelTr, "arrow", 0, 1);
            }
            return tutorial;
        }
    }
}
