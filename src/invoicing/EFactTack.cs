using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.invoicing
{
	/// <summary>
	/// One received acknowledgement: the reference it answers, its response text and its hash.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("D210BB46-54EF-4812-8FA5-FA8648E81CBC")]
	public class EFactTack : IEFactTack
	{
		public string Reference { get; set; }
		public string Response { get; set; }
		public byte[] Hash { get; set; }
	}
}
