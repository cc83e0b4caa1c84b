/*
 * Turns a SOAP fault into an ExternalException whose error code is chosen from how the fault's
 * message text begins. Prefixes are tested in order and the first match throws. A message that
 * matches none of them makes the method return normally without throwing.
 */
using javax.xml.ws.soap;
using java.lang;
using System.Runtime.InteropServices;

namespace EHealthConnector
{
    public class ErrorHandling
    {
        public static void ThrowSoaError(SOAPFaultException aE)
        {
            string errMesg = aE.getMessage();

            if (errMesg.StartsWith("SOA-00001"))
            {
                throw new ExternalException(errMesg, (int)ErrorCodes.ERROR_SOA_00001);
            }
            if (errMesg.StartsWith("SOA-01001"))
            {
                throw new ExternalException(errMesg, (int)ErrorCodes.ERROR_SOA_01001);
            }
            if (errMesg.StartsWith("SOA-01002"))
            {
                throw new ExternalException(errMesg, (int)ErrorCodes.ERROR_SOA_01002);
            }
            if (errMesg.StartsWith("SOA-02001"))
            {
                throw new ExternalException(errMesg, (int)ErrorCodes.ERROR_SOA_02001);
            }
            if (errMesg.StartsWith("SOA-02002"))
            {
                throw new ExternalException(errMesg, (int)ErrorCodes.ERROR_SOA_02002);
            }
            // Any code starting with SOA-0300, such as SOA-03001 or SOA-03002, and the exact text
            // 'Outgoing message not valid' share one error code.
            if (errMesg.StartsWith("SOA-0300") || errMesg == "Outgoing message not valid")
            {
                throw new ExternalException(errMesg, (int)ErrorCodes.ERROR_SOA_0300_X);
            }
        }
    }
}
