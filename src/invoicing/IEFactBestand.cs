/*
 * A COM-visible dual interface that pairs a Bestand string with a byte-array Hash;
 * IEFactReturn.BestandLijst is an array of these.
 */
using System;

namespace EHealthConnector.invoicing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("E840E713-34C9-4E36-9485-6FAFA2D3423E")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IEFactBestand
    {
        String Bestand { get; set; }

        byte[] Hash { get; set; }
    }
}
