// Stand-in for the connector's session layer and its sign-in: the session manager, SAML tokens, keystore credentials
// and connector exceptions. The keystore opens for real (PKCS#12); the STS is a plain stand-in that issues an
// unsigned SAML assertion for the configured identity, valid for some hours.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.exception;
using be.ehealth.technicalconnector.service.sts;
using be.ehealth.technicalconnector.service.sts.security;
using be.ehealth.technicalconnector.service.sts.security.impl;
using be.ehealth.technicalconnector.service.sts.security.impl.beid;
using be.ehealth.technicalconnector.service.sts.utils;
using org.w3c.dom;

namespace be.ehealth.technicalconnector.exception
{
    public class TechnicalConnectorExceptionValues : java.lang.Enum
    {
        private TechnicalConnectorExceptionValues(string aName) : base(aName, aName) { }
        public static readonly TechnicalConnectorExceptionValues ERROR_GENERAL = new TechnicalConnectorExceptionValues("ERROR_GENERAL");
        public static readonly TechnicalConnectorExceptionValues BEID_ERROR = new TechnicalConnectorExceptionValues("BEID_ERROR");
        public static readonly TechnicalConnectorExceptionValues BEID_ERROR_PHOTO = new TechnicalConnectorExceptionValues("BEID_ERROR_PHOTO");
        public static readonly TechnicalConnectorExceptionValues ERROR_EID_LOGIN = new TechnicalConnectorExceptionValues("ERROR_EID_LOGIN");
        public static readonly TechnicalConnectorExceptionValues ERROR_EID_NULL = new TechnicalConnectorExceptionValues("ERROR_EID_NULL");
        public static readonly TechnicalConnectorExceptionValues ERROR_EID_READ = new TechnicalConnectorExceptionValues("ERROR_EID_READ");
        public static readonly TechnicalConnectorExceptionValues ERROR_EID_RUNTIME = new TechnicalConnectorExceptionValues("ERROR_EID_RUNTIME");
    }

    public class TechnicalConnectorException : java.lang.Exception
    {
        private readonly TechnicalConnectorExceptionValues _category;

        /// <summary>
        /// The message is used as given, while the connector's exception builds its message from
        /// the category's text and the arguments it is passed.
        /// </summary>
        public TechnicalConnectorException(TechnicalConnectorExceptionValues aCategory, java.lang.Throwable aCause, string aMessage)
            : base(aMessage, aCause)
        {
            _category = aCategory;
        }

        public TechnicalConnectorExceptionValues getCategory() => _category;
        public string getErrorCode() => _category.name();
    }
}

namespace be.ehealth.technicalconnector.service.sts.security
{
    public interface Credential
    {
    }

    public class SAMLToken
    {
        private readonly Element _assertion;
        private readonly Credential _credential;
        public SAMLToken(Element aAssertion, Credential aCredential) { _assertion = aAssertion; _credential = aCredential; }
        public Element getAssertion() => _assertion;
        public Credential getCertificate() => _credential;
    }
}

namespace java.security.cert
{
    public class X509Certificate
    {
        private readonly X509Certificate2 _certificate;
        public X509Certificate(X509Certificate2 aCertificate) { _certificate = aCertificate; }
        public java.util.Date getNotAfter() => new java.util.Date(new DateTimeOffset(_certificate.NotAfter).ToUnixTimeMilliseconds());
    }
}

namespace be.ehealth.technicalconnector.service.sts.security.impl
{
    public class KeyStoreInfo
    {
        /// <summary>
        /// The private key password is ignored, so the keystore password alone opens both the file
        /// and its key; the connector's keystore info keeps both passwords.
        /// </summary>
        public KeyStoreInfo(string aKeystorePath, char[] aKeystorePassword, string aAlias, char[] aPrivateKeyPassword)
        {
            Path = aKeystorePath;
            Password = new string(aKeystorePassword);
            Alias = aAlias;
        }
        internal string Path { get; }
        internal string Password { get; }
        internal string Alias { get; }
    }

    /// <summary>Opens a PKCS#12 keystore and holds the certificate under the alias.</summary>
    public class KeyStoreCredential : Credential
    {
        private readonly X509Certificate2 _certificate;

