/* Stand-in for the Windows shell (shell32.dll) so ME2 runs under Mono: SHGetFileInfo hands out a
   blank 16x16 small icon. Under Mono an icon handle is a libgdiplus GpBitmap pointer. */
#include <dlfcn.h>
#include <stdint.h>

typedef struct { void *hIcon; int iIcon; unsigned int dwAttributes; char szDisplayName[260]; char szTypeName[80]; } SHFILEINFO;

intptr_t SHGetFileInfo(const char *path, unsigned int attrs, SHFILEINFO *psfi, unsigned int cb, unsigned int flags)
{
    int (*create)(int, int, int, int, void *, void **) = dlsym(dlopen("libgdiplus.so.0", RTLD_LAZY), "GdipCreateBitmapFromScan0");
    psfi->hIcon = 0;
    psfi->iIcon = 0;
    /* 0x26200A = PixelFormat32bppARGB; no scan0, so libgdiplus allocates zeroed (transparent) pixels. */
    return create(16, 16, 0, 0x26200A, 0, &psfi->hIcon) == 0;
}
