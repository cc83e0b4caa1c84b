/*
 * Argument to IEFact.RemoveMessage: two arrays of hash-only wrappers, one of IEFactBestandHash and
 * one of IEFactTackHash, as read-write COM properties.
 */
using System;

namespace EHealthConnector.invoicing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("88E5E6F9-AF5D-45A8-99BF-B058B6F5733D")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IEFactRemove
    {
        IEFactBestandHash[] BestandHashLijst { get; set; }
        IEFactTackHash[] TackHashLijst { get; set; }
    }
}
