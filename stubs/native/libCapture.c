/* Stands in for libCapture.dll, the camera SDK (capture with background replacement) that
 * VisualBackground imports in PickPicture.cs. There is no camera here: each instance makes a test
 * picture that changes from frame to frame (colour bars scrolling left behind a square, the "person",
 * moving right) at the width, height and format it was set to. With background replacement on and a
 * background picture loaded, the pixels outside the square show the picture instead.
 * RGBA output is one 32-bit word 0xAARRGGBB per pixel (bytes B,G,R,A), the layout VisualCourt reads as
 * Format32bppArgb. Built by .ci/run: gcc -shared -fPIC -O2 -o libCapture.so libCapture.c -lm -lpthread */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>
#include <time.h>
#define STB_IMAGE_IMPLEMENTATION
#include <stb/stb_image.h>

enum { SET_MGSEG_THREAD = 0x110303C1, SET_URL = 0x11030342, SET_BACKGROUND_PATH = 0x110303B1,
       SET_REPLACE_BG = 0x110303B2, SET_WIDTH = 0x11030351, SET_HEIGHT = 0x11030352,
       SET_FRAMERATE = 0x11030353, SET_FMT_NV12 = 0x11030375, SET_FMT_YUY2 = 0x11030376,
       TYPE_OPENCV = 0x1030042, MAX_INSTANCES = 16 };

typedef struct {
    int64_t id;
    int threads, width, height, fps, nv12, replace, opened, started;
    char url[512];
    unsigned char *bg, *frame; /* bg: RGB, bgw x bgh */
    int bgw, bgh, size;
    long n;
    double next;
} Capture;

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static Capture *table[MAX_INSTANCES];
static int64_t last_id;

static Capture *find(int64_t h)
{
    for (int i = 0; i < MAX_INSTANCES; i++)
        if (table[i] && table[i]->id == h) return table[i];
    return NULL;
}

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

static unsigned char clip(int v) { return v < 0 ? 0 : v > 255 ? 255 : v; }

/* BT.601, limited range */
static void rgb2yuv(const unsigned char *p, int *y, int *u, int *v)
{
    *y = clip(((66 * p[0] + 129 * p[1] + 25 * p[2] + 128) >> 8) + 16);
    *u = clip(((-38 * p[0] - 74 * p[1] + 112 * p[2] + 128) >> 8) + 128);
    *v = clip(((112 * p[0] - 94 * p[1] - 18 * p[2] + 128) >> 8) + 128);
}

static void pixel(Capture *c, int x, int y, unsigned char *rgb)
{
    static const unsigned char bars[8][3] = { {235, 235, 235}, {235, 235, 16}, {16, 235, 235}, {16, 235, 16},
                                              {235, 16, 235}, {235, 16, 16}, {16, 16, 235}, {16, 16, 16} };
    int s = (c->width < c->height ? c->width : c->height) / 3;
    int sx = c->width > s ? (int)(c->n * 8 % (c->width - s)) : 0, sy = (c->height - s) / 2;
    if (x >= sx && x < sx + s && y >= sy && y < sy + s) {
        rgb[0] = 224; rgb[1] = 172; rgb[2] = 105;
    } else if (c->replace && c->bg) {
        memcpy(rgb, c->bg + 3 * ((long)y * c->bgh / c->height * c->bgw + (long)x * c->bgw / c->width), 3);
    } else {
        memcpy(rgb, bars[(x + c->n * 4) % c->width * 8 / c->width], 3);
    }
}

static void draw(Capture *c)
{
    int w = c->width, h = c->height, y0, y1, u0, u1, v0, v1;
    unsigned char a[3], b[3], *uv = c->frame + w * h;
    for (int y = 0; y < h; y++)
        for (int x = 0; x < w; x += 2) {
            pixel(c, x, y, a);
            pixel(c, x + 1, y, b);
            rgb2yuv(a, &y0, &u0, &v0);
            rgb2yuv(b, &y1, &u1, &v1);
            if (c->nv12) {
                c->frame[y * w + x] = y0;
                c->frame[y * w + x + 1] = y1;
                if (y % 2 == 0) { uv[y / 2 * w + x] = u0; uv[y / 2 * w + x + 1] = v0; }
            } else {
                unsigned char *q = c->frame + (y * w + x) * 2;
                q[0] = y0; q[1] = (u0 + u1) / 2; q[2] = y1; q[3] = (v0 + v1) / 2;
            }
        }
}

int64_t CaptureCreateInstance(int type)
{
    int64_t id = 0;
    pthread_mutex_lock(&mu);
    for (int i = 0; type == TYPE_OPENCV && i < MAX_INSTANCES; i++)
        if (!table[i]) {
            Capture *c = calloc(1, sizeof *c);
            c->id = id = ++last_id;
            c->threads = 1; c->width = 640; c->height = 480; c->fps = 25;
            table[i] = c;
            break;
        }
    pthread_mutex_unlock(&mu);
    return id;
}

