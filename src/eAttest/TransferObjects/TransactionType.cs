/*
 * Types IEAttestRejection.TransactionType. COM clients see GENERAL as 0 and CGD as 1.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects
{
    [
        Guid("151D0AC8-722C-4B27-857B-76F1CE8B1891"),
        ComVisible(true)
    ]
    public enum TransactionType
    {
        GENERAL = 0,
        CGD = 1
    }
}
