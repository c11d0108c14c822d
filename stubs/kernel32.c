/* Stand-in for the Windows kernel (kernel32.dll) so ME2 runs under Mono: the calling thread's id. */
#define _GNU_SOURCE
#include <stdint.h>
#include <sys/syscall.h>
#include <unistd.h>

intptr_t GetCurrentThreadId(void) { return syscall(SYS_gettid); }
