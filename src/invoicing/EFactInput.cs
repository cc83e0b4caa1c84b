/*
 * Holds one invoice batch, filled by the host, for sending: its content, a mutuality group, a
 * reference, and further text and number fields. The caller fills only the first three.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.invoicing
{
	/// <summary>
	/// Invoice batch to send, filled by the host.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("FDEEB6BF-4DE5-45FC-BC0D-23CB3AD4C549")]
	public class EFactInput : IEFactInput
	{
		public string Content920000 { get; set; }
		public string MutualiteitGroep { get; set; }
		public string RekeningNummer { get; set; }
		public string InputReference { get; set; }
		public int ZendingNummer { get; set; }
		public int VerstrekkerId { get; set; }
	}
}
