/* Stand-in for the part of Windows' kernel32.dll that SCALDLL calls through NativeMethods, for Mono on Linux:
 * libraries are loaded with dlopen. WelleNex.dll.config maps kernel32.dll to this libkernel32.so. */
#include <dlfcn.h>

void *LoadLibrary(const char *path) { return dlopen(path, RTLD_NOW); }
void *GetProcAddress(void *module, const char *name) { return dlsym(module, name); }
int FreeLibrary(void *module) { return dlclose(module) == 0; }

/* SCALDLL loads by full path, which dlopen takes as it is: there is no search path to change */
int SetDllDirectory(const char *path) { return 1; }
