/*
 * A COM-visible record of one encounter in a send request: its claim, date and time, location, a
 * requestor norm code and how the identity document was read.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("C8638A40-4A58-4EB8-B6F3-BEB9591BA45F")]
	[ProgId("be.obsanor.eattest.Cgd")]
	public class EAttestCgd : IEAttestCgd
	{
		public IEAttestClaim Claim { get; set; }
		public DateTime Encounterdatetime { get; set; }
		public IEAttestEncounterlocation Encounterlocation { get; set; }
		public int NihdiRequestorNorm { get; set; }
		public IEAttestDocumentidentity Documentidentity { get; set; }
	}
}
