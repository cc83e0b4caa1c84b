/*
 * Writes text to a named file under a fixed temp subfolder, creating the folder if needed and
 * overwriting any earlier file of that name.
 */
using System;
using System.IO;

namespace EHealthConnector.Util.Logging
{
    internal static class Log
    {
        public static void LogToTempFile(String aData, String aFilename)
        {
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ObsaNor", "EHealth"));
            File.WriteAllText(Path.Combine(Path.GetTempPath(), "ObsaNor", "EHealth", aFilename), aData);
        }
    }
}
