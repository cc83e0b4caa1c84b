/*
 * Defines the COM interface for a session object that holds a user's names, numbers and keystore
 * settings. A session can be created in two ways (fallback or eID), loaded from a SAML token
 * string, checked and destroyed. Each operation reports success as a bool, which EhSessionEngine
 * turns into the session or null.
 */
using System;
using System.Runtime.InteropServices;
using NLog;

using EHealthConnector.Connector;

using be.ehealth.technicalconnector.config;

using System.Runtime.CompilerServices;

namespace EHealthConnector.Connector
{
    [ComVisible(true),
    Guid("EC768A9A-1363-44D7-BE59-DB904DBA89F6"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEHealthSession
    {
        string FirstName { get; set; }
        string LastName { get; set; }
        string Nihii { get; set; }
        string Inss { get; set; }
        string KeyFileName { get; set; }
        string HolderOfKeyPassword { get; set; }
        string PersonalKeystorePassword { get; set; }
        /// <summary>
        /// These token views and EndTime have no setter, so callers can only read them.
        /// </summary>
        string SamlTokenAsString { get; }
        string SerializedSamlToken { get; }
        System.DateTime EndTime { get; }

        void Init(string aWorkPath);
        bool SessionExists();
        bool CreateFallBackSession(bool aIsProduction);
        bool CreateEidSession(bool aIsProduction, bool aEIdMiddleware);
        bool DestroySession();
        bool LoadSession(string aSamlTokenString, bool aIsProduction);
    }

}
