using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.invoicing
{
	/// <summary>
	/// Result of ReceiveBestanden: the raw answer with the received files and acknowledgements.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("08866D64-A02D-46BE-8B2E-371BEE932F13")]
	public class EFactReturn : IEFactReturn
	{
		public String XmlAntwoord { get; set; }
		public IEFactBestand[] BestandLijst { get; set; }
		public IEFactTack[] ReferenceLijst { get; set; }
	}
}
