/*
 * Describes one rejection. TransactionType is GENERAL or CGD, and TransactionIndex, Code and
 * CeCode are plain integers.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("3E46B118-AE90-4951-AA0A-CD48C2401BAB")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestRejection
    {
        TransactionType TransactionType { get; set;}
        int TransactionIndex { get; set; }
        int Code { get; set; }
        int CeCode { get; set; }
        string Description { get; set; }
    }
}
