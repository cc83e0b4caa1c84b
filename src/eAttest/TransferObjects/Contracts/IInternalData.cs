/*
 * Carries two integer IDs, PatientId and VerstrekkerId, into both send and cancel requests through
 * their Data property.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("E40EADAC-658F-45BF-A2A6-585C645E1B22")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IInternalData
    {
        int PatientId { get; set; }
        int VerstrekkerId { get; set; }
    }
}
