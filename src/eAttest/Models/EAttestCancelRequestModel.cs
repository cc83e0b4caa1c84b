/*
 * Bundles a cancel request with the session it is sent under and the quality and environment
 * strings, so that all four travel together as one object.
 */
using System;
using EHealthConnector.Connector;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.Models
{
    public class EAttestCancelRequestModel
    {
        public IEAttestCancelRequest EAttestCancelRequest { get; set; }
		public IEHealthSession EHealthSession { get; set; }
		public string Quality { get; set; }
		public string Environment { get; set; }
    }
}
