/* Stand-in for GreatCut-S's native library ScalStaticLib.dll (the host program that drives the cutter, which
 * can't be had here): the entries the docker calls, with the same C ABI, computed from what they are handed.
 * It keeps a small table of cutters, records the extracted artwork and writes it to a plain-text project,
 * welds and contours it plainly, and computes registration marks from the document size.
 * Built by the test project with gcc as ScalStaticLib.dll. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* CorelDrawExtract.CDE_DRAWTEMPOBJ */
enum { START_OBJECT_PATHS = 1, PT_OK, START_PATH, END_PATH_CLOSE, END_PATH_OPEN, END_OBJECT_PATHS, END_OBJECTS };

typedef void (*DrawCallback)(void *plugin);

typedef struct { double x, y; int ctrl; } Pt;
typedef struct { Pt *pt; int n; int closed; int64_t flag; } Path;
typedef struct { Path *p; int n; } Paths;

typedef struct
{
    int64_t call;
    int cutter, model, units, orientation;
    double width, height;       /* points, as the page stands */
    int64_t pathFlag;
    int shapeStart;             /* the first path of the shape being made */
    char *rec;                  /* what was extracted, as plain text */
    size_t recLen;
    Paths extracted;            /* points, y down from the page top */
    Paths result;               /* pixels, y down from the page top */
    const char *resultName;
    int stage, pathIndex, pointIndex;
    DrawCallback callback;
} Lib;

static const char *kCutters[] = { "GCC Jaguar V", "GCC Expert II" };
static const char *kModels[][2] = { { "J5-61", "J5-101" }, { "E2-24" } };
static const int kModelCount[] = { 2, 1 };
static const int kCutterFlags[] = { 0x40000, 0 }; /* 0x40000: the cutter has a settings window */

static void Rec(Lib *l, const char *fmt, ...)
{
    char line[600];
    va_list args;
    va_start(args, fmt);
    vsnprintf(line, sizeof line, fmt, args);
    va_end(args);
    size_t n = strlen(line);
    l->rec = realloc(l->rec, l->recLen + n + 2);
    memcpy(l->rec + l->recLen, line, n);
    l->recLen += n;
    l->rec[l->recLen++] = '\n';
    l->rec[l->recLen] = 0;
}

static Path *NewPath(Paths *ps, int64_t flag)
{
    ps->p = realloc(ps->p, (ps->n + 1) * sizeof(Path));
    Path *p = &ps->p[ps->n++];
    memset(p, 0, sizeof *p);
    p->flag = flag;
    return p;
}

static void AddPt(Path *p, double x, double y, int ctrl)
{
    p->pt = realloc(p->pt, (p->n + 1) * sizeof(Pt));
    p->pt[p->n++] = (Pt){ x, y, ctrl };
}

static void ClearPaths(Paths *ps)
{
    for (int i = 0; i < ps->n; i++)
        free(ps->p[i].pt);
    free(ps->p);
    ps->p = NULL;
    ps->n = 0;
}

static void PrefsPath(Lib *l, char *path, size_t size)
{
    const char *tmp = getenv("TMPDIR");
    snprintf(path, size, "%s/ScalStaticLib_%lld.prefs", tmp ? tmp : "/tmp", (long long)l->call);
}

void KSSLLPRFRCC(Lib *l);

/* session */
void *KSSLCP(int64_t call, int64_t scal, void *hInstApp, void *hInstPlugin)
{
    Lib *l = calloc(1, sizeof(Lib));
    l->call = call;
    l->stage = 2;
    KSSLLPRFRCC(l); /* opens with the saved cutter and model */
    return l;
}
int64_t KSSLVVV(Lib *l) { return 1; }
int64_t KSSLVV(Lib *l) { return 0; }

/* cutters */
int64_t KSSLGTC(Lib *l) { return 2; }
int64_t KSSLGCCI(Lib *l) { return l->cutter; }
int64_t KSSLGTM(Lib *l) { return kModelCount[l->cutter]; }
int64_t KSSLGCMI(Lib *l) { return l->model; }

