// Stand-in for the Windows service installer (ServiceInstaller) that SniperServer uses to install
// and start its file system minifilter driver for real-time protection. There is no Windows
// service manager or driver here: no service is ever installed or running, Install does nothing
// and StartService fails, so real-time protection does not start.
namespace ServiceController
{
    public enum ServiceState
    {
        NotFound,
        Running
    }

    public enum ErrorCodes
    {
        None,
        ServiceNotInstalled
    }

    public enum ServiceType
    {
        SERVICE_FILE_SYSTEM_DRIVER = 2
    }

    public enum ServiceBootFlag
    {
        DemandStart = 3
    }

    public static class ServiceInstaller
    {
        public static bool ServiceIsInstalled(string sServiceName)
        {
            return false;
        }

        public static ServiceState GetServiceStatus(string sServiceName)
        {
            return ServiceState.NotFound;
        }

        public static ErrorCodes StartService(string sServiceName)
        {
            return ErrorCodes.ServiceNotInstalled;
        }

        public static void Install(string sServiceName, string sDisplayName, string sFilePath, ServiceType eType, ServiceBootFlag eBootFlag, string sLoadOrderGroup)
        {
        }
    }
}
