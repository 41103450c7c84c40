/*
 * Stand-in for Windows' kernel32.dll, for Mono on Linux: gcc builds it into stubs/libkernel32.so, which
 * Mono loads for ApplicationManagement's [DllImport("kernel32")]. It holds only what the library calls.
 */
#include <malloc.h>
#include <stdint.h>

/* Windows trims the process's working set for (-1, -1); the Linux form of that work is glibc's
   malloc_trim(0), which hands the heap's freed memory back to the system. Returns nonzero (TRUE). */
int SetProcessWorkingSetSize(void *process, intptr_t minimumWorkingSetSize, intptr_t maximumWorkingSetSize)
{
    (void)process;
    (void)minimumWorkingSetSize;
    (void)maximumWorkingSetSize;
    malloc_trim(0);
    return 1;
}
