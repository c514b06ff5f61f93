using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace ompMonEntry
{
    class SetupMonitor
    {
        // Structures

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct MONITOR_INFO_2
        {
            public string pName;

            public string pEnvironment;

            public string pDLLName;
        }

        public struct PORT_INFO_1
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string pName;
        }

        public struct SYSTEM_INFO
        {
            public ushort wProcessorArchitecture;
            public ushort wReserved;
            public uint dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }

        // Spooler API

        [DllImport("winspool.drv",
                    CharSet = CharSet.Auto,
                    SetLastError = true)]
        static extern int AddMonitor(string pName, uint Level,
             ref MONITOR_INFO_2 pMonitors);

        [DllImport("winspool.drv",
                    CharSet = CharSet.Auto,
                    SetLastError = true)]
        static extern int DeleteMonitor(string pName,
            string pEnvironment, string pMonitorName);

        [DllImport(
             "winspool.drv",
             EntryPoint = "AddPortExA",
             CallingConvention = CallingConvention.StdCall,
             SetLastError = true,
             CharSet = CharSet.Ansi,
             ExactSpelling = true)]
        public static extern int AddPortEx(
            string pName, int pLevel, ref PORT_INFO_1 buffer,
            string pMonitorName);

        [DllImport("kernel32.dll",
                    CharSet = CharSet.Auto,
                    SetLastError = true)]
        public static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        [DllImport("kernel32.dll",
                    CharSet = CharSet.Auto,
                    SetLastError = true)]
        public static extern void GetSystemInfo(ref SYSTEM_INFO lpSystemInfo);


        internal const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;

        // ref:https://msdn.microsoft.com/ja-jp/library/cc542782.aspx
        internal const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;

        // ref:https://msdn.microsoft.com/ja-jp/library/cc542781.aspx
        internal const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;

        internal const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF;

        public enum Platform
        {
            X86,
            X64,
            Unknown,
        }

        private static Platform GetPlatform()
        {
            SYSTEM_INFO systemInfo = new SYSTEM_INFO();

            if (Environment.OSVersion.Version.Major > 5 ||
                ( Environment.OSVersion.Version.Major == 5 &&
                  Environment.OSVersion.Version.Minor >= 1 ) )
            {
                GetNativeSystemInfo( ref systemInfo );
            }
            else
            {
                GetSystemInfo( ref systemInfo );
            }

            switch ( systemInfo.wProcessorArchitecture )
            {
                case PROCESSOR_ARCHITECTURE_INTEL:
                    return Platform.X86;
                case PROCESSOR_ARCHITECTURE_AMD64:
                case PROCESSOR_ARCHITECTURE_IA64:
                    return Platform.X64;
                default:
                    return Platform.Unknown;
            }
        }

        bool IsOSVersion64()
        {
            if ( GetPlatform() == Platform.X64 )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool CreaeteMonitor( string strMonitorDll , 
                                    string strMonitorName ,
                                    String strPortDefName ,
                                    bool bViewMsg )
        {
            bool bRet = true;
            MONITOR_INFO_2 monitorInfo = new MONITOR_INFO_2();

            monitorInfo.pName = strMonitorName;
            if ( IsOSVersion64() )
            {
                monitorInfo.pEnvironment = "Windows x64";
            }
            else
            {
                monitorInfo.pEnvironment = "Windows NT x86";
            }

            monitorInfo.pDLLName = strMonitorDll;

            try
            {
                if ( AddMonitor( null, 2, ref monitorInfo ) == 0 )
                {
                    if ( bViewMsg )
                    {
                        int lastError = Marshal.GetLastWin32Error();
                        String errMessage = new Win32Exception( lastError ).Message;
                        MessageBox.Show( String.Format( "Adding monitor returned false. Got Error:{0}:{1}", 
                                                lastError.ToString(),
                                                errMessage ) , "", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    }

                    bRet = false;
                }
                else
                {
                    if ( bViewMsg )
                    {
                        MessageBox.Show( "Commiting ControlPrint installation\n\nMonitor added successfully.", "", MessageBoxButtons.OK, MessageBoxIcon.Information );
                    }

                    //Add Port for DEF
                    if ( strPortDefName != String.Empty )
                    {
                        PORT_INFO_1 portInfo = new PORT_INFO_1();
                        portInfo.pName = strPortDefName;

                        if ( AddPortEx( null, 1, ref portInfo, monitorInfo.pName ) == 0 )
                        {
                            int lastError = Marshal.GetLastWin32Error();
                            String errMessage = new Win32Exception( lastError ).Message;
                            MessageBox.Show( string.Format( "Adding Port returned false. Got Error:{0}:{1}" ,
                                                    lastError.ToString(),
                                                    errMessage ) , "", MessageBoxButtons.OK, MessageBoxIcon.Error );


                            //Failed installation
                            DelMonitor( strMonitorName, bViewMsg );

                            return false;
                        }

                        if ( bViewMsg )
                        {
                            MessageBox.Show( "Commiting Port installation\n\nMonitor added successfully.", "", MessageBoxButtons.OK, MessageBoxIcon.Information );
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                if ( bViewMsg )
                {
                    MessageBox.Show( string.Format( "Got excepiton:\n\n{0}" , ex.ToString() ) , "", MessageBoxButtons.OK, MessageBoxIcon.Error );
                }

                bRet = false;
            }

            return bRet;
        }

        public bool DelMonitor( string strMonitorName, bool bViewMsg )
        {
            try
            {
                if ( DeleteMonitor( null, null, strMonitorName ) == 0 )
                {
                    if ( bViewMsg )
                    {
                        String errMessage = new Win32Exception( Marshal.GetLastWin32Error() ).Message;
                        MessageBox.Show( string.Format( "Deleting the monitor failed.\n\nError: {0}" ,
                                                        errMessage ) , "", MessageBoxButtons.OK, MessageBoxIcon.Error );

                    }

                    return false;
                }
            }
            catch ( Exception ex )
            {
                if ( bViewMsg )
                {
                    MessageBox.Show( string.Format( "Deleting the monitor failed.\n\nException: {0}" ,
                                                        ex.ToString() ) , "", MessageBoxButtons.OK, MessageBoxIcon.Error );
                }
                return false;
            }

            return true;
        }
    }
}
