/*
 * Stand-in for garnotro64.dll, the native library of the controller that VelreRia calls
 * (001_VelreRia/src/GarnoTroTypes.cs). The device and its library cannot be had here: this
 * library keeps the controller in memory and answers from a plain field-description file named
 * by the environment variable GARNOTRO_FIELD (its format is told in field.txt beside this file).
 * The build of 001_VelreRia/VelreRia.csproj makes it into libgarnotro64.so with gcc; Mono loads
 * that file for DllImport("garnotro64.dll").
 */
#include <ctype.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

/* Result codes, as in TObbevoConstants */
#define GARNOTRO_OPOK 0
#define GARNOTRO_INIT_ALREADYDONE 10010
#define GARNOTRO_MEM_FAIL 10011
#define GARNOTRO_INIT_FAIL 10012
#define GARNOTRO_ADD_SRV_FAIL 10013
#define GARNOTRO_UNKNOW_SRV 10015
#define GARNOTRO_CLOSE_FAIL 10016
#define GARNOTRO_UNKNOW_MODE 10017
#define GARNOTRO_NOSIG 10018
#define GARNOTRO_INFOERR 10019
#define GARNOTRO_SRV_UNKNOW 10020
#define GARNOTRO_ZONE_UNKNOW 10021
#define GARNOTRO_CTRL_NOT_READY 10025
#define GARNOTRO_NOLINK 10026
#define GARNOTRO_TEST_FAIL 10027
#define GARNOTRO_LOG_OPEN_ERR 10028
#define GARNOTRO_LOG_CLOSE_ERR 10029

/* TObbevoSigType, TObbevoZoneState and TGarnoTroOperations values used here */
enum { dstResAlarm = 1, dstResTamper, dstResFail, dstSetAlarm, dstSetTamper, dstSetFail,
       dstModeChange = 0x0a, dstZoneSt = 0x0c, dstSecLevChg = 0x0e };
enum { dzsNormal = 1, dzsAlarm = 3, dzsTamper, dzsFail };
enum { dmoInsert = 1, dmoStandby = 3, dmoSetLivSic = 4 };

#define NAME_LEN 61    /* MAX_ZONA_NAME + 1 */
#define MAX_LINKS 128  /* MAX_SECT_AREA_LINKS */
#define MAX_ZONES 16   /* zones 0-15 */
#define MAX_ITEMS 16   /* areas, or sectors, of one server */
#define MAX_SCRIPT 64

/* The structures as .NET and Mono marshal them: sequential, natural alignment, 1-byte chars */
typedef struct {
    uint16_t ServerId, ZoneId, Mode, State;
    char Name[NAME_LEN];
    uint16_t PartNumber, BoardIndex, Line, Alarms, Tampers, Fails;
    uint8_t AlarmThreshold, SecLevel;
} TGarnoTroZoneStatus;
typedef struct {
    uint16_t SigType;
    TGarnoTroZoneStatus Zone;
    uint16_t Level, IoMsk, IoState, Cmd, Result;
    uint32_t DateTime;
} TGarnoTroSignal;
typedef struct {
    uint8_t Kind;
    uint16_t Num;
    char Name[NAME_LEN];
    uint16_t Links[MAX_LINKS];
} TGarnoTroAreaSectInfo;
typedef struct {
    uint16_t Zone;
    uint32_t Flags;
    uint16_t Sectors, Areas, SecLev, Boards;
    uint8_t Spare[8];
} TGarnoTroServerState;
typedef struct {
    uint32_t TxBytes, RxBytes, TxMsgs, RxOkMsgs, RxBadMsgs, Retrays, MaxTime, MinTime;
} TGarnoTroSocketStats;
typedef struct {
    uint16_t Link, ErOk, AcqDone;
    uint32_t SecLev;
    TGarnoTroSocketStats SocketStats;
    uint32_t MaxTime, MinTime;
} TGarnoTroServerStats;

_Static_assert(sizeof(TGarnoTroZoneStatus) == 84 && sizeof(TGarnoTroSignal) == 100 &&
               sizeof(TGarnoTroAreaSectInfo) == 322 && sizeof(TGarnoTroServerState) == 24 &&
               sizeof(TGarnoTroServerStats) == 52, "layout differs from the managed one");

