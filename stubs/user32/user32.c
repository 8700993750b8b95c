/* Stand-in for the user32.dll calls of milefen.Court.Client.Office's WindowsHelper that the client needs under Mono on Linux:
 * GetForegroundWindow (the notes take an inserted line only while the client's window is in front) and
 * SetForegroundWindow (the notes then bring their window to the front), over Xlib on the X display.
 * Mono's WinForms gives each form a toplevel "whole" X window (a child of the root) holding the "client"
 * window that Form.Handle is. With no window manager (Xvfb) the X input focus is PointerRoot, where keys go
 * to the toplevel under the pointer: that toplevel is the foreground window, and its client window the handle.
 * WindowsHelper's other calls (MoveWindow, GetWindowRect, SetParent, GetWindowThreadProcessId) are left out and
 * still throw (EntryPointNotFoundException): WordControl's Mono paths rest on that, as the Word stand-in's window
 * is a control of the client itself (its process id would be the client's own, which WordControl would take for Word's and kill).
 * Built by .ci/run:  gcc -shared -fPIC -O2 -o stubs/user32/libuser32.so stubs/user32/user32.c -lX11 */
#include <pthread.h>
#include <stdint.h>
#include <X11/Xlib.h>

static Display *display;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER; /* one connection, callers on any thread */

static Display *open_display(void)
{
    if (!display) display = XOpenDisplay(NULL);
    return display;
}

/* The toplevel (child of the root) that holds the window, or 0 when the window is not there. */
static Window toplevel(Display *d, Window w)
{
    Window root, parent, *children;
    unsigned int n;
    while (XQueryTree(d, w, &root, &parent, &children, &n)) {
        if (children) XFree(children);
        if (parent == root || !parent) return parent ? w : 0;
        w = parent;
    }
    return 0;
}

static intptr_t foreground(void)
{
    Display *d = open_display();
    Window w, root, child, *children, top, handle;
    int revert, x, y, wx, wy;
    unsigned int n, mask;
    if (!d) return 0;
    XGetInputFocus(d, &w, &revert);
    if (w == PointerRoot) {
        XQueryPointer(d, DefaultRootWindow(d), &root, &child, &x, &y, &wx, &wy, &mask);
        w = child;
    }
    if (w == None || !(top = toplevel(d, w))) return 0;
    /* a Mono form's handle is its client window, the first child of the toplevel */
    if (!XQueryTree(d, top, &root, &child, &children, &n)) return 0;
    handle = n ? children[0] : top;
    if (children) XFree(children);
    return (intptr_t)handle;
}

static int set_foreground(intptr_t hWnd)
{
    Display *d = open_display();
    XWindowAttributes a;
    Window top;
    if (!d || !hWnd || !(top = toplevel(d, (Window)hWnd))) return 0;
    if (!XGetWindowAttributes(d, top, &a) || a.map_state != IsViewable) return 0;
    XRaiseWindow(d, top);
    XSetInputFocus(d, top, RevertToPointerRoot, CurrentTime);
    XSync(d, False);
    return 1;
}

/* A window that is gone gives 0 (as Windows' calls give), not an X error report. */
static int ignore(Display *d, XErrorEvent *e) { return 0; }

intptr_t GetForegroundWindow(void)
{
    pthread_mutex_lock(&lock);
    XErrorHandler old = XSetErrorHandler(ignore);
    intptr_t handle = foreground();
    XSetErrorHandler(old);
    pthread_mutex_unlock(&lock);
    return handle;
}

int SetForegroundWindow(intptr_t hWnd)
{
    pthread_mutex_lock(&lock);
    XErrorHandler old = XSetErrorHandler(ignore);
    int done = set_foreground(hWnd);
    XSetErrorHandler(old);
    pthread_mutex_unlock(&lock);
    return done;
}
