/*
 * Result of IEFact.ReceiveBestanden: an XmlAntwoord string plus an IEFactBestand array and an
 * IEFactTack array, whose elements each carry a Hash.
 */
using System;

namespace EHealthConnector.invoicing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("9DCD1010-C878-4D8F-B7D1-E6B4C88D2962")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IEFactReturn
    {
        String XmlAntwoord { get; set; }

        IEFactBestand[] BestandLijst { get; set; }

        IEFactTack[] ReferenceLijst { get; set; }
    }
}
