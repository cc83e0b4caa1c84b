/*
 * Describes one Cgd entry, of which a send request holds an array. It gives the claim, the
 * encounter time and location, an integer requestor norm and the identity-document details.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("9AB9B081-597D-4D7B-90E5-9DB3A910CFAF")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestCgd
    {
        IEAttestClaim Claim { get; set; }
        DateTime Encounterdatetime { get; set; }
        IEAttestEncounterlocation Encounterlocation { get; set; }
        int NihdiRequestorNorm { get; set; }
        IEAttestDocumentidentity Documentidentity { get; set; }
    }
}
