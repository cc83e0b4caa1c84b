using System.IO;

namespace EHealthConnector.eAttest.Resources
{
	/// <summary>
	/// Bytes of the resources embedded from this folder: the Razor templates of the send and cancel
	/// messages and the rejection definition lists.
	/// </summary>
	public static class EAttestResources
	{
		public static byte[] eAttest_sendrequest => Read("eAttest_sendrequest.cshtml");
		public static byte[] eAttest_cancellationrequest => Read("eAttest_cancellationrequest.cshtml");
		public static byte[] eattest_rejectionDefinitions => Read("eattest_rejectionDefinitions.json");
		public static byte[] eattest_cancellation_rejectionDefinitions => Read("eattest_cancellation_rejectionDefinitions.json");

		private static byte[] Read(string aName)
		{
			using (var stream = typeof(EAttestResources).Assembly.GetManifestResourceStream("EHealthConnector.eAttest.Resources." + aName))
			using (var bytes = new MemoryStream())
			{
				stream.CopyTo(bytes);
				return bytes.ToArray();
			}
		}
	}
}
