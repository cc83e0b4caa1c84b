using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.invoicing
{
	/// <summary>
	/// Hash of a received file to remove.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("8502F4D9-8151-42B8-936F-227672963E0D")]
	public class EFactBestandHash : IEFactBestandHash
	{
		public byte[] Hash { get; set; }
	}
}
