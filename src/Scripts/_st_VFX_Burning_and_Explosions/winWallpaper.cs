/*
 * Sets the Windows desktop wallpaper from an image URI and can read back the current wallpaper
 * path. SetWallPaper downloads the image, saves it as a BMP in the temp folder and writes the
 * style registry values. It then asks the shell to load the file through SystemParametersInfo, and
 * the style is written before that call so the refresh it triggers picks the style up.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using System.Runtime.InteropServices;


public class winWallpaper : MonoBehaviour
{

    const uint SPI_GETDESKWALLPAPER = 0x73;
    const int MAX_PATH = 260;

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern int SystemParametersInfo(uint uAction, int uParam, string lpvParam, int fuWinIni);

    private const int SPI_SETDESKWALLPAPER = 20;
    private const int SPIF_UPDATEINIFILE = 0x01;
    private const int SPIF_SENDWININICHANGE = 0x02;

    public void SetWallPaper(Uri uri, WallpaperStyle style)
    {
        System.IO.Stream s = new WebClient().OpenRead(uri.ToString());
        Image img = Image.FromStream(s);
        // The fixed file name means each call overwrites the previous download.
        string tempPath = Path.Combine(Path.GetTempPath(), "wallpaper.bmp");
        img.Save(tempPath, ImageFormat.Bmp);
        img.Dispose();
        s.Dispose();
        SetStyle(style);
        // SPIF_UPDATEINIFILE saves the setting to the user profile, and SPIF_SENDWININICHANGE
        // tells other windows about the change.
        SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, tempPath, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);      
    }

    private Texture2D LoadTextureFromPath(string path)
    {
        Debug.Log(path);
        // The 2×2 size is replaced by LoadImage, which resizes the texture to the decoded image.
        Texture2D Tex2D = new Texture2D(2, 2);
        Tex2D.LoadImage(File.ReadAllBytes(path));
        return Tex2D;
    }

    private string GetCurrentDesktopWallpaperPath()
    {
        RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop");

        byte[] data = key.GetValue("TranscodedImageCache") as byte[];

        // Skips the first 24 bytes of the cached value, decodes the rest as UTF-16 and trims
        // trailing null characters to get the path.
        return Encoding.Unicode.GetString(SliceByteArray(data, 24)).TrimEnd("\0".ToCharArray());
    }

    static byte[] SliceByteArray(byte[] input, int index)
    {
        byte[] output = new byte[input.Length - index];
        Array.Copy(input, index, output, 0, output.Length);
        return output;
    }

    private void SetStyle(WallpaperStyle style)
    {
        RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true);
        // Each style writes a WallpaperStyle and TileWallpaper string pair under the current
        // user's Desktop key. Tile is the only style that sets TileWallpaper to 1.
        if (style == WallpaperStyle.Default)
        {
            key.SetValue(@"WallpaperStyle", 10.ToString());
            key.SetValue(@"TileWallpaper", 0.ToString());
        }

        if (style == WallpaperStyle.Fit)
        {
            key.SetValue(@"WallpaperStyle", 6.ToString());
            key.SetValue(@"TileWallpaper", 0.ToString());
        }

        if (style == WallpaperStyle.Span)
        {
            key.SetValue(@"WallpaperStyle", 22.ToString());
            key.SetValue(@"TileWallpaper", 0.ToString());
        }

        if (style == WallpaperStyle.Stretch)
        {
            key.SetValue(@"WallpaperStyle", 2.ToString());
            key.SetValue(@"TileWallpaper", 0.ToString());
        }

        if (style == WallpaperStyle.Tile)
        {
            key.SetValue(@"WallpaperStyle", 0.ToString());
            key.SetValue(@"TileWallpaper", 1.ToString());
        }

        if (style == WallpaperStyle.Center)
        {
            key.SetValue(@"WallpaperStyle", 0.ToString());
            key.SetValue(@"TileWallpaper", 0.ToString());
        }
        key.Close();
    }
}
