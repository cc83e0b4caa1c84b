/*
 * Forms one entry of a send response's PrestatieResponseList: the claim it answers, a float
 * LegalGrantFee and a date.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("A479A635-28CE-4CEB-8561-8A060E537559")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestPrestatieResponse
    {
        IEAttestClaim Claim { get; set; }
        float LegalGrantFee { get; set; }
        DateTime Datum { get; set; }
    }
}
