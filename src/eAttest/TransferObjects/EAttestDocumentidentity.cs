/*
 * A COM-visible account of how the patient's identity document was read: the last read time, the
 * input and media type strings and a serial number.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1300644C-834F-406F-A28B-D46E58B8D03B")]
    [ProgId("be.obsanor.eattest.Documentidentity")]
    public class EAttestDocumentidentity : IEAttestDocumentidentity
    {
        /// <summary>
        /// DateTime is a value type, so an unset value reads as DateTime.MinValue and never as
        /// null.
        /// </summary>
        public System.DateTime EidLastReadDateTime { get; set; }
        public string NihdiIdDocInputType { get; set; }
        public string NihdiIdDocMediaType { get; set; }
        public string EidSerienummer { get; set; }
    }
}
