/*
 * COM-visible result holder for one patient: the patient id, an insurance id, one result entry per
 * treatment, and four XML strings for the transaction and send request and response.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.tarifering
{
    [Guid("9376E1A8-1F72-42AB-9918-01EB7438C36D")]
    [ProgId("be.obsanor.etar.Return")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ETarReturn : IETarReturn
    {
        public Int32 PatientId { get; set; }
        public String KmehrVerzekeringId { get; set; }
        public IETarReturnPrestatie[] ETarPrestatieLijst { get; set; }
        public String XmlTransactionRequest { get; set; }
        public String XmlTransactionResponse { get; set; }
        public String XmlSendRequest { get; set; }
        public String XmlSendResponse { get; set; }
    }
}
