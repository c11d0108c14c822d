/* Stand-in for the Windows sound device (winmm.dll) so ME2 runs under Mono: mciSendString answers
   open/play/close as the device would, but nothing is sounded. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

static char alias[64]; /* the open alias; empty when none is open */

int mciSendString(const char *cmd, char *buff, int buffSize, void *hwnd)
{
    char path[4096], name[64];
    if (sscanf(cmd, "open \"%4095[^\"]\" alias %63s", path, name) == 2) {
        if (access(path, F_OK) != 0) return 275; /* MCIERR_FILE_NOT_FOUND */
        strcpy(alias, name);
        return 0;
    }
    if (sscanf(cmd, "play %63s", name) == 1) return strcmp(name, alias) ? 263 : 0; /* MCIERR_INVALID_DEVICE_NAME */
    if (sscanf(cmd, "close %63s", name) == 1) {
        if (strcmp(name, alias)) return 263;
        alias[0] = 0;
        return 0;
    }
    return 261; /* MCIERR_UNRECOGNIZED_COMMAND */
}
