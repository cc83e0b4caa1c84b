/*
 * Records the identity document behind an attest: when the eID was last read, its input and media
 * types as strings, and the EidSerienummer.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("24BC4882-511E-4F48-A0C4-3145F230566E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestDocumentidentity
    {
        DateTime EidLastReadDateTime { get; set; }
        string NihdiIdDocInputType { get; set; }
        string NihdiIdDocMediaType { get; set; }
        string EidSerienummer { get; set; }
    }
}