/* A device of the field (found by its port) and a server added to the controller */
typedef struct { unsigned zone, type, level; } Script;
typedef struct {
    unsigned port, period;
    int nzones, nareas, nsects, nscript;
    TGarnoTroZoneStatus zones[MAX_ZONES];
    TGarnoTroAreaSectInfo areas[MAX_ITEMS], sects[MAX_ITEMS];
    Script script[MAX_SCRIPT];
} Device;
typedef struct {
    uint16_t id;
    char add[64];
    Device *dev;              /* NULL: nothing answers at that port */
    TGarnoTroServerStats stats;
    time_t last;              /* last round of zone-state signals */
} Server;

static int initDone;
static Device *devs;
static int ndevs;
static Server *srvs;
static int nsrvs;
static TGarnoTroSignal *queue;
static int nqueue, qcap;
static FILE *logFile;
/* The service calls from more than one thread: each call holds the lock, lg() releases it */
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Writes one line, "Function(arguments) = result", to the open log; returns the result */
static uint32_t lg(uint32_t res, const char *fmt, ...)
{
    if (logFile) {
        va_list ap;
        va_start(ap, fmt);
        vfprintf(logFile, fmt, ap);
        va_end(ap);
        fprintf(logFile, " = %u\n", res);
        fflush(logFile);
    }
    pthread_mutex_unlock(&lock);
    return res;
}

static const char *str(const char *s) { return s ? s : ""; }

static void copy_name(char *dst, const char *src)
{
    size_t n = strlen(src);
    while (n && isspace((unsigned char)src[n - 1])) n--;
    if (n > NAME_LEN - 1) n = NAME_LEN - 1;
    memset(dst, 0, NAME_LEN);
    memcpy(dst, src, n);
}

/* "0,1,2" -> links 0 1 2, the rest 0xFFFF; "-" gives no link */
static void copy_links(uint16_t *links, char *s)
{
    int i = 0;
    while (i < MAX_LINKS - 1 && isdigit((unsigned char)*s)) {
        links[i++] = (uint16_t)strtoul(s, &s, 10);
        if (*s == ',') s++;
    }
    while (i < MAX_LINKS) links[i++] = 0xFFFF;
}

static void free_all(void)
{
    free(devs); free(srvs); free(queue);
    devs = NULL; srvs = NULL; queue = NULL;
    ndevs = nsrvs = nqueue = qcap = 0;
    initDone = 0;
}

/* Reads the field file: each "server" line starts a device, the lines below it are its own */
static uint32_t load_field(void)
{
    const char *path = getenv("GARNOTRO_FIELD");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[512], kw[16], links[256];
    uint32_t res = GARNOTRO_OPOK;
    Device *d = NULL;
    if (!f) return GARNOTRO_INIT_FAIL;
    while (res == GARNOTRO_OPOK && fgets(line, sizeof line, f)) {
        unsigned a[7];
        int n = 0;
        char *c = strchr(line, '#');
        if (c) *c = 0;
        if (sscanf(line, "%15s", kw) != 1) continue;
        if (!strcmp(kw, "server") && sscanf(line, "%*s %u", &a[0]) == 1) {
            Device *nd = realloc(devs, (ndevs + 1) * sizeof *devs);
            if (!nd) { res = GARNOTRO_MEM_FAIL; break; }
            devs = nd;
            d = memset(&devs[ndevs++], 0, sizeof *d);
            d->port = a[0];
        } else if (!d) {
            res = GARNOTRO_INIT_FAIL;
        } else if (!strcmp(kw, "period") && sscanf(line, "%*s %u", &d->period) == 1) {
        } else if (!strcmp(kw, "zone") && d->nzones < MAX_ZONES &&
                   sscanf(line, "%*s %u %u %u %u %u %u %u %n", &a[0], &a[1], &a[2], &a[3], &a[4], &a[5], &a[6], &n) == 7 &&
                   n > 0 && a[0] < MAX_ZONES) {
            TGarnoTroZoneStatus *z = &d->zones[d->nzones++];
            z->ZoneId = a[0]; z->PartNumber = a[1]; z->BoardIndex = a[2]; z->Line = a[3];
            z->Mode = a[4]; z->State = a[5]; z->SecLevel = a[6];
            copy_name(z->Name, line + n);
        } else if ((!strcmp(kw, "area") || !strcmp(kw, "sector")) &&
                   (kw[0] == 'a' ? d->nareas : d->nsects) < MAX_ITEMS &&
                   sscanf(line, "%*s %u %u %255s %n", &a[0], &a[1], links, &n) == 3 && n > 0) {
            TGarnoTroAreaSectInfo *i = kw[0] == 'a' ? &d->areas[d->nareas++] : &d->sects[d->nsects++];
            i->Num = a[0]; i->Kind = a[1];
            copy_links(i->Links, links);
            copy_name(i->Name, line + n);
        } else if (!strcmp(kw, "signal") && d->nscript < MAX_SCRIPT &&
                   sscanf(line, "%*s %u %u %u", &a[0], &a[1], &a[2]) == 3) {
            Script s = { a[0], a[1], a[2] };
            d->script[d->nscript++] = s;
        } else {
            res = GARNOTRO_INIT_FAIL;
        }
    }
    fclose(f);
    return res;
}

