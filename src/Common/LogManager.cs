/*
 * Hands out the NLog logger named "EhealthConnector", so every caller logs under that one name.
 */
using NLog;

namespace EHealthConnector.Common
{
    public static class LogManager
    {
        public static Logger GetLogger()
        {
            return NLog.LogManager.GetLogger("EhealthConnector");
        }
    }
}
