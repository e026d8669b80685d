/*
 * Stand-in for inkprediction_win_pinvoke.dll, the Windows-only native ink-prediction library
 * that src/ calls through DllImport. stub.targets builds it with gcc into
 * libinkprediction_win_pinvoke.dll.so, the name .NET on Linux probes for; a Windows program
 * uses the real DLL instead. It predicts at constant velocity from the stroke's last two points.
 */
#include <stdint.h>
#include <stdlib.h>

typedef struct {
    int64_t timestamp; /* ms */
    float x, y, pressure, areaMajor, areaMinor;
} TouchPoint;

typedef struct {
    TouchPoint last[2]; /* the stroke's last two points, older first */
    int drawing;        /* 1 from began to ended, when the stroke holds at least one point */
    double duration;    /* ms */
} Predictor;

void *PInvokeOnLoad(void)
{
    return NULL;
}

void *TouchPointAllocatorNewPoint(void)
{
    return calloc(1, sizeof(TouchPoint));
}

int TouchPointAllocatorUpdatePoint(void *handle, int64_t timestamp, float x, float y,
                                   float pressure, float areaMajor, float areaMinor)
{
    TouchPoint *point = handle;
    if (point == NULL)
        return 0;
    point->timestamp = timestamp;
    point->x = x;
    point->y = y;
    point->pressure = pressure;
    point->areaMajor = areaMajor;
    point->areaMinor = areaMinor;
    return 1;
}

float TouchPointAllocatorGetPointX(void *handle)
{
    return ((TouchPoint *)handle)->x;
}

float TouchPointAllocatorGetPointY(void *handle)
{
    return ((TouchPoint *)handle)->y;
}

int TouchPointAllocatorDeletePoint(void *handle)
{
    if (handle == NULL)
        return 0;
    free(handle);
    return 1;
}

void *InkPredictorNativeCreate(void)
{
    Predictor *predictor = calloc(1, sizeof(Predictor));
    if (predictor != NULL)
        predictor->duration = 16;
    return predictor;
}

void InkPredictorNativeDestroy(void *handle)
{
    free(handle);
}

int InkPredictorOnInkBegan(void *handle, void *point)
{
    Predictor *predictor = handle;
    predictor->last[1] = *(TouchPoint *)point;
    predictor->drawing = 1;
    return 1;
}

unsigned int InkPredictorOnInkMoved(void *handle, void *point, float *output_buffer,
                                    unsigned int output_buffer_len)
{
    Predictor *predictor = handle;
    if (!predictor->drawing)
        return 0;
    predictor->last[0] = predictor->last[1];
    predictor->last[1] = *(TouchPoint *)point;

    const TouchPoint *p0 = &predictor->last[0], *p1 = &predictor->last[1];
    int64_t dt = p1->timestamp - p0->timestamp;
    if (dt <= 0 || predictor->duration <= 0)
        return 0;
    float dx = p1->x - p0->x, dy = p1->y - p0->y;
    unsigned int count = 0;
    for (int64_t k = 1; count < output_buffer_len / 2 && (double)(k * dt) <= predictor->duration; k++) {
        output_buffer[count * 2] = p1->x + dx * k;
        output_buffer[count * 2 + 1] = p1->y + dy * k;
        count++;
    }
    return count;
}

int InkPredictorOnInkEnded(void *handle, void *point)
{
    (void)point;
    ((Predictor *)handle)->drawing = 0;
    return 1;
}

void InkPredictorSetPredictDuration(void *handle, double duration_ms)
{
    ((Predictor *)handle)->duration = duration_ms;
}

double InkPredictorGetPredictDuration(void *handle)
{
    return ((Predictor *)handle)->duration;
}
