/*
 * Exposes a COM-visible session object that configures the eHealth technical connector and then
 * creates, loads or destroys a SAML-based session through the connector's Session singleton. Init
 * must run first. It stores the work path, fills placeholders in the config file and in log4j.xml
 * in place, points ConfigFactory at the config file and takes the SessionManager. Each session
 * method then switches the current directory to the config folder and pushes every property from
 * SetConfigProperties into the live Configuration before reloading it. It then obtains a
 * SessionItem and copies its token, assertion, credential and expiry into this object through
 * CompleteSessionData. Connector exceptions become COM ExternalException codes, while other
 * failures either throw or return false with details recorded through SetErrorFunctions.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using EHealthConnector.Common;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.exception;
using be.ehealth.technicalconnector.service.sts;
using be.ehealth.technicalconnector.service.sts.security;
using be.ehealth.technicalconnector.service.sts.security.impl;
using be.ehealth.technicalconnector.service.sts.security.impl.beid;
using be.ehealth.technicalconnector.service.sts.utils;
using be.ehealth.technicalconnector.session;
using EHealthConnector.Connector;
using NLog;
using org.w3c.dom;

namespace EHealthConnector.Connector {
	/// <summary>
	/// With ClassInterfaceType.None no class interface is generated, so COM clients reach these
	/// members through IEHealthSession; the Guid and ProgId are what registered clients use to
	/// create the object, so changing them breaks existing registrations.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("B40389DE-22E9-48CB-A896-8943FC7271F7")]
	[ProgId("be.dentadmin.ehealth.EHealthSession")]
	public class EHealthSession : EHealthBase, IEHealthSession {
		/// <summary>
		/// Numeric codes handed to SetErrorFunctions when a method reports failure without
		/// throwing: 3 comes from LoadSession, 4 from CreateFallBackSession and 5 from
		/// SamlTokenAsString.
		/// </summary>
		public const int NO_FILE_EXISTS = 1;
		public const int NO_CONFIGFILE_EXISTS = 2;
		public const int ERROR_CREATESESSION = 3;
		public const int ERROR_CREATEFALLBACKSESSION = 4;
		public const int ERROR_NO_VALID_SESSION = 5;
		
		/// <summary>
		/// Set by the constructor, so it always points at the most recently constructed
		/// EHealthSession; creating a second instance replaces the first here.
		/// </summary>
		public static EHealthSession Instance { get; private set; }
		
		/// <summary>
		/// Writes the whole connector configuration as key/value pairs through the supplied
		/// callback; the session methods pass a lambda that forwards each pair to
		/// Configuration.setProperty and then reload. It reads _workPath, IsProduction and the
		/// identity properties, so Init and the caller's property assignments must happen before it
		/// runs.
		/// </summary>
		public void SetConfigProperties(Action<string, string> setProperty, bool eIdMiddleware) {
			// Turns the config file's folder into a forward-slash path with a P12 subfolder, for
			// example C:\app\conf\connector.properties gives C:/app/conf/P12/; if GetDirectoryName
			// yields null the ?. makes the concatenation produce just /P12/.
			string keystoreLocation = Path.GetDirectoryName(_workPath)?.Replace("\\", "/")+"/P12/";
			setProperty("KEYSTORE_DIR",keystoreLocation);
			// Environment
			if (!IsProduction) {
				// Acceptance versus production endpoints are chosen from IsProduction, which each
				// session method assigns just before calling this method.
				setProperty("environment", "acc");
				setProperty("endpoint.codage", "https://services-acpt.ehealth.fgov.be/codage_1_0/codage");
				setProperty("endpoint.prescriber.v4", "https://services-acpt.ehealth.fgov.be/Recip-e/v4/Prescriber");
			} else {
				setProperty("environment", "prd");
				setProperty("endpoint.codage", "https://services.ehealth.fgov.be/codage_1_0/codage");
				setProperty("endpoint.prescriber.v4", "https://services.ehealth.fgov.be/Recip-e/v4/Prescriber");
			}

			/////// 1: Connector configuration properties ///////
			// Default Connector modules
			setProperty("connector.configmodule.1", "be.ehealth.technicalconnector.config.impl.ConfigurationModuleClassloader");
			// Configuration modules are numbered by suffix; this list continues as 6, 7 and 8
			// further down, so a new module takes the next free number.
			setProperty("connector.configmodule.2", "be.ehealth.technicalconnector.config.impl.ConfigurationModuleLogging");
			setProperty("connector.configmodule.3", "be.ehealth.technicalconnector.config.impl.ConfigurationModuleProxy");
			setProperty("connector.configmodule.4", "be.ehealth.technicalconnector.config.impl.ConfigurationModuleSSL");
			setProperty("connector.configmodule.5", "be.ehealth.technicalconnector.config.impl.ConfigurationModuleXmlSec");
			
			// SOAP connection configuration
			setProperty("connector.soaphandler.connection.request.timeout","240000");
			setProperty("connector.soaphandler.connection.connection.timeout","240000");

			// Connector configuration modules
			setProperty("connector.configmodule.6", "be.fgov.ehealth.technicalconnector.signature.config.impl.ConfigurationModuleRegisterTransformers");
			setProperty("connector.configmodule.7", "be.ehealth.technicalconnector.config.impl.ConfigurationModuleBootstrap");
			setProperty("connector.configmodule.8", "be.ehealth.technicalconnector.config.impl.ConfigurationModuleSystemProps");

			setProperty("be.fgov.ehealth.technicalconnector.bootstrap.tsl.keystore.pwd", "tslo");
			// ${KEYSTORE_DIR} names the key set at the start of this method, so this keystore is
			// looked up under the P12 folder beside the config file.
			setProperty("be.fgov.ehealth.technicalconnector.bootstrap.tsl.keystore.location", "${KEYSTORE_DIR}/tslostore.jks");
			setProperty("truststore_location", "truststore.jks");
			setProperty("truststore_password", "changeit");
			setProperty("connector.configurationmodule.ssl.debug", "false");
			setProperty("connector.defaulthandlerchain.aftersecurity.1", "be.ehealth.technicalconnector.handler.LoggingHandler");
			setProperty("connector.defaulthandlerchain.aftersecurity.2", "be.ehealth.technicalconnector.handler.HarFileHandler");

			setProperty("provider.class", "be.ehealth.technicalconnector.service.sts.security.impl.beid.BeIDProviderAdaptor");
			setProperty("keystoreadaptor.class", "be.ehealth.technicalconnector.service.sts.security.impl.beid.BeIDKeyStoreAdaptor");

			/////// 2: General properties ///////
			setProperty("user.firstname", FirstName);
			setProperty("user.lastname", LastName);
			setProperty("user.inss", Inss);
			setProperty("user.nihii", Nihii);
			// The same QualityMapper.isDoctor(Nihii) test is repeated four more times below, so a
			// given Nihii consistently yields the physician or the dentist values for the KMEHR
			// quality, SAML designators, MyCareNet quality and KGSS ACLs.
			if (QualityMapper.isDoctor(Nihii)) {
				setProperty("main.kmehr.quality", "persphysician");
			} else {
				setProperty("main.kmehr.quality", "persdentist");
			}
			

			// Values of the form ${name} refer to other keys written in this method; sender.* and
			// careprovider.* both point at user.*, so renaming a key means updating every
			// reference to it.
			setProperty("sender.firstname", "${user.firstname}");
			setProperty("sender.lastname", "${user.lastname}");
			setProperty("sender.inss", "${user.inss}");
			setProperty("sender.nihii", "${user.nihii}");

			setProperty("careprovider.firstname", "${user.firstname}");
			setProperty("careprovider.lastname", "${user.lastname}");
			setProperty("careprovider.inss", "${user.inss}");
			setProperty("careprovider.nihii", "${user.nihii}");

			/////// 3: Session management ///////
			String personalKeyStoreLocation = KeyFileName;
			// One keystore, KeyFileName, serves holder-of-key, identification and encryption;
			// LoadSession also builds its KeyStoreCredential from the same file.
			setProperty("sessionmanager.holderofkey.keystore", personalKeyStoreLocation);
			setProperty("sessionmanager.identification.keystore", personalKeyStoreLocation);
			setProperty("sessionmanager.encryption.keystore", personalKeyStoreLocation);

			// SAML attributes
			setProperty("sessionmanager.samlattribute.1", "urn:be:fgov:identification-namespace,urn:be:fgov:ehealth:1.0:certificateholder:person:ssin,${sender.inss}");
			// Each attribute is namespace, attribute name and value joined by commas, the value
			// here being the sender's INSS reference; the designators below carry only the first
			// two parts.
			setProperty("sessionmanager.samlattribute.2", "urn:be:fgov:identification-namespace,urn:be:fgov:person:ssin,${sender.inss}");

			// SAML attribute designators
			setProperty("sessionmanager.samlattributedesignator.1", "urn:be:fgov:identification-namespace,urn:be:fgov:ehealth:1.0:certificateholder:person:ssin");
			setProperty("sessionmanager.samlattributedesignator.2", "urn:be:fgov:identification-namespace,urn:be:fgov:person:ssin");
			if (QualityMapper.isDoctor(Nihii)) {
				// The doctor branch sets designators 3 to 6, while the dentist branch sets 3 to 7
				// and then 10, leaving 8 and 9 unset.
				setProperty("sessionmanager.samlattributedesignator.3", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:doctor:boolean");
				setProperty("sessionmanager.samlattributedesignator.4", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:doctor:nihii11");
				setProperty("sessionmanager.samlattributedesignator.5", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:fpsph:doctor:boolean");
				setProperty("sessionmanager.samlattributedesignator.6", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:nihii:doctor:generalist:boolean");
			} else {
				setProperty("sessionmanager.samlattributedesignator.3", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:fpsph:dentist:boolean");
				setProperty("sessionmanager.samlattributedesignator.4", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:nihii:dentist:nihii11");
				setProperty("sessionmanager.samlattributedesignator.5", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:professional:dentist:boolean");
				setProperty("sessionmanager.samlattributedesignator.6", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:dentist:boolean");
				setProperty("sessionmanager.samlattributedesignator.7", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:dentist:nihii11");
				setProperty("sessionmanager.samlattributedesignator.10", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:dentist:nihii11");
			}

			// SAML service endpoint
			setProperty("endpoint.sts", "$uddi{uddi:ehealth-fgov-be:business:iamsaml11tokenservice:v1}");

			/////// 4: Seal management ///////
			setProperty("endpoint.seals.v1", "$uddi{uddi:ehealth-fgov-be:business:seals:v1}");
			/////// 5: Timestamp management ///////
			// Timestamp configuration
			setProperty("timestamp.signature.keystore.path", "tsacertificate.jks");
			setProperty("timestamp.signature.keystore.pwd", "ttsa");
			setProperty("timestamp.signature.cert.alias.1", "ttsa01");
			setProperty("timestamp.signature.cert.alias.2", "ttsa02");
			setProperty("timestamp.signature.cert.alias.3", "ttsa03");
			setProperty("timestamp.signature.cert.alias.4", "ttsa04");
			setProperty("timestamp.signature.cert.alias.5", "ttsa06");
			setProperty("timestamp.signature.cert.alias.6", "ttsa07");
			setProperty("timestamp.signature.cert.alias.7", "ttsa08");
			setProperty("timestamp.signature.cert.alias.8", "ttsa09");
			setProperty("timestamp.signature.cert.alias.9", "ttsa10");
			setProperty("timestamp.signature.cert.alias.10", "ttsa11");
			setProperty("timestamp.signature.cert.alias.11", "ttsa12");
			setProperty("timestamp.signature.cert.alias.12", "ttsa13");
			setProperty("timestamp.signature.cert.alias.13", "ttsa14");
			setProperty("timestamp.signature.cert.alias.14", "ttsa15");

			// Timestamp service endpoints
			setProperty("endpoint.ts.consult", "$uddi{uddi:ehealth-fgov-be:business:timestampconsult:v2}");
			setProperty("endpoint.ts.authority", "$uddi{uddi:ehealth-fgov-be:business:timestampauthority:v2}");

			/////// 6: ETK management ///////
			// Transformer for revocation status checker
			setProperty("crypto.revocationstatuschecker.classname", "be.ehealth.technicalconnector.service.etee.impl.ConnectorRevocationStatusChecker");

			// CA certificate keystore configuration
			setProperty("CAKEYSTORE_LOCATION", "caCertificateKeystore.jks");
			setProperty("CAKEYSTORE_PASSWORD", "system");

			// ETK service endpoint
			setProperty("endpoint.etk", "$uddi{uddi:ehealth-fgov-be:business:etkdepot:v1}");

			/////// 7: KGSS management ///////
			setProperty("endpoint.kgss", "$uddi{uddi:ehealth-fgov-be:business:kgss:v1}");

			/////// 8: Web service WSConsent configuration ///////
			setProperty("package.name", "Example Software");
			// Configuration of the default properties for kmehr
			///// CONNECTOR /////
			///// MYCARENET   /////
			setProperty("mycarenet.licence.username", "<mycarenet-licence-username>");
			// These licence values are not used only here: the tarification and generic async keys
			// further down refer to them through ${mycarenet.licence.username} and
			// ${mycarenet.licence.password}.
			setProperty("mycarenet.licence.password", "<mycarenet-licence-password>");
			setProperty("endpoint.idsupport.v2", "$uddi{uddi:ehealth-fgov-be:business:idsupport:v2}");
			///// KMEHR //////
			setProperty("kmehr.default.hcpartylist", "identifier");

			// Two levels of reference lead back to this object's properties: for example,
			// FirstName is written as user.firstname, careprovider.firstname points at that, and
			// the KMEHR identifier first name points at careprovider.firstname.
			setProperty("kmehr.default.identifier.id.inss.value", "${careprovider.inss}");
			setProperty("kmehr.default.identifier.id.inss.sv", "1.0");

			setProperty("kmehr.default.identifier.id.idhcparty.value", "${careprovider.nihii}");
			setProperty("kmehr.default.identifier.id.idhcparty.sv", "1.0");

			setProperty("kmehr.default.identifier.cd.cdhcparty.value", "${main.kmehr.quality}");
			setProperty("kmehr.default.identifier.cd.cdhcparty.sv", "1.1");

			setProperty("kmehr.default.identifier.firstname", "${careprovider.firstname}");
			setProperty("kmehr.default.identifier.lastname", "${careprovider.lastname}");
			//// BlobBuilder /////
			setProperty("mycarenet.blobbuilder.default.id", "blob");
			setProperty("mycarenet.blobbuilder.default.encodingtype", "none");
			setProperty("mycarenet.blobbuilder.default.contenttype", "text/xml");
			//// McNDefaultProperties ////
			if (QualityMapper.isDoctor(Nihii)) {
				setProperty("mycarenet.default.careprovider.nihii.quality", "doctor");
			} else {
				setProperty("mycarenet.default.careprovider.nihii.quality", "dentist");

			}

			setProperty("mycarenet.default.careprovider.nihii.value", "${careprovider.nihii}");
			// The physical person name joins two references with a space, so FirstName "Ann" and
			// LastName "Peeters" resolve to "Ann Peeters".
			setProperty("mycarenet.default.careprovider.physicalperson.name", "${careprovider.firstname} ${careprovider.lastname}");
			setProperty("mycarenet.default.careprovider.physicalperson.ssin", "${careprovider.inss}");
			setProperty("mycarenet.default.request.needxades", "false");
			setProperty("mycarenet.default.request.xadestype", "xades");
			//// KMehrSingleHcPartyTemplate ////
			setProperty("kmehr.single.hcparty.template.careprovider.in.therapeuticlink.id.inss.value", "${careprovider.inss}");
			setProperty("kmehr.single.hcparty.template.careprovider.in.therapeuticlink.id.inss.sv", "1.0");

			setProperty("kmehr.single.hcparty.template.careprovider.in.therapeuticlink.id.idhcparty.value", "${careprovider.nihii}");
			setProperty("kmehr.single.hcparty.template.careprovider.in.therapeuticlink.id.idhcparty.sv", "1.0");

			setProperty("kmehr.single.hcparty.template.careprovider.in.therapeuticlink.cd.cdhcparty.value", "${main.kmehr.quality}");
			setProperty("kmehr.single.hcparty.template.careprovider.in.therapeuticlink.cd.cdhcparty.sv", "1.1");

			setProperty("kmehr.single.hcparty.template.careprovider.in.therapeuticlink.firstname", "${careprovider.firstname}");
			setProperty("kmehr.single.hcparty.template.careprovider.in.therapeuticlink.lastname", "${careprovider.lastname}");
			//// WSConsent configuration ////
			setProperty("endpoint.wsconsent", "$uddi{uddi:ehealth-fgov-be:business:consent:v1}");
			setProperty("validation.incoming.wsconsent.message", "true");
			setProperty("kmehr.wsconsent.usedefaultproperties", "true");

			// Configuration of the default ACL for kgss
			if (QualityMapper.isDoctor(Nihii)) {
				// Each ACL entry is namespace, attribute and value; the trailing comma leaves the
				// value empty for the care-provider attribute, and the P0 and P1 sets are written
				// identically.
				setProperty("kgss.createPrescription.ACL.P0.1", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:doctor:nihii11,");
			} else {
				setProperty("kgss.createPrescription.ACL.P0.1", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:nihii:dentist:nihii11,");

			}

			setProperty("kgss.createPrescription.ACL.P0.2", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:ehealth:1.0:pharmacy:nihii-number:recognisedpharmacy:boolean,true");
			// %PATIENT_ID% is written literally; this method never substitutes a patient
			// identifier into it.
			setProperty("kgss.createPrescription.ACL.P0.3", "urn:be:fgov:identification-namespace,urn:be:fgov:person:ssin,%PATIENT_ID%");

			if (QualityMapper.isDoctor(Nihii)) {
				setProperty("kgss.createPrescription.ACL.P1.1", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:doctor:nihii11,");
			} else {
				setProperty("kgss.createPrescription.ACL.P1.1", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:person:ssin:ehealth:1.0:nihii:dentist:nihii11,");

			}
			setProperty("kgss.createPrescription.ACL.P1.2", "urn:be:fgov:certified-namespace:ehealth,urn:be:fgov:ehealth:1.0:pharmacy:nihii-number:recognisedpharmacy:boolean,true");
			setProperty("kgss.createPrescription.ACL.P1.3", "urn:be:fgov:identification-namespace,urn:be:fgov:person:ssin,%PATIENT_ID%");

			/////// 9: Tarification Web service configuration ///////
			// Configuration of the mandatory MyCareNet headers for Tarification

			setProperty("mcn.tarification.package.licence.username", "${mycarenet.licence.username}");
			// Tarification reuses the shared licence credentials and package name by reference
			// instead of repeating their values.
			setProperty("mcn.tarification.package.licence.password", "${mycarenet.licence.password}");
			setProperty("mcn.tarification.package.name", "${package.name}");
			setProperty("endpoint.mcn.tarification", "$uddi{uddi:ehealth-fgov-be:business:mycarenettarification:v1}");
			setProperty("validation.incoming.message.mcn.tarification", "true");
			///// CONNECTOR /////
			///// MYCARENET /////
			setProperty("mycarenet.mcn.tarification.usedefaultproperties", "true");
			setProperty("mycarenet.mcn.tarification.request.needxades", "false");
			setProperty("mycarenet.blobbuilder.mcn.tarification.usedefaultproperties", "true");
			setProperty("mycarenet.mcn.tarification.response.neededxadeslevel", "none");


			////GenericInsurability/////
			setProperty("endpoint.genins", "$uddi{uddi:ehealth-fgov-be:business:genericinsurability:v1}");
			// Timestamp expiration settings for the sync. user request, overwriting service's uddi values
			setProperty("security.incoming.message.genasync.timestamp.created.ttl.genins.v1", "300");
			setProperty("security.incoming.message.genasync.timestamp.expires.ttl.genins.v1", "300");
			// Blobbuilder settings
			setProperty("mycarenet.blobbuilder.genins.usedefaultproperties", "false");
			setProperty("mycarenet.blobbuilder.genins.id", "blob");
			setProperty("mycarenet.blobbuilder.genins.encodingtype", "deflate");
			setProperty("mycarenet.blobbuilder.genins.contenttype", "text/xml");


			///// Invoicing settings /////
			setProperty("genericasync.genins.package.licence.username", "${mycarenet.licence.username}");
			setProperty("genericasync.genins.package.licence.password", "${mycarenet.licence.password}");
			setProperty("genericasync.invoicing.package.licence.username", "${mycarenet.licence.username}");
			setProperty("genericasync.invoicing.package.licence.password", "${mycarenet.licence.password}");
			setProperty("genericasync.invoicing.package.name", "${package.name}");
			setProperty("genericasync.invoicing.mycarenet.get.response.neededxadeslevel", "xadest");

			// Invoicing endpoints also switch on IsProduction, and incoming-message validation is
			// turned on only for the acceptance environment.
			if (!IsProduction) {
				setProperty("endpoint.genericasync.invoicing.v1", "https://pilot.mycarenet.be:9443/mycarenet-ws/async/generic/hcpfac");
				setProperty("validation.incoming.message.genericasync.invoicing.v1", "true");
				setProperty("mycarenet.invoicing.request.xadestype", "xades");
			} else {
				setProperty("endpoint.genericasync.invoicing.v1", "https://prod.mycarenet.be/mycarenet-ws/async/generic/hcpfac");
				setProperty("validation.incoming.message.genericasync.invoicing.v1", "false");
				setProperty("mycarenet.invoicing.request.xadestype", "xades");
			}

			// These entries belong to ConfigurationModuleSystemProps, registered above as module
			// 8; each value has the form name=value.
			setProperty("be.ehealth.technicalconnector.config.impl.ConfigurationModuleSystemProps.systemprop.1", "javax.xml.soap.SOAPFactory=com.sun.xml.messaging.saaj.soap.ver1_1.SOAPFactory1_1Impl");
			setProperty("be.ehealth.technicalconnector.config.impl.ConfigurationModuleSystemProps.systemprop.2", "https.protocols=TLSv1.2,TLSv1.1");

			setProperty("service.sts.class", "be.ehealth.technicalconnector.service.sts.impl.STSServiceImpl");

			// Invoicing gives each TTL as a duration and a separate MINUTES unit, unlike the
			// single-number genins TTLs above.
			setProperty("security.incoming.message.genasync.timestamp.created.ttl.invoicing.v1.duration", "15");
			setProperty("security.incoming.message.genasync.timestamp.created.ttl.invoicing.v1.timeunit", "MINUTES");
			setProperty("security.incoming.message.genasync.timestamp.expires.ttl.invoicing.v1.duration", "15");
			setProperty("security.incoming.message.genasync.timestamp.expires.ttl.invoicing.v1.timeunit", "MINUTES");
			setProperty("mycarenet.blobbuilder.invoicing.usedefaultproperties", "false");
			setProperty("mycarenet.blobbuilder.invoicing.id", "blob");
			setProperty("mycarenet.blobbuilder.invoicing.encodingtype", "deflate");
			setProperty("mycarenet.blobbuilder.invoicing.contenttype", "text/plain");
			setProperty("mycarenet.blobbuilder.invoicing.needxades", "false");


			setProperty("genericasync.genins.package.name", "${package.name}");

			/////// 13: Web service InterHubv3 configuration ///////
			/////// INTRAHUB V3 /////////
			setProperty("hubv3.id", "1990001916");
			setProperty("hubv3.application", "VITALINKGATEWAY");
			// The intra-hub endpoint follows the same IsProduction switch as the other endpoints.
			if (!IsProduction) {
				setProperty("endpoint.hubv3.intra", "https://vitalink-acpt.ehealth.fgov.be/vpmg/vitalink-gateway/IntraHubService");
			} else {
				setProperty("endpoint.hubv3.intra", "https://vitalink.ehealth.fgov.be/vpmg/vitalink-gateway/IntraHubService");
			}
			/////// Kmehr ///////
			setProperty("kmehr.hubservicev3.usedefaultproperties", "false");
			// The hcpartylist names two party groups, and both are configured below: identifier.*
			// for the care provider and software.* for the application.
			setProperty("kmehr.hubservicev3.hcpartylist", "identifier,software");

			setProperty("kmehr.hubservicev3.identifier.id.inss.value", "${careprovider.inss}");
			setProperty("kmehr.hubservicev3.identifier.id.inss.sv", "1.0");
			setProperty("kmehr.hubservicev3.identifier.id.idhcparty.value", "${careprovider.nihii}");
			setProperty("kmehr.hubservicev3.identifier.id.idhcparty.sv", "1.0");
			setProperty("kmehr.hubservicev3.identifier.cd.cdhcparty.value", "${main.kmehr.quality}");
			setProperty("kmehr.hubservicev3.identifier.cd.cdhcparty.sv", "1.1");
			setProperty("kmehr.hubservicev3.identifier.firstname", "${careprovider.firstname}");
			setProperty("kmehr.hubservicev3.identifier.lastname", "${careprovider.lastname}");
			setProperty("kmehr.hubservicev3.identifier.address.cd.sv", "1.0");
			setProperty("kmehr.hubservicev3.identifier.address.cd.value", "careaddress");
			setProperty("kmehr.hubservicev3.identifier.address.cd.schemes", "cdaddress");

			setProperty("software.id", "<acc-software-id>");
			setProperty("kmehr.hubservicev3.identifier.id.idencryptionkey", "false");
			setProperty("kmehr.hubservicev3.identifier.id.idencryptionkey.sv", "1.0");
			setProperty("kmehr.hubservicev3.software.id.local.sl.1", "endusersoftwareinfo");
			setProperty("kmehr.hubservicev3.software.id.local.sv.1", "1.0");
			if (!IsProduction) {
				setProperty("kmehr.hubservicev3.software.id.local.value.1", "<acc-software-id>");
			} else {
				setProperty("kmehr.hubservicev3.software.id.local.value.1", "<prd-software-id>");
			}
			setProperty("kmehr.hubservicev3.software.cd.cdhcparty.value", "application");
			setProperty("kmehr.hubservicev3.software.cd.cdhcparty.sv", "1.1");
			/////// 14: MyCarenetAttestv2 /////////

			setProperty("mycarenet.attest.v2.message.protocole.schema.version", "1.25");
			///// KMehr /////
			setProperty("kmehr.attestv2.usedefaultproperties", "false");
			setProperty("kmehr.attestv2.hcpartylist", "identifier");

			setProperty("kmehr.attestv2.identifier.id.inss.value", "${careprovider.inss}");
			setProperty("kmehr.attestv2.identifier.id.inss.sv", "1.0");
			setProperty("kmehr.attestv2.identifier.id.idhcparty.value", "${careprovider.nihii}");
			setProperty("kmehr.attestv2.identifier.id.idhcparty.sv", "1.0");
			setProperty("kmehr.attestv2.identifier.cd.cdhcparty.value", "${main.kmehr.quality}");
			setProperty("kmehr.attestv2.identifier.cd.cdhcparty.sv", "1.14");
			setProperty("kmehr.attestv2.identifier.firstname", "${careprovider.firstname}");
			setProperty("kmehr.attestv2.identifier.lastname", "${careprovider.lastname}");
		}

		/// <summary>
		/// Registers this object as Instance and sets the Java https.protocols system property, so
		/// it takes effect before any session method runs.
		/// </summary>
		public EHealthSession() {
			Instance = this;
			java.lang.System.setProperty("https.protocols", "TLSv1.1,TLSv1.2");
		}

		/// <summary>
		/// Always throws: eID-related categories map to ERROR_EID, and a general error whose cause
		/// reports a keystore load failure maps to ERROR_LOADING_KEYSTORE. Every other case,
		/// including other general errors, maps to ERROR_GENERAL, so COM callers see a single
		/// exception type carrying the code.
		/// </summary>
		private void ThrowTheTechnicalConnectorException(TechnicalConnectorException e) {
			TechnicalConnectorExceptionValues category = e.getCategory();
			if (category == TechnicalConnectorExceptionValues.BEID_ERROR
				|| category == TechnicalConnectorExceptionValues.BEID_ERROR_PHOTO
				|| category == TechnicalConnectorExceptionValues.ERROR_EID_LOGIN
				|| category == TechnicalConnectorExceptionValues.ERROR_EID_NULL
				|| category == TechnicalConnectorExceptionValues.ERROR_EID_READ
				|| category == TechnicalConnectorExceptionValues.ERROR_EID_RUNTIME) {
				throw new ExternalException(e.getMessage(), (int)ErrorCodes.ERROR_EID);
			}
			if (category == TechnicalConnectorExceptionValues.ERROR_GENERAL) {
				string message = e.getMessage();
				string errorCode = e.getErrorCode();
				_logger.Log(LogLevel.Error, message + "(" + errorCode + ")");

				// The keystore case is recognised only by an exact match on the cause's message
				// text; any other wording falls through to ERROR_GENERAL.
				if (e.getCause() != null && e.getCause().Message == "Error while loading the KeyStore") {
					throw new ExternalException(e.getMessage(), (int)ErrorCodes.ERROR_LOADING_KEYSTORE);
				}
			}
			throw new ExternalException(e.getMessage(), (int)ErrorCodes.ERROR_GENERAL);
		}

		/// <summary>
		/// Logger shared by the error mapping and by the three session methods.
		/// </summary>
		private global::NLog.Logger _logger = global::EHealthConnector.Common.LogManager.GetLogger();

		/// <summary>
		/// Prepares the connector once per work path, which is the path of the connector config
		/// file. It overrides the Java os.name, fills placeholders in that file and in log4j.xml,
		/// and registers the file with ConfigFactory. It then takes the Session singleton while the
		/// current directory is the config folder, so relative paths resolve there.
		/// </summary>
		[ComVisible(true)]
		public void Init(string workPath) {
			// Version override
			int version_major = Environment.OSVersion.Version.Major;
			int version_minor = Environment.OSVersion.Version.Minor;
            // Only these Windows versions get an override: 6.2 becomes "windows 8", 6.3 becomes
            // "windows 8.1", and major 10 or above becomes "windows 10"; any other version leaves
            // os.name as the runtime reported it.
            if (version_major == 6 && version_minor == 2) {
				java.lang.System.setProperty("os.name", "windows 8");
            } else if (version_major == 6 && version_minor == 3) {
				java.lang.System.setProperty("os.name", "windows 8.1");
			} else if (version_major >= 10) {
				java.lang.System.setProperty("os.name", "windows 10");
			}
			// Temp location rewrite
			_workPath = workPath;

			// GetTempPath ends with a separator, so after swapping backslashes the appended
			// subfolder joins cleanly, for example C:/Users/x/AppData/Local/Temp/ plus the fixed
			// subfolder.
			string tempLocation = Path.GetTempPath();

			string log4jLocation = Path.GetDirectoryName(_workPath);
			log4jLocation = log4jLocation?.Replace("\\", "/");

			tempLocation = tempLocation.Replace("\\", "/");

			// The config file is rewritten in place, so once the placeholders are replaced a later
			// Init finds nothing to change and leaves the file as it is.
			string content = System.IO.File.ReadAllText(workPath);
			content = content.Replace("LOG4J=%CONF%/log4j.xml", "LOG4J=" + log4jLocation + "/log4j.xml");
			content = content.Replace("%TEMP%", tempLocation + "DentAdmin/EHealth/");
			System.IO.File.WriteAllText(workPath, content);
			
			// log4j.xml is expected in the same folder as the config file; ReadAllText throws if
			// it is missing, before the current directory has been changed.
			string log4jContent = System.IO.File.ReadAllText(log4jLocation + "/log4j.xml");
			log4jContent = log4jContent.Replace("%TEMP%", tempLocation + "DentAdmin/EHealth/");
			System.IO.File.WriteAllText(log4jLocation + "/log4j.xml", log4jContent);

			
			// Start init
			string currDir = Directory.GetCurrentDirectory();
			// The current directory is switched only for the setConfigLocation and getInstance
			// calls and then restored.
			Directory.SetCurrentDirectory(Path.GetDirectoryName(_workPath) ?? "");

			be.ehealth.technicalconnector.config.ConfigFactory.setConfigLocation(workPath);
			_SesManager = Session.getInstance();

			Directory.SetCurrentDirectory(currDir);
		}


		/// <summary>
		/// Declared with new, so code in this class, including SetConfigProperties, reads these
		/// auto-properties, while code typed as EHealthBase reads the base members of the same
		/// names.
		/// </summary>
		public new bool IsProduction {
			get;
			set;
		}

		[ComVisible(true)]
		public new string FirstName {
			get;
			set;
		}

		[ComVisible(true)]
		public new string LastName {
			get;
			set;
		}

		/// <summary>
		/// Path of the personal keystore, written into the three sessionmanager keystore keys and
		/// used for the credential in LoadSession.
		/// </summary>
		[ComVisible(true)]
		public new string KeyFileName {
			get;
			set;
		}

		[ComVisible(true)]
		public new string Nihii {
			get;
			set;
		}

		[ComVisible(true)]
		public new string Inss {
			get;
			set;
		}

		/// <summary>
		/// Passed together with PersonalKeystorePassword to createSession, createFallbackSession
		/// and loadSession; LoadSession also uses this password for its KeyStoreCredential.
		/// </summary>
		[ComVisible(true)]
		public new string HolderOfKeyPassword {
			get;
			set;
		}

		[ComVisible(true)]
		public new string PersonalKeystorePassword {
			get;
			set;
		}
		
		/// <summary>
		/// Filled by CompleteSessionData from the session item; it keeps its previous value when a
		/// later attempt produces no session.
		/// </summary>
		[ComVisible(true)]
		public SAMLToken SAMLToken {
			get;
			private set;
		}

		/// <summary>
		/// Serialises the assertion kept by CompleteSessionData when a valid session exists;
		/// otherwise it records ERROR_NO_VALID_SESSION and returns an empty string instead of
		/// throwing.
		/// </summary>
		[ComVisible(true)]
		public string SamlTokenAsString {
			get {
				if (SessionExists()) {
					return SAMLConverter.toXMLString(_SesOriginalAssertion);
				} else {
					SetErrorFunctions(ERROR_NO_VALID_SESSION, "Session is invalid", "getSAMLToken");
					return "";
				}
			}
		}

		/// <summary>
		/// LoadSession first sets this to the incoming string, and CompleteSessionData then
		/// replaces it with the re-serialised assertion when the loaded session is valid.
		/// </summary>
		[ComVisible(true)]
		public string SerializedSamlToken {
			get;
			set;
		}

		/// <summary>
		/// Local-time expiry taken from the assertion's NotOnOrAfter condition by
		/// GetEndTimeFromSaml.
		/// </summary>
		[ComVisible(true)]
		public DateTime EndTime {
			get;
			set;
		}
		
		/// <summary>
		/// Returns false before Init, since _SesManager is still null, and also when the validity
		/// check throws, because hasValidSession swallows the exception.
		/// </summary>
		[ComVisible(true)]
		public bool SessionExists() {
			return _SesManager != null && hasValidSession(_SesManager);
		}

		/// <summary>
		/// Builds a session through the connector's fallback path. It configures the connector for
		/// the requested environment, drops any valid session, then creates a new one with the two
		/// passwords. The result reflects the session state afterwards rather than whether an item
		/// was returned.
		/// </summary>
		[ComVisible(true)]
		public bool CreateFallBackSession(bool isProduction) {
			// Start init
			string currDir = Directory.GetCurrentDirectory();
			// Init must already have set _workPath: with a null path GetDirectoryName returns
			// null, and SetCurrentDirectory("") throws before the try block is entered.
			Directory.SetCurrentDirectory(Path.GetDirectoryName(_workPath) ?? "");

			_SesManager = Session.getInstance();
			
			IsProduction = isProduction;
			try {
				// Properties are written into the live configuration and then reloaded, so the
				// environment switch and the identity values take effect for the session that is
				// created next.
				Configuration config = ConfigFactory.getConfigValidator(null).getConfig();
				SetConfigProperties((key, value) => { config.setProperty(key, value); }, false);
				config.reload();


				// A still-valid session is unloaded first, so the new session replaces it rather
				// than coexisting with it.
				if (hasValidSession(_SesManager)) {
					_SesManager.unloadSession();
					_SesItem = null;
				}

				_SesItem = _SesManager.createFallbackSession(HolderOfKeyPassword, PersonalKeystorePassword);
				
				// CompleteSessionData dereferences _SesItem, so it only runs when the connector
				// returned an item.
				if (_SesItem != null) {
					CompleteSessionData();
				}

				// Non-connector exceptions are logged and reported as false with
				// ERROR_CREATEFALLBACKSESSION, whereas CreateEidSession turns them into a COM
				// exception. Connector exceptions still throw through
				// ThrowTheTechnicalConnectorException.
				_logger.Error("Fallback session created");
			} catch (TechnicalConnectorException e) {
				ThrowTheTechnicalConnectorException(e);
			} catch (Exception e) {
				_logger.Error(e, e.Message);
				SetErrorFunctions(ERROR_CREATEFALLBACKSESSION, e.Message, "CreateFallBackSession");
				return false;
			} finally {
				Directory.SetCurrentDirectory(currDir);
			}

			// Reached after a successful try; connector exceptions never get here because
			// ThrowTheTechnicalConnectorException always throws.
			return SessionExists();
		}
		
		
		/// <summary>
		/// Same flow as CreateFallBackSession but through createSession. Any exception that is not
		/// from the connector is rethrown as ExternalException with ERROR_GENERAL instead of
		/// returning false.
		/// </summary>
		[ComVisible(true)]
		public bool CreateEidSession(bool isProduction, bool eIdMiddleware) {
			string currDir = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(Path.GetDirectoryName(_workPath) ?? "");
			
			_SesManager = Session.getInstance();

			IsProduction = isProduction;
			try {
				Configuration config = ConfigFactory.getConfigValidator(null).getConfig();
				SetConfigProperties((key, value) => { config.setProperty(key, value); }, false);
				config.reload();

				if (hasValidSession(_SesManager)) {
					_SesManager.unloadSession();
					_SesItem = null;
				}

				_SesItem = _SesManager.createSession(HolderOfKeyPassword, PersonalKeystorePassword);

				if (_SesItem != null) {
					CompleteSessionData();
				}

				_logger.Error("EID session created");
			} catch (TechnicalConnectorException e) {
				ThrowTheTechnicalConnectorException(e);
			} catch (Exception e) {
				throw new ExternalException(e.Message, (int)ErrorCodes.ERROR_GENERAL);
			} finally {
				Directory.SetCurrentDirectory(currDir);
			}

			return SessionExists();
		}
		
		/// <summary>
		/// Restores a session from a serialised SAML assertion. The token is bound to the
		/// holder-of-key credential from KeyFileName and loaded into the manager with the two
		/// passwords. Session data is copied only if the manager then reports a valid session.
		/// </summary>
		[ComVisible(true)]
		public bool LoadSession(string SAMLTokenString, bool isProduction) {
			string currDir = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(Path.GetDirectoryName(_workPath) ?? "");
			
			_SesManager = Session.getInstance();

			IsProduction = isProduction;
			try {
				Configuration config = ConfigFactory.getConfigValidator(null).getConfig();
				SetConfigProperties((key, value) => { config.setProperty(key, value); }, false);
				config.reload();

				// Unlike the create methods, unloading here is not guarded by a validity check; if
				// it throws, the non-connector catch reports ERROR_CREATESESSION and returns
				// false.
				_SesManager.unloadSession();
				
				Element samlToken = SAMLConverter.toElement(SAMLTokenString);
				// The holder-of-key alias comes from configuration and defaults to
				// "authentication" when that key is absent.
				string alias = config.getProperty("sessionmanager.holderofkey.alias", "authentication");
				SAMLToken receivedToken = SAMLTokenFactory.getInstance().createSamlToken(samlToken, new KeyStoreCredential(KeyFileName, alias, HolderOfKeyPassword));

				_SesManager.loadSession(receivedToken, HolderOfKeyPassword, PersonalKeystorePassword);
				// Set before validity is known, so after a load that does not yield a valid
				// session this property still holds the input while SessionExists returns false.
				SerializedSamlToken = SAMLTokenString;

				// Get the created session
				_SesItem = _SesManager.getSession();

				if (hasValidSession(_SesManager)) {
					if (_SesItem != null) {
						CompleteSessionData();
					}
				}

				_logger.Error("Session loaded");
			} catch (TechnicalConnectorException e) {
				ThrowTheTechnicalConnectorException(e);
			} catch (Exception e) {
				_logger.Error(e, e.Message);
				SetErrorFunctions(ERROR_CREATESESSION, e.Message, "LoadSession");
				return false;
			} finally {
				Directory.SetCurrentDirectory(currDir);
			}
			
			return SessionExists();
		}
		
		/// <summary>
		/// Unloads repeatedly until the manager stops reporting a valid session, then returns true
		/// when none remains; fields such as _SesItem and SAMLToken keep their last values.
		/// </summary>
		[ComVisible(true)]
		public bool DestroySession() {
			_SesManager = Session.getInstance();

			while (hasValidSession(_SesManager)) {
				_SesManager.unloadSession();
			}

			return !hasValidSession(_SesManager);
		}

		private DateTime ConvertFromJavaCalendar(java.util.Calendar aCalendar) {
			return Convert.ToDateTime(aCalendar.getTime());
		}

		/// <summary>
		/// Reads the expiry through Session.getInstance() rather than _SesItem, so it relies on the
		/// singleton already holding the session that was just created or loaded.
		/// </summary>
		private DateTime GetEndTimeFromSaml() {
			org.joda.time.DateTime notOnOrAfter = SAMLHelper.getNotOnOrAfterCondition(Session.getInstance().getSession().getSAMLToken().getAssertion());
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// getMillis counts milliseconds since the Unix epoch; multiplying by 10,000 ticks per
			// millisecond and adding the epoch's ticks rebuilds the instant, for example 1,000 ms
			// gives 1970-01-01 00:00:01, and ToLocalTime treats the unspecified kind as UTC.
			return new DateTime((notOnOrAfter.getMillis() * TimeSpan.TicksPerMillisecond) + epoch.Ticks).ToLocalTime();
		}

		/// <summary>
		/// Callers guarantee _SesItem is non-null. The token, the serialised string and the
		/// original assertion all come from the same SAML token, and EndTime is derived last from
		/// that session.
		/// </summary>
		private void CompleteSessionData() {
			// General Session Data
			SAMLToken = _SesItem.getSAMLToken();
			Element originalAssertion = _SesItem.getSAMLToken().getAssertion();
			SerializedSamlToken = SAMLConverter.toXMLString(originalAssertion);
			_SesOriginalAssertion = SAMLToken.getAssertion();
			_SesCred = _SesItem.getHolderOfKeyCredential();
			EndTime = GetEndTimeFromSaml();
		}

		/// <summary>
		/// Folds any exception from the connector's validity check into false, which is why
		/// SessionExists and DestroySession never see that check throw.
		/// </summary>
		private bool hasValidSession(SessionManager sesManager) {
			bool result = false;
			try {
				result = sesManager.hasValidSession();
			} catch (Exception) {
			}

			return result;
		}

		/// <summary>
		/// Replaced on every Init, create, load and destroy call by Session.getInstance(); every
		/// session method works through this reference.
		/// </summary>
		private SessionManager _SesManager;
		private SessionItem _SesItem;
		private Element _SesOriginalAssertion;
		private Credential _SesCred;
		/// <summary>
		/// Full path of the connector config file, set only by Init; every other directory switch
		/// and the P12 keystore folder are derived from it.
		/// </summary>
		private string _workPath;
	}
}