static Server *find_srv(uint16_t id)
{
    for (int i = 0; i < nsrvs; i++)
        if (srvs[i].id == id) return &srvs[i];
    return NULL;
}

/* The server of that id (NULL if none) and the result code for it: not ready before init, else unknown id */
static Server *known_srv(uint16_t id, uint32_t *res)
{
    Server *s = initDone ? find_srv(id) : NULL;
    *res = !initDone ? GARNOTRO_CTRL_NOT_READY : s ? GARNOTRO_OPOK : GARNOTRO_UNKNOW_SRV;
    return s;
}

static TGarnoTroZoneStatus *find_zone(Device *d, unsigned id)
{
    for (int i = 0; i < d->nzones; i++)
        if (d->zones[i].ZoneId == id) return &d->zones[i];
    return NULL;
}

static TGarnoTroAreaSectInfo *find_item(TGarnoTroAreaSectInfo *items, int n, uint16_t num)
{
    for (int i = 0; i < n; i++)
        if (items[i].Num == num) return &items[i];
    return NULL;
}

/* The device behind an added server, or why there is none; counts one exchange with it */
static uint32_t device(uint16_t id, Server **ps)
{
    if (!initDone) return GARNOTRO_CTRL_NOT_READY;
    if (!(*ps = find_srv(id))) return GARNOTRO_SRV_UNKNOW;
    if (!(*ps)->dev) return GARNOTRO_NOLINK;
    (*ps)->stats.SocketStats.TxMsgs++;
    (*ps)->stats.SocketStats.RxOkMsgs++;
    return GARNOTRO_OPOK;
}

static void push(Server *s, TGarnoTroZoneStatus *z, unsigned type, unsigned level)
{
    if (nqueue == qcap) {
        int cap = qcap ? 2 * qcap : 64;
        TGarnoTroSignal *q = realloc(queue, cap * sizeof *q);
        if (!q) return;
        queue = q; qcap = cap;
    }
    TGarnoTroSignal *g = memset(&queue[nqueue++], 0, sizeof *g);
    g->SigType = type;
    g->Zone = *z;
    g->Zone.ServerId = s->id;
    g->Level = level;
    g->DateTime = (uint32_t)time(NULL);
}

/* A zone-state signal for each zone of the server's device */
static void zone_round(Server *s)
{
    for (int i = 0; i < s->dev->nzones; i++) push(s, &s->dev->zones[i], dstZoneSt, 0);
    s->last = time(NULL);
}

/* The scripted signals of the device: set/reset alarm, tamper and fail change the zone's state */
static void play_script(Server *s)
{
    for (int i = 0; i < s->dev->nscript; i++) {
        Script *c = &s->dev->script[i];
        TGarnoTroZoneStatus *z = find_zone(s->dev, c->zone);
        if (!z) continue;
        switch (c->type) {
        case dstResAlarm: case dstResTamper: case dstResFail: z->State = dzsNormal; break;
        case dstSetAlarm: z->State = dzsAlarm; z->Alarms++; break;
        case dstSetTamper: z->State = dzsTamper; z->Tampers++; break;
        case dstSetFail: z->State = dzsFail; z->Fails++; break;
        }
        push(s, z, c->type, c->level);
    }
}

static uint32_t add_server(uint16_t id, const char *add, uint16_t port)
{
    if (!initDone) return GARNOTRO_CTRL_NOT_READY;
    if (find_srv(id)) return GARNOTRO_ADD_SRV_FAIL;
    Server *ns = realloc(srvs, (nsrvs + 1) * sizeof *srvs);
    if (!ns) return GARNOTRO_MEM_FAIL;
    srvs = ns;
    Server *s = memset(&srvs[nsrvs++], 0, sizeof *s);
    s->id = id;
    snprintf(s->add, sizeof s->add, "%s", str(add));
    for (int i = 0; i < ndevs; i++)
        if (devs[i].port == port) s->dev = &devs[i];
    if (s->dev) {
        s->stats.Link = 1;
        s->stats.AcqDone = 1;
        zone_round(s);
        play_script(s);
    }
    return GARNOTRO_OPOK;
}

