/*
 * Stand-in for winmm.dll's mciSendString, with no sound device.
 * Built as libwinmm.so, which Mono loads for [DllImport("winmm.dll")].
 * It handles only the MCI command strings that MeldaNorRecorder and MeldaNorPlayer send:
 * - the "capture" alias is a microphone that hears the data chunk of the WAV file named by the
 *   environment variable MCI_STANDIN_INPUT (silence past its end, or when the variable is unset);
 *   "save capture FILE" writes as much of it as the recorded time holds, in the set format.
 * - the "audiofile" alias is a speaker that prints one line on stderr naming the file it plays.
 * Returns 0 when done, STANDIN_UNKNOWN_COMMAND or STANDIN_FILE_ERROR otherwise.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define STANDIN_UNKNOWN_COMMAND 1
#define STANDIN_FILE_ERROR 2

static int capture_bits = 16, capture_channels = 1, capture_align = 2;
static int capture_rate = 8000, capture_byte_rate = 16000;
static double record_start, recorded_seconds;
static char audiofile[4096];

static double now_seconds(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static unsigned long get_le(const unsigned char *p, int n)
{
    unsigned long v = 0;
    while (n-- > 0) v = (v << 8) | p[n];
    return v;
}

static void put_le(FILE *f, unsigned long v, int n)
{
    while (n-- > 0)
    {
        fputc((int)(v & 0xff), f);
        v >>= 8;
    }
}

/* Opens a WAV file and leaves it at the start of its data chunk; gives the data size and byte rate. */
static FILE *open_wav_data(const char *path, unsigned long *data_size, unsigned long *byte_rate)
{
    unsigned char head[12], chunk[8], fmt[16];
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    *byte_rate = 0;
    if (fread(head, 1, 12, f) == 12 && !memcmp(head, "RIFF", 4) && !memcmp(head + 8, "WAVE", 4))
    {
        while (fread(chunk, 1, 8, f) == 8)
        {
            unsigned long size = get_le(chunk + 4, 4);
            if (!memcmp(chunk, "data", 4))
            {
                *data_size = size;
                return f;
            }
            if (!memcmp(chunk, "fmt ", 4) && size >= 16)
            {
                if (fread(fmt, 1, 16, f) != 16) break;
                *byte_rate = get_le(fmt + 8, 4);
                size -= 16;
            }
            if (fseek(f, (long)(size + (size & 1)), SEEK_CUR) != 0) break;
        }
    }
    fclose(f);
    return NULL;
}

static int save_capture(const char *path)
{
    unsigned long bytes = (unsigned long)(recorded_seconds * capture_byte_rate) / capture_align * capture_align;
    unsigned long input_size = 0, input_rate, i;
    const char *input_path = getenv("MCI_STANDIN_INPUT");
    FILE *input = input_path ? open_wav_data(input_path, &input_size, &input_rate) : NULL;
    FILE *f = fopen(path, "wb");
    if (!f)
    {
        if (input) fclose(input);
        return STANDIN_FILE_ERROR;
    }
    fwrite("RIFF", 1, 4, f);
    put_le(f, 36 + bytes + (bytes & 1), 4);
    fwrite("WAVEfmt ", 1, 8, f);
    put_le(f, 16, 4);
    put_le(f, 1, 2);
    put_le(f, capture_channels, 2);
    put_le(f, capture_rate, 4);
    put_le(f, capture_byte_rate, 4);
    put_le(f, capture_align, 2);
    put_le(f, capture_bits, 2);
    fwrite("data", 1, 4, f);
    put_le(f, bytes, 4);
    for (i = 0; i < bytes; i++)
    {
        int c = (input && i < input_size) ? fgetc(input) : EOF;
        fputc(c == EOF ? 0 : c, f);
    }
    if (bytes & 1) fputc(0, f);
    if (input) fclose(input);
    return fclose(f) == 0 ? 0 : STANDIN_FILE_ERROR;
}

static int audiofile_length(char *buffer, int bufferSize)
{
    unsigned long data_size, byte_rate;
    FILE *f = open_wav_data(audiofile, &data_size, &byte_rate);
    if (!f) return STANDIN_FILE_ERROR;
    fclose(f);
    if (buffer && bufferSize > 0)
        snprintf(buffer, bufferSize, "%lu", byte_rate ? data_size * 1000 / byte_rate : 0);
    return 0;
}

int mciSendString(const char *command, char *buffer, int bufferSize, void *hwndCallback)
{
    const char *end;
    (void)hwndCallback;

    /* microphone */
    if (!strcmp(command, "open new type waveaudio alias capture")) return 0;
    if (sscanf(command, "set capture bitspersample %d channels %d alignment %d samplespersec %d bytespersec %d",
               &capture_bits, &capture_channels, &capture_align, &capture_rate, &capture_byte_rate) == 5)
        return 0;
    if (!strcmp(command, "record capture"))
    {
        record_start = now_seconds();
        recorded_seconds = 0;
        return 0;
    }
    if (!strcmp(command, "stop capture"))
    {
        if (record_start > 0) recorded_seconds = now_seconds() - record_start;
        record_start = 0;
        return 0;
    }
    if (!strncmp(command, "save capture ", 13)) return save_capture(command + 13);
    if (!strcmp(command, "close capture")) return 0;

    /* speaker */
    if (!strncmp(command, "open \"", 6) && (end = strchr(command + 6, '"')) != NULL
        && !strcmp(end, "\" type waveaudio alias audiofile") && end - command - 6 < (long)sizeof(audiofile))
    {
        memcpy(audiofile, command + 6, end - command - 6);
        audiofile[end - command - 6] = '\0';
        return 0;
    }
    if (!strcmp(command, "status audiofile length")) return audiofile_length(buffer, bufferSize);
    if (!strcmp(command, "play audiofile from 0"))
    {
        char length[32] = "0";
        int rc = audiofile_length(length, sizeof(length));
        fprintf(stderr, "winmm stand-in: playing %s (%s ms)\n", audiofile, length);
        return rc;
    }
    if (!strcmp(command, "stop audiofile") || !strcmp(command, "close audiofile")) return 0;

    return STANDIN_UNKNOWN_COMMAND;
}
