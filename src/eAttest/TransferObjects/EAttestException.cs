/*
 * A COM-visible error holder that both response types create up front, so ErrorCode and
 * ErrorMessage keep their default values until something sets them.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("534250CA-3084-4F55-AD9F-8FAC3ACAB5F2")]
    [ProgId("be.obsanor.eattest.Exception")]
    public class EAttestException : IEAttestException
    {
        public ErrorCodes ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
