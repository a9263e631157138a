/*
 * Walks the extras panel from the main menu through its soundtrack, wallpaper and character
 * screens, and checks the files, folder requests and desktop settings each action produces. The
 * two helpers work out where saved extras land under the user's Documents folder and read back,
 * from a log in the run folder, which folder the game asked Explorer to open. Escape steps back
 * one screen at a time until the main menu takes input again.
 */
using System;
using System.IO;
using Microsoft.Win32;
using UnityEngine;
using Xunit;

// J13: the extras panel and its soundtrack, wallpapers and characters, on the Windows desktop's stand-ins
public class ExtrasTests
{
    static string Folder(string name)
    {
        // The path is built by plain concatenation with forward slashes, so s_Const.extrasDir must
        // begin with a separator; callers convert to backslashes before comparing with the log.
        return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + s_Const.extrasDir + "/" + name;
    }

    /// <summary>The folder that the Explorer stand-in was asked to open the given time (it runs on its own).</summary>
    static string Opened(string run, int time)
    {
        // The log gets one line per request, so request number time is line time - 1. The loop
        // polls up to 100 times, 50 ms apart, giving the other process about five seconds; if the
        // line never appears, the final read throws instead of returning.
        string log = Path.Combine(run, "explorer.txt");
        for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < time); i++) System.Threading.Thread.Sleep(50);
        return File.ReadAllLines(log)[time - 1];
    }

    [Fact]
    public void Extras_SoundtrackPlaysSavesAndShowsItsFolder_WallpapersBrowseSaveAndSet_CharactersBrowse()
    {
        string run = Play.NewRun();
        Play.Profile("Ann");
        s_MainMenu menu = Play.Menu();
        Play.Click(menu.buttonExtras);
        s_Extras extras = s_Extras.instance;
        Assert.True(extras.extrasPanel.gameObject.activeSelf);

        Play.Click(extras.extrasPanel.ostButton);
        s_Extras_OST ost = extras.extrasOST;
        // The second argument to Click is the number of frames run after it; playing another track
        // must stop the first.
        Play.Click(ost.tracks[0].transform.Find("buttonPlay"), 2);
        Assert.True(ost.tracks[0].track.isPlaying);
        Play.Click(ost.tracks[1].transform.Find("buttonPlay"), 2);
        Assert.False(ost.tracks[0].track.isPlaying);
        Play.Click(ost.tracks[1].transform.Find("buttonStop"), 2);
        Assert.False(ost.tracks[1].track.isPlaying);
        // Saving the third track (index 2) writes Track_3.ogg, so saved file names count from 1.
        Play.Click(ost.tracks[2].transform.Find("buttonSave"), 2);
        Assert.True(File.Exists(Folder("OST") + "/Track_3.ogg"));
        Play.Click(ost.buttonGotoFolder, 2);
        Assert.Equal(Folder("OST").Replace('/', '\\'), Opened(run, 1));
        // Escape closes only the OST screen; the extras panel stays open and the main menu still
        // ignores input.
        Play.Press(KeyCode.Escape, 60);
        Assert.False(ost.gameObject.activeSelf);
        Assert.True(extras.extrasPanel.gameObject.activeSelf);
        Assert.False(menu.updateInput);

        Play.Click(extras.extrasPanel.wallpapersButton);
        s_Extras_Wallpapers wallpapers = extras.extrasWallpapers;
        // The caption counts from 1: one Next from the first wallpaper reads 2/7, and only the
        // second renderer is shown.
        Play.Click(wallpapers.buttonNext, 60);
        Assert.Equal("2/7", wallpapers.indexCaption.text);
        Assert.True(wallpapers.wallpapersRends[1].gameObject.activeSelf);
        Assert.False(wallpapers.wallpapersRends[0].gameObject.activeSelf);
        Play.Click(wallpapers.buttonPrevious, 60);
        Assert.Equal("1/7", wallpapers.indexCaption.text);
        // Saving wallpaper index 0 writes Wallpaper_1.jpg.
        Play.Click(wallpapers.transform.Find("body/buttonSave"), 2);
        Assert.True(File.Exists(Folder("Wallpapers") + "/Wallpaper_1.jpg"));
        Play.Click(wallpapers.stretchedBox, 2);
        Play.Click(wallpapers.buttonSet, 2);
        // The second line of the user32 log holds "wallpaper " followed by the image path, and
        // that file must begin with "BM", the signature of a Windows bitmap.
        string bmp = File.ReadAllText(Path.Combine(run, "user32.txt")).Split('\n')[1].Substring("wallpaper ".Length);
        Assert.Equal("BM", File.ReadAllText(bmp).Substring(0, 2));
        RegistryKey desktop = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop");
        // With the stretched box ticked, Set writes WallpaperStyle 2 (stretch); unticking it and
        // setting again writes 0.
        Assert.Equal("2", desktop.GetValue("WallpaperStyle"));
        Play.Click(wallpapers.stretchedBox, 2);
        Play.Click(wallpapers.buttonSet, 2);
        Assert.Equal("0", Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop").GetValue("WallpaperStyle"));
        Play.Click(wallpapers.buttonGotoFolder, 2);
        Assert.Equal(Folder("Wallpapers").Replace('/', '\\'), Opened(run, 2));
        Play.Press(KeyCode.Escape, 60);

        Play.Click(extras.extrasPanel.charactersButton);
        s_Extras_characters characters = extras.extrasCharacters;
        // The first character is shown on opening, with its name taken from the texts.
        Assert.Equal("The Mayor", characters.namesCaptions[0].text);
        Assert.True(characters.characters[0].gameObject.activeSelf);
        Play.Click(characters.buttonNext, 60);
        Assert.Equal("2/4", characters.indexCaption.text);
        Assert.True(characters.characters[1].gameObject.activeSelf);
        Assert.False(characters.characters[0].gameObject.activeSelf);
        Play.Click(characters.buttonPrevious, 60);
        Assert.Equal("1/4", characters.indexCaption.text);
        Play.Press(KeyCode.Escape, 60);
        Assert.True(extras.extrasPanel.gameObject.activeSelf);
        // A second Escape closes the extras panel itself, and only then does the main menu take
        // input again.
        Play.Press(KeyCode.Escape, 60);
        Assert.False(extras.extrasPanel.gameObject.activeSelf);
        Assert.True(menu.updateInput);
        Assert.Empty(Engine.Exceptions);
    }
}