static uint32_t set_mode(uint16_t sid, uint16_t zid, unsigned mode)
{
    Server *s;
    uint32_t res = device(sid, &s);
    if (res) return res;
    TGarnoTroZoneStatus *z = find_zone(s->dev, zid);
    if (!z) return GARNOTRO_ZONE_UNKNOW;
    if (mode < dmoInsert || mode > dmoStandby) return GARNOTRO_UNKNOW_MODE;
    z->Mode = mode;
    push(s, z, dstModeChange, 0);
    return GARNOTRO_OPOK;
}

static uint32_t have_signals(void)
{
    if (!initDone) return GARNOTRO_CTRL_NOT_READY;
    for (int i = 0; i < nsrvs; i++)
        if (srvs[i].dev && srvs[i].dev->period && time(NULL) - srvs[i].last >= (time_t)srvs[i].dev->period)
            zone_round(&srvs[i]);
    return nqueue ? GARNOTRO_OPOK : GARNOTRO_NOSIG;
}

uint32_t GarnoTroInit(uint16_t Port, const char *MyNetName, const char *MyNetPsw)
{
    pthread_mutex_lock(&lock);
    uint32_t res = GARNOTRO_INIT_ALREADYDONE;
    if (!initDone) {
        res = load_field();
        if (res) free_all(); else initDone = 1;
    }
    return lg(res, "GarnoTroInit(Port=%u, MyNetName=%s, MyNetPsw=***)", Port, str(MyNetName));
}

uint32_t GarnoTroClose(void)
{
    pthread_mutex_lock(&lock);
    uint32_t res = initDone ? GARNOTRO_OPOK : GARNOTRO_CLOSE_FAIL;
    free_all();
    return lg(res, "GarnoTroClose()");
}

uint32_t GarnoTroAddServer(uint16_t Id, const char *Add, uint16_t Port, const char *Name, const char *Psw)
{
    pthread_mutex_lock(&lock);
    return lg(add_server(Id, Add, Port), "GarnoTroAddServer(Id=%u, Add=%s, Port=%u, Name=%s, Psw=***)", Id, str(Add), Port, str(Name));
}

uint32_t GarnoTroAddTcpServer(uint16_t Id, const char *Add, uint16_t Port, const char *Name, const char *Psw)
{
    pthread_mutex_lock(&lock);
    return lg(add_server(Id, Add, Port), "GarnoTroAddTcpServer(Id=%u, Add=%s, Port=%u, Name=%s, Psw=***)", Id, str(Add), Port, str(Name));
}

uint32_t GarnoTroDeleteServer(uint16_t Id)
{
    pthread_mutex_lock(&lock);
    uint32_t res;
    Server *s = known_srv(Id, &res);
    if (s) {
        int k = 0;
        for (int i = 0; i < nqueue; i++)   /* its signals not yet read go with it */
            if (queue[i].Zone.ServerId != Id) queue[k++] = queue[i];
        nqueue = k;
        memmove(s, s + 1, (srvs + --nsrvs - s) * sizeof *s);
    }
    return lg(res, "GarnoTroDeleteServer(Id=%u)", Id);
}

uint32_t GarnoTroHaveSignals(void)
{
    pthread_mutex_lock(&lock);
    return lg(have_signals(), "GarnoTroHaveSignals()");
}

uint32_t GarnoTroGetSignal(TGarnoTroSignal *Sig)
{
    pthread_mutex_lock(&lock);
    uint32_t res = have_signals();
    if (res) return lg(res, "GarnoTroGetSignal()");
    *Sig = queue[0];
    memmove(queue, queue + 1, --nqueue * sizeof *queue);
    return lg(res, "GarnoTroGetSignal() -> Srv=%u, Zone=%u, SigType=%u, Level=%u, Mode=%u, State=%u, SecLev=%u",
              Sig->Zone.ServerId, Sig->Zone.ZoneId, Sig->SigType, Sig->Level, Sig->Zone.Mode, Sig->Zone.State, Sig->Zone.SecLevel);
}

