using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.invoicing
{
	/// <summary>
	/// Files and acknowledgements to remove, named by their hashes; filled by the host.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("8AE34C7C-BD56-47EC-AF89-F8CF0BB75546")]
	public class EFactRemove : IEFactRemove
	{
		public IEFactBestandHash[] BestandHashLijst { get; set; }
		public IEFactTackHash[] TackHashLijst { get; set; }
	}
}
