using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.invoicing
{
	/// <summary>
	/// One received file and the hash that removes it.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("A728AFCE-884E-419A-8B81-2521868FA50A")]
	public class EFactBestand : IEFactBestand
	{
		public String Bestand { get; set; }
		public byte[] Hash { get; set; }
	}
}