uint32_t GarnoTroGetZoneStatus(uint16_t ServerId, uint16_t ZoneIndex, TGarnoTroZoneStatus *Info)
{
    pthread_mutex_lock(&lock);
    Server *s;
    uint32_t res = device(ServerId, &s);
    TGarnoTroZoneStatus *z = res ? NULL : find_zone(s->dev, ZoneIndex);
    if (!res && !z) res = GARNOTRO_ZONE_UNKNOW;
    if (z) {
        *Info = *z;
        Info->ServerId = ServerId;
    }
    return lg(res, "GarnoTroGetZoneStatus(ServerId=%u, ZoneIndex=%u)", ServerId, ZoneIndex);
}

static uint32_t item_info(uint16_t sid, uint16_t num, int area, TGarnoTroAreaSectInfo *Info)
{
    Server *s;
    uint32_t res = device(sid, &s);
    if (res) return res;
    TGarnoTroAreaSectInfo *i = area ? find_item(s->dev->areas, s->dev->nareas, num)
                                    : find_item(s->dev->sects, s->dev->nsects, num);
    if (!i) return GARNOTRO_INFOERR;
    *Info = *i;
    return GARNOTRO_OPOK;
}

uint32_t GarnoTroGetAreaInfo(uint16_t ServerId, uint16_t Area, TGarnoTroAreaSectInfo *Info)
{
    pthread_mutex_lock(&lock);
    return lg(item_info(ServerId, Area, 1, Info), "GarnoTroGetAreaInfo(ServerId=%u, Area=%u)", ServerId, Area);
}

uint32_t GarnoTroGetSectInfo(uint16_t ServerId, uint16_t Sect, TGarnoTroAreaSectInfo *Info)
{
    pthread_mutex_lock(&lock);
    return lg(item_info(ServerId, Sect, 0, Info), "GarnoTroGetSectInfo(ServerId=%u, Sect=%u)", ServerId, Sect);
}

/* Flags: bit 0 controller initialized, bit 1 link, bit 2 server initialized, bit 3 ctrl link */
uint32_t GarnoTroGetServerState(uint16_t ServerId, TGarnoTroServerState *Info)
{
    pthread_mutex_lock(&lock);
    uint32_t res = GARNOTRO_CTRL_NOT_READY;
    Server *s = initDone ? find_srv(ServerId) : NULL;
    if (initDone) res = s ? GARNOTRO_OPOK : GARNOTRO_SRV_UNKNOW;
    if (s) {
        memset(Info, 0, sizeof *Info);
        Info->Flags = 0x01;
        Info->SecLev = 3;    /* high, medium, low */
        if (s->dev) {
            Device *d = s->dev;
            Info->Flags |= 0x0E;
            Info->Zone = d->nzones;
            Info->Sectors = d->nsects;
            Info->Areas = d->nareas;
            for (int i = 0; i < d->nzones; i++) {   /* boards: distinct board indexes */
                int j = 0;
                while (j < i && d->zones[j].BoardIndex != d->zones[i].BoardIndex) j++;
                if (j == i) Info->Boards++;
            }
        }
    }
    return lg(res, "GarnoTroGetServerState(ServerId=%u)", ServerId);
}

uint32_t GarnoTroGetServerStat(uint16_t ServerId, TGarnoTroServerStats *Stats)
{
    pthread_mutex_lock(&lock);
    uint32_t res;
    Server *s = known_srv(ServerId, &res);
    if (s) *Stats = s->stats;
    return lg(res, "GarnoTroGetServerStat(ServerId=%u)", ServerId);
}

/* The transmission counters restart; AcqDone keeps telling whether the data were acquired */
static void reset_stats(Server *s)
{
    uint16_t acq = s->stats.AcqDone;
    memset(&s->stats, 0, sizeof s->stats);
    s->stats.AcqDone = acq;
}

uint32_t GarnoTroResetStats(uint16_t ServerId)
{
    pthread_mutex_lock(&lock);
    uint32_t res;
    Server *s = known_srv(ServerId, &res);
    if (s) reset_stats(s);
    return lg(res, "GarnoTroResetStats(ServerId=%u)", ServerId);
}

uint32_t GarnoTroResetAllStats(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nsrvs; i++) reset_stats(&srvs[i]);
    return lg(initDone ? GARNOTRO_OPOK : GARNOTRO_CTRL_NOT_READY, "GarnoTroResetAllStats()");
}