void KSSLSCNI(Lib *l, int64_t i, char *name)
{
    if (i >= 0 && i < 2)
        snprintf(name, 128, "%s", kCutters[i]);
}

void KSSLGMNI(Lib *l, int64_t i, char *name)
{
    if (i >= 0 && i < kModelCount[l->cutter])
        snprintf(name, 128, "%s", kModels[l->cutter][i]);
}

void KSSLSCCI(Lib *l, int32_t i)
{
    if (i >= 0 && i < 2 && i != l->cutter)
    {
        l->cutter = i;
        l->model = 0;
    }
}

void KSSLSCMI(Lib *l, int32_t i)
{
    if (i >= 0 && i < kModelCount[l->cutter])
        l->model = i;
}

void KSSLGCCAC(Lib *l, int32_t *cutterFlags, int32_t *modelFlags)
{
    *cutterFlags = kCutterFlags[l->cutter];
    *modelFlags = 0;
}

void KSSLLPRFWCC(Lib *l)
{
    char path[512];
    PrefsPath(l, path, sizeof path);
    FILE *f = fopen(path, "w");
    if (f)
    {
        fprintf(f, "%d %d\n", l->cutter, l->model);
        fclose(f);
    }
}

void KSSLLPRFRCC(Lib *l)
{
    char path[512];
    int cutter, model;
    PrefsPath(l, path, sizeof path);
    FILE *f = fopen(path, "r");
    if (f)
    {
        if (fscanf(f, "%d %d", &cutter, &model) == 2)
        {
            KSSLSCCI(l, cutter);
            KSSLSCMI(l, model);
        }
        fclose(f);
    }
}

/* the stand-in's cutters have no settings that an event could change, and it has no windows to open */
void KSSLLPRFRCCS(Lib *l, int32_t eventId, int32_t value) { }
void KSSLLMCW(Lib *l, void *parent) { }
void KSSLLCSW(Lib *l, void *parent) { }
void KSSLSDU(Lib *l, int32_t units) { l->units = units; }

/* hand-over */
int32_t KSSLS2S(Lib *l, const char *svgPath, int32_t target)
{
    FILE *f = fopen(svgPath, "r");
    if (f)
        fclose(f);
    return f != NULL;
}

/* GreatCut-S would open the project in its window; the stand-in has none */
void KSSLLSPL(Lib *l, const char *projectPath) { }

void KSSLWPF(Lib *l, const char *path, int64_t flags)
{
    FILE *f = fopen(path, "w");
    if (!f)
        return;
    fprintf(f, "GreatCut-S project\nflags%s%s\n", (flags & 1) ? " direct-cut" : "", (flags & 2) ? " reg-marks" : "");
    if (l->rec)
        fputs(l->rec, f);
    fclose(f);
}

void KSSLLSDRWTOCLL(Lib *l, DrawCallback callback) { l->callback = callback; }

/* extraction: points, y down from the page top */
void KSSLBPE(Lib *l)
{
    ClearPaths(&l->extracted);
    free(l->rec);
    l->rec = NULL;
    l->recLen = 0;
    l->width = l->height = 0;
    Rec(l, "begin");
}

void KSSLSDO(Lib *l, int32_t orientation)
{
    l->orientation = orientation;
    Rec(l, "orientation %d", orientation);
}
void KSSLSDN(Lib *l, const char *name) { Rec(l, "document %s", name); }

int32_t KSSLSDS(Lib *l, double w, double h)
{
    if (!(w > 0 && h > 0))
        return 0;
    /* orientation 0 (landscape) hands the size over turned */
    l->width = l->orientation == 0 ? h : w;
    l->height = l->orientation == 0 ? w : h;
    Rec(l, "size %g %g", w, h);
    return 1;
}

void KSSLBGR(Lib *l, const char *name) { Rec(l, "group %s", name); }
void KSSLEGR(Lib *l) { Rec(l, "end group"); }
void KSSLMPBCP(Lib *l) { Rec(l, "compound path"); }
void KSSLMPECP(Lib *l) { Rec(l, "end compound path"); }

