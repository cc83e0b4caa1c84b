/*
 * Holds only a byte-array Hash; IEFactRemove.BestandHashLijst is an array of these, so removal
 * needs the hash but not the Bestand text.
 */
using System;

namespace EHealthConnector.invoicing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("F29BDE54-A831-4986-8276-EFC429B397F6")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IEFactBestandHash
    {
        byte[] Hash { get; set; }
    }
}
