/*
 * Holds the most recent error code, message and function name for a COM client, which reaches them
 * only through the IEHealthBase interface because no class interface is generated.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector
{
    [Guid("5F52C68F-B46C-4BED-A41B-E8CB7B72F8E3")]
    [ProgId("be.obsanor.eHealth")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class EHealthBase : IEHealthBase
    {
        /// <summary>
        /// Sets the error field in the class.
        /// </summary>
        public void SetErrorFunctions(int aErrorCode, string aErrorMessage, string aErrorFunction)
        {
            // All three values are assigned together, so each call replaces every part of the
            // previous error.
            LastError = aErrorCode;
            LastErrorStr = aErrorMessage;
            LastFunction = aErrorFunction;
        }

        [ComVisible(true)]
        public int LastError { get; set; }
        
        [ComVisible(true)]
        public string LastErrorStr { get; set; }
        
        [ComVisible(true)]
        public string LastFunction { get; set; }
    }
}
