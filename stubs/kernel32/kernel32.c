/* Stand-in for the two kernel32.dll calls of milefen.Court.Client.Service MonitorService's file-in-use check (_lopen and
 * CloseHandle), so that the check runs under Mono on Linux: _lopen opens the file and hands back its
 * descriptor (HFILE_ERROR, -1, when it cannot be opened), CloseHandle closes it.
 * Built by .ci/run:  gcc -shared -fPIC -O2 -o stubs/kernel32/libkernel32.so stubs/kernel32/kernel32.c */
#include <fcntl.h>
#include <stdint.h>
#include <unistd.h>

#define OF_READWRITE 2

intptr_t _lopen(const char *path, int mode)
{
    return open(path, (mode & 3) == OF_READWRITE ? O_RDWR : (mode & 3) ? O_WRONLY : O_RDONLY);
}

int CloseHandle(intptr_t handle)
{
    return close((int)handle) == 0;
}
