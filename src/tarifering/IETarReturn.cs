/*
 * Result of ITarif.GetTarif. It holds a PatientId, a KmehrVerzekeringId and an array of
 * IETarReturnPrestatie, plus four XML strings: a request and a response for each of two exchanges.
 */
using System;

namespace EHealthConnector.tarifering
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("8CF07AD6-729A-4E75-8DF8-5E4536E6D551")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IETarReturn
    {
        int PatientId { get; set; }
        String KmehrVerzekeringId { get; set; }

        IETarReturnPrestatie[] ETarPrestatieLijst { get; set; }

        String XmlTransactionRequest { get; set; }

        String XmlTransactionResponse { get; set; }

        String XmlSendRequest { get; set; }

        String XmlSendResponse { get; set; }
    }
}