int CaptureSetOpt(int64_t h, int opt, void *value, int size)
{
    int res = 0, v = value && size >= 4 ? *(int *)value : -1;
    pthread_mutex_lock(&mu);
    Capture *c = find(h);
    if (c) switch (opt) {
    case SET_MGSEG_THREAD: if ((res = v >= 1)) c->threads = v; break;
    case SET_FRAMERATE: if ((res = v >= 1 && v <= 120)) c->fps = v; break;
    /* 0 keeps the camera's own size; YUY2 and NV12 need even sizes */
    case SET_WIDTH: if ((res = !c->opened && v >= 0 && v <= 4096 && v % 2 == 0) && v) c->width = v; break;
    case SET_HEIGHT: if ((res = !c->opened && v >= 0 && v <= 4096 && v % 2 == 0) && v) c->height = v; break;
    case SET_FMT_NV12: case SET_FMT_YUY2: res = !c->opened; if (res) c->nv12 = opt == SET_FMT_NV12; break;
    case SET_REPLACE_BG: if ((res = value && size >= 1)) c->replace = *(unsigned char *)value != 0; break;
    case SET_URL: if ((res = value && *(char *)value)) strncpy(c->url, value, sizeof c->url - 1); break;
    case SET_BACKGROUND_PATH: {
        int w, hh, n;
        unsigned char *bg = value ? stbi_load(value, &w, &hh, &n, 3) : NULL;
        if ((res = bg != NULL)) { stbi_image_free(c->bg); c->bg = bg; c->bgw = w; c->bgh = hh; }
        break;
    }
    }
    pthread_mutex_unlock(&mu);
    return res;
}

int CaptureOpen(int64_t h)
{
    pthread_mutex_lock(&mu);
    Capture *c = find(h);
    int res = c && !c->opened && c->url[0];
    if (res) {
        c->size = c->nv12 ? c->width * c->height * 3 / 2 : c->width * c->height * 2;
        c->frame = malloc(c->size);
        c->opened = 1;
    }
    pthread_mutex_unlock(&mu);
    return res;
}

int CaptureStart(int64_t h)
{
    pthread_mutex_lock(&mu);
    Capture *c = find(h);
    int res = c && c->opened && !c->started;
    if (res) { c->started = 1; c->next = now(); }
    pthread_mutex_unlock(&mu);
    return res;
}

/* The by-value bclMediaData after size is passed on the stack and not read. */
void *CaptureGetData(int64_t h, int *size)
{
    void *data = NULL;
    *size = 0;
    pthread_mutex_lock(&mu);
    Capture *c = find(h);
    double t = now();
    if (c && c->started && t >= c->next) {
        draw(c);
        c->n++;
        c->next = c->next + 1.0 / c->fps < t - 1 ? t : c->next + 1.0 / c->fps;
        data = c->frame;
        *size = c->size;
    }
    pthread_mutex_unlock(&mu);
    return data;
}

int CaptureStop(int64_t h)
{
    pthread_mutex_lock(&mu);
    Capture *c = find(h);
    int res = c && c->started;
    if (res) c->started = 0;
    pthread_mutex_unlock(&mu);
    return res;
}

int CaptureClose(int64_t h)
{
    pthread_mutex_lock(&mu);
    Capture *c = find(h);
    int res = c && c->opened && !c->started;
    if (res) { free(c->frame); c->frame = NULL; c->opened = 0; }
    pthread_mutex_unlock(&mu);
    return res;
}

int CaptureDestroyInstance(int64_t h)
{
    int res = 0;
    pthread_mutex_lock(&mu);
    for (int i = 0; i < MAX_INSTANCES; i++)
        if (table[i] && table[i]->id == h) {
            free(table[i]->frame);
            stbi_image_free(table[i]->bg);
            free(table[i]);
            table[i] = NULL;
            res = 1;
        }
    pthread_mutex_unlock(&mu);
    return res;
}

/* YUY2 (srcW x srcH) to 32-bit pixels 0xAARRGGBB (dstW x dstH), nearest-neighbour scaling. */
int SwsScaleYUY2toRGBA(int srcW, int srcH, const unsigned char *src, int dstW, int dstH, unsigned char *dst)
{
    if (srcW < 2 || srcH < 1 || dstW < 1 || dstH < 1 || !src || !dst) return 0;
    for (int y = 0; y < dstH; y++)
        for (int x = 0; x < dstW; x++) {
            int sx = (int)((long)x * srcW / dstW), sy = (int)((long)y * srcH / dstH);
            const unsigned char *p = src + ((long)sy * srcW + (sx & ~1)) * 2;
            int c = 298 * (p[sx & 1 ? 2 : 0] - 16), d = p[1] - 128, e = p[3] - 128;
            unsigned char *q = dst + ((long)y * dstW + x) * 4;
            q[0] = clip((c + 516 * d + 128) >> 8);
            q[1] = clip((c - 100 * d - 208 * e + 128) >> 8);
            q[2] = clip((c + 409 * e + 128) >> 8);
            q[3] = 255;
        }
    return 1;
}
