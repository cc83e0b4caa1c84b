/*
 * Input to IEFact.SendBestanden: four read-write strings and two ints exposed over COM.
 */
using System;

namespace EHealthConnector.invoicing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("0EF648AE-C171-4B92-A9C0-3B437FBD8932")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IEFactInput
    {
        /// <summary>
        /// In a dual interface the vtable follows declaration order, so reordering these properties
        /// breaks early-bound clients.
        /// </summary>
        string Content920000 { get; set; }

        string MutualiteitGroep { get; set; }

        string RekeningNummer { get; set; }

        string InputReference { get; set; }

        int ZendingNummer { get; set; }

        int VerstrekkerId { get; set; }
    }
}
