using System;

namespace EHealthConnector.tarifering
{
    /// <summary>
    /// One treatment to price; the same fields come back in IETarReturnPrestatie.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("A5D91F3B-339A-4CEB-9B30-9489BED0936D")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IETarBehandeling
    {
        /// <summary>
        /// Uniek gegenereerd getal
        /// </summary>
        ulong LongPointer { get; set; }

        /// <summary>
        /// Verzekeringstarief->Prestatie->Boekhoudkundige codering ( Prestatienummer :  6 nummerieke karakters )
        /// </summary>
        Int32 PrestatieId { get; set; }
        /// <summary>
        /// Verzekeringstarief->Prestatie->Nihdi
        /// </summary>
        String Nihdi { get; set; }
        /// <summary>
        /// Prestatie gerelateerd aan de voorgaande Prestatie
        /// </summary>
        String NihdiRelated { get; set; }
        /// <summary>
        /// Verzekeringstarief -> Prestatie -> ISO 3950-code voor de landsnaam
        /// </summary>
        String Iso3950 { get; set; }
        /// <summary>
        /// Verzekeringstarief -> Prestatie -> Datum van de prestatie
        /// </summary>
        DateTime Datum { get; set; }
    }
}