void KSSLMPB(Lib *l, int64_t flag, void *reserved)
{
    l->pathFlag = flag;
    l->shapeStart = l->extracted.n;
    Rec(l, (flag & 1) ? "path reg-mark" : "path");
}

/* a format without values for "none": the colour's values are left unread */
void KSSLSFRC(Lib *l, int32_t has, double r, double g, double b) { Rec(l, has ? "fill rgb %g %g %g" : "fill none", r, g, b); }
void KSSLSFCC(Lib *l, int32_t has, double c, double m, double y, double k) { Rec(l, has ? "fill cmyk %g %g %g %g" : "fill none", c, m, y, k); }
void KSSLSSRC(Lib *l, int32_t has, double r, double g, double b) { Rec(l, has ? "stroke rgb %g %g %g" : "stroke none", r, g, b); }
void KSSLSSMC(Lib *l, int32_t has, double c, double m, double y, double k) { Rec(l, has ? "stroke cmyk %g %g %g %g" : "stroke none", c, m, y, k); }
void KSSLSLN(Lib *l, const char *name) { Rec(l, "name %s", name); }

void KSSLMPV(Lib *l, double x, double y)
{
    AddPt(NewPath(&l->extracted, l->pathFlag), x, y, 0);
    Rec(l, "move %g %g", x, y);
}

void KSSLMPL(Lib *l, double x, double y)
{
    if (l->extracted.n == 0)
        return;
    AddPt(&l->extracted.p[l->extracted.n - 1], x, y, 0);
    Rec(l, "line %g %g", x, y);
}

void KSSLMPZ(Lib *l, double x1, double y1, double x2, double y2, double x, double y)
{
    if (l->extracted.n == 0)
        return;
    Path *p = &l->extracted.p[l->extracted.n - 1];
    AddPt(p, x1, y1, 1);
    AddPt(p, x2, y2, 1);
    AddPt(p, x, y, 0);
    Rec(l, "curve %g %g %g %g %g %g", x1, y1, x2, y2, x, y);
}

void KSSLMPE(Lib *l, int32_t closed, int64_t flag)
{
    for (int i = l->shapeStart; i < l->extracted.n; i++)
        l->extracted.p[i].closed = closed;
    Rec(l, closed ? "end path closed" : "end path open");
}

void KSSLMIGFF(Lib *l, double x, double y, double w, double h, const char *png)
{
    Rec(l, "image %g %g %g %g %s", x, y, w, h, png);
}

/* every path is ended by KSSLMPE, so nothing is left open */
void KSSLMPA(Lib *l) { }
void KSSLEPE(Lib *l) { Rec(l, "end"); }

/* weld and contour: one result object, in pixels */
void KSSLLWLD(Lib *l)
{
    ClearPaths(&l->result);
    l->resultName = "Weld";
    for (int i = 0; i < l->extracted.n; i++)
    {
        Path *src = &l->extracted.p[i];
        if (src->flag & 1)
            continue;
        Path *p = NewPath(&l->result, 0);
        for (int j = 0; j < src->n; j++)
            AddPt(p, src->pt[j].x * 96 / 72, src->pt[j].y * 96 / 72, src->pt[j].ctrl);
        p->closed = src->closed;
    }
}

void KSSLLSHLYW(Lib *l, void *parent)
{
    ClearPaths(&l->result);
    l->resultName = "Contour";
    for (int i = 0; i < l->extracted.n; i++)
    {
        Path *src = &l->extracted.p[i];
        double x1 = src->pt[0].x, y1 = src->pt[0].y, x2 = x1, y2 = y1;
        for (int j = 1; j < src->n; j++)
        {
            if (src->pt[j].x < x1) x1 = src->pt[j].x;
            if (src->pt[j].x > x2) x2 = src->pt[j].x;
            if (src->pt[j].y < y1) y1 = src->pt[j].y;
            if (src->pt[j].y > y2) y2 = src->pt[j].y;
        }
        /* grown by 1/8 in: 9 points; then to pixels */
        x1 = (x1 - 9) * 96 / 72;
        y1 = (y1 - 9) * 96 / 72;
        x2 = (x2 + 9) * 96 / 72;
        y2 = (y2 + 9) * 96 / 72;
        Path *p = NewPath(&l->result, 0);
        AddPt(p, x1, y1, 0);
        AddPt(p, x2, y1, 0);
        AddPt(p, x2, y2, 0);
        AddPt(p, x1, y2, 0);
        p->closed = 1;
    }
    if (l->callback)
        l->callback(l);
}

