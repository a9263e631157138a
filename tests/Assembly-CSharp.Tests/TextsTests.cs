/*
 * Checks how s_TextData reads its texts. An external Localization/text.xml overrides the game's
 * own strings only when s_Common.loadLocalizationFromExternalFile is on. Number params are read
 * the same way under any culture and fall back to defaults when absent. GameWithLocalization
 * builds a temporary tree with the game's en.xml and en_prms.xml copied under src and a
 * Localization folder beside src, and returns src for use as Application.dataPath.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// rules behind J2: the external text file, and how params are read
public class TextsTests
{
    static string GameWithLocalization(string text)
    {
        string root = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        string common = Path.Combine(root, "src", "Resources", "tData", "Common");
        Directory.CreateDirectory(common);
        foreach (string f in new[] { "en.xml", "en_prms.xml" })
            File.Copy(Path.Combine(Play.Repo, "src", "Resources", "tData", "Common", f), Path.Combine(common, f));
        Directory.CreateDirectory(Path.Combine(root, "Localization"));
        File.WriteAllText(Path.Combine(root, "Localization", "text.xml"), text);
        return Path.Combine(root, "src");
    }

    [Fact]
    public void ExternalTextFile_WinsOnlyWhenSwitchedOn()
    {
        Play.NewRun();
        Application.dataPath = GameWithLocalization("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Texts><MainMenu mm_buttonPlay=\"Spielen\"/></Texts>");
        // The flag is restored in finally, and NewRun then resets the static state and dataPath
        // for later tests.
        bool was = s_Common.loadLocalizationFromExternalFile;
        try
        {
            s_Common.loadLocalizationFromExternalFile = false;
            // textWereLoaded is cleared before each call so LoadTexts reads the files again.
            s_TextData.textWereLoaded = false;
            s_TextData.LoadTexts();
            Assert.Equal("Play", s_TextData.mm_buttonPlay.text);

            s_Common.loadLocalizationFromExternalFile = true;
            s_TextData.textWereLoaded = false;
            s_TextData.LoadTexts();
            Assert.Equal("Spielen", s_TextData.mm_buttonPlay.text);
            // Keys missing from the external file still come from en.xml.
            Assert.Equal("Map", s_TextData.igm_buttonMap.text);
        }
        finally
        {
            s_Common.loadLocalizationFromExternalFile = was;
            Play.NewRun();
        }
    }

    [Fact]
    public void Params_ReadWithoutRegardToCultureAndDefaultWhenAbsent()
    {
        Play.NewRun();
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        try
        {
            // German culture writes decimals with a comma, so getting 14.5 from "14.5" shows the
            // parse ignores culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            s_TextData.LoadTextsFrom(
                "<?xml version=\"1.0\"?>\n<Texts><Messages msg_exit=\"Quit?\" msg_replay=\"Again?\"/><IGM igm_buttonMap=\"Map\"/></Texts>",
                "<?xml version=\"1.0\"?>\n<Params><Messages><msg_exit height=\"0.25\" fontSize=\"14.5\" wordWrap=\"false\"><offSet x=\"0.5\"/></msg_exit></Messages><IGM/></Params>");
        }
        finally
        {
            // Restored before the asserts so they run under the usual culture.
            Thread.CurrentThread.CurrentCulture = culture;
        }
        Assert.Equal(14.5f, s_TextData.msg_exit.fontSize);
        Assert.Equal(0.25f, s_TextData.msg_exit.height);
        Assert.False(s_TextData.msg_exit.wordWrap);
        Assert.Equal(new Vector2(0.5f, 0), s_TextData.msg_exit.offSet);
        // No scale given, so the default Vector3.one is used.
        Assert.Equal(Vector3.one, s_TextData.msg_exit.scale);
        // msg_replay has no entry in the params xml and does not take the "Again?" text.
        Assert.NotEqual("Again?", s_TextData.msg_replay.text);
        Assert.Equal("Map", s_TextData.igm_buttonMap.text);
        // The empty IGM params section leaves igm_buttonMap with template 250 and a button scale
        // of one.
        Assert.Equal(250, s_TextData.igm_buttonMap.template);
        Assert.Equal(Vector3.one, s_TextData.igm_buttonMap.buttonScale);
    }
}
