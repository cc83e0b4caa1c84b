// Stand-in for the Recip-e integration module (be.business.connector.*): its settings, and the prescriber module as
// the in-process replacement of the Recip-e service, keeping the prescriptions it receives in the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace be.business.connector.common
{
    /// <summary>The module's settings: the properties files given to initialize, then the values set on top.</summary>
    public class ApplicationConfig
    {
        private static readonly ApplicationConfig _instance = new ApplicationConfig();
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        public static ApplicationConfig getInstance() => _instance;

        public void initialize(params string[] aFiles)
        {
            _properties.Clear();
            foreach (var file in aFiles)
            {
                if (!File.Exists(file))
                    throw new java.lang.Exception("Configuration file not found: " + file);
                foreach (var raw in File.ReadAllLines(file))
                {
                    var line = raw.Trim();
                    var split = line.IndexOf('=');
                    if (line.Length > 0 && line[0] != '#' && split > 0)
                        _properties[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
        }

        public void setProperty(string aKey, string aValue) => _properties[aKey] = aValue;

        public string getProperty(string aKey) => _properties.TryGetValue(aKey, out var value) ? value : null;
    }
}

namespace be.business.connector.recipe.prescriber
{
    using be.business.connector.common;

    /// <summary>A prescription as the service keeps it; Revoked holds the reason once revoked.</summary>
    public class StoredPrescription
    {
        public string PatientId, Type, Vision, ExpirationDate, Program, Revoked;
        public XmlDocument Kmehr;
    }

    /// <summary>
    /// The Recip-e prescriber service: checks and stores prescriptions under a new RID, records prepared keys per
    /// patient and type, revokes. Encryption and KGSS keys are plain stand-ins (content as is, a key id per prepare).
    /// </summary>
    public class PrescriberIntegrationModuleV4Impl
    {
        public static readonly Dictionary<string, StoredPrescription> Prescriptions = new Dictionary<string, StoredPrescription>();
        public static readonly Dictionary<string, string> PreparedKeys = new Dictionary<string, string>();

        public string createPrescription(bool aFeedbackRequested, string aPatientId, byte[] aPrescription, string aPrescriptionType, string aVision, string aExpirationDate)
        {
            var kmehr = new XmlDocument();
            try
            {
                kmehr.LoadXml(System.Text.Encoding.UTF8.GetString(aPrescription).TrimStart('\uFEFF'));
            }
            catch (XmlException e)
            {
                throw new java.lang.Exception("Prescription is not well-formed XML: " + e.Message, e);
            }
            if (kmehr.SelectSingleNode("/kmehrmessage/folder/transaction[cd[@S='CD-TRANSACTION']='pharmaceuticalprescription']") == null)
                throw new java.lang.Exception("Prescription is not a kmehrmessage with a pharmaceutical prescription transaction");
            lock (Prescriptions)
            {
                var rid = "BEP0" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
                Prescriptions[rid] = new StoredPrescription
                {
                    PatientId = aPatientId, Type = aPrescriptionType, Vision = aVision, ExpirationDate = aExpirationDate,
                    Program = ApplicationConfig.getInstance().getProperty("programIdentification"), Kmehr = kmehr
                };
                return rid;
            }
        }

        public void prepareCreatePrescription(string aPatientId, string aPrescriptionType)
        {
            lock (PreparedKeys)
                PreparedKeys[aPatientId + "/" + aPrescriptionType] = Guid.NewGuid().ToString();
        }

        public void revokePrescription(string aRid, string aReason)
        {
            lock (Prescriptions)
            {
                if (aRid == null || !Prescriptions.TryGetValue(aRid, out var prescription))
                    throw new java.lang.Exception("Unknown prescription: " + aRid);
                if (prescription.Revoked != null)
                    throw new java.lang.Exception("Prescription already revoked: " + aRid);
                prescription.Revoked = aReason ?? "";
            }
        }
    }
}
