/* Stand-in for Windows' user32.dll/gdi32.dll on X11 (Xlib), mapped in by Mono's dllmap
 * (src/App.config). It holds only the functions that きふとりくん calls.
 * Handles are X window ids; a window's DC is the window itself.
 * Each calling thread has an X connection of its own. */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <string.h>
#include <sys/time.h>

typedef struct { int x, y; } POINT;
typedef struct { int left, top, right, bottom; } RECT;

#define WM_KEYDOWN 0x0100
#define WM_KEYUP 0x0101
#define WM_LBUTTONDOWN 0x0201
#define WM_LBUTTONUP 0x0202
#define VK_RETURN 0x0D
#define CLR_INVALID 0xFFFFFFFFu

static __thread Display *dpy;

static Display *display(void)
{
    if (!dpy)
        dpy = XOpenDisplay(NULL);
    return dpy;
}

/* the child of the root window that holds w */
static Window top_level(Display *d, Window w)
{
    Window root, parent, *children;
    unsigned int n;
    while (w && XQueryTree(d, w, &root, &parent, &children, &n)) {
        if (children)
            XFree(children);
        if (parent == root)
            return w;
        w = parent;
    }
    return 0;
}

/* the deepest viewable window at a screen point */
static Window window_at(Display *d, int x, int y)
{
    Window root = DefaultRootWindow(d), w = root, child;
    int cx, cy;
    while (XTranslateCoordinates(d, root, w, x, y, &cx, &cy, &child) && child)
        w = child;
    return w == root ? 0 : w;
}

Window GetForegroundWindow(void)
{
    Display *d = display();
    Window focus, root, child;
    int revert, rx, ry, wx, wy;
    unsigned int mask;
    if (!d)
        return 0;
    XGetInputFocus(d, &focus, &revert);
    if (focus != PointerRoot && focus != None)
        return top_level(d, focus);
    if (!XQueryPointer(d, DefaultRootWindow(d), &root, &child, &rx, &ry, &wx, &wy, &mask))
        return 0;
    return child;
}

int GetWindowText(Window w, char *text, int max)
{
    Display *d = display();
    XTextProperty prop;
    Atom type;
    int format, len = 0;
    unsigned long n, left;
    unsigned char *data = NULL;
    if (!d || !w || max <= 0)
        return 0;
    text[0] = 0;
    if (XGetWindowProperty(d, w, XInternAtom(d, "_NET_WM_NAME", False), 0, 1024, False,
                           XInternAtom(d, "UTF8_STRING", False), &type, &format, &n, &left, &data) == Success
        && data && n) {
        len = n < (unsigned long)max - 1 ? (int)n : max - 1;
        memcpy(text, data, len);
    } else if (XGetWMName(d, w, &prop) && prop.value) {
        len = prop.nitems < (unsigned long)max - 1 ? (int)prop.nitems : max - 1;
        memcpy(text, prop.value, len);
        XFree(prop.value);
    }
    if (data)
        XFree(data);
    text[len] = 0;
    return len;
}

Window GetWindowDC(Window w) { return w; }

int ReleaseDC(Window w, Window dc) { return 1; }

unsigned int GetPixel(Window dc, int x, int y)
{
    Display *d = display();
    XWindowAttributes a;
    XImage *img;
    unsigned long p;
    if (!d || !dc || !XGetWindowAttributes(d, dc, &a) || a.map_state != IsViewable
        || x < 0 || y < 0 || x >= a.width || y >= a.height)
        return CLR_INVALID;
    img = XGetImage(d, dc, x, y, 1, 1, AllPlanes, ZPixmap);
    if (!img)
        return CLR_INVALID;
    p = XGetPixel(img, 0, 0);
    XDestroyImage(img);
    return ((p >> 16) & 0xff) | (p & 0xff00) | ((p & 0xff) << 16);
}

static int translate(Window from, Window to, POINT *pt)
{
    Display *d = display();
    Window child;
    if (!d || !from || !to)
        return 0;
    return XTranslateCoordinates(d, from, to, pt->x, pt->y, &pt->x, &pt->y, &child);
}

