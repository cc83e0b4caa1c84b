/*
 * Drives EFact through send, receive and remove. SendBestanden returns a one-line acknowledgement.
 * ReceiveBestanden lists the insurers' answer messages and the TAck entries of the batches sent.
 * Tests filter by their own reference rather than counting everything. Each reference goes out
 * with a D prefix, so INV2a is looked up as DINV2a.
 */
using System;
using System.Linq;
using EHealthConnector.Connector;
using EHealthConnector.invoicing;
using Xunit;

namespace EHealthConnector.Tests
{
    public class InvoicingTests
    {
        /// <summary>
        /// xUnit creates a new test class instance per test, so each test has its own EFact; the
        /// helpers below still filter by reference, so other batches cannot disturb the checks.
        /// </summary>
        private readonly EFact _efact = new EFact();

        public InvoicingTests()
        {
            new EhSessionEngine { IsProduction = false }.ActivateFallbackSession(ObsaNor.Program.CreateSession());
        }

        /// <summary>
        /// Mutuality group 300 is the default insurer unless a test names another.
        /// </summary>
        private string Send(string aReference, string aContent, string aMutuality = "300") =>
            _efact.SendBestanden(new EFactInput { InputReference = aReference, Content920000 = aContent, MutualiteitGroep = aMutuality });

        /// <summary>
        /// A message belongs to a batch when its text contains "batch ", the reference and a space.
        /// The trailing space keeps DINV3a from also matching a longer reference such as DINV3ab.
        /// </summary>
        private IEFactBestand[] Messages(IEFactReturn aReturn, string aReference) =>
            aReturn.BestandLijst.Where(b => b.Bestand.Contains("batch " + aReference + " ")).ToArray();

        /// <summary>
        /// TAck entries are matched on the exact reference.
        /// </summary>
        private IEFactTack[] Tacks(IEFactReturn aReturn, string aReference) =>
            aReturn.ReferenceLijst.Where(t => t.Reference == aReference).ToArray();

        [Fact]
        public void SendBestandenAnswersWithThePrefixedReference()
        {
            // The acknowledgement is the D-prefixed reference followed by status fields separated
            // by colons.
            Assert.Equal("DINV1:Batch received:success:accepted", Send("INV1", "920000\n960000"));
        }

        [Fact]
        public void ReceiveBestandenGivesEachBatchItsInsurersAnswerAndTAck()
        {
            Send("INV2a", "920000\n950000\n960000");
            Send("INV2b", "920000", "500");
            var received = _efact.ReceiveBestanden();
            // The answer counts the content's lines: three newline-separated records give "3
            // records received".
            Assert.Equal("Socialistische Mutualiteiten (300) answers batch DINV2a of 10012345001: 3 records received", Messages(received, "DINV2a").Single().Bestand);
            Assert.Contains("Onafhankelijke Ziekenfondsen (500) answers batch DINV2b", Messages(received, "DINV2b").Single().Bestand);
            Assert.Equal("DINV2a:Batch received:success:accepted", Tacks(received, "DINV2a").Single().Response);
            Assert.Single(Tacks(received, "DINV2b"));
            Assert.Contains("DINV2a", received.XmlAntwoord);
        }

        [Fact]
        public void RemoveMessageRemovesOnlyTheGivenHashes()
        {
            Send("INV3a", "920000");
            Send("INV3b", "920000");
            var received = _efact.ReceiveBestanden();
            // Removes the message of the first batch and the TAck of the second; the checks after
            // it show each hash removes only its own entry.
            _efact.RemoveMessage(new EFactRemove
            {
                BestandHashLijst = new IEFactBestandHash[] { new EFactBestandHash { Hash = Messages(received, "DINV3a").Single().Hash } },
                TackHashLijst = new IEFactTackHash[] { new EFactTackHash { Hash = Tacks(received, "DINV3b").Single().Hash } }
            });
            var after = _efact.ReceiveBestanden();
            Assert.Empty(Messages(after, "DINV3a"));
            Assert.Single(Messages(after, "DINV3b"));
            Assert.Single(Tacks(after, "DINV3a"));
            Assert.Empty(Tacks(after, "DINV3b"));
        }

        [Fact]
        public void TestjeCleansUpEverything()
        {
            Send("INV4", "920000");
            // Testje empties both the message list and the TAck list.
            _efact.Testje();
            var received = _efact.ReceiveBestanden();
            Assert.Empty(received.BestandLijst);
            Assert.Empty(received.ReferenceLijst);
        }

        [Fact]
        public void RejectedBatchesThrowAndLeaveNothingToReceive()
        {
            // Empty content and an unknown mutuality group both throw, and neither batch leaves a
            // TAck behind.
            Assert.Contains("no content", Assert.ThrowsAny<Exception>(() => Send("INV5a", "")).Message);
            Assert.Contains("No insurer 999", Assert.ThrowsAny<Exception>(() => Send("INV5b", "920000", "999")).Message);
            var received = _efact.ReceiveBestanden();
            Assert.Empty(Tacks(received, "DINV5a").Concat(Tacks(received, "DINV5b")));
        }
    }
}
