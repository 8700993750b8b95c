/* Stand-in for the Hanwang signature pad SDK (HWSignPad.dll) that PrinoTro.HWApi.HWSignApi imports.
 * There is no pad here. The stand-in reports a pad connected (HWPAD_DEVICE=none: no pad) and, once
 * opened, plays back what a hand would do on it from the text file that HWPAD_SCRIPT names,
 * one event per line:
 *   P x y pressure     a pen sample in pad pixels (pressure 0: pen lifted)
 *   K confirm|clear|cancel   a key pressed on the pad
 *   F finger.pgm       a finger laid on the sensor: a binary greyscale PGM (P5, no comments),
 *                      its path relative to the script's folder unless absolute
 *   # ...              a comment
 * The fingerprint features are the image's ridge orientation and mean grey on a 16x16 grid.
 * Built by .ci/run: gcc -shared -fPIC -o libHWSignPad.so signpad.c -lm
 */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int DeviceType, productID, vendorID, DllVersion; } DEVICE_INFO;
typedef struct { int x, y, pressure; } TOUCH_INFO;
typedef void (*callBackDeviceStatusFunc)(int status);

enum { ERR_NODEVICE = -1, ERR_NOTOPEN = -2, ERR_SCRIPT = -3, ERR_NOFINGER = -4, ERR_BUFFER = -5, ERR_IMAGE = -6 };
enum { EV_NONE = 0, EV_PEN = 1, EV_KEY = 2, EV_FINGER = 3 };
#define GRID 16

static FILE *script;
static char folder[1024];
static int opened;
static callBackDeviceStatusFunc status_cb;
static unsigned char *finger;
static int finger_w, finger_h;

static int present(void)
{
    const char *d = getenv("HWPAD_DEVICE");
    return !(d && strcmp(d, "none") == 0);
}

int GetDeviceStatus(void) { return present() ? 0 : ERR_NODEVICE; }

int OpenDevice(void)
{
    if (!present()) return ERR_NODEVICE;
    if (opened) return 0;
    const char *path = getenv("HWPAD_SCRIPT");
    if (path && *path) {
        if (!(script = fopen(path, "r"))) return ERR_SCRIPT;
        snprintf(folder, sizeof folder, "%s", path);
        char *slash = strrchr(folder, '/');
        if (slash) slash[1] = 0; else folder[0] = 0;
    }
    opened = 1;
    return 0;
}

int CloseDevice(void)
{
    if (!opened) return ERR_NOTOPEN;
    if (script) fclose(script);
    script = NULL;
    free(finger);
    finger = NULL;
    opened = 0;
    return 0;
}

int RegisterDeviceStatusCallBack(callBackDeviceStatusFunc f)
{
    status_cb = f;
    if (f) f(GetDeviceStatus());
    return 0;
}

int UnregisterDeviceStatusCallBack(callBackDeviceStatusFunc f)
{
    if (status_cb == f) status_cb = NULL;
    return 0;
}

int GetDeviceInfo(DEVICE_INFO *info)
{
    if (!present()) return ERR_NODEVICE;
    if (!opened) return ERR_NOTOPEN;
    info->DeviceType = 1;        /* signature pad with fingerprint sensor */
    info->productID = 0x0101;
    info->vendorID = 0x0B57;
    info->DllVersion = 100;
    return 0;
}

static int load_pgm(const char *name)
{
    char path[2200];
    snprintf(path, sizeof path, "%s%s", name[0] == '/' ? "" : folder, name);
    FILE *f = fopen(path, "rb");
    int w, h, max;
    if (!f) return ERR_IMAGE;
    if (fscanf(f, "P5 %d %d %d", &w, &h, &max) != 3 || w <= 0 || h <= 0 || max != 255 || fgetc(f) == EOF) {
        fclose(f);
        return ERR_IMAGE;
    }
    unsigned char *px = malloc((size_t)w * h);
    size_t got = fread(px, 1, (size_t)w * h, f);
    fclose(f);
    if (got != (size_t)w * h) { free(px); return ERR_IMAGE; }
    free(finger);
    finger = px;
    finger_w = w;
    finger_h = h;
    return 0;
}