int ClientToScreen(Window w, POINT *pt) { return display() && translate(w, DefaultRootWindow(dpy), pt); }

int ScreenToClient(Window w, POINT *pt) { return display() && translate(DefaultRootWindow(dpy), w, pt); }

int GetWindowRect(Window w, RECT *r)
{
    Display *d = display();
    XWindowAttributes a;
    POINT pt = { 0, 0 };
    if (!d || !w || !XGetWindowAttributes(d, w, &a) || !translate(w, DefaultRootWindow(d), &pt))
        return 0;
    r->left = pt.x;
    r->top = pt.y;
    r->right = pt.x + a.width;
    r->bottom = pt.y + a.height;
    return 1;
}

Window WindowFromPoint(POINT pt)
{
    Display *d = display();
    return d ? window_at(d, pt.x, pt.y) : 0;
}

static long post(Window w, int msg, long wp, long lp)
{
    Display *d = display();
    XEvent ev;
    POINT pt = { lp & 0xffff, (lp >> 16) & 0xffff };
    struct timeval tv;
    if (!d || !w)
        return 0;
    gettimeofday(&tv, NULL);
    memset(&ev, 0, sizeof ev);
    if (msg == WM_LBUTTONDOWN || msg == WM_LBUTTONUP) {
        ev.type = msg == WM_LBUTTONDOWN ? ButtonPress : ButtonRelease;
        ev.xbutton.display = d;
        ev.xbutton.window = w;
        ev.xbutton.root = DefaultRootWindow(d);
        ev.xbutton.time = (Time)(tv.tv_sec * 1000 + tv.tv_usec / 1000);
        ev.xbutton.x = pt.x;
        ev.xbutton.y = pt.y;
        translate(w, ev.xbutton.root, &pt);
        ev.xbutton.x_root = pt.x;
        ev.xbutton.y_root = pt.y;
        ev.xbutton.state = msg == WM_LBUTTONUP ? Button1Mask : 0;
        ev.xbutton.button = Button1;
        ev.xbutton.same_screen = True;
    } else if ((msg == WM_KEYDOWN || msg == WM_KEYUP) && wp == VK_RETURN) {
        ev.type = msg == WM_KEYDOWN ? KeyPress : KeyRelease;
        ev.xkey.display = d;
        ev.xkey.window = w;
        ev.xkey.root = DefaultRootWindow(d);
        ev.xkey.time = (Time)(tv.tv_sec * 1000 + tv.tv_usec / 1000);
        ev.xkey.keycode = XKeysymToKeycode(d, XK_Return);
        ev.xkey.same_screen = True;
    } else
        return 0;
    XSendEvent(d, w, False, 0, &ev);
    XFlush(d);
    return 1;
}

long SendMessage(Window w, int msg, long wp, long lp) { return post(w, msg, wp, lp); }

int PostMessage(Window w, int msg, long wp, long lp) { return post(w, msg, wp, lp) != 0; }

Window FindWindow(const char *cls, const char *title)
{
    Display *d = display();
    Window root, parent, *children, found = 0;
    unsigned int n, i;
    char name[256];
    XClassHint hint;
    if (!d || !XQueryTree(d, DefaultRootWindow(d), &root, &parent, &children, &n))
        return 0;
    for (i = n; i-- > 0 && !found;) {
        int ok = 1;
        if (cls) {
            ok = XGetClassHint(d, children[i], &hint);
            if (ok) {
                ok = strcmp(hint.res_class, cls) == 0;
                XFree(hint.res_name);
                XFree(hint.res_class);
            }
        }
        if (ok && title) {
            GetWindowText(children[i], name, sizeof name);
            ok = strcmp(name, title) == 0;
        }
        if (ok)
            found = children[i];
    }
    if (children)
        XFree(children);
    return found;
}

int SetForegroundWindow(Window w)
{
    Display *d = display();
    XWindowAttributes a;
    if (!d || !w || !XGetWindowAttributes(d, w, &a))
        return 0;
    XRaiseWindow(d, w);
    if (a.map_state == IsViewable)
        XSetInputFocus(d, w, RevertToParent, CurrentTime);
    XFlush(d);
    return 1;
}
