/*
 * The hash-only counterpart of IEFactTack and the element type of IEFactRemove.TackHashLijst; it
 * declares one read-write byte-array property.
 */
using System;

namespace EHealthConnector.invoicing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("B8071AB0-D33B-461A-9F55-263686C4A31E")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IEFactTackHash
    {
        byte[] Hash { get; set; }
    }
}
