/*
 * A COM-visible pair of integer identifiers, PatientId and VerstrekkerId, that send and cancel
 * requests both carry in their Data property.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8904F0AA-FC9B-437E-BE0C-5C9B1DF383EE")]
    [ProgId("be.obsanor.eattest.InternalData")]
    public class InternalData : IInternalData
    {
        public int PatientId { get; set; }
        public int VerstrekkerId { get; set; }
    }
}
