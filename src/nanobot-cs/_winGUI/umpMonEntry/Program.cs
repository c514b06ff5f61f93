using System;

namespace ompMonEntry
{
    class Program
    {
        const int RETURN_VALUE_SUCCESS          = 0;
        const int RETURN_VALUE_PARAM_ERR        = -1;
        const int RETURN_VALUE_PROCESS_ERR      = 1;

        const String PARAM_KEY_SET              = "/SET";
        const String PARAM_KEY_DEL              = "/DEL";
        const String PARAM_KEY_CLIENT           = "/CLIENT";
        const String PARAM_KEY_SETEX            = "/SETEX";
        const String PARAM_KEY_DELEX            = "/DELEX";
        const String PARAM_KEY_VIEW             = "/VIEW";

        const String PARAM_CL_LIBNAME           = "umpMonitorCL.dll";
        const String PARAM_CL_MONITOR           = "LK-114_ManagerPort Monitor";
        const String PARAM_CL_PORTNAME          = "LK-114_ManagerPort";
        const String PARAM_CL_EXP_STR           = " CL";

        const String PARAM_CMN_MONITOR          = "LK-114_ManagerPort Monitor";


        static int Main( string[] args )
        {
            if ( args.Length <= 0 )
            {
                return RETURN_VALUE_PARAM_ERR;
            }

            String strMode     = args[0];

            strMode = strMode.ToUpper();

            // Set a printer monitor
            if ( ( strMode == PARAM_KEY_SET ) ||
                 ( strMode == PARAM_KEY_SETEX ) )
            {
                String strMonitorDLL    = String.Empty;
                String strMonitorName   = String.Empty;
                String strPortDef       = String.Empty;

                if (args.Length < 2)
                {
                    return RETURN_VALUE_PARAM_ERR;
                }

                String strClient = args[1];
                strClient = strClient.ToUpper();

                if (strClient == PARAM_KEY_CLIENT)
                {
                    strMonitorDLL = PARAM_CL_LIBNAME;
                    strMonitorName = PARAM_CL_MONITOR;
                    strPortDef = PARAM_CL_PORTNAME;

                    if ( strMode == PARAM_KEY_SETEX )
                    {
                        strMonitorName += PARAM_CL_EXP_STR;
                        strPortDef += PARAM_CL_EXP_STR;
                    }
                }
                else
                {
                    return RETURN_VALUE_PARAM_ERR;
                }

                bool bView = false;
                if (args.Length == 3)
                {
                    String strCheckView = args[2];

                    strCheckView = strCheckView.ToUpper();

                    if (strCheckView == PARAM_KEY_VIEW)
                    {
                        bView = true;
                    }
                }

                // Monitor installation
                try
                {
                    SetupMonitor sm = new SetupMonitor();
                    if ( sm.CreaeteMonitor( strMonitorDLL, strMonitorName, strPortDef, bView ) == false )
                    {
                        return RETURN_VALUE_PROCESS_ERR;
                    }
                }
                catch
                {
                    return RETURN_VALUE_PROCESS_ERR;
                }
            }

            // Delete a printer monitor
            else if ( ( strMode == PARAM_KEY_DEL ) ||
                      ( strMode == PARAM_KEY_DELEX ) )
            {
                String strMonitorName = String.Empty;
                bool   bView       = false;

                if (args.Length < 1)
                {
                    return RETURN_VALUE_PARAM_ERR;
                }
                else if (args.Length >= 2 &&
                        args.Length <= 3 &&
                        strMode == PARAM_KEY_DELEX)
                {
                    String strClient = args[1];
                    strClient = strClient.ToUpper();

                    if (strClient == PARAM_KEY_CLIENT)
                    {
                        strMonitorName = PARAM_CL_MONITOR;
                        strMonitorName += PARAM_CL_EXP_STR;
                    }
                    else
                    {
                        return RETURN_VALUE_PARAM_ERR;
                    }

                    if (args.Length == 3)
                    {
                        String strDelmode = args[2];
                        strDelmode = strDelmode.ToUpper();

                        if (strDelmode == PARAM_KEY_VIEW)
                        {
                            bView = true;
                        }
                    }
                }
                else if (args.Length >= 1 &&
                        args.Length <= 2 &&
                        strMode == PARAM_KEY_DEL)
                {
                    strMonitorName = PARAM_CL_MONITOR;

                    if (args.Length == 2)
                    {
                        String strDelmode = args[1];
                        strDelmode = strDelmode.ToUpper();

                        if (strDelmode == PARAM_KEY_VIEW)
                        {
                            bView = true;
                        }
                    }
                }
                else
                {
                    return RETURN_VALUE_PARAM_ERR;
                }

                try
                {
                    SetupMonitor sm = new SetupMonitor();
                    if (sm.DelMonitor(strMonitorName, bView) == false)
                    {
                        return RETURN_VALUE_PROCESS_ERR;
                    }
                }
                catch
                {
                    return RETURN_VALUE_PROCESS_ERR;
                }

            }
            else
            {
                return RETURN_VALUE_PARAM_ERR;
            }

            return RETURN_VALUE_SUCCESS;
        }

    }
}