        public KeyStoreCredential(string aKeystore, string aAlias, string aPassword)
            : this(new KeyStoreInfo(aKeystore, aPassword.ToCharArray(), aAlias, aPassword.ToCharArray())) { }

        public KeyStoreCredential(KeyStoreInfo aInfo)
        {
            var path = aInfo.Path;
            var dir = ConfigFactory.getConfigValidator().getProperty("KEYSTORE_DIR");
            if (!Path.IsPathRooted(path) && dir != null)
                path = Path.Combine(dir, path);
            try
            {
                var store = new X509Certificate2Collection();
                store.Import(path, aInfo.Password, X509KeyStorageFlags.Exportable);
                // A certificate matches when it has a private key and its friendly name equals the
                // alias or is empty, and the last match wins; the connector instead looks the key
                // up by its exact alias in a Java keystore.
                foreach (var cert in store)
                    if (cert.HasPrivateKey && (cert.FriendlyName == aInfo.Alias || string.IsNullOrEmpty(cert.FriendlyName)))
                        _certificate = cert;
                if (_certificate == null)
                    throw new java.lang.Exception("No key under the alias " + aInfo.Alias);
            }
            catch (Exception e)
            {
                throw new TechnicalConnectorException(TechnicalConnectorExceptionValues.ERROR_GENERAL,
                    new java.lang.Exception("Error while loading the KeyStore", e), "Could not load the keystore " + path + ": " + e.Message);
            }
        }

        public java.security.cert.X509Certificate getCertificate() => new java.security.cert.X509Certificate(_certificate);
    }
}

namespace be.ehealth.technicalconnector.service.sts.security.impl.beid
{
    /// <summary>Stand-in for the eID card reader and its middleware: the card holds the configured identity.</summary>
    public static class BeIDCardReader
    {
        public static bool CardInserted { get; set; } = true;
    }
}

namespace be.ehealth.technicalconnector.service.sts.utils
{
    public static class SAMLConverter
    {
        public static Element toElement(string aXml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(aXml);
            return new Element(doc.DocumentElement);
        }

        public static string toXMLString(Element aElement) => aElement.Xml.OuterXml;
    }

    public static class SAMLHelper
    {
        public static org.joda.time.DateTime getNotOnOrAfterCondition(Element aAssertion)
        {
            var conditions = (XmlElement)aAssertion.Xml.GetElementsByTagName("Conditions", STSStandIn.SamlNs)[0];
            return new org.joda.time.DateTime(DateTimeOffset.Parse(conditions.GetAttribute("NotOnOrAfter"), CultureInfo.InvariantCulture));
        }
    }
}

namespace be.ehealth.technicalconnector.service.sts
{
    public class SAMLTokenFactory
    {
        private static readonly SAMLTokenFactory _instance = new SAMLTokenFactory();
        public static SAMLTokenFactory getInstance() => _instance;
        public SAMLToken createSamlToken(Element aAssertion, Credential aHolderOfKey) => new SAMLToken(aAssertion, aHolderOfKey);
    }

    /// <summary>Plain stand-in for the STS: issues an assertion from the configured SAML attributes and designators.</summary>
    public static class STSStandIn
    {
        public const string SamlNs = "urn:oasis:names:tc:SAML:1.0:assertion";
        public const string Issuer = "urn:be:fgov:ehealth:sts:stand-in";
        public static TimeSpan Validity { get; set; } = TimeSpan.FromHours(12);

        public static Element Issue(Configuration aConfig)
        {
            var now = DateTimeOffset.Now;
            var doc = new XmlDocument();
            var assertion = doc.CreateElement("Assertion", SamlNs);
            doc.AppendChild(assertion);
            assertion.SetAttribute("AssertionID", "_" + Guid.NewGuid().ToString("N"));
            assertion.SetAttribute("Issuer", Issuer);
            assertion.SetAttribute("IssueInstant", now.ToString("o"));
            var conditions = (XmlElement)assertion.AppendChild(doc.CreateElement("Conditions", SamlNs));
            conditions.SetAttribute("NotBefore", now.ToString("o"));
            conditions.SetAttribute("NotOnOrAfter", now.Add(Validity).ToString("o"));
            var statement = assertion.AppendChild(doc.CreateElement("AttributeStatement", SamlNs));
            for (var i = 1; i <= 20; i++)
            {
                AddAttribute(statement, aConfig.getProperty("sessionmanager.samlattribute." + i), null, aConfig);
                AddAttribute(statement, aConfig.getProperty("sessionmanager.samlattributedesignator." + i), "", aConfig);
            }
            return new Element(assertion);
        }

