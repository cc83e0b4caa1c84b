/*
 * Tests for the patient consent calls on WsConsent. A fallback session is activated before each
 * test's WsConsent is created, and that session's name becomes the recorded author. The tests
 * check that Put records a consent, that a second Put keeps an existing consent, and that an empty
 * INSS is refused.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Connector;
using Xunit;

namespace EHealthConnector.Tests
{
    public class WsConsentTests
    {
        private readonly WsConsent.WsConsent _wsConsent;

        public WsConsentTests()
        {
            new EhSessionEngine { IsProduction = false }.ActivateFallbackSession(ObsaNor.Program.CreateSession());
            _wsConsent = new WsConsent.WsConsent();
        }

        [Fact]
        public void PutRecordsTheSessionAsAuthorSignedToday()
        {
            Assert.False(_wsConsent.GetPatientConsent("", "85091912349", "Peeters", "Noor").HasConsent);
            _wsConsent.PutPatientConsent("", "85091912349", "Peeters", "Noor");
            var consent = _wsConsent.GetPatientConsent("", "85091912349", "Peeters", "Noor");
            Assert.True(consent.HasConsent);
            // The author is the name from the session built by CreateSession, not the patient's
            // name.
            Assert.Equal("Jan Peeters", consent.Author);
            Assert.Equal(DateTime.Today, consent.SignDate.Date);
        }

        [Fact]
        public void SecondPutLeavesTheFirstConsent()
        {
            // Patient 60021511347 gave consent to another doctor in the service's data.
            _wsConsent.PutPatientConsent("", "60021511347", "Janssens", "Piet");
            var consent = _wsConsent.GetPatientConsent("", "60021511347", "Janssens", "Piet");
            // The Put raised no error, yet the earlier author and sign date remain, so Put does
            // not replace an existing consent.
            Assert.Equal("Marie Dubois", consent.Author);
            Assert.Equal(new DateTime(2023, 6, 1), consent.SignDate);
        }

        [Fact]
        public void EmptyInssIsRefused()
        {
            var e = Assert.Throws<ExternalException>(() => _wsConsent.GetPatientConsent("591234567890", "", "Peeters", "Noor"));
            // This ErrorCode differs from the one TherLink uses for its refusals.
            Assert.Equal(unchecked((int)0xA004050A), e.ErrorCode);
        }
    }
}