/* Next event of the playback: EV_NONE when nothing more happens, else the event's kind. */
int ReadPadEvent(TOUCH_INFO *info, int *key)
{
    char line[1200], word[1100];
    if (!present()) return ERR_NODEVICE;
    if (!opened) return ERR_NOTOPEN;
    while (script && fgets(line, sizeof line, script)) {
        if (sscanf(line, "P %d %d %d", &info->x, &info->y, &info->pressure) == 3) return EV_PEN;
        if (sscanf(line, "K %1099s", word) == 1) {
            *key = !strcmp(word, "confirm") ? 1 : !strcmp(word, "clear") ? 2 : !strcmp(word, "cancel") ? 3 : 0;
            if (*key) return EV_KEY;
        }
        if (sscanf(line, "F %1099s", word) == 1) {
            int r = load_pgm(word);
            return r ? r : EV_FINGER;
        }
    }
    return EV_NONE;
}

int GetFingerImage(unsigned char *buf, int size, int *width, int *height)
{
    if (!finger) return ERR_NOFINGER;
    if (size < finger_w * finger_h) return ERR_BUFFER;
    memcpy(buf, finger, (size_t)finger_w * finger_h);
    *width = finger_w;
    *height = finger_h;
    return 0;
}

/* Per grid cell: the ridge orientation (0..179 degrees, from the grey gradients) and the mean grey. */
int GetFingerFeatures(unsigned char *buf, int size, int *len)
{
    if (!finger) return ERR_NOFINGER;
    if (size < GRID * GRID * 2) return ERR_BUFFER;
    for (int cy = 0; cy < GRID; cy++)
        for (int cx = 0; cx < GRID; cx++) {
            int x0 = cx * finger_w / GRID, x1 = (cx + 1) * finger_w / GRID;
            int y0 = cy * finger_h / GRID, y1 = (cy + 1) * finger_h / GRID;
            double gxx = 0, gyy = 0, gxy = 0, sum = 0;
            int n = 0;
            for (int y = y0; y < y1; y++)
                for (int x = x0; x < x1; x++) {
                    const unsigned char *p = finger + (size_t)y * finger_w + x;
                    double gx = (x + 1 < finger_w ? p[1] : p[0]) - (x > 0 ? p[-1] : p[0]);
                    double gy = (y + 1 < finger_h ? p[finger_w] : p[0]) - (y > 0 ? p[-finger_w] : p[0]);
                    gxx += gx * gx; gyy += gy * gy; gxy += gx * gy;
                    sum += p[0];
                    n++;
                }
            double angle = 0.5 * atan2(2 * gxy, gxx - gyy) * 180 / M_PI + 90;
            buf[(cy * GRID + cx) * 2] = (unsigned char)((int)angle % 180);
            buf[(cy * GRID + cx) * 2 + 1] = (unsigned char)(n ? sum / n : 255);
        }
    *len = GRID * GRID * 2;
    return 0;
}

int GetErrorMessage(int code, char *buf, int size)
{
    const char *msg;
    switch (code) {
    case 0: msg = "成功"; break;
    case ERR_NODEVICE: msg = "未检测到签名设备"; break;
    case ERR_NOTOPEN: msg = "设备未打开"; break;
    case ERR_SCRIPT: msg = "无法读取笔迹回放文件"; break;
    case ERR_NOFINGER: msg = "未采集到指纹"; break;
    case ERR_BUFFER: msg = "缓冲区太小"; break;
    case ERR_IMAGE: msg = "指纹图像无效"; break;
    default: msg = "未知错误"; break;
    }
    snprintf(buf, size, "%s", msg);
    return 0;
}
