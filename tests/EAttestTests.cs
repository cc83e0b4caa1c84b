/*
 * Exercises the eAttest service under a test session: sending an attestation with several care
 * lines, cancelling it twice, rejecting faulty lines with per-line codes, and reporting a failure
 * through the result rather than an exception. Each test builds its request with the shared
 * NewAttest helper. Its first argument sets the patient and each further argument adds one line
 * with that code. Request, response and signature XML come back zipped and Base64-encoded, so they
 * pass through Unzip before any text check.
 */
using System;
using System.IO;
using System.Linq;
using EHealthConnector.Connector;
using EHealthConnector.eAttest.Services;
using EHealthConnector.eAttest.TransferObjects;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using static ObsaNor.Program;

namespace EHealthConnector.Tests
{
    public class EAttestTests
    {
        /// <summary>
        /// xUnit runs the constructor before every test, so each test works under a freshly
        /// activated non-production fallback session.
        /// </summary>
        public EAttestTests()
        {
            new EhSessionEngine { IsProduction = false }.ActivateFallbackSession(CreateSession());
        }

        /// <summary>
        /// Decodes the Base64 text and reads only the first entry of the zip archive as text; any
        /// further entries are ignored.
        /// </summary>
        private static string Unzip(string aBase64)
        {
            var zip = new ZipInputStream(new MemoryStream(Convert.FromBase64String(aBase64)));
            zip.GetNextEntry();
            return new StreamReader(zip).ReadToEnd();
        }

        [Fact]
        public void SendGivesTheInvoicingNumberAndTheLegalFeeOfEachLine()
        {
            var sent = new EAttestService().SendEAttestRequest(NewAttest("70010112345", "101032", "102771"));
            Assert.Null(sent.Exception.ErrorMessage);
            Assert.Empty(sent.RejectionsList);
            // The invoicing number is eight digits, a hyphen and six digits, for example
            // 12345678-123456.
            Assert.Matches(@"^\d{8}-\d{6}$", sent.InvoicingNumber);
            Assert.Equal(new[] { "101032", "102771" }, sent.PrestatieResponseList.Select(p => p.Claim.Nihdi));
            // Line responses keep the order of the request lines, which both this and the previous
            // assertion rely on.
            Assert.Equal(new[] { 27.76f, 31.20f }, sent.PrestatieResponseList.Select(p => p.LegalGrantFee));
            // Every line comes back dated the day before the test run.
            Assert.All(sent.PrestatieResponseList, p => Assert.Equal(DateTime.Today.AddDays(-1), p.Datum));
            Assert.Contains("<cd S=\"CD-NIHDI\" SV=\"1.0\">102771</cd>", Unzip(sent.RequestXml));
            Assert.Contains(sent.InvoicingNumber, Unzip(sent.ResponseXml));
            Assert.Contains("<DigestValue>", Unzip(sent.Xades));
        }

        [Fact]
        public void CancelGivesTheLifecycleAndItsOwnResponseIdAndASecondCancelIsRejected()
        {
            var service = new EAttestService();
            var sent = service.SendEAttestRequest(NewAttest("70010212345", "101010"));
            var cancel = new EAttestCancelRequest { Patient = NewAttest("70010212345").Patient, Invoicingnumber = sent.InvoicingNumber, CancellationReason = Nihdicancellationreason.B };
            var cancelled = service.CancelEAttestRequest(cancel);
            // The cancel answer repeats the invoicing number of the send and reports the lifecycle
            // "cancelled".
            Assert.Equal((sent.InvoicingNumber, "cancelled"), (cancelled.InvoicingNumber, cancelled.Lifecycle));
            Assert.Empty(cancelled.RejectionsList);
            Assert.NotNull(cancelled.ResponseId);
            // A cancel has its own response id, distinct from that of the send it cancels.
            Assert.NotEqual(sent.ResponseId, cancelled.ResponseId);
            Assert.StartsWith("<SendTransactionRequest", Unzip(cancelled.RequestXml));
            Assert.StartsWith("<SendTransactionResponse", Unzip(cancelled.ResponseXml));

            // Sending the same cancel request again is rejected: no lifecycle, and a single
            // rejection with codes 2202 and 181.
            var again = service.CancelEAttestRequest(cancel);
            Assert.Null(again.Lifecycle);
            Assert.Equal((2202, 181), (again.RejectionsList.Single().Code, again.RejectionsList.Single().CeCode));
        }

        [Fact]
        public void UnknownCodeNegativeAmountAndFutureDateAreRejectedWithTheirCodes()
        {
            var request = NewAttest("70010312345", "101010", "999999", "101010");
            // Three faults are planted: a negative patient-paid amount on the general part, an
            // unknown code on line index 1, and a date two days ahead on line index 2.
            request.Cga.PatientPaid = -5;
            request.Cgd[2].Encounterdatetime = DateTime.Today.AddDays(2);
            var sent = new EAttestService().SendEAttestRequest(request);
            // Once any rejection exists, no line responses come back.
            Assert.Empty(sent.PrestatieResponseList);
            // The general rejection is listed first, followed by line rejections in line order,
            // each with its code and CE code.
            Assert.Equal(new[]
            {
                (TransactionType.GENERAL, 2001, 173),
                (TransactionType.CGD, 2101, 171),
                (TransactionType.CGD, 2102, 172)
            }, sent.RejectionsList.Select(r => (r.TransactionType, r.Code, r.CeCode)));
            // Line rejections carry zero-based indexes: the 999999 line is index 1 and the
            // future-dated line is index 2.
            Assert.Equal(new[] { 1, 2 }, sent.RejectionsList.Skip(1).Select(r => r.TransactionIndex));
        }

        [Fact]
        public void AFailureBeforeAnyAnswerIsReportedNotThrown()
        {
            var service = new EAttestService();
            // A normal send on the same service instance succeeds first, so the later failure
            // comes from the request alone.
            Assert.NotNull(service.SendEAttestRequest(NewAttest("70010412345", "101010")).ResponseId);
            var request = NewAttest("70010412345", "101010");
            request.Cga = null;
            var sent = service.SendEAttestRequest(request);
            Assert.Equal(ErrorCodes.ERROR_GENERAL_EATTEST, sent.Exception.ErrorCode);
            Assert.Null(sent.InvoicingNumber);
            // A null ResponseId shows that the response id of the earlier send on this service is
            // not carried over into the failed result.
            Assert.Null(sent.ResponseId);
        }
    }
}
