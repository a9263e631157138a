/* Stand-in for Windows' user32.dll: not Windows. The three calls that the game makes, doing plain work on the
 * host's one window and its desktop:
 *   FindWindow            gives a handle for the window titled as USER32_WINDOW says (the host's window), none else;
 *   SetWindowPos          keeps the position (and, unless SWP_NOSIZE, the size) given for that window;
 *   SystemParametersInfo  with SPI_SETDESKWALLPAPER keeps the wallpaper file it was given.
 * What it keeps is written to the file that USER32_STATE names, when set, so that a host or a test can read it:
 *   window <x> <y> <width> <height>
 *   wallpaper <file>
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WINDOW ((intptr_t)1)
#define SWP_NOSIZE 1
#define SPI_SETDESKWALLPAPER 20

static int x, y, width, height;
static char wallpaper[4096];

static void save(void)
{
    const char *path = getenv("USER32_STATE");
    FILE *f = path ? fopen(path, "w") : NULL;
    if (!f) return;
    fprintf(f, "window %d %d %d %d\nwallpaper %s\n", x, y, width, height, wallpaper);
    fclose(f);
}

intptr_t FindWindow(const char *className, const char *windowName)
{
    const char *title = getenv("USER32_WINDOW");
    return title && windowName && strcmp(title, windowName) == 0 ? WINDOW : 0;
}

int SetWindowPos(intptr_t window, int insertAfter, int newX, int newY, int cx, int cy, int flags)
{
    if (window != WINDOW) return 0;
    x = newX;
    y = newY;
    if (!(flags & SWP_NOSIZE)) { width = cx; height = cy; }
    save();
    return 1;
}

int SystemParametersInfo(unsigned action, int param, const char *value, int winIni)
{
    if (action != SPI_SETDESKWALLPAPER || !value) return 0;
    snprintf(wallpaper, sizeof wallpaper, "%s", value);
    save();
    return 1;
}
