using System;

namespace EHealthConnector.tarifering
{
    /// <summary>
    /// A priced treatment: the request fields echoed, plus the amounts and any refusal.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("0919AB72-53F3-4EED-A512-77FD85E95EEB")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IETarReturnPrestatie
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
        /// <summary>
        /// Prestatie die het honorarium bevat
        /// </summary>
        float Fee { get; set; }
        /// <summary>
        /// Verzekeringstarief -> Prestatie -> Remgeld ten laste van het Verzekeringsorganisme
        /// </summary>
        float Reimbursement { get; set; }
        /// <summary>
        /// Verzekeringstarief -> Prestatie -> Remgeld ten laste van de patient
        /// </summary>
        float Patientfee { get; set; }
        /// <summary>
        /// Verzekeringstarief -> Prestatie -> Sectoraal akkoord
        /// </summary>
        String Financialcontract { get; set; }
        /// <summary>
        /// Verzekeringstarief -> Prestatie -> Weigeringscode-> Codering-> Alfanumerieke code die wijst op de reden waarom de prestatie niet kan vergoed worden door de verzekeringsinstelling
        /// </summary>
        String Justification { get; set; }
        /// <summary>
        /// Verzekeringstarief -> Prestatie -> Weigeringscode-> Reden van de weigering.
        /// ( Waarden &lt;=100 : de prestatie wordt vergoed met herzieningsvoorbehoud)
        /// </summary>
        Int32 Refusal { get; set; }
        /// <summary>
        /// Verzekeringstarief -> Prestatie -> Weigeringscode-> Datum van de weigering
        /// </summary>
        DateTime Refusaldatum { get; set; }
        /// <summary>
        /// Verzekeringstarief -> Prestatie -> Weigeringscode-> Referentie van het besluit van de vraag om verplichte tussenkomst van de verzekeringsinstelling
        /// </summary>
        String Refusalnihdi { get; set; }
    }
}
