using System;
using System.Runtime.InteropServices;
using Xunit;

namespace ompMonEntry.Tests
{
    public class JobTests : IDisposable
    {
        // The environment that the program records for this machine.
        static readonly String ENVIRONMENT = RuntimeInformation.OSArchitecture == Architecture.X64 ? "Windows x64" : "Windows NT x86";
        static readonly String MONITOR = "monitor\tLK-114_ManagerPort Monitor\t" + ENVIRONMENT + "\tumpMonitorCL.dll";
        const String PORT = "port\tLK-114_ManagerPort\tLK-114_ManagerPort Monitor";
        static readonly String MONITOR_CL = "monitor\tLK-114_ManagerPort Monitor CL\t" + ENVIRONMENT + "\tumpMonitorCL.dll";
        const String PORT_CL = "port\tLK-114_ManagerPort CL\tLK-114_ManagerPort Monitor CL";

        readonly Spooler spooler = new Spooler();

        [Fact]
        public void SetInstallsMonitorAndPort()
        {
            Assert.Equal( 0, spooler.Start( "/SET", "/CLIENT" ) );
            Assert.Equal( new[] { MONITOR, PORT }, spooler.Installed );
        }

        [Fact]
        public void SetExInstallsMonitorAndPortWithSuffix()
        {
            Assert.Equal( 0, spooler.Start( "/setex", "/client" ) );
            Assert.Equal( new[] { MONITOR_CL, PORT_CL }, spooler.Installed );
        }

        [Fact]
        public void DelDeletesMonitor()
        {
            spooler.Install( MONITOR, PORT, MONITOR_CL, PORT_CL );
            Assert.Equal( 0, spooler.Start( "/DEL" ) );
            Assert.Equal( new[] { MONITOR_CL, PORT_CL }, spooler.Installed );
        }

        [Fact]
        public void DelExDeletesMonitorWithSuffix()
        {
            spooler.Install( MONITOR, PORT, MONITOR_CL, PORT_CL );
            Assert.Equal( 0, spooler.Start( "/DELEX", "/CLIENT" ) );
            Assert.Equal( new[] { MONITOR, PORT }, spooler.Installed );
        }

        [Theory]
        [InlineData()]
        [InlineData( "/FOO" )]
        [InlineData( "/SET" )]
        [InlineData( "/SETEX", "/SERVER" )]
        [InlineData( "/DELEX" )]
        [InlineData( "/DELEX", "/SERVER" )]
        public void WrongArgumentsAreRefused( params String[] args )
        {
            spooler.Install( MONITOR );
            Assert.Equal( 255, spooler.Start( args ) );
            Assert.Equal( new[] { MONITOR }, spooler.Installed );
        }

        [Fact]
        public void SpoolerRefusalGivesOne()
        {
            spooler.Install( MONITOR );
            Assert.Equal( 1, spooler.Start( "/SET", "/CLIENT" ) );
            Assert.Equal( new[] { MONITOR }, spooler.Installed );

            Assert.Equal( 1, spooler.Start( "/DELEX", "/CLIENT" ) );
            Assert.Equal( new[] { MONITOR }, spooler.Installed );
        }

        public void Dispose()
        {
            spooler.Dispose();
        }
    }

    // Tests whose program shows message boxes: one class, so that they don't run in parallel.
    public class MessageBoxTests : IDisposable
    {
        readonly Spooler spooler = new Spooler();

        int boxes;

        [Fact]
        public void ViewShowsEachOutcome()
        {
            Assert.Equal( 0, spooler.Start( out boxes, "/SET", "/CLIENT", "/VIEW" ) );
            Assert.Equal( 2, boxes );
            Assert.Equal( 1, spooler.Start( out boxes, "/SET", "/CLIENT", "/view" ) );
            Assert.Equal( 1, boxes );
            Assert.Equal( 0, spooler.Start( out boxes, "/DEL", "/VIEW" ) );
            Assert.Equal( 0, boxes );
            Assert.Equal( 1, spooler.Start( out boxes, "/DEL", "/VIEW" ) );
            Assert.Equal( 1, boxes );
            Assert.Equal( 1, spooler.Start( out boxes, "/DELEX", "/CLIENT", "/VIEW" ) );
            Assert.Equal( 1, boxes );
        }

        [Fact]
        public void RefusedPortShowsErrorAndRemovesMonitor()
        {
            String[] other = { "monitor\tOther Monitor\tWindows x64\tother.dll", "port\tLK-114_ManagerPort\tOther Monitor" };
            spooler.Install( other );
            Assert.Equal( 1, spooler.Start( out boxes, "/SET", "/CLIENT" ) );
            Assert.Equal( 1, boxes );
            Assert.Equal( other, spooler.Installed );
        }

        public void Dispose()
        {
            spooler.Dispose();
        }
    }
}
