using javax.xml.ws.soap;
using java.lang;
using System.Runtime.InteropServices;

namespace EHealthConnector
{
    public class ErrorHandling
    {
        /// <summary>
        /// Maps known service fault codes to fixed HRESULTs so COM callers can tell them apart;
        /// unmatched faults return without throwing.
        /// </summary>
        public static void ThrowSoaError(SOAPFaultException aE)
        {
            string errMesg = aE.getMessage();

            // StartsWith without a comparison argument is culture-sensitive; a null message throws
            // before any mapping.
            if (errMesg.StartsWith("SOA-00001"))
            {
                throw new ExternalException(errMesg, -1610349312);
            }
            if (errMesg.StartsWith("SOA-01001"))
            {
                throw new ExternalException(errMesg, -1610349311);
            }
            if (errMesg.StartsWith("SOA-01002"))
            {
                throw new ExternalException(errMesg, -1610349310);
            }
            if (errMesg.StartsWith("SOA-02001"))
            {
                throw new ExternalException(errMesg, -1610349309);
            }
            if (errMesg.StartsWith("SOA-02002"))
            {
                throw new ExternalException(errMesg, -1610349308);
            }
            // Prefix "SOA-0300" covers every code from SOA-03000 to SOA-03009, and one literal
            // message shares the same code.
            if (errMesg.StartsWith("SOA-0300") || errMesg == "Outgoing message not valid")
            {
                throw new ExternalException(errMesg, -1610349307);
            }
        }
    }
}
