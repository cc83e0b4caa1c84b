/*
 * Holds two constant resource keys, one naming the send request template and one the cancellation
 * template.
 */
namespace EHealthConnector.eAttest.Resources
{
	public static class RazorTemplates
	{
		public static string EAttestSendrequest { get; } = "EAttestResources.eAttest_sendrequest";
		public static string EAttestCancellationrequest { get; } = "EAttestResources.eAttest_cancellationrequest";
	}
}
