/* Stand-in for the Windows print spooler (winspool.drv), so that umpMonEntry runs on Linux.
 * It keeps what is installed in the text file named by SPOOLER_STATE (default spooler.txt),
 * one entry a line: "monitor<TAB>name<TAB>environment<TAB>dll" and "port<TAB>name<TAB>monitor".
 * On failure it sets errno to the Win32 error code, which Mono hands to Marshal.GetLastWin32Error(). */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_ALREADY_EXISTS                  183
#define ERROR_UNKNOWN_PRINT_MONITOR           3000
#define ERROR_PRINT_MONITOR_ALREADY_INSTALLED 3006
#define MAX_ENTRIES                           256

typedef struct { char *pName, *pEnvironment, *pDLLName; } MONITOR_INFO_2;
typedef struct { char *pName; } PORT_INFO_1;

static char entries[MAX_ENTRIES][1024];
static int count;

static const char *state_path( void )
{
    const char *path = getenv( "SPOOLER_STATE" );
    return path && *path ? path : "spooler.txt";
}

/* Reads the state, leaving room for one more entry. */
static void load( void )
{
    FILE *f = fopen( state_path(), "r" );
    count = 0;
    if ( !f )
        return;
    while ( count < MAX_ENTRIES - 1 && fgets( entries[count], sizeof entries[0], f ) )
    {
        entries[count][strcspn( entries[count], "\n" )] = 0;
        count++;
    }
    fclose( f );
}

/* Writes the state back, leaving out emptied entries; non-zero on success. */
static int save( void )
{
    FILE *f = fopen( state_path(), "w" );
    if ( !f )
        return 0;
    for ( int i = 0; i < count; i++ )
        if ( entries[i][0] )
            fprintf( f, "%s\n", entries[i] );
    return fclose( f ) == 0;
}

/* The index of the entry of this kind and name, or -1. */
static int find( const char *kind, const char *name )
{
    char key[1024];
    int n = snprintf( key, sizeof key, "%s\t%s\t", kind, name );
    for ( int i = 0; i < count; i++ )
        if ( strncmp( entries[i], key, n ) == 0 )
            return i;
    return -1;
}

static int fail( int error )
{
    errno = error;
    return 0;
}

int AddMonitor( const char *pName, unsigned int Level, MONITOR_INFO_2 *pMonitors )
{
    load();
    if ( find( "monitor", pMonitors->pName ) >= 0 )
        return fail( ERROR_PRINT_MONITOR_ALREADY_INSTALLED );
    snprintf( entries[count++], sizeof entries[0], "monitor\t%s\t%s\t%s",
              pMonitors->pName, pMonitors->pEnvironment, pMonitors->pDLLName );
    return save();
}

int AddPortExA( const char *pName, int Level, PORT_INFO_1 *pBuffer, const char *pMonitorName )
{
    load();
    if ( find( "monitor", pMonitorName ) < 0 )
        return fail( ERROR_UNKNOWN_PRINT_MONITOR );
    if ( find( "port", pBuffer->pName ) >= 0 )
        return fail( ERROR_ALREADY_EXISTS );
    snprintf( entries[count++], sizeof entries[0], "port\t%s\t%s", pBuffer->pName, pMonitorName );
    return save();
}

/* Removes the monitor and the ports that it serves. */
int DeleteMonitor( const char *pName, const char *pEnvironment, const char *pMonitorName )
{
    char tail[1024];
    int i, n;

    load();
    i = find( "monitor", pMonitorName );
    if ( i < 0 )
        return fail( ERROR_UNKNOWN_PRINT_MONITOR );
    entries[i][0] = 0;
    n = snprintf( tail, sizeof tail, "\t%s", pMonitorName );
    for ( i = 0; i < count; i++ )
    {
        int length = strlen( entries[i] );
        if ( strncmp( entries[i], "port\t", 5 ) == 0 && length > n && strcmp( entries[i] + length - n, tail ) == 0 )
            entries[i][0] = 0;
    }
    return save();
}
