/*
 * Stand-in for the native video plugin that FxPlayer.cs calls through [DllImport("FxPlayer")].
 * It reads a placeholder video's size and frame count (YUV4MPEG2 files), keeps players in a
 * table and decodes one frame per texture update call while playing. Segments: ChangeSegment
 * jumps at once; when a segment ends the queued one plays, else a random idle among
 * [floor, floor + n), else it loops when looping is on, or stops. Nothing is drawn: the current
 * texture is the one of the two registered ids that the last frame went to.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_PLAYERS 64
#define MAX_SEGMENTS 64

typedef struct { int start, end; } Segment;

typedef struct {
    int used, width, height, frames;
    int frame, next, playing, looping;
    unsigned int ids[2];
    int buffer;
    Segment segments[MAX_SEGMENTS];
    int segmentCount, segment, queued;
    int idleFloor, idleCount;
} Player;

static Player players[MAX_PLAYERS];

static Player *get(int p) {
    return p >= 0 && p < MAX_PLAYERS && players[p].used ? &players[p] : NULL;
}

/* Reads "YUV4MPEG2 W.. H.. ... C..\n" and counts the FRAME records that follow. */
static int readY4m(const char *file, int *width, int *height, int *frames) {
    FILE *f = fopen(file, "rb");
    char header[256];
    long frameBytes, dataBytes;
    int i = 0, c;
    if (!f) return 0;
    while (i < 255 && (c = fgetc(f)) != EOF && c != '\n') header[i++] = (char)c;
    header[i] = 0;
    if (strncmp(header, "YUV4MPEG2", 9) != 0) { fclose(f); return 0; }
    *width = *height = 0;
    frameBytes = -1;
    for (char *t = strtok(header + 9, " "); t; t = strtok(NULL, " ")) {
        if (t[0] == 'W') *width = atoi(t + 1);
        else if (t[0] == 'H') *height = atoi(t + 1);
        else if (t[0] == 'C' && strncmp(t + 1, "mono", 4) == 0) frameBytes = 0;
        else if (t[0] == 'C' && strncmp(t + 1, "444", 3) == 0) frameBytes = -3;
    }
    long pixels = (long)*width * *height;
    frameBytes = frameBytes == 0 ? pixels : frameBytes == -3 ? pixels * 3 : pixels + 2 * (((*width + 1) / 2) * ((*height + 1) / 2));
    long here = ftell(f);
    fseek(f, 0, SEEK_END);
    dataBytes = ftell(f) - here;
    fclose(f);
    *frames = (int)(dataBytes / (frameBytes + 6));
    return *width > 0 && *height > 0;
}

int CreateVideoPlayer(const char *storage, const char *path) {
    char file[4096];
    int w, h, n;
    snprintf(file, sizeof file, "%s/%s", storage, path);
    if (!readY4m(file, &w, &h, &n)) {
        fprintf(stderr, "FxPlayer: cannot open video %s\n", file);
        return -1;
    }
    for (int p = 0; p < MAX_PLAYERS; p++) {
        if (players[p].used) continue;
        memset(&players[p], 0, sizeof(Player));
        players[p].used = 1;
        players[p].width = w;
        players[p].height = h;
        players[p].frames = n;
        players[p].segment = players[p].queued = -1;
        return p;
    }
    return -1;
}

void OnDestroy(int p) { Player *pl = get(p); if (pl) pl->used = 0; }
int GetVideoWidth(int p) { Player *pl = get(p); return pl ? pl->width : 0; }
int GetVideoHeight(int p) { Player *pl = get(p); return pl ? pl->height : 0; }
int GetFrameNumber(int p) { Player *pl = get(p); return pl ? pl->frame : 0; }
void _Play(int p) { Player *pl = get(p); if (pl) pl->playing = 1; }
void _Pause(int p) { Player *pl = get(p); if (pl) pl->playing = 0; }
int _isPlaying(int p) { Player *pl = get(p); return pl ? pl->playing : 0; }
void SetLooping(int p, int looping) { Player *pl = get(p); if (pl) pl->looping = looping; }

void _Seek(int p, int frames) {
    Player *pl = get(p);
    if (pl) pl->frame = pl->next = frames < 0 ? 0 : frames >= pl->frames ? pl->frames - 1 : frames;
}

int SetTextureID(int p, unsigned int id, unsigned int id2) {
    Player *pl = get(p);
    if (!pl) return -1;
    pl->ids[0] = id;
    pl->ids[1] = id2;
    return 0;
}

int GetCurrentBuffer(int p) { Player *pl = get(p); return pl ? (int)pl->ids[pl->buffer] : 0; }

int CreateSegment(int p, int startFrame, int endFrame) {
    Player *pl = get(p);
    if (!pl || pl->segmentCount >= MAX_SEGMENTS) return -1;
    pl->segments[pl->segmentCount].start = startFrame;
    pl->segments[pl->segmentCount].end = endFrame;
    return pl->segmentCount++;
}

static void enter(Player *pl, int seg) {
    if (seg < 0 || seg >= pl->segmentCount) return;
    pl->segment = seg;
    pl->next = pl->segments[seg].start;
}

void ChangeSegment(int p, int seg) {
    Player *pl = get(p);
    if (!pl) return;
    pl->queued = -1;
    enter(pl, seg);
}

void PlaySegmentQueued(int p, int seg) {
    Player *pl = get(p);
    if (!pl) return;
    if (pl->segment < 0) enter(pl, seg);
    else pl->queued = seg;
}

void SetNumberOfIdles(int p, int floor, int numIdles) {
    Player *pl = get(p);
    if (!pl) return;
    pl->idleFloor = floor;
    pl->idleCount = numIdles;
}

/* Decodes the next frame into the back buffer and shows it. */
void SingleThreadUpdateTexture(int p) {
    Player *pl = get(p);
    if (!pl || !pl->playing) return;
    int last = pl->segment >= 0 ? pl->segments[pl->segment].end : pl->frames - 1;
    if (pl->next > last) {
        if (pl->segment >= 0 && pl->queued >= 0) {
            enter(pl, pl->queued);
            pl->queued = -1;
        } else if (pl->segment >= 0 && pl->idleCount > 0) {
            enter(pl, pl->idleFloor + rand() % pl->idleCount);
        } else if (pl->looping) {
            pl->next = pl->segment >= 0 ? pl->segments[pl->segment].start : 0;
        } else {
            pl->playing = 0;
            return;
        }
    }
    pl->frame = pl->next++;
    pl->buffer ^= 1;
}

static void renderEvent(int eventId) { SingleThreadUpdateTexture(eventId); }
void *GetRenderEventFunc(void) { return (void *)renderEvent; }
