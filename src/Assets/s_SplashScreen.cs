/*
 * Shows a splash sequence of up to three logo images read from PNG files at startup, then switches
 * to a second logo. Start loads every logo and plays the first one. Each call to Next advances to
 * the following image. An absent file or the end of the array hands off to PlayCydatecLogo.
 */
using UnityEngine;

using System.IO;

public class s_SplashScreen : MonoBehaviour
{
    public static s_SplashScreen instance = null;

    public GameObject logoObj;
    public GameObject cydatecObj;

    public SpriteRenderer logoSprRend;
    public s_Logo sLogo;
    public s_CYDATEC_Logo sCydatec;

    Sprite[] logos = new Sprite[3];
    int stage = -1;

    void Start()
    {
        instance = this;
        
        Cursor.visible = false;

        LoadLogos();

        if (logos[0] != null)
        {
            stage = 0;
            logoSprRend.sprite = logos[0];
            logoObj.SetActive(true);
            sLogo.StartAnim();
        }
        else
        {
            PlayCydatecLogo();
        }
    }

    public void Next()
    {
        // A gap ends the sequence: with logo_0 and logo_2 present but logo_1 absent, stage 1 is
        // null, so PlayCydatecLogo runs and logo_2 is never shown.
        stage++;
        if(stage < logos.Length)
        {
            if(logos[stage] != null)
            {
                logoSprRend.sprite = logos[stage];
                sLogo.StartAnim();
            }
            else
            {
                PlayCydatecLogo();
            }
        }
        else
        {
            PlayCydatecLogo();
        }
    }

    void PlayCydatecLogo()
    {
        logoObj.SetActive(false);
        cydatecObj.SetActive(true);
        sCydatec.StartAnim(); 
    }

    void LoadLogos()
    {
        int len = logos.Length;
        for (int i = 0; i < len; i++)
        {
            LoadLogo(i);
        }
    }

    void LoadLogo(int iIndex)
    {
        string path = Application.dataPath + "/..//Logos/";
        string filePath = path + "logo_" + iIndex + ".png";

        if (File.Exists(filePath))
        {
            byte[] data = File.ReadAllBytes(filePath);
            // LoadImage replaces this placeholder size with the PNG's own dimensions, so w and h
            // below are the image's size.
            Texture2D tex = new Texture2D(2048, 1024, TextureFormat.ARGB32, false);
            tex.LoadImage(data);
            tex.name = Path.GetFileNameWithoutExtension(filePath);

            int w = tex.width;
            int h = tex.height;

            logos[iIndex] = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100f);
        }
    }
}
