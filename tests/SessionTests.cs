/*
 * Checks EhSessionEngine: activating fallback and eID sessions, restoring a session from a saved
 * SAML token, unloading it, reading a certificate's expiry, and mapping SOA fault texts to error
 * codes. The assembly-wide CollectionBehavior attribute turns off parallel test runs. That matters
 * because tests in several classes change shared static state, such as the configuration, the card
 * reader flag and the prescriber stores. Errors surface as ExternalException, whose ErrorCode is
 * compared with a fixed code per case.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.service.sts.security.impl.beid;
using EHealthConnector;
using EHealthConnector.Connector;
using javax.xml.ws.soap;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EHealthConnector.Tests
{
    public class SessionTests
    {
        /// <summary>
        /// A non-production engine shared by the calls within one test.
        /// </summary>
        private readonly EhSessionEngine _engine = new EhSessionEngine { IsProduction = false };

        [Fact]
        public void FallbackSessionGivesATokenValidForHours()
        {
            var session = ObsaNor.Program.CreateSession();
            // Activation returns the same session object it was given.
            Assert.Same(session, _engine.ActivateFallbackSession(session));
            Assert.True(_engine.SessionValid(session));
            Assert.Contains("Assertion", session.SerializedSamlToken);
            Assert.Contains("85073003328", session.SamlTokenAsString);
            // For an active session, both token properties give the same text.
            Assert.Equal(session.SerializedSamlToken, session.SamlTokenAsString);
            // Activation also records the SOAP factory as a system property in the technical
            // connector configuration.
            Assert.StartsWith("javax.xml.soap.SOAPFactory=", ConfigFactory.getConfigValidator().getConfig().getProperty("be.ehealth.technicalconnector.config.impl.ConfigurationModuleSystemProps.systemprop.1"));
            // The token remains valid for more than an hour from now.
            Assert.True(session.EndTime > DateTime.Now.AddHours(1));
        }

        [Fact]
        public void WrongKeystorePasswordIsTheKeystoreError()
        {
            var session = ObsaNor.Program.CreateSession();
            // A wrong keystore password makes activation throw the keystore error code instead of
            // returning.
            session.HolderOfKeyPassword = "wrong";
            var e = Assert.Throws<ExternalException>(() => _engine.ActivateFallbackSession(session));
            Assert.Equal(unchecked((int)0xA0040400), e.ErrorCode);
        }

        [Fact]
        public void EidSessionNeedsACardInTheReader()
        {
            var session = ObsaNor.Program.CreateSession();
            Assert.Same(session, _engine.ActivateEidSession(session));
            // CardInserted is static, so the finally block must reset it; otherwise later eID
            // activations would run without a card.
            BeIDCardReader.CardInserted = false;
            try
            {
                var e = Assert.Throws<ExternalException>(() => _engine.ActivateEidSession(session));
                Assert.Equal(unchecked((int)0xA0040300), e.ErrorCode);
            }
            finally
            {
                BeIDCardReader.CardInserted = true;
            }
        }

        [Fact]
        public void SavedTokenRestoresTheSessionAndGarbageIsRefused()
        {
            var session = ObsaNor.Program.CreateSession();
            _engine.ActivateFallbackSession(session);
            // The token and end time are kept before unloading, so they can be compared after
            // restoring into a fresh session.
            var saved = session.SerializedSamlToken;
            var endTime = session.EndTime;
            _engine.UnloadSession(session);

            var restored = ObsaNor.Program.CreateSession();
            Assert.Same(restored, _engine.LoadSession(restored, saved));
            Assert.Equal(endTime, restored.EndTime);
            // Unparseable token text makes LoadSession return null, and the session is then not
            // valid.
            Assert.Null(_engine.LoadSession(restored, "<not a token"));
            Assert.False(_engine.SessionValid(restored));
        }

        [Fact]
        public void AfterDestroyNoSessionIsValid()
        {
            var session = ObsaNor.Program.CreateSession();
            _engine.ActivateFallbackSession(session);
            // After UnloadSession the token text is empty and LastError holds
            // ERROR_NO_VALID_SESSION.
            Assert.True(_engine.UnloadSession(session));
            Assert.False(_engine.SessionValid(session));
            Assert.Equal("", session.SamlTokenAsString);
            Assert.Equal(EHealthSession.ERROR_NO_VALID_SESSION, session.LastError);
        }

        [Fact]
        public void ExpiryIsTheCertificateNotAfterInLocalTime()
        {
            // CreateSession is called first; the certificate file read below is expected in the
            // temp folder afterwards.
            ObsaNor.Program.CreateSession();
            var file = Path.Combine(Path.GetTempPath(), "ObsaNor", "work", "P12", "test.p12");
            var expected = new X509Certificate2(file, "test").NotAfter;
            // The expected value is the NotAfter of the same file read with X509Certificate2,
            // which gives local time.
            Assert.Equal(expected, _engine.GetExpireTimeFromCertificaat(file, "test"));
        }

        [Fact]
        public void EachComClassHasItsOwnProgId()
        {
            // Collects the ProgId of every type in the assembly that declares one.
            var progIds = typeof(EHealthSession).Assembly.GetTypes().Select(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value).Where(p => p != null);
            // Duplicates are grouped case-insensitively, so two ids differing only in case count
            // as a clash.
            Assert.Empty(progIds.GroupBy(p => p, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1).Select(g => g.Key));
        }

        [Fact]
        public void SoaFaultsMapToTheirCodesAndOthersReturn()
        {
            // Each known SOA fault text maps to its own error code.
            Assert.Equal(unchecked((int)0xA0040500), Assert.Throws<ExternalException>(() => ErrorHandling.ThrowSoaError(new SOAPFaultException("SOA-00001 Service error"))).ErrorCode);
            Assert.Equal(unchecked((int)0xA0040504), Assert.Throws<ExternalException>(() => ErrorHandling.ThrowSoaError(new SOAPFaultException("SOA-02002 Bad request"))).ErrorCode);
            Assert.Equal(unchecked((int)0xA0040505), Assert.Throws<ExternalException>(() => ErrorHandling.ThrowSoaError(new SOAPFaultException("Outgoing message not valid"))).ErrorCode);
            // A fault with an unlisted code returns without throwing; the test fails if any
            // exception escapes.
            ErrorHandling.ThrowSoaError(new SOAPFaultException("SOA-09999 Other"));
        }
    }
}
