/*
 * Creates and revokes Recip-e prescriptions for COM callers by delegating to the prescriber
 * integration module. Each public method gets a new module from GetPrescriberIntegrationModuleV4.
 * That method first fills the process-wide ApplicationConfig with XSD paths, cache and archive
 * locations under the config folder, the program identification, the eHealth session's properties
 * and the keystore password. CreatePrescription builds the KMEHR message with CreateXml and sends
 * its bytes. It keeps the request text and the response in fields, which LogToTempFolder writes to
 * temp files after every attempt.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using be.ehealth.technicalconnector.config;
using EHealthConnector.Connector;
using EHealthConnector.Util.Logging;
using be.business.connector.common;
using be.business.connector.recipe.prescriber;
using be.ehealth.technicalconnector.utils;
using System.Runtime.InteropServices;
using System.Xml;

namespace EHealthConnector.recipe {
    [ComVisible(true)]
    [ProgId("be.obsanor.ehealth.Recipe")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("52BC4F24-7A24-4E3C-810F-2D9F255AB003")]
    public class Recipe : IRecipe {
        /// <summary>
        /// Hold the request text and the response only between CreatePrescription and its
        /// LogToTempFolder call; each call resets them first.
        /// </summary>
        private string _kmehr;
        private string _prescriptionResponse;

        /// <summary>
        /// CreatePrescription wrapper from Be.Business.Connector services.
        /// This method will create the Xml-Message sent to the RID and saves it on the local disk
        /// </summary>
        /// <param name="aXmlData">XMLDATA (see java)</param>
        /// <returns>string to rid source-id </returns>
        public string CreatePrescription(IXmlAllData aXmlData) {
            // The finally block logs on both success and exception. On failure, whatever was built
            // before the exception is still written, and nothing of an earlier call.
            _kmehr = null;
            _prescriptionResponse = null;
            try {

                var xmlCreate = new CreateXml();
                // The message is built twice: the string is only for the log, and the bytes are
                // what is sent.
                _kmehr = xmlCreate.MakeXmlString(aXmlData);
                byte[] xmlData = xmlCreate.MakeXml(aXmlData);
                PrescriberIntegrationModuleV4Impl prescriberIntegrationModuleV4 = GetPrescriberIntegrationModuleV4();
                // The first argument is always false. A VisiLocked prescription sends Locked,
                // otherwise null, and the expiration date is sent as text in year-month-day order
                // with a four-digit year.
                _prescriptionResponse = prescriberIntegrationModuleV4.createPrescription(false, aXmlData.PatientId, xmlData, aXmlData.PrescriptionType, aXmlData.VisiLocked ? "Locked" : null, aXmlData.ExpirationDate.ToString("yyyy-MM-dd"));

                return _prescriptionResponse;
            }
            finally {
                LogToTempFolder();
            }
        }

        private void LogToTempFolder() {
            // One GUID in N format, 32 hex digits without dashes, is shared by both files so a
            // request and its response can be matched.
            var fileSuffix = Guid.NewGuid().ToString("N");

            // Null fields are written as empty files rather than skipped, so both files always
            // exist.
            Log.LogToTempFile(_kmehr ?? string.Empty, $"recip-e_kmehr_request_{fileSuffix}.xml");
            Log.LogToTempFile(_prescriptionResponse ?? string.Empty, $"recip-e_kmehr_response_{fileSuffix}.txt");
        }

        public void PrePrescription(string aPatientId) {
            PrescriberIntegrationModuleV4Impl prescriberIntegrationModuleV4 = GetPrescriberIntegrationModuleV4();
            // Prepares for both P0 and P1 for the same patient, one call after the other.
            prescriberIntegrationModuleV4.prepareCreatePrescription(aPatientId, "P0");
            prescriberIntegrationModuleV4.prepareCreatePrescription(aPatientId, "P1");
        }

        public void RevokePrescription(string aRid, string aReason) {
            PrescriberIntegrationModuleV4Impl prescriberIntegrationModuleV4 = GetPrescriberIntegrationModuleV4();
            prescriberIntegrationModuleV4.revokePrescription(aRid, aReason);
        }

        private static PrescriberIntegrationModuleV4Impl GetPrescriberIntegrationModuleV4() {
            // Identifies this program to the service, using the file version of ObsaNor.exe in
            // the startup folder. The call fails if that file is absent.
            string obsanorver = "galdenor[obsanor/" + FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "ObsaNor.exe")).FileVersion + "]"; //Source Connector-id
            // For example, a config file at C:\cfg\be.properties gives C:/cfg; if there is no
            // directory, configDir stays null and the derived paths below begin with a slash.
            var configDir = Path.GetDirectoryName(ConfigFactory.getConfigLocation());
            if (configDir != null) configDir = configDir.Replace("\\", "/");

            // The folder of this assembly; validation.properties and every XSD path below are
            // resolved under it.
            string workDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)?.Replace("\\", "/");
            string validationProperties = $"{workDir}/validation.properties";
            string notificationXSD20160906 = $@"{workDir}/XSD/20160906-recipe/notification.xsd";

            string feedbackXSD20160906 = $@"{workDir}/XSD/20160906-recipe/feedback.xsd";
            string notificationXSD20170403 = $@"{workDir}/XSD/20170403-recipe/notification.xsd";
            string feedbackXSD20170403 = $@"{workDir}/XSD/20170403-recipe/feedback.xsd";
            string kmehrXSD = $@"{workDir}/XSD/xsd-kmehr-1.28.0/ehealth-kmehr/XSD/kmehr_elements-1_28.xsd";
            // Loads the connector config file and validation.properties before the fixed
            // properties below are set.
            ApplicationConfig.getInstance().initialize(ConfigFactory.getConfigLocation(), validationProperties);
            // The .17 and .19 keys point to the two recipe XSD sets, and kmehr.XSD.28 points to
            // the KMEHR 1.28 schema, matching prescription.version 1.28.
            ApplicationConfig.getInstance().setProperty("notification.XSD.17", notificationXSD20160906);
            ApplicationConfig.getInstance().setProperty("feedback.XSD.17", feedbackXSD20160906);
            ApplicationConfig.getInstance().setProperty("notification.XSD.19", notificationXSD20170403);
            ApplicationConfig.getInstance().setProperty("feedback.XSD.19", feedbackXSD20170403);
            ApplicationConfig.getInstance().setProperty("kmehr.XSD.28", kmehrXSD);
            ApplicationConfig.getInstance().setProperty("programIdentification", obsanorver);
            ApplicationConfig.getInstance().setProperty("kgss.cache.size", "500");
            ApplicationConfig.getInstance().setProperty("kgss.cache.directory", configDir + "/KGSSCache");
            ApplicationConfig.getInstance().setProperty("prescription.version", "1.28");
            ApplicationConfig.getInstance().setProperty("expirationdate.xpath", "/kmehrmessage/folder/transaction/expirationdate");
            ApplicationConfig.getInstance().setProperty("prescriptionVersion.xpath", "/kmehrmessage/header/standard/cd/@SV");
            ApplicationConfig.getInstance().setProperty("referenceSourceVersion.xpath1", "/ kmehrmessage/header/externalsource/source/cd");
            ApplicationConfig.getInstance().setProperty("referenceSourceVersion.xpath2", "/ kmehrmessage/header/externalsource/source/version");
            ApplicationConfig.getInstance().setProperty("ArchivePrescription - xml", "true");
            ApplicationConfig.getInstance().setProperty("ArchivePrescriptionDirectory", configDir + "/Archive/Prescription/");
            ApplicationConfig.getInstance().setProperty("validate.befor.archiving", "true");
            ApplicationConfig.getInstance().setProperty("online.properties.version", "1.8.6");
            ApplicationConfig.getInstance().setProperty("online.properties.version.path", configDir + "/onlineproperties");
            ApplicationConfig.getInstance().setProperty("online.xsd.path", configDir + "/onlineproperties");
            ApplicationConfig.getInstance().setProperty("online.properties.file", configDir + "/onlineproperties");
            ApplicationConfig.getInstance().setProperty("encryption.thread.number", "50");

            // Copies the session's configuration after the fixed values, so a session key with the
            // same name is written last; null values are skipped and leave any existing value in
            // place.
            EHealthSession.Instance.SetConfigProperties((aKey, aValue) => {
                if (aValue != null) {
                    ApplicationConfig.getInstance().setProperty(aKey, aValue);
                }
            }, false);

            // Set after the session copy, so the holder-of-key password is the last value written
            // for this key.
            ApplicationConfig.getInstance().setProperty("KEYSTORE_PASSWORD", EHealthSession.Instance.HolderOfKeyPassword);
            // A new module is created on every call, and only after all properties above are in
            // place.
            return new PrescriberIntegrationModuleV4Impl();
        }
    }
}
