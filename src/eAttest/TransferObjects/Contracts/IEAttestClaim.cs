/*
 * Describes a claim by Nihdi and NihdiRelated strings, an Iso3950 string, and integer norm and
 * exemption codes. Both Cgd entries and prestatie responses reuse it.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("9E076704-E270-4AD3-9F4C-63EEAF8748D7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestClaim
    {
        string Nihdi { get; set; }
        string NihdiRelated { get; set; }
        string Iso3950 { get; set; }
        int NihdiClaimNorm { get; set; }
        int NihdiClaimExemption { get; set; }
    }
}