/* GARNOTRO_NOLINK while a server has no device answering */
uint32_t GarnoTroGetLinksStatus(void)
{
    pthread_mutex_lock(&lock);
    uint32_t res = initDone ? GARNOTRO_OPOK : GARNOTRO_CTRL_NOT_READY;
    for (int i = 0; i < nsrvs; i++)
        if (!srvs[i].dev) res = GARNOTRO_NOLINK;
    return lg(res, "GarnoTroGetLinksStatus()");
}

/* Acquires every linked server again: a new round of zone-state signals */
uint32_t GarnoTroRefresh(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nsrvs; i++) {
        Server *s;
        if (!device(srvs[i].id, &s)) {
            s->stats.AcqDone = 1;
            zone_round(s);
        }
    }
    return lg(initDone ? GARNOTRO_OPOK : GARNOTRO_CTRL_NOT_READY, "GarnoTroRefresh()");
}

uint32_t GarnoTroTestServer(uint16_t ServerId)
{
    pthread_mutex_lock(&lock);
    uint32_t res;
    Server *s = known_srv(ServerId, &res);
    if (s) {
        s->stats.SocketStats.TxMsgs++;
        if (s->dev) s->stats.SocketStats.RxOkMsgs++;
        else { s->stats.SocketStats.Retrays++; res = GARNOTRO_TEST_FAIL; }
    }
    return lg(res, "GarnoTroTestServer(ServerId=%u)", ServerId);
}

/* Writes the address into IpAdd, no longer than the text the caller's buffer already holds */
uint32_t GarnoTroGetServerIpAdd(uint16_t ServerId, char *IpAdd)
{
    pthread_mutex_lock(&lock);
    uint32_t res;
    Server *s = known_srv(ServerId, &res);
    if (s && IpAdd) {
        size_t room = strlen(IpAdd), n = strlen(s->add);
        n = n < room ? n : room;
        memcpy(IpAdd, s->add, n);
        IpAdd[n] = 0;
    }
    return lg(res, "GarnoTroGetServerIpAdd(ServerId=%u) -> %s", ServerId, s ? s->add : "");
}

uint32_t GarnoTroSetZoneModality(uint16_t ServerId, uint16_t ZoneId, int Mode)
{
    pthread_mutex_lock(&lock);
    return lg(set_mode(ServerId, ZoneId, Mode), "GarnoTroSetZoneModality(ServerId=%u, ZoneId=%u, Mode=%d)", ServerId, ZoneId, Mode);
}

/* Insert, disable and stand-by set the zone's mode; dmoSetLivSic sets its security level (Par1) */
uint32_t GarnoTroOperation(uint16_t ServerId, uint16_t ZoneId, int Op, uint32_t Par1, uint32_t Par2)
{
    pthread_mutex_lock(&lock);
    uint32_t res;
    Server *s;
    TGarnoTroZoneStatus *z;
    if (Op >= dmoInsert && Op <= dmoStandby)
        res = set_mode(ServerId, ZoneId, Op);
    else if ((res = device(ServerId, &s)) != GARNOTRO_OPOK)
        ;
    else if (!(z = find_zone(s->dev, ZoneId)))
        res = GARNOTRO_ZONE_UNKNOW;
    else if (Op != dmoSetLivSic || Par1 < 1 || Par1 > 3)
        res = GARNOTRO_UNKNOW_MODE;
    else {
        z->SecLevel = Par1;
        push(s, z, dstSecLevChg, 0);
    }
    return lg(res, "GarnoTroOperation(ServerId=%u, ZoneId=%u, Op=%d, Par1=%u, Par2=%u)", ServerId, ZoneId, Op, Par1, Par2);
}

uint32_t GarnoTroOpenLog(const char *FileName)
{
    pthread_mutex_lock(&lock);
    if (logFile) fclose(logFile);
    logFile = FileName ? fopen(FileName, "a") : NULL;
    return lg(logFile ? GARNOTRO_OPOK : GARNOTRO_LOG_OPEN_ERR, "GarnoTroOpenLog(FileName=%s)", str(FileName));
}

uint32_t GarnoTroCloseLog(void)
{
    pthread_mutex_lock(&lock);
    FILE *f = logFile;
    if (f) {
        fprintf(f, "GarnoTroCloseLog() = %u\n", GARNOTRO_OPOK);
        fclose(f);
        logFile = NULL;
    }
    pthread_mutex_unlock(&lock);
    return f ? GARNOTRO_OPOK : GARNOTRO_LOG_CLOSE_ERR;
}
