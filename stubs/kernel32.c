/* Stand-in for kernel32.dll, so that umpMonEntry runs on Linux: it reports the processor of the
 * real machine, read from uname(), with the rest of SYSTEM_INFO left zero. */
#include <stdint.h>
#include <string.h>
#include <sys/utsname.h>

typedef struct
{
    uint16_t wProcessorArchitecture;
    uint16_t wReserved;
    uint32_t dwPageSize;
    void *lpMinimumApplicationAddress;
    void *lpMaximumApplicationAddress;
    uintptr_t dwActiveProcessorMask;
    uint32_t dwNumberOfProcessors;
    uint32_t dwProcessorType;
    uint32_t dwAllocationGranularity;
    uint16_t wProcessorLevel;
    uint16_t wProcessorRevision;
} SYSTEM_INFO;

static uint16_t architecture( const char *machine )
{
    if ( strcmp( machine, "x86_64" ) == 0 )
        return 9;   /* PROCESSOR_ARCHITECTURE_AMD64 */
    if ( strcmp( machine, "i386" ) == 0 || strcmp( machine, "i686" ) == 0 )
        return 0;   /* PROCESSOR_ARCHITECTURE_INTEL */
    if ( strcmp( machine, "ia64" ) == 0 )
        return 6;   /* PROCESSOR_ARCHITECTURE_IA64 */
    if ( strcmp( machine, "aarch64" ) == 0 )
        return 12;  /* PROCESSOR_ARCHITECTURE_ARM64 */
    return 0xFFFF;  /* PROCESSOR_ARCHITECTURE_UNKNOWN */
}

void GetNativeSystemInfo( SYSTEM_INFO *lpSystemInfo )
{
    struct utsname name;
    memset( lpSystemInfo, 0, sizeof *lpSystemInfo );
    lpSystemInfo->wProcessorArchitecture = uname( &name ) == 0 ? architecture( name.machine ) : 0xFFFF;
}

void GetSystemInfo( SYSTEM_INFO *lpSystemInfo )
{
    GetNativeSystemInfo( lpSystemInfo );
}