int64_t KSSLLDRWTOSD(Lib *l, int64_t layerFlags)
{
    l->stage = 0;
    return l->result.n > 0 ? 1 : 0;
}

int64_t KSSLLDRWTOGP(Lib *l, double *x, double *y, int64_t *flag)
{
    *flag = 0;
    if (l->stage == 0 && l->result.n > 0)
    {
        l->stage = 1;
        l->pathIndex = l->pointIndex = 0;
        return START_OBJECT_PATHS;
    }
    if (l->stage != 1)
    {
        l->stage = 2;
        return END_OBJECTS;
    }
    if (l->pathIndex == l->result.n)
    {
        l->stage = 2;
        return END_OBJECT_PATHS;
    }
    Path *p = &l->result.p[l->pathIndex];
    if (l->pointIndex < p->n)
    {
        Pt *q = &p->pt[l->pointIndex++];
        *x = q->x;
        *y = q->y;
        *flag = q->ctrl ? 2 : 0;
        return l->pointIndex == 1 ? START_PATH : PT_OK;
    }
    l->pathIndex++;
    l->pointIndex = 0;
    return p->closed ? END_PATH_CLOSE : END_PATH_OPEN;
}

void KSSLLDRWTOGN(Lib *l, char *name) { snprintf(name, 128, "%s", l->resultName ? l->resultName : ""); }

/* registration marks, pixels, y down from the page top: a closed 1/4 in square 1/2 in in from each corner
 * (kind 0 TL, 1 TR, 2 BL, 3 BR), and segment marks for each full 24 in along the top (kind 4) and left (kind 5) */
static int64_t MarkCount(Lib *l, int kind)
{
    if (!(l->width > 0 && l->height > 0))
        return 0;
    return kind == 4 ? (int64_t)(l->width / 72 / 24) : kind == 5 ? (int64_t)(l->height / 72 / 24) : 1;
}

/* a square's centre: 1/2 in (48 px) in, plus half of 1/4 in (12 px) */
static int MarkCentre(Lib *l, int kind, int64_t seg, double *cx, double *cy)
{
    int64_t count = MarkCount(l, kind);
    int right = kind < 4 && (kind & 1), bottom = kind < 4 && (kind & 2);
    if (seg < 0 || seg >= count)
        return 0;
    *cx = kind == 4 ? l->width * 96 / 72 * (seg + 1) / (count + 1) : right ? l->width * 96 / 72 - 60 : 60;
    *cy = kind == 5 ? l->height * 96 / 72 * (seg + 1) / (count + 1) : bottom ? l->height * 96 / 72 - 60 : 60;
    return 1;
}

static int64_t MarkParts(Lib *l, int kind, int64_t seg)
{
    double cx, cy;
    return MarkCentre(l, kind, seg, &cx, &cy);
}

static int64_t MarkPoints(Lib *l, int kind, int64_t seg, int64_t part, int32_t *closed)
{
    if (part != 0 || !MarkParts(l, kind, seg))
        return 0;
    *closed = 1;
    return 4;
}

static int64_t MarkPoint(Lib *l, int kind, int64_t seg, int64_t part, int64_t index, double *x, double *y)
{
    double cx, cy;
    if (part == 0 && index >= 0 && index < 4 && MarkCentre(l, kind, seg, &cx, &cy))
    {
        *x = cx + ((index == 1 || index == 2) ? 12 : -12);
        *y = cy + (index >= 2 ? 12 : -12);
    }
    return 0; /* a corner point, not a curve control point */
}

