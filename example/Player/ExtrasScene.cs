// The host's part of the main menu's extras: the extras panel and its soundtrack, wallpapers and characters
// panels, with their buttons wired to the handlers that their scripts offer.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds four panels in turn, reusing p for each Ui.Panel result, and stores each panel's
        /// script in a field of extras.
        /// </summary>
        static s_Extras Extras()
        {
            GameObject root = Ui.Root("Extras");
            s_Extras extras = root.AddComponent<s_Extras>();

            Panel p = Ui.Panel("ExtrasPanel", 6, 5);
            s_Extras_panel panel = extras.extrasPanel = p.root.AddComponent<s_Extras_panel>();
            // Each panel script gets the panel's alpha, body and shadow. The characters panel
            // below gets only body and shadow.
            panel.sAlpha = p.alpha; panel.objTr = p.body; panel.shadowRend = p.shadow;
            panel.titleCaption = Ui.Caption(p.body, "title", 0, 2);
            panel.ostButton = Ui.Button(p.body, "buttonOST", p.root, 0, 1, extras.Open_OST);
            panel.wallpapersButton = Ui.Button(p.body, "buttonWallpapers", p.root, 0, 0, extras.Open_Wallpapers);
            panel.charactersButton = Ui.Button(p.body, "buttonCharacters", p.root, 0, -1, extras.Open_Characters);

            p = Ui.Panel("ExtrasOST", 10, 8);
            s_Extras_OST ost = extras.extrasOST = p.root.AddComponent<s_Extras_OST>();
            ost.sAlpha = p.alpha; ost.objTr = p.body; ost.shadowRend = p.shadow;
            ost.titleCaption = Ui.Caption(p.body, "title", 0, 3.4f);
            // tracksCaptions is read before anything here fills it, so s_Extras_OST must already
            // hold that array. Its length sets how many track rows are built.
            ost.tracks = new s_Extras_track[ost.tracksCaptions.Length];
            for (int i = 0; i < ost.tracks.Length; i++)
            {
                // Rows step down 0.75 from 2.5: track 0 sits at 2.5 and track 3 at 0.25.
                GameObject go = Ui.Child(p.body, "track_" + i, 0, 2.5f - 0.75f * i);
                s_Extras_track track = ost.tracks[i] = go.AddComponent<s_Extras_track>();
                // Names count from 1, so track 0 saves as Track_1.ogg.
                track.saveName = "Track_" + (i + 1) + ".ogg";
                track.track = go.AddComponent<AudioSource>();
                // 44100 * 120 samples at 44100 Hz make a 120-second stereo clip. No sample data is
                // written here.
                track.track.clip = AudioClip.Create("Track_" + (i + 1), 44100 * 120, 2, 44100, false);
                ost.tracksCaptions[i] = Ui.Caption(go.transform, "caption", -3, 0);
                // The Play, Stop and Save buttons are not kept in fields. Their handlers are the
                // track's own methods.
                Ui.Button(go.transform, "buttonPlay", p.root, 0.5f, 0, track.Play, 1.2f, 0.5f);
                Ui.Button(go.transform, "buttonStop", p.root, 2, 0, track.Stop, 1.2f, 0.5f);
                Ui.Button(go.transform, "buttonSave", p.root, 3.5f, 0, track.SaveToFile, 1.2f, 0.5f);
            }
            ost.buttonGotoFolder = Ui.Button(p.body, "buttonFolder", p.root, 0, -3.5f, ost.OpenExtrasFolder);

            p = Ui.Panel("ExtrasWallpapers", 10, 8);
            s_Extras_Wallpapers wallpapers = extras.extrasWallpapers = p.root.AddComponent<s_Extras_Wallpapers>();
            wallpapers.sAlpha = p.alpha; wallpapers.objTr = p.body; wallpapers.shadowRend = p.shadow;
            wallpapers.winWallpaper = p.root.AddComponent<winWallpaper>();
            wallpapers.titleCaption = Ui.Caption(p.body, "title", 0, 3.4f);
            wallpapers.wallpapersRends = new SpriteRenderer[7];
            for (int i = 0; i < 7; i++)
            {
                wallpapers.wallpapersRends[i] = Ui.Image(p.body, "wallpaper_" + i, 0, 1);
                // The seven wallpaper images share one spot, and only the first starts visible.
                wallpapers.wallpapersRends[i].gameObject.SetActive(i == 0);
            }
            wallpapers.indexCaption = Ui.Caption(p.body, "index", 0, -1.2f);
            wallpapers.buttonPrevious = Ui.Button(p.body, "buttonPrevious", p.root, -3, -2.2f, wallpapers.PreviousWallpaper);
            wallpapers.buttonSet = Ui.Button(p.body, "buttonSet", p.root, 0, -2.2f, wallpapers.SetWallpaper);
            wallpapers.buttonNext = Ui.Button(p.body, "buttonNext", p.root, 3, -2.2f, wallpapers.NextWallpaper);
            Ui.Button(p.body, "buttonSave", p.root, -3, -3.2f, wallpapers.SaveToFile);
            // The stretch check box is identified by TCheckBoxName.Stretched and is given no
            // handler method.
            wallpapers.stretchedBox = Ui.CheckBox(p.body, "stretched", p.root, -1, -3.2f, TCheckBoxName.Stretched);
            wallpapers.stretchCaption = Ui.Caption(p.body, "stretch", 0.2f, -3.2f);
            wallpapers.buttonGotoFolder = Ui.Button(p.body, "buttonFolder", p.root, 3, -3.2f, wallpapers.OpenExtrasFolder);

            p = Ui.Panel("ExtrasCharacters", 10, 8);
            s_Extras_characters characters = extras.extrasCharacters = p.root.AddComponent<s_Extras_characters>();
            characters.objTr = p.body; characters.shadowRend = p.shadow;
            characters.titleCaption = Ui.Caption(p.body, "title", 0, 3.4f);
            // characters, namesCaptions and textsCaptions are written here but not created, so
            // each must already have at least four slots.
            for (int i = 0; i < 4; i++)
            {
                GameObject go = Ui.Child(p.body, "character_" + i);
                s_Extras_character character = characters.characters[i] = go.AddComponent<s_Extras_character>();
                // Each character holds a link back to its panel.
                character.extraCharacters = characters;
                Ui.Image(go.transform, "portrait", -2.5f, 0.5f);
                characters.namesCaptions[i] = character.nameCaption = Ui.Caption(go.transform, "name", 1.5f, 1.5f);
                characters.textsCaptions[i] = character.textCaption = Ui.Caption(go.transform, "text", 1.5f, 0.5f);
                character.sAlpha = go.AddComponent<s_Alpha>();
                // Every character starts hidden.
                go.SetActive(false);
            }
            characters.indexCaption = Ui.Caption(p.body, "index", 0, -2.2f);
            characters.buttonPrevious = Ui.Button(p.body, "buttonPrevious", p.root, -3, -3.2f, characters.PreviousCharacter);
            characters.buttonNext = Ui.Button(p.body, "buttonNext", p.root, 3, -3.2f, characters.NextCharacter);
            // The root is switched on only after all panels and buttons are wired.
            root.SetActive(true);
            return extras;
        }
    }
}
