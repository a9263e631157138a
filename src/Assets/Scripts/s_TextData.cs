/*
 * Loads localized UI strings and their layout parameters from two XML documents into static
 * fields, and applies them to TextMeshPro objects. At startup, OnRuntimeMethodLoad calls
 * LoadTexts. LoadTexts picks a language code, reads the text and params resources for it, and
 * passes both strings to LoadTextsFrom. If s_Common.loadLocalizationFromExternalFile is set,
 * LoadFromExternalFile then parses a Localization folder beside the game data into the same
 * fields. LoadTextsFrom walks the text document's sections and calls the overloaded Load helpers,
 * which pair each key's text attribute with the element of the same name in the matching params
 * section.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Xml;
using System.IO;

/// <summary>
/// All state and methods are static, so every script reads the same loaded values, no matter how
/// many instances of this MonoBehaviour exist.
/// </summary>
public class s_TextData : MonoBehaviour {

#region TextData

	/// <summary>
	/// Together with loading and version below, this is filled from the attribute of the same name
	/// on the Words section, with no layout parameters attached.
	/// </summary>
	public static string player;

	public static string loading;

	public static string version;

	/// <summary>
	/// Stays null until a Credits section has been parsed, so readers must handle null. Each parse
	/// of that section replaces it with a new list.
	/// </summary>
	public static List<txt_Credit> credits = null;

	/// <summary>
	/// Guard for LoadTexts. It is set only after the built-in files (and the external files, if
	/// enabled) have been parsed, so repeated calls do no work.
	/// </summary>
	public static bool textWereLoaded = false;

	/// <summary>
	/// Its values equal the fallbacks the Load helpers pass for a missing params attribute: size
	/// 12, no spacing or leading, alignment 1/1 (Center in Aligment), word wrap on, zero offset,
	/// unit scale.
	/// </summary>
	public static txt_Text txt_Text_Empty = new txt_Text
	{ text = string.Empty
	, fontSize = 12
	, spacing = 0
	, leading = 0
	, alignmentX = 1
	, alignmentY = 1
	, wordWrap = true
	, textOffSet = new Vector2(0, 0)
	, textScale = new Vector3(1, 1, 1)
	};

	/// <summary>
	/// Each field from here down is filled by the section branch in LoadTextsFrom whose key string
	/// equals the field's name. A key absent from the files leaves the field at whatever it last
	/// held.
	/// </summary>
	public static txt_Button game_buttonMenu = new txt_Button();
	public static txt_Button game_buttonShop = new txt_Button();
	public static txt_Button game_buttonWildShop = new txt_Button();
	public static txt_Button game_buttonFinish = new txt_Button();
	public static txt_Button game_buttonCombo = new txt_Button();
	public static txt_Text game_comboText = new txt_Text();

	public static txt_Button bs_buttonMap = new txt_Button();
	public static txt_Button bs_buttonContinue = new txt_Button();
	public static txt_Text bs_nextLocation = new txt_Text();

	public static txt_Button tut_skipTutorial = new txt_Button();

	public static txt_Text mm_welcomeMessage_0 = new txt_Text();
	public static txt_Text mm_welcomeMessage_1 = new txt_Text();
	public static txt_Button mm_buttonPlay = new txt_Button();
	public static txt_Button mm_buttonAchievements = new txt_Button();
	public static txt_Button mm_buttonOptions = new txt_Button();
	public static txt_Button mm_buttonCredits = new txt_Button();
	public static txt_Button mm_buttonExit = new txt_Button();

	public static txt_Text choosePlayer_title = new txt_Text();
	public static txt_Button choosePlayer_buttonChoose = new txt_Button();
	public static txt_Button choosePlayer_buttonCreate = new txt_Button();
	public static txt_Button choosePlayer_buttonDelete = new txt_Button();

	public static txt_Text enterName_title = new txt_Text();
	public static txt_Button enterName_buttonOk = new txt_Button();
	public static txt_Button enterName_buttonCancel = new txt_Button();

	public static txt_Text newGame_title = new txt_Text();
	public static txt_Text newGame_hint = new txt_Text();
	public static txt_Text newGame_tutorial = new txt_Text();
	public static txt_Button newGame_buttonNormal = new txt_Button();
	public static txt_Button newGame_buttonTimed = new txt_Button();
	public static txt_Button newGame_buttonRelaxed = new txt_Button();
	public static txt_Text newGame_normal = new txt_Text();
	public static txt_Text newGame_timed = new txt_Text();
	public static txt_Text newGame_relaxed = new txt_Text();

	public static txt_Text extras_panel_title = new txt_Text();
	public static txt_Button extras_buttonOST = new txt_Button();
	public static txt_Button extras_buttonWallpapers = new txt_Button();
	public static txt_Button extras_buttonCharacters = new txt_Button();
	public static txt_Button extras_button = new txt_Button();

	public static txt_Text extras_ost_title = new txt_Text();
	/// <summary>
	/// The array length sets how many numbered keys are read: extras_ost_track_0 through
	/// extras_ost_track_6. Each slot is replaced with a fresh object before loading.
	/// </summary>
	public static txt_Text[] extras_ost_track = new txt_Text[7];
	public static txt_Button extras_ost_gotoFolder = new txt_Button();

	public static txt_Text extras_wp_title = new txt_Text();
	public static txt_Button extras_wp_previous = new txt_Button();
	public static txt_Button extras_wp_next = new txt_Button();
	public static txt_Button extras_wp_set = new txt_Button();
	public static txt_Button extras_wp_gotoFolder = new txt_Button();
	public static txt_Text extras_wp_stretch = new txt_Text();

	public static txt_Text extras_ch_title = new txt_Text();
	public static txt_Button extras_ch_previous = new txt_Button();
	public static txt_Button extras_ch_next = new txt_Button();
	/// <summary>
	/// Keys are extras_ch_0_name through extras_ch_3_name. Like extras_ch_text, the count follows
	/// the array length.
	/// </summary>
	public static txt_Text[] extras_ch_name = new txt_Text[4];
	public static txt_Text[] extras_ch_text = new txt_Text[4];

	public static txt_Text options_title = new txt_Text();
	public static txt_Text options_music = new txt_Text();
	public static txt_Text options_sfx = new txt_Text();
	public static txt_Text options_ambience = new txt_Text();
	public static txt_Text options_tutorial = new txt_Text();
	public static txt_Text options_fullscreen = new txt_Text();
	public static txt_Text options_cursor = new txt_Text();
	public static txt_Text options_difficulty = new txt_Text();
	public static txt_Text options_normal = new txt_Text();
	public static txt_Text options_timed = new txt_Text();
	public static txt_Text options_relaxed = new txt_Text();
	public static txt_Button options_buttonApply = new txt_Button();
	public static txt_Button options_buttonBacksPanel = new txt_Button();

	public static txt_Text backsPanel_title = new txt_Text();
	public static txt_Button backsPanel_buttonApply = new txt_Button();

	public static txt_Button map_buttonOptions = new txt_Button();
	public static txt_Button map_buttonShop = new txt_Button();
	public static txt_Button map_buttonBacksPanel = new txt_Button();
	public static txt_Button map_buttonPlay = new txt_Button();
	public static txt_Button map_buttonLocation = new txt_Button();
	public static txt_Button map_buttonMenu = new txt_Button();
	public static txt_Button map_buttonAchievements = new txt_Button();

	public static txt_Text shop_title = new txt_Text();
	public static txt_Button shop_buttonWildShop = new txt_Button();
	/// <summary>
	/// Read as shop_description_0 through shop_description_11. Resizing the array changes how many
	/// keys are looked up.
	/// </summary>
	public static txt_Text[] shop_descriptions = new txt_Text[12];

	public static txt_Text wildShop_title = new txt_Text();
	public static txt_Button wildShop_buttonBuyWild = new txt_Button();
	public static txt_Button wildShop_buttonBuyJoker = new txt_Button();
	public static txt_Button wildShop_buttonShop = new txt_Button();

	public static txt_Text results_level = new txt_Text();
	public static txt_Text results_medal_none = new txt_Text();
	public static txt_Text results_medal_bronze = new txt_Text();
	public static txt_Text results_medal_silver = new txt_Text();
	public static txt_Text results_medal_gold = new txt_Text();
	public static txt_Text results_coins = new txt_Text();
	public static txt_Text results_mana = new txt_Text();
	public static txt_Text results_cards = new txt_Text();
	public static txt_Button results_buttonReplay = new txt_Button();
	public static txt_Button results_buttonContinue = new txt_Button();
	public static txt_Button results_buttonMap = new txt_Button();

	public static txt_Button igm_buttonContinue = new txt_Button();
	public static txt_Button igm_buttonReplay = new txt_Button();
	public static txt_Button igm_buttonOptions = new txt_Button();
	public static txt_Button igm_buttonMap = new txt_Button();
	public static txt_Button igm_buttonExit = new txt_Button();

	/// <summary>
	/// Message fields only change when a params element for the key exists (see the txt_Message
	/// Load). Without one, the text and layout keep their previous values.
	/// </summary>
	public static txt_Message msg_ays = new txt_Message();
	public static txt_Message msg_exit = new txt_Message();
	public static txt_Message msg_exittomap = new txt_Message();
	public static txt_Message msg_replay = new txt_Message();
	public static txt_Message msg_exittomenu = new txt_Message();
	public static txt_Message msg_profilescount = new txt_Message();
	public static txt_Message msg_profilename = new txt_Message();
	public static txt_Message msg_profileempty = new txt_Message();
	public static txt_Message msg_noprofiles = new txt_Message();
	public static txt_Message msg_badprofile = new txt_Message();
	public static txt_Message msg_profilenotfound = new txt_Message();
	public static txt_Message msg_speedBonusNa = new txt_Message();
	public static txt_Message msg_locationComplete = new txt_Message();
	public static txt_Message msg_buildAllBefore = new txt_Message();
	public static txt_Button msg_buttonContinue = new txt_Button();
	public static txt_Button msg_buttonYes = new txt_Button();
	public static txt_Button msg_buttonNo = new txt_Button();
	public static txt_Button msg_buttonOk = new txt_Button();
	public static txt_Button msg_buttonCancel = new txt_Button();
	public static txt_Message msg_seComplete = new txt_Message();

	/// <summary>
	/// Each tutorial list holds a chain read from keys with an index suffix, for example
	/// tut_level_3_0, tut_level_3_1, and so on, stopping at the first index that has no params
	/// element.
	/// </summary>
	public static List<txt_Tutorial> tut_map_0 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_0 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_building_0 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_1 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_2 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_3 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_5 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_6 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_8 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_11 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_14 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_23 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_40 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_80 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_81 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_120 = new List<txt_Tutorial>();
	public static List<txt_Tutorial> tut_level_122 = new List<txt_Tutorial>();

	/// <summary>
	/// Outer index n matches keys dialog_n_*, inner index m matches dialog_n_m. Both sequences must
	/// be contiguous from 0.
	/// </summary>
	public static List<List<txt_Dialog>> dialogs = new List<List<txt_Dialog>>();

	public static txt_Button credits_buttonClose = new txt_Button();

	public static txt_Text awards_title = new txt_Text();
	/// <summary>
	/// Ten entries each, read from award_0_name through award_9_name and award_0_description
	/// through award_9_description.
	/// </summary>
	public static txt_Text[] awardsNames = new txt_Text[10];
	public static txt_Text[] awardsDescriptions = new txt_Text[10];
	public static txt_Button awards_buttonBack = new txt_Button();

#endregion

	/// <summary>
	/// Maps a 3×3 grid position to a TextMeshPro alignment: iX picks left/centre/right (0, 1, 2)
	/// and iY picks top/middle/bottom (0, 1, 2). For example, (2, 0) gives TopRight and (1, 1)
	/// gives Center. Any value outside 0–2 on either axis leaves the enum value 0 as the result.
	/// </summary>
	public static TextAlignmentOptions Aligment(int iX, int iY)
	{
		TextAlignmentOptions textAligment = 0;

		switch (iY)
		{
			case 0:
			{
				switch (iX)
				{
					case 0: textAligment = TextAlignmentOptions.TopLeft;    break;
					case 1: textAligment = TextAlignmentOptions.Top;        break;
					case 2: textAligment = TextAlignmentOptions.TopRight;   break;
				}
				break;
			}
			case 1:
			{
				switch (iX)
				{
					case 0: textAligment = TextAlignmentOptions.Left;       break;
					case 1: textAligment = TextAlignmentOptions.Center;     break;
					case 2: textAligment = TextAlignmentOptions.Right;      break;
				}
				break;
			}
			case 2:
			{
				switch (iX)
				{
					case 0: textAligment = TextAlignmentOptions.BottomLeft;     break;
					case 1: textAligment = TextAlignmentOptions.Bottom;         break;
					case 2: textAligment = TextAlignmentOptions.BottomRight;    break;
				}
				break;
			}
		}

		return textAligment;
	}

	/// <summary>
	/// The object must carry a TextMeshPro component. Text, size, spacing, leading, alignment and
	/// wrapping are copied from the data, and the offset and scale are then applied to the
	/// component's transform.
	/// </summary>
	public static void AssignText(GameObject iObject, txt_Text iText)
	{
		var textMesh = iObject.GetComponent<TextMeshPro>();

		textMesh.text = iText.text;
		textMesh.fontSize = iText.fontSize;
		textMesh.characterSpacing = iText.spacing;
		textMesh.lineSpacing = iText.leading;
		textMesh.alignment = Aligment(iText.alignmentX, iText.alignmentY);
		textMesh.enableWordWrapping = iText.wordWrap;

		var transform = textMesh.transform;

		// The offset is added to the current local position rather than assigned, so calling this
		// twice on the same object shifts it twice. Scale, by contrast, is overwritten on the next
		// line.
		transform.localPosition += new Vector3(iText.textOffSet.x, iText.textOffSet.y, 0);
		transform.localScale = iText.textScale;
	}

	/// <summary>
	/// Applies all layout from iText but shows a different string. This is for data whose text
	/// needs runtime values substituted. The layout call must come first, or its text assignment
	/// would replace the updated string.
	/// </summary>
	public static void AssignText(GameObject iObject, txt_Text iText, string iUpdatedText)
	{
        AssignText(iObject, iText);
		var textMesh = iObject.GetComponent<TextMeshPro>();
		textMesh.text = iUpdatedText;
	}

	/// <summary>
	/// Copies every layout field and the text from textB into textA one by one. It does not touch
	/// any GameObject.
	/// </summary>
	public static void AssignText(ref txt_Text textA, txt_Text textB) {
		textA.text = textB.text;
		textA.fontSize = textB.fontSize;
		textA.spacing = textB.spacing;
		textA.leading = textB.leading;
		textA.alignmentX = textB.alignmentX;
		textA.alignmentY = textB.alignmentY;
		textA.wordWrap = textB.wordWrap;
		textA.textOffSet = textB.textOffSet;
		textA.textScale = textB.textScale;
	}

	/// <summary>
	/// The language code names the resource files. Russian and German map to ru and de, and every
	/// other system language falls back to en.
	/// </summary>
	private static string GetLocalizationFileName()
	{
		string filename = "en";

		if (Application.systemLanguage == SystemLanguage.Russian)
		{
			filename = "ru";
		}
		else if (Application.systemLanguage == SystemLanguage.German)
		{
			filename = "de";
		}

		// если локализация установлена вручную
		if (s_Common.debugLanguage != string.Empty) {
			// A non-empty s_Common.debugLanguage overrides the detected language. Its value is
			// used directly as the file name, so it must match an existing resource name.
			filename = s_Common.debugLanguage;
		}

		return filename;
	}

	public static void LoadTexts()
	{
		if (!textWereLoaded)
		{
			// в зависимости от языка устройства выбирается файл с локализацией
			string file = GetLocalizationFileName();

			// загружается файл
			var text_file = (TextAsset) Resources.Load("tData/Common/" + file);
			// The params file shares the language code with a _prms suffix. Both resources must
			// exist, or reading .text throws before textWereLoaded is set, and a later call will
			// try again.
			var iParams = (TextAsset) Resources.Load("tData/Common/" + file + "_prms");

			// парсится файл
			LoadTextsFrom(text_file.text, iParams.text);

			// если установлено указание своего файла, то парсится он
			if (s_Common.loadLocalizationFromExternalFile)
			{
				// Runs after the built-in parse so the external files overwrite the same static
				// fields. Sections missing from the external files keep the built-in values.
				LoadFromExternalFile();
			}

			textWereLoaded = true;
		}
	}

	/// <summary>
	/// iText holds the strings as attributes on section elements. iParams holds, per section, one
	/// child element per key with layout attributes and textOffSet/textScale/offSet/scale child
	/// elements. Sections may appear in any order, and unknown section names are ignored.
	/// </summary>
	public static void LoadTextsFrom(string iText, string iParams)
	{
		var iTextDoc = new XmlDocument();
		var iParamsDoc = new XmlDocument();

		// With no resolver set, the parser does not fetch external DTDs or entities that the
		// document refers to.
		iTextDoc.XmlResolver = null;
		iParamsDoc.XmlResolver = null;

		iTextDoc.LoadXml(iText);
		iParamsDoc.LoadXml(iParams);

		// The root element is taken as the document's second child. This matches a file that
		// begins with an XML declaration at index 0; a file without one would not have its root at
		// this position.
		var textRoot = iTextDoc.ChildNodes[1];
		var prmsRoot = iParamsDoc.ChildNodes[1];

		var textCount = textRoot.ChildNodes.Count;

		// игровые тексты
		for (int i = 0; i < textCount; i++)
		{
			var iNode_txt = textRoot.ChildNodes[i];
			// XML comments between sections are skipped so their names are not tested against the
			// section list.
			if (iNode_txt.NodeType == XmlNodeType.Comment)
			{
				continue;
			}
			// The params section is found by the text section's element name. Every section except
			// Words passes it to Load helpers that call SelectSingleNode on it, so a missing
			// params section with the same name makes those calls throw.
			var iNode_prms = prmsRoot.SelectSingleNode(iNode_txt.Name);

			// words

			if (iNode_txt.Name == "Words")
			{
				// Words entries are plain strings read from attributes, with no layout parameters.
				player = F.TryParseString(iNode_txt.Attributes["player"], string.Empty);
				loading = F.TryParseString(iNode_txt.Attributes["loading"], string.Empty);
				version = F.TryParseString(iNode_txt.Attributes["version"], string.Empty);
			}

			// game

			else
			if (iNode_txt.Name == "Game")
			{
				Load("game_buttonMenu", iNode_txt, iNode_prms, ref game_buttonMenu);
				Load("game_buttonShop", iNode_txt, iNode_prms, ref game_buttonShop);
				Load("game_buttonWildShop", iNode_txt, iNode_prms, ref game_buttonWildShop);
                Load("game_buttonFinish", iNode_txt, iNode_prms, ref game_buttonFinish);
                Load("game_buttonCombo", iNode_txt, iNode_prms, ref game_buttonCombo);
                Load("game_comboText", iNode_txt, iNode_prms, ref game_comboText);

				Load("bs_buttonMap", iNode_txt, iNode_prms, ref bs_buttonMap);
				Load("bs_buttonContinue", iNode_txt, iNode_prms, ref bs_buttonContinue);
				Load("bs_nextLocation", iNode_txt, iNode_prms, ref bs_nextLocation);

				Load("tut_skipTutorial", iNode_txt, iNode_prms, ref tut_skipTutorial);
			}

			// main menu

			else
			if (iNode_txt.Name == "MainMenu")
			{
				Load("mm_welcomeMessage_0", iNode_txt, iNode_prms, ref mm_welcomeMessage_0);
				Load("mm_welcomeMessage_1", iNode_txt, iNode_prms, ref mm_welcomeMessage_1);
				Load("mm_buttonPlay", iNode_txt, iNode_prms, ref mm_buttonPlay);
				Load("mm_buttonAchievements", iNode_txt, iNode_prms, ref mm_buttonAchievements);
				Load("mm_buttonOptions", iNode_txt, iNode_prms, ref mm_buttonOptions);
				Load("mm_buttonCredits", iNode_txt, iNode_prms, ref mm_buttonCredits);
				Load("mm_buttonExit", iNode_txt, iNode_prms, ref mm_buttonExit);

				Load("choosePlayer_title", iNode_txt, iNode_prms, ref choosePlayer_title);
				Load("choosePlayer_buttonChoose", iNode_txt, iNode_prms, ref choosePlayer_buttonChoose);
				Load("choosePlayer_buttonCreate", iNode_txt, iNode_prms, ref choosePlayer_buttonCreate);
				Load("choosePlayer_buttonDelete", iNode_txt, iNode_prms, ref choosePlayer_buttonDelete);

				Load("enterName_title", iNode_txt, iNode_prms, ref enterName_title);
				Load("enterName_buttonOk", iNode_txt, iNode_prms, ref enterName_buttonOk);
				Load("enterName_buttonCancel", iNode_txt, iNode_prms, ref enterName_buttonCancel);

				Load("newGame_title", iNode_txt, iNode_prms, ref newGame_title);
				Load("newGame_hint", iNode_txt, iNode_prms, ref newGame_hint);
				Load("newGame_tutorial", iNode_txt, iNode_prms, ref newGame_tutorial);
				Load("newGame_buttonNormal", iNode_txt, iNode_prms, ref newGame_buttonNormal);
				Load("newGame_buttonTimed", iNode_txt, iNode_prms, ref newGame_buttonTimed);
				Load("newGame_buttonRelaxed", iNode_txt, iNode_prms, ref newGame_buttonRelaxed);
				Load("newGame_normal", iNode_txt, iNode_prms, ref newGame_normal);
				Load("newGame_timed", iNode_txt, iNode_prms, ref newGame_timed);
				Load("newGame_relaxed", iNode_txt, iNode_prms, ref newGame_relaxed);
			}

			// extras

			else
			if (iNode_txt.Name == "Extras")
			{
				Load("extras_panel_title", iNode_txt, iNode_prms, ref extras_panel_title);

				Load("extras_buttonOST", iNode_txt, iNode_prms, ref extras_buttonOST);
				Load("extras_buttonWallpapers", iNode_txt, iNode_prms, ref extras_buttonWallpapers);
				Load("extras_buttonCharacters", iNode_txt, iNode_prms, ref extras_buttonCharacters);
				Load("extras_button", iNode_txt, iNode_prms, ref extras_button);

				Load("extras_ost_title", iNode_txt, iNode_prms, ref extras_ost_title);
				// The loop bound comes from the array, and each slot gets a new txt_Text before
				// loading so no entry is left null even when its key is absent.
				var counter = extras_ost_track.Length;
				for (int j = 0; j < counter; j++)
				{
					extras_ost_track[j] = new txt_Text();
					Load("extras_ost_track_" + j.ToString(), iNode_txt, iNode_prms, ref extras_ost_track[j]);
				}
				Load("extras_ost_gotoFolder", iNode_txt, iNode_prms, ref extras_ost_gotoFolder);

				Load("extras_wp_title", iNode_txt, iNode_prms, ref extras_wp_title);
				Load("extras_wp_previous", iNode_txt, iNode_prms, ref extras_wp_previous);
				Load("extras_wp_next", iNode_txt, iNode_prms, ref extras_wp_next);
				Load("extras_wp_set", iNode_txt, iNode_prms, ref extras_wp_set);
				Load("extras_wp_gotoFolder", iNode_txt, iNode_prms, ref extras_wp_gotoFolder);
				Load("extras_wp_stretch", iNode_txt, iNode_prms, ref extras_wp_stretch);

				Load("extras_ch_title", iNode_txt, iNode_prms, ref extras_ch_title);
				Load("extras_ch_previous", iNode_txt, iNode_prms, ref extras_ch_previous);
				Load("extras_ch_next", iNode_txt, iNode_prms, ref extras_ch_next);

				counter = extras_ch_name.Length;
				for (int j = 0; j < counter; j++)
				{
					extras_ch_name[j] = new txt_Text();
					Load("extras_ch_" + j.ToString() + "_name", iNode_txt, iNode_prms, ref extras_ch_name[j]);
				}

				counter = extras_ch_text.Length;
				for (int j = 0; j < counter; j++)
				{
					extras_ch_text[j] = new txt_Text();
					Load("extras_ch_" + j.ToString() + "_text", iNode_txt, iNode_prms, ref extras_ch_text[j]);
				}
			}

			// options

			else
			if (iNode_txt.Name == "Options")
			{
				Load("options_title", iNode_txt, iNode_prms, ref options_title);
				Load("options_music", iNode_txt, iNode_prms, ref options_music);
				Load("options_sfx", iNode_txt, iNode_prms, ref options_sfx);
				Load("options_ambience", iNode_txt, iNode_prms, ref options_ambience);
				Load("options_tutorial", iNode_txt, iNode_prms, ref options_tutorial);
				Load("options_fullscreen", iNode_txt, iNode_prms, ref options_fullscreen);
				Load("options_cursor", iNode_txt, iNode_prms, ref options_cursor);
				Load("options_difficulty", iNode_txt, iNode_prms, ref options_difficulty);
				Load("options_normal", iNode_txt, iNode_prms, ref options_normal);
				Load("options_timed", iNode_txt, iNode_prms, ref options_timed);
				Load("options_relaxed", iNode_txt, iNode_prms, ref options_relaxed);
				Load("options_buttonApply", iNode_txt, iNode_prms, ref options_buttonApply);
				Load("options_buttonBacksPanel", iNode_txt, iNode_prms, ref options_buttonBacksPanel);

				Load("backsPanel_title", iNode_txt, iNode_prms, ref backsPanel_title);
				Load("backsPanel_buttonApply", iNode_txt, iNode_prms, ref backsPanel_buttonApply);
			}

			// map

			else
			if (iNode_txt.Name == "Map")
			{
				Load("map_buttonOptions", iNode_txt, iNode_prms, ref map_buttonOptions);
				Load("map_buttonShop", iNode_txt, iNode_prms, ref map_buttonShop);
				Load("map_buttonBacksPanel", iNode_txt, iNode_prms, ref map_buttonBacksPanel);
				Load("map_buttonPlay", iNode_txt, iNode_prms, ref map_buttonPlay);
				Load("map_buttonLocation", iNode_txt, iNode_prms, ref map_buttonLocation);
				Load("map_buttonMenu", iNode_txt, iNode_prms, ref map_buttonMenu);
				Load("map_buttonAchievements", iNode_txt, iNode_prms, ref map_buttonAchievements);
			}

			// shop

			else
			if (iNode_txt.Name == "Shop")
			{
				Load("shop_title", iNode_txt, iNode_prms, ref shop_title);
				Load("shop_buttonWildShop", iNode_txt, iNode_prms, ref shop_buttonWildShop);
				var counter = shop_descriptions.Length;
				for (int j = 0; j < counter; j++)
				{
					shop_descriptions[j] = new txt_Text();
					Load("shop_description_" + j.ToString(), iNode_txt, iNode_prms, ref shop_descriptions[j]);
				}

				Load("wildShop_title", iNode_txt, iNode_prms, ref wildShop_title);
				Load("wildShop_buttonBuyWild", iNode_txt, iNode_prms, ref wildShop_buttonBuyWild);
				Load("wildShop_buttonBuyJoker", iNode_txt, iNode_prms, ref wildShop_buttonBuyJoker);
				Load("wildShop_buttonShop", iNode_txt, iNode_prms, ref wildShop_buttonShop);
			}

			// results

			else
			if (iNode_txt.Name == "Results")
			{
				Load("results_level", iNode_txt, iNode_prms, ref results_level);
				Load("results_medal_none", iNode_txt, iNode_prms, ref results_medal_none);
				Load("results_medal_bronze", iNode_txt, iNode_prms, ref results_medal_bronze);
				Load("results_medal_silver", iNode_txt, iNode_prms, ref results_medal_silver);
				Load("results_medal_gold", iNode_txt, iNode_prms, ref results_medal_gold);
				Load("results_coins", iNode_txt, iNode_prms, ref results_coins);
				Load("results_mana", iNode_txt, iNode_prms, ref results_mana);
				Load("results_cards", iNode_txt, iNode_prms, ref results_cards);
				Load("results_buttonReplay", iNode_txt, iNode_prms, ref results_buttonReplay);
				Load("results_buttonContinue", iNode_txt, iNode_prms, ref results_buttonContinue);
				Load("results_buttonMap", iNode_txt, iNode_prms, ref results_buttonMap);
			}

			// in game menu

			else
			if (iNode_txt.Name == "IGM")
			{
				Load("igm_buttonContinue", iNode_txt, iNode_prms, ref igm_buttonContinue);
				Load("igm_buttonReplay", iNode_txt, iNode_prms, ref igm_buttonReplay);
				Load("igm_buttonOptions", iNode_txt, iNode_prms, ref igm_buttonOptions);
				Load("igm_buttonMap", iNode_txt, iNode_prms, ref igm_buttonMap);
				Load("igm_buttonExit", iNode_txt, iNode_prms, ref igm_buttonExit);
			}

			// messages

			else
			if (iNode_txt.Name == "Messages")
			{
				Load("msg_ays", iNode_txt, iNode_prms, ref msg_ays);
				Load("msg_exit", iNode_txt, iNode_prms, ref msg_exit);
				Load("msg_exittomap", iNode_txt, iNode_prms, ref msg_exittomap);
				Load("msg_replay", iNode_txt, iNode_prms, ref msg_replay);
				Load("msg_exittomenu", iNode_txt, iNode_prms, ref msg_exittomenu);
				Load("msg_profilescount", iNode_txt, iNode_prms, ref msg_profilescount);
				Load("msg_profilename", iNode_txt, iNode_prms, ref msg_profilename);
				Load("msg_profileempty", iNode_txt, iNode_prms, ref msg_profileempty);
				Load("msg_noprofiles", iNode_txt, iNode_prms, ref msg_noprofiles);
				Load("msg_badprofile", iNode_txt, iNode_prms, ref msg_badprofile);
				Load("msg_profilenotfound", iNode_txt, iNode_prms, ref msg_profilenotfound);
				Load("msg_speedBonusNa", iNode_txt, iNode_prms, ref msg_speedBonusNa);
				Load("msg_locationComplete", iNode_txt, iNode_prms, ref msg_locationComplete);
				Load("msg_buildAllBefore", iNode_txt, iNode_prms, ref msg_buildAllBefore);
				Load("msg_buttonContinue", iNode_txt, iNode_prms, ref msg_buttonContinue);
				Load("msg_buttonYes", iNode_txt, iNode_prms, ref msg_buttonYes);
				Load("msg_buttonNo", iNode_txt, iNode_prms, ref msg_buttonNo);
				Load("msg_buttonOk", iNode_txt, iNode_prms, ref msg_buttonOk);
				Load("msg_buttonCancel", iNode_txt, iNode_prms, ref msg_buttonCancel);
				Load("msg_seComplete", iNode_txt, iNode_prms, ref msg_seComplete);
			}

			// tutorials

			else
			if (iNode_txt.Name == "Tutorial")
			{
				// Each call clears its list and rebuilds it from the _0, _1, ... chain. A section
				// without the keys therefore leaves the list empty, which also happens when an
				// external file overlays this section.
				Load("tut_map_0", iNode_txt, iNode_prms, ref tut_map_0);
				Load("tut_level_0", iNode_txt, iNode_prms, ref tut_level_0);
				Load("tut_building_0", iNode_txt, iNode_prms, ref tut_building_0);

				Load("tut_level_1", iNode_txt, iNode_prms, ref tut_level_1);
				Load("tut_level_2", iNode_txt, iNode_prms, ref tut_level_2);
				Load("tut_level_3", iNode_txt, iNode_prms, ref tut_level_3);
				Load("tut_level_5", iNode_txt, iNode_prms, ref tut_level_5);
				Load("tut_level_6", iNode_txt, iNode_prms, ref tut_level_6);
				Load("tut_level_8", iNode_txt, iNode_prms, ref tut_level_8);
				Load("tut_level_11", iNode_txt, iNode_prms, ref tut_level_11);
				Load("tut_level_14", iNode_txt, iNode_prms, ref tut_level_14);
				Load("tut_level_23", iNode_txt, iNode_prms, ref tut_level_23);
				Load("tut_level_40", iNode_txt, iNode_prms, ref tut_level_40);
				Load("tut_level_80", iNode_txt, iNode_prms, ref tut_level_80);
				Load("tut_level_81", iNode_txt, iNode_prms, ref tut_level_81);
				Load("tut_level_120", iNode_txt, iNode_prms, ref tut_level_120);
				Load("tut_level_122", iNode_txt, iNode_prms, ref tut_level_122);
			}

			// dialogs

			else
			if (iNode_txt.Name == "Dialogs")
			{
				// Replaces the whole dialogs collection with the chains found under this section.
				Load("Dialogs", iNode_txt, iNode_prms, ref dialogs);
			}

			// credits

			else
			if (iNode_txt.Name == "Credits")
			{
				Load("credits_buttonClose", iNode_txt, iNode_prms, ref credits_buttonClose);

				// A new list is created on every Credits section, so an external overlay replaces
				// the built-in credits instead of appending to them.
				credits = new List<txt_Credit>();

				var counter = iNode_txt.ChildNodes.Count;
				for (int j = 0; j < counter; j++)
				{
					// Only child elements named credit are read, kept in document order. Other
					// children, such as comments, are skipped.
					if (iNode_txt.ChildNodes[j].Name == "credit")
					{
						var credit = new txt_Credit();
						Load(iNode_txt.ChildNodes[j], ref credit);

						credits.Add(credit);
					}
				}
			}

			// awards

			else
			if (iNode_txt.Name == "Awards")
			{
				Load("awards_title", iNode_txt, iNode_prms, ref awards_title);

				var counter = awardsNames.Length;
				for (int j = 0; j < counter; j++)
				{
					awardsNames[j] = new txt_Text();
					// The key is built as award_<index>_name. For example, index 3 reads the
					// attribute award_3_name from the Awards section.
					Load("award_" + j + "_name", 		iNode_txt, iNode_prms, ref awardsNames[j]);
				}

				counter = awardsDescriptions.Length;
				for (int j = 0; j < counter; j++)
				{
					awardsDescriptions[j] = new txt_Text();
					Load("award_" + j + "_description", iNode_txt, iNode_prms, ref awardsDescriptions[j]);
				}

				Load("awards_buttonBack", iNode_txt, iNode_prms, ref awards_buttonBack);
			}
		}
	}

	/// <summary>
	/// The folder sits one level above Application.dataPath. The text file is required, and if it
	/// is missing nothing happens. The params file is optional.
	/// </summary>
	public static void LoadFromExternalFile()
	{
		var currPath = Application.dataPath + "/..//" + "Localization";

		var iText_Path = currPath + "/" + "text.xml";
		var iParams_Path = currPath + "/" + "text_prms.xml";

		if (File.Exists(iText_Path))
		{
			var iText = File.ReadAllText(iText_Path);

			if (File.Exists(iParams_Path))
			{
				var iParams = File.ReadAllText(iParams_Path);

				LoadTextsFrom(iText, iParams);
			}
			else
			{
				// Without an external params file, the built-in params resource for the current
				// language supplies layout. Its element names must match the keys used in the
				// external text file.
				var filename = GetLocalizationFileName();
				var text_file = (TextAsset) Resources.Load("tData/Common/" + filename + "_prms");

				LoadTextsFrom(iText, text_file.text);
			}
		}
	}

#region TextData Assignment

	/*
		iNode_txt	-	узел, хранящий tекст
		iNode_prms	-	узел, хранящий параметры

		применив текст по имени узла,
		получаем его параметры
	*/

	private static void Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_Text iVar)
	{
		// The text node is the whole section, since strings are attributes on it keyed by
		// nodeName, while the layout comes from the child element of the params section with that
		// name.
		var xTxt = iNode_txt;
		var xPrm = iNode_prms.SelectSingleNode(nodeName);

		if (xTxt != null)
		{
			// The text is assigned whenever the section node exists, which is every time this is
			// reached from LoadTextsFrom. A key missing from the text file is still passed through
			// F.TryParseString, with string.Empty as the fallback argument.
			iVar.text = F.TryParseString(xTxt.Attributes[nodeName], string.Empty);
		}

		// Layout is only touched when the params element exists. Otherwise the previous layout
		// values stay, such as those from the built-in file during an external overlay.
		if (xPrm != null)
		{
			iVar.fontSize = F.TryParseFloat(xPrm.Attributes["fontSize"], 12);
			iVar.spacing = F.TryParseFloat(xPrm.Attributes["spacing"], 0);
			iVar.leading = F.TryParseFloat(xPrm.Attributes["leading"], 0);
			iVar.alignmentX = F.TryParseInt(xPrm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(xPrm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(xPrm.Attributes["wordWrap"], true);

			iVar.textOffSet = F.TryParseVector2(xPrm.SelectSingleNode("textOffSet"), new Vector2(0, 0));
			iVar.textScale = F.TryParseVector3(xPrm.SelectSingleNode("textScale"), new Vector3(1, 1, 1));
		}
	}

	private static void Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_Button iVar)
	{
		var xTxt = iNode_txt;
		var xPrm = iNode_prms.SelectSingleNode(nodeName);

		if (xTxt != null)
		{
			iVar.text = F.TryParseString(xTxt.Attributes[nodeName], string.Empty);
		}

		if (xPrm != null)
		{
			// Same as the txt_Text loader plus a template number, defaulting to 250, and a
			// buttonScale child element, defaulting to unit scale.
			iVar.template = F.TryParseInt(xPrm.Attributes["template"], 250);
			iVar.fontSize = F.TryParseFloat(xPrm.Attributes["fontSize"], 12);
			iVar.spacing = F.TryParseFloat(xPrm.Attributes["spacing"], 0);
			iVar.leading = F.TryParseFloat(xPrm.Attributes["leading"], 0);
			iVar.alignmentX = F.TryParseInt(xPrm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(xPrm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(xPrm.Attributes["wordWrap"], true);

			iVar.buttonScale = F.TryParseVector3(xPrm.SelectSingleNode("buttonScale"), new Vector3(1, 1, 1));
			iVar.textOffSet = F.TryParseVector2(xPrm.SelectSingleNode("textOffSet"), new Vector2(0, 0));
			iVar.textScale = F.TryParseVector3(xPrm.SelectSingleNode("textScale"), new Vector3(1, 1, 1));
		}
	}

	/// <summary>
	/// Returns false without changing anything when the key has no params element, so a message
	/// needs an entry in the params file even to receive its text.
	/// </summary>
	private static bool Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_Message iVar)
	{
		var xTxt = iNode_txt;
		var xPrm = iNode_prms.SelectSingleNode(nodeName);

		if (xPrm != null)
		{
			iVar.text = F.TryParseString(xTxt.Attributes[nodeName], string.Empty);
		}
		else
		{
			return false;
		}

		if (xPrm != null)
		{
			// Height falls back to 0.5 and is clamped to the range 0.17 to 1. For example, 1.4
			// becomes 1, 0.1 becomes 0.17 and 0.6 stays 0.6.
			iVar.height = F.TryParseFloat(xPrm.Attributes["height"], 0.5f);
			if (iVar.height > 1) { iVar.height = 1; } else
			if (iVar.height < 0.17f) { iVar.height = 0.17f; }

			iVar.fontSize = F.TryParseFloat(xPrm.Attributes["fontSize"], 12);
			iVar.spacing = F.TryParseFloat(xPrm.Attributes["spacing"], 0);
			iVar.leading = F.TryParseFloat(xPrm.Attributes["leading"], 0);
			iVar.alignmentX = F.TryParseInt(xPrm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(xPrm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(xPrm.Attributes["wordWrap"], true);

			iVar.textOffSet = F.TryParseVector2(xPrm.SelectSingleNode("textOffSet"), new Vector2(0, 0));
			iVar.textScale = F.TryParseVector3(xPrm.SelectSingleNode("textScale"), new Vector3(1, 1, 1));

			iVar.offSet = F.TryParseVector2(xPrm.SelectSingleNode("offSet"), new Vector2(0, 0));
			iVar.scale = F.TryParseVector3(xPrm.SelectSingleNode("scale"), new Vector3(1, 1, 1));

			// The fade-in flag defaults to off when the attribute is absent.
			iVar.fadeinText = F.TryParseBool(xPrm.Attributes["fadeinText"], false);
		}

		return true;
	}

	/// <summary>
	/// The bool result signals whether the key exists in the params section. The chain loader uses
	/// it to stop at the first missing index, so text without a params element is never loaded.
	/// </summary>
	private static bool Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_Tutorial iVar)
	{
		var xTxt = iNode_txt;
		var xPrm = iNode_prms.SelectSingleNode(nodeName);

		if (xPrm != null)
		{
			iVar.text = F.TryParseString(xTxt.Attributes[nodeName], string.Empty);
		}
		else
		{
			return false;
		}

		if (xPrm != null)
		{
			// Tutorials default to template 2, unlike buttons, whose default is 250.
			iVar.template = F.TryParseInt(xPrm.Attributes["template"], 2);
			iVar.fontSize = F.TryParseFloat(xPrm.Attributes["fontSize"], 12);
			iVar.spacing = F.TryParseFloat(xPrm.Attributes["spacing"], 0);
			iVar.leading = F.TryParseFloat(xPrm.Attributes["leading"], 0);
			iVar.alignmentX = F.TryParseInt(xPrm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(xPrm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(xPrm.Attributes["wordWrap"], true);

			iVar.textOffSet = F.TryParseVector2(xPrm.SelectSingleNode("textOffSet"), new Vector2(0, 0));
			iVar.textScale = F.TryParseVector3(xPrm.SelectSingleNode("textScale"), new Vector3(1, 1, 1));

			iVar.offSet = F.TryParseVector2(xPrm.SelectSingleNode("offSet"), new Vector2(0, 0));
			iVar.scale = F.TryParseVector3(xPrm.SelectSingleNode("scale"), new Vector3(1, 1, 1));
		}

		return true;
	}
	/// <summary>
	/// Reads nodeName_0, nodeName_1, ... until an index has no params element. With entries _0, _1
	/// and _3, the list gets two items and _3 is never reached.
	/// </summary>
	private static void Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref List<txt_Tutorial> iVar)
	{
		var loaded = true;
		var level = 0;

		 // The list is cleared even if no entry is found, so the result reflects only the section
		 // being parsed now.
		 iVar.Clear();

		while (loaded)
		{
			var txt_Localized = new txt_Tutorial();

			loaded = Load(nodeName + "_" + level, iNode_txt, iNode_prms, ref txt_Localized);
			if (loaded)
			{
				iVar.Add(txt_Localized);
				level += 1;
			}
		}
	}

	/// <summary>
	/// Same contract as the tutorial loader: false when the params element is missing, otherwise
	/// the text and layout are filled and true is returned.
	/// </summary>
	private static bool Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_Dialog iVar)
	{
		var xTxt = iNode_txt;
		var xPrm = iNode_prms.SelectSingleNode(nodeName);

		if (xPrm != null)
		{
			iVar.text = F.TryParseString(xTxt.Attributes[nodeName], string.Empty);
		}
		else
		{
			return false;
		}

		if (xPrm != null)
		{
			iVar.template = F.TryParseInt(xPrm.Attributes["template"], 2);
			iVar.fontSize = F.TryParseFloat(xPrm.Attributes["fontSize"], 12);
			iVar.spacing = F.TryParseFloat(xPrm.Attributes["spacing"], 0);
			iVar.leading = F.TryParseFloat(xPrm.Attributes["leading"], 0);
			iVar.alignmentX = F.TryParseInt(xPrm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(xPrm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(xPrm.Attributes["wordWrap"], true);

			iVar.textOffSet = F.TryParseVector2(xPrm.SelectSingleNode("textOffSet"), new Vector2(0, 0));
			iVar.textScale = F.TryParseVector3(xPrm.SelectSingleNode("textScale"), new Vector3(1, 1, 1));

			iVar.offSet = F.TryParseVector2(xPrm.SelectSingleNode("offSet"), new Vector2(0, 0));
			iVar.scale = F.TryParseVector3(xPrm.SelectSingleNode("scale"), new Vector3(1, 1, 1));
		}

		return true;
	}

	// чтение цепочек диалогов
	private static bool Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref List<txt_Dialog> iVar)
	{
		// Returns false when the chain's first element is absent. The outer dialogs loader relies
		// on this to stop looking for further dialogs.
		var loaded = true;
		var level = 0;

		 iVar.Clear();

		// пытается загрузить первый элемент в цепочке
		// если он не может быть загружен
		// то и остальные не загружаются
		var txt_Localized = new txt_Dialog();
		// This probe only checks that index 0 exists. Its result is discarded, and the loop below
		// parses index 0 again into the list.
		var exist = Load(nodeName + "_" + 0, iNode_txt, iNode_prms, ref txt_Localized);
		if (!exist) { return false; }

		// если первый элемент найден
		while (loaded)
		{
			var txt = new txt_Dialog();

			loaded = Load(nodeName + "_" + level, iNode_txt, iNode_prms, ref txt);
			if (loaded)
			{
				iVar.Add(txt);
				level += 1;
			}
		}

		return true;
	}

	/// <summary>
	/// Collects dialog_0, dialog_1, ... chains until one has no _0 element. For example, with
	/// dialog_0_0, dialog_0_1 and dialog_1_0 present and dialog_2_0 absent, this gives two chains
	/// of lengths 2 and 1.
	/// </summary>
	private static void Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref List<List<txt_Dialog>> iVar)
	{
		var loaded = true;
		var level = 0;

		iVar.Clear();

		while (loaded)
		{
			var txt = new List<txt_Dialog>();

			loaded = Load("dialog_" + level, iNode_txt, iNode_prms, ref txt);
			if (loaded)
			{
				iVar.Add(txt);
				level += 1;
			}
		}
	}

	/// <summary>
	/// The credit's title comes from the title attribute. Every other attribute value, whatever its
	/// name, is appended to names in document order. For example, title="A" x="B" y="C" yields
	/// title A and names [B, C].
	/// </summary>
	private static void Load(XmlNode iNode, ref txt_Credit iVar)
	{
		iVar.title = F.TryParseString(iNode.Attributes["title"], string.Empty);

		var counter = iNode.Attributes.Count;

		// Names are rebuilt from scratch, so a credit object filled twice does not accumulate
		// names.
		iVar.names = new List<string>();

		for (int i = 0; i < counter; i++)
		{
			var att = iNode.Attributes[i];
			if (att.Name != "title")
			{
				iVar.names.Add(iNode.Attributes[i].Value);
			}
		}
	}
#endregion


	/// <summary>
	/// Unity calls this once at startup without any scene object. Code that reads the fields before
	/// this runs can call LoadTexts itself, since the flag prevents a second parse.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
    static void OnRuntimeMethodLoad() {
        LoadTexts();
    }
}