int32_t KSSLGRMS(Lib *l, double *lineWidthMm, double *x, double *y)
{
    if (!MarkParts(l, 0, 0))
        return 0;
    *lineWidthMm = 0.5;
    *x = *y = 48;
    return 1;
}

int64_t KSSLGRMTLTH(Lib *l) { return MarkParts(l, 0, 0); }
int64_t KSSLGRMTRTH(Lib *l) { return MarkParts(l, 1, 0); }
int64_t KSSLGRMBLTH(Lib *l) { return MarkParts(l, 2, 0); }
int64_t KSSLGRMBRTH(Lib *l) { return MarkParts(l, 3, 0); }
int64_t KSSLGRMTLMP(Lib *l, double *x, double *y) { return MarkCentre(l, 0, 0, x, y); }
int64_t KSSLGRMTRMP(Lib *l, double *x, double *y) { return MarkCentre(l, 1, 0, x, y); }
int64_t KSSLGRMBLMP(Lib *l, double *x, double *y) { return MarkCentre(l, 2, 0, x, y); }
int64_t KSSLGRMBRMP(Lib *l, double *x, double *y) { return MarkCentre(l, 3, 0, x, y); }
int64_t KSSLGRMTLTT(Lib *l, int64_t part, int32_t *closed) { return MarkPoints(l, 0, 0, part, closed); }
int64_t KSSLGRMTRTT(Lib *l, int64_t part, int32_t *closed) { return MarkPoints(l, 1, 0, part, closed); }
int64_t KSSLGRMBLTT(Lib *l, int64_t part, int32_t *closed) { return MarkPoints(l, 2, 0, part, closed); }
int64_t KSSLGRMBRTT(Lib *l, int64_t part, int32_t *closed) { return MarkPoints(l, 3, 0, part, closed); }
int64_t KSSLGRGTLP(Lib *l, int64_t part, int64_t i, double *x, double *y) { return MarkPoint(l, 0, 0, part, i, x, y); }
int64_t KSSLGRMTRP(Lib *l, int64_t part, int64_t i, double *x, double *y) { return MarkPoint(l, 1, 0, part, i, x, y); }
int64_t KSSLGRMBLP(Lib *l, int64_t part, int64_t i, double *x, double *y) { return MarkPoint(l, 2, 0, part, i, x, y); }
int64_t KSSLGRMBRP(Lib *l, int64_t part, int64_t i, double *x, double *y) { return MarkPoint(l, 3, 0, part, i, x, y); }

int64_t KSSLGRMSGXT(Lib *l) { return MarkCount(l, 4); }
int64_t KSSLGRMSGYT(Lib *l) { return MarkCount(l, 5); }
int64_t KSSLGRMSGXTH(Lib *l, int64_t seg) { return MarkParts(l, 4, seg); }
int64_t KSSLGRMSGYTH(Lib *l, int64_t seg) { return MarkParts(l, 5, seg); }
int64_t KSSLGRMXSMP(Lib *l, int64_t seg, double *x, double *y) { return MarkCentre(l, 4, seg, x, y); }
int64_t KSSLGRMYSMP(Lib *l, int64_t seg, double *x, double *y) { return MarkCentre(l, 5, seg, x, y); }
int64_t KSSLGRMSGXTT(Lib *l, int64_t seg, int64_t part, int32_t *closed) { return MarkPoints(l, 4, seg, part, closed); }
int64_t KSSLGRMSGYTT(Lib *l, int64_t seg, int64_t part, int32_t *closed) { return MarkPoints(l, 5, seg, part, closed); }
int64_t KSSLGRMSGXP(Lib *l, int64_t seg, int64_t part, int64_t i, double *x, double *y) { return MarkPoint(l, 4, seg, part, i, x, y); }
int64_t KSSLGRMSGYP(Lib *l, int64_t seg, int64_t part, int64_t i, double *x, double *y) { return MarkPoint(l, 5, seg, part, i, x, y); }
