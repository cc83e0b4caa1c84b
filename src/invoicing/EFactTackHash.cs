using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.invoicing
{
	/// <summary>
	/// Hash of a received acknowledgement to remove.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("7E5DB2E2-BFC7-4C2B-BF69-CB3434EE8949")]
	public class EFactTackHash : IEFactTackHash
	{
		public byte[] Hash { get; set; }
	}
}
