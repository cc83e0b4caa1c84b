/*
 * Exposes to COM a thin engine that drives a caller-supplied IEHealthSession. Each session method
 * forwards to the matching call on that session and adds the engine's IsProduction flag, plus
 * UseEidMiddleware for eID. On success it returns the same session; on failure it returns null.
 * The two flags are the engine's only state and are read at call time, so a change affects only
 * later calls. A separate helper reads a certificate's expiry date from a keystore file.
 */
using System;
using System.Runtime.InteropServices;
using be.ehealth.technicalconnector.service.sts.security;
using be.ehealth.technicalconnector.service.sts.security.impl;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.session;

namespace EHealthConnector.Connector
{
    [Guid("9814F5F8-BAB0-4D85-8223-E8923D2A235F"),
    ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEhSessionEngine
    {
        bool IsProduction { get; set; }
        bool UseEidMiddleware { get; set; }

        IEHealthSession ActivateFallbackSession(IEHealthSession aSession);
        IEHealthSession ActivateEidSession(IEHealthSession aSession);
        bool SessionValid(IEHealthSession aSession);
        IEHealthSession LoadSession(IEHealthSession aSession, string aSamlToken);
        bool UnloadSession(IEHealthSession aSession);
        System.DateTime GetExpireTimeFromCertificaat(string aKeyFileName, string aHolderOfKeyPassword);
    }

    [
ComVisible(true),
Guid("03BB9555-5FA7-4EF0-973D-9F8E89DDEF4C"),
        ClassInterface(ClassInterfaceType.None),
        ProgId("be.obsanor.ehealth.EHSessionEngine")
    ]
    public class EhSessionEngine : EHealthBase, IEhSessionEngine
    {

        /// <summary>
        /// Defaults to true, so the create and load calls pass true unless a caller clears it.
        /// </summary>
        [ComVisible(true)]
        public bool IsProduction { get; set; } = true;

        /// <summary>
        /// Defaults to false, and only ActivateEidSession passes it on.
        /// </summary>
        public bool UseEidMiddleware { get; set; }

        public IEHealthSession ActivateFallbackSession(IEHealthSession aSession)
        {
            if (aSession.CreateFallBackSession(IsProduction))
                return aSession;
            else
                return null;
        }

        public IEHealthSession ActivateEidSession(IEHealthSession aSession)
        {
            if (aSession.CreateEidSession(IsProduction, UseEidMiddleware))
                return aSession;
            else
                return null;
        }

        /// <summary>
        /// A failed load yields null rather than the session, so callers must check the result
        /// before using it.
        /// </summary>
        public IEHealthSession LoadSession(IEHealthSession aSession, string aSamlToken)
        {
            if (aSession.LoadSession(aSamlToken, IsProduction))
                return aSession;
            else
                return null;
        }

        /// <summary>
        /// Relays SessionExists without passing either flag, so the answer does not depend on
        /// IsProduction.
        /// </summary>
        public bool SessionValid(IEHealthSession aSession)
        {

            if (aSession.SessionExists())
                return true;
            else
                return false;
        }

        public bool UnloadSession(IEHealthSession aSession)
        {

            if (aSession.DestroySession())
                return true;
            else
                return false;
        }

        /// <summary>
        /// Opens the keystore file, reads the certificate's not-after date and returns it as a
        /// local DateTime.
        /// </summary>
        public System.DateTime GetExpireTimeFromCertificaat(string aKeyFileName, string aHolderOfKeyPassword) {
            // The same password is converted into both char-array arguments, together with the
            // fixed string "authentication".
            var cred = new KeyStoreCredential(
            new KeyStoreInfo(
              aKeyFileName,
              aHolderOfKeyPassword.ToCharArray(),
              "authentication",
              aHolderOfKeyPassword.ToCharArray())
        );
            // getTime gives milliseconds since 1970-01-01 UTC. Multiplying by TicksPerMillisecond
            // (10,000) turns them into .NET ticks: 86,400,000 ms becomes 864,000,000,000 ticks,
            // which is 1970-01-02 00:00 UTC, before ToLocalTime shifts the value to the machine's
            // zone.
            var ms = cred.getCertificate().getNotAfter().getTime();
            var dt = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dt = dt.Add(new TimeSpan(ms * TimeSpan.TicksPerMillisecond));
            return dt.ToLocalTime();
        }

    }


}
