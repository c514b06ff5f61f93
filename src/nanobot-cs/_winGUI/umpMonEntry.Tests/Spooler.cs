using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ompMonEntry.Tests
{
    // Starts umpMonEntry.exe under mono, as a user does, with the stand-ins of stubs/ and a spooler state of its own.
    public class Spooler : IDisposable
    {
        static readonly String Root = FindRoot( AppContext.BaseDirectory );

        readonly String state = Path.GetTempFileName();

        public String[] Installed
        {
            get { return File.ReadAllLines( state ); }
        }

        public void Install( params String[] entries )
        {
            File.WriteAllLines( state, entries );
        }

        public int Start( params String[] args )
        {
            using ( Process program = Launch( args ) )
            {
                program.WaitForExit( 30000 );
                return ExitCode( program );
            }
        }

        // Presses Return on each message box until the program ends, and counts the boxes.
        public int Start( out int boxes, params String[] args )
        {
            HashSet<String> buttons = new HashSet<String>();
            using ( Process program = Launch( args ) )
            {
                for ( int i = 0; i < 200 && !program.WaitForExit( 300 ); i++ )
                {
                    foreach ( String button in Xdotool( "search", "--onlyvisible", "--name", "^OK$" ) )
                    {
                        buttons.Add( button );
                        Xdotool( "key", "--window", button, "Return" );
                    }
                }
                boxes = buttons.Count;
                return ExitCode( program );
            }
        }

        Process Launch( String[] args )
        {
            ProcessStartInfo info = new ProcessStartInfo( "mono" );
            info.ArgumentList.Add( Path.Combine( Root, "src/nanobot-cs/_winGUI/umpMonEntry/bin/Debug/net48/umpMonEntry.exe" ) );
            foreach ( String arg in args )
            {
                info.ArgumentList.Add( arg );
            }
            info.Environment["LD_LIBRARY_PATH"] = Path.Combine( Root, "stubs" );
            info.Environment["SPOOLER_STATE"] = state;
            return Process.Start( info );
        }

        static int ExitCode( Process program )
        {
            if ( !program.HasExited )
            {
                program.Kill();
                throw new TimeoutException( "umpMonEntry did not end" );
            }
            return program.ExitCode;
        }

        static String[] Xdotool( params String[] args )
        {
            ProcessStartInfo info = new ProcessStartInfo( "xdotool", args );
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using ( Process xdotool = Process.Start( info ) )
            {
                String output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output.Split( '\n', StringSplitOptions.RemoveEmptyEntries );
            }
        }

        static String FindRoot( String directory )
        {
            while ( !Directory.Exists( Path.Combine( directory, "stubs" ) ) )
            {
                directory = Path.GetDirectoryName( directory );
            }
            return directory;
        }

        public void Dispose()
        {
            File.Delete( state );
        }
    }
}