        /// <summary>A designator ("namespace,name") is answered with the NIHII for a nihii11 name, else true.</summary>
        private static void AddAttribute(XmlNode aStatement, string aSpec, string aDesignated, Configuration aConfig)
        {
            if (aSpec == null)
                return;
            var parts = aSpec.Split(',');
            var value = aDesignated == null ? parts[2] : parts[1].EndsWith("nihii11") ? aConfig.getProperty("user.nihii") : "true";
            var doc = aStatement.OwnerDocument;
            var attribute = (XmlElement)aStatement.AppendChild(doc.CreateElement("Attribute", SamlNs));
            attribute.SetAttribute("AttributeNamespace", parts[0]);
            attribute.SetAttribute("AttributeName", parts[1]);
            attribute.AppendChild(doc.CreateElement("AttributeValue", SamlNs)).InnerText = value;
        }

        /// <summary>True for an assertion that this stand-in issued and that has not expired.</summary>
        public static bool IsValid(Element aAssertion)
        {
            return aAssertion.Xml.LocalName == "Assertion" && aAssertion.getAttribute("Issuer") == Issuer
                && SAMLHelper.getNotOnOrAfterCondition(aAssertion).getMillis() > DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }
    }
}

namespace be.ehealth.technicalconnector.session
{
    public class SessionItem
    {
        private readonly SAMLToken _token;
        public SessionItem(SAMLToken aToken) { _token = aToken; }
        public SAMLToken getSAMLToken() => _token;
        public Credential getHolderOfKeyCredential() => _token.getCertificate();
    }

    public static class Session
    {
        private static readonly SessionManager _instance = new SessionManager();
        public static SessionManager getInstance() => _instance;
    }

    /// <summary>The process-wide session: made from the keystores (fallback), the eID card, or a saved token.</summary>
    public class SessionManager
    {
        private SessionItem _session;

        public SessionItem createFallbackSession(string aHokPassword, string aEncryptionPassword)
        {
            var config = ConfigFactory.getConfigValidator();
            var holderOfKey = OpenKeystore(config, "holderofkey", aHokPassword);
            OpenKeystore(config, "encryption", aEncryptionPassword);
            // The assertion comes from STSStandIn rather than from a request to the eHealth STS.
            // The encryption keystore is still opened, so a bad path or password throws, but its
            // credential is not kept.
            _session = new SessionItem(new SAMLToken(STSStandIn.Issue(config), holderOfKey));
            return _session;
        }

        public SessionItem createSession(string aHokPassword, string aEncryptionPassword)
        {
            // Only the CardInserted flag is checked, and then the same keystore session as the
            // fallback is made; the connector's version signs in with the eID card itself.
            if (!BeIDCardReader.CardInserted)
                throw new TechnicalConnectorException(TechnicalConnectorExceptionValues.BEID_ERROR, null, "No eID card found in the card reader");
            return createFallbackSession(aHokPassword, aEncryptionPassword);
        }

        /// <summary>
        /// Both passwords are ignored and the token is stored unchecked, while the connector opens
        /// the keystores with them.
        /// </summary>
        public void loadSession(SAMLToken aToken, string aHokPassword, string aEncryptionPassword)
        {
            _session = new SessionItem(aToken);
        }

        public SessionItem getSession() => _session;

        public void unloadSession() => _session = null;

        public bool hasValidSession() => _session != null && STSStandIn.IsValid(_session.getSAMLToken().getAssertion());

        private static Credential OpenKeystore(Configuration aConfig, string aRole, string aPassword)
        {
            return new KeyStoreCredential(aConfig.getProperty("sessionmanager." + aRole + ".keystore"),
                aConfig.getProperty("sessionmanager." + aRole + ".alias", "authentication"), aPassword);
        }
    }
}
