/*
 * Reads and records a patient's consent through the eHealth consent service, exposed to COM via
 * IWsConsent. The patient is identified by typed-in INSS and card number. That identity is wrapped
 * with a retrospective consent code and an author from the author builder, then sent as a get or
 * put request. Both request helpers throw an ExternalException with ERROR_CONSENT when the
 * acknowledgement carries error text. PutPatientConsent runs the get path first and writes nothing
 * when a consent already exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using EHealthConnector.Util.CardReader;
using EHealthConnector.Util.Logging;
using EHealthConnector.Util.TimeConversion;
using java.util;
using be.ehealth.businessconnector.wsconsent.builders;
using be.ehealth.businessconnector.wsconsent.session;
using be.ehealth.business.kmehrcommons;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.hubservices.core.v2;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using ErrorType = be.fgov.ehealth.standards.kmehr.schema.v1.ErrorType;

namespace EHealthConnector.WsConsent
{
    
    [Guid("96FDEE18-B06D-4702-9630-FAFD285DC04B")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class WsConsentReturn : IWsConsentReturn
    {
        /// <summary>
        /// False when the service returns no consent; Author and SignDate are set only when it is
        /// true.
        /// </summary>
        public bool HasConsent { get; set; }
        public string Author { get; set; }
        public DateTime SignDate{ get; set; }
    }
    
    [Guid("D596BD46-E2A1-478F-92B2-BE31A3CC5C79")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class WsConsent : IWsConsent
    {
        /// <summary>
        /// Replaced with a new object on each GetPatientConsent call, so later calls leave a result
        /// returned earlier unchanged.
        /// </summary>
        private IWsConsentReturn _wsConsentReturn;

        [ComVisible(true)]
        public IWsConsentReturn GetPatientConsent(string aCardNo, string aInss, string aLastName, string aFirstName)
        {
            _wsConsentReturn = new WsConsentReturn();


            // The lookup asks for a retrospective consent for the patient identified by INSS and,
            // if given, card number.
            SelectGetPatientConsentType consentSelection = CreateSelectGetPatientConsentType(CardManual.GetPatientIdTypeManually(aCardNo, aInss, aLastName, aFirstName));
            GetPatientConsentResponse consentResponse = RetrievePatientConsentResponse(consentSelection);
            // No consent in the response is a normal outcome rather than an error: HasConsent is
            // false and the other fields keep their defaults.
            if (consentResponse.getConsent() == null)
            {
                _wsConsentReturn.HasConsent = false;
                return _wsConsentReturn;
            }
            List hcPartyTypes = consentResponse.getConsent().getAuthor().getHcparties();
            // Only the first author party is used; its names overwrite the name parameters, which
            // are then joined as first name, space, family name, so A and B give 'A B'.
            if (hcPartyTypes.size() > 0)
            {
                HcpartyType author = (HcpartyType) hcPartyTypes.get(0);
                aLastName = author.getFamilyname();
                aFirstName = author.getFirstname();
            }
            _wsConsentReturn.HasConsent = true;
            _wsConsentReturn.Author = aFirstName + " " + aLastName;
            _wsConsentReturn.SignDate = TimeConversion.ToDatetime(consentResponse.getConsent().getSigndate());
            return _wsConsentReturn;
        }

        public void PutPatientConsent(string aCardNo, string aInss, string aLastName, string aFirstName)
        {
            // Checking first means a patient who already has a consent gets no second put, at the
            // cost of a full get request before each put.
            if (GetPatientConsent(aCardNo, aInss, aLastName, aFirstName).HasConsent)
            {
                return;
            }
            ConsentType consentType = CreateNewConsentTypeForCurrentPatientAndAuthor(CardManual.GetPatientIdTypeManually(aCardNo, aInss, aLastName, aFirstName));
            
            PutPatientConsentResponse response = PutConsentForCurrentPatient(consentType);
            // Only a put without errors reaches the log, and the file is overwritten each time.
            Log.LogToTempFile(new MarshallerHelper(response.GetType(), response.GetType()).toString(response), "PutPatientConsent.xml");
        }

        private static PutPatientConsentResponse PutConsentForCurrentPatient(ConsentType aConsentType)
        {
            PutPatientConsentRequest putPatientConsentRequest =
                RequestObjectBuilderFactory.getRequestObjectBuilder().createPutRequest(GetAuthor(), aConsentType);
            
            PutPatientConsentResponse putPatientConsentResponse =
                WsConsentSessionServiceFactory.getWsConsentService().putPatientConsent(putPatientConsentRequest);

            // Error descriptions are joined without separators, and the exception is raised only
            // when the joined text is non-empty.
            List errorList = putPatientConsentResponse.getAcknowledge().getErrors();
            var errors = new System.Text.StringBuilder();
            for (int i = 0; i < errorList.size(); i++)
            {
                ErrorType error = (ErrorType) errorList.get(i);
                errors.Append(error.getDescription().getValue());
            }

            if (errors.Length != 0)
            {
                throw new ExternalException(errors.ToString(), (int)ErrorCodes.ERROR_CONSENT);
            }
            return putPatientConsentResponse;
        }
        
        private static GetPatientConsentResponse RetrievePatientConsentResponse(SelectGetPatientConsentType aConsentSelection)
        {
            // An author is built for each request through GetAuthor.
            AuthorWithPatientAndPersonType author = GetAuthor();
            GetPatientConsentRequest getPatientConsentRequest = RequestObjectBuilderFactory.getRequestObjectBuilder().createGetRequest(author, aConsentSelection);
            GetPatientConsentResponse getPatientConsentResponse = WsConsentSessionServiceFactory.getWsConsentService().getPatientConsent(getPatientConsentRequest);

            // Same error handling as the put path, so a failed lookup throws before
            // GetPatientConsent inspects the consent.
            List errorList = getPatientConsentResponse.getAcknowledge().getErrors();
            var errors = new System.Text.StringBuilder();
            for(int i = 0; i < errorList.size(); i++)
            {
                ErrorType error = (ErrorType) errorList.get(i);
                errors.Append(error.getDescription().getValue());
            }

            if (errors.Length != 0)
            {
                throw new ExternalException(errors.ToString(), (int)ErrorCodes.ERROR_CONSENT);
            }
            return getPatientConsentResponse;
        }

        /// <summary>
        /// Each call asks the author builder to create an author, which serves both as the request
        /// author and as the consent author.
        /// </summary>
        public static AuthorWithPatientAndPersonType GetAuthor()
        {
            var authorBuilder = RequestObjectBuilderFactory.getAuthorBuilder();
            return authorBuilder.createAuthor();
        }
        
        private static ConsentType CreateNewConsentTypeForCurrentPatientAndAuthor(PatientIdType aPatientIdType)
        {
            // Uses the same version 1.0 retrospective code as CreateSelectGetPatientConsentType,
            // so a later lookup searches for the kind of consent written here; the current time is
            // passed along with the patient and author.
            List cdConsents = new ArrayList();
            cdConsents.add(CDConsentBuilderUtil.createCDConsent("1.0", CDCONSENTvalues.RETROSPECTIVE));
            
            return RequestObjectBuilderFactory.getConsentBuilder().createNewConsent(aPatientIdType, cdConsents, new org.joda.time.DateTime(), GetAuthor());
        }

        public static SelectGetPatientConsentType CreateSelectGetPatientConsentType(PatientIdType aPatientIdType)
        {
                List cdConsents = new ArrayList();
                cdConsents.add(CDConsentBuilderUtil.createCDConsent("1.0", CDCONSENTvalues.RETROSPECTIVE));
                return RequestObjectBuilderFactory.getConsentBuilder().createSelectGetPatientConsent(aPatientIdType, cdConsents);
        }
    }
}
