/*
 * Gets, creates and revokes a therapeutic link between the logged-in care provider and a patient
 * through the eHealth therlink service, exposed to COM via ITherLink. Each public method builds a
 * patient from the given INSS, names and optional card number and creates an eID-reading proof. It
 * passes both to a private helper that builds a domain request, maps it to the service's request
 * type, calls the service and throws when the acknowledgement carries error text. The raw response
 * is written as XML to a temp file only after the helper returns, so a failed call writes no new
 * log. GetTherLink also maps the response back to domain objects and reports whether a returned
 * link belongs to the session's own NIHII. All three requests share the link type chosen at
 * construction and a care provider built from configuration plus session data.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using EHealthConnector.Util.CardReader;
using EHealthConnector.Util.Logging;
using EHealthConnector.Util.TimeConversion;
using java.util;
using be.ehealth.business.common.domain;
using be.ehealth.business.kmehrcommons;
using be.ehealth.businessconnector.therlink.builders;
using be.ehealth.businessconnector.therlink.domain;
using be.ehealth.businessconnector.therlink.mappers;
using be.ehealth.businessconnector.therlink.session;
using be.ehealth.businessconnector.therlink.util;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.hubservices.core.v2;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using ErrorType = be.fgov.ehealth.standards.kmehr.schema.v1.ErrorType;
using be.ehealth.technicalconnector.config;

namespace EHealthConnector.TherLink
{
    [Guid("DDAE0BEC-9C62-4D67-BA16-64676905863C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class TherLinkReturn : ITherLinkReturn
    {
        /// <summary>
        /// True only when a returned link matched the session's NIHII; otherwise StartDate and
        /// EndDate keep the default DateTime value.
        /// </summary>
        public bool HasTherLink { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
    
    [Guid("8CA65722-D13C-403E-984C-A4DA2D29C4DD")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class TherLink : ITherLink
    {
        /// <summary>
        /// Requests reach this many months past now; with Joda's plusMonths, a request made in
        /// March ends in June of the following year.
        /// </summary>
        private const int CRequestMonths = 15;
        /// <summary>
        /// Set once in the constructor and sent as the link type of every put, revoke and get
        /// request.
        /// </summary>
        private readonly String _linkType;
        
        public TherLink()
        {
            // Only the exact value persphysician selects gpconsultation; any other returned value,
            // null included, gives consultation.
            if (ConfigFactory.getConfigValidator().getProperty("main.kmehr.quality") == "persphysician")
            {
                _linkType = "gpconsultation";
            }
            else
            {
                _linkType = "consultation";
            }
        }

        public ITherLinkReturn GetTherLink(string aCardNo, string aInss, string aLastName, string aFirstName)
        {
            ResponseObjectMapper responseMapper = MapperFactory.getResponseObjectMapper();

            Proof eidReadingProof = RequestObjectBuilderFactory.getProofBuilder().createProofForEidReading();
            // Error text in the acknowledgement throws inside GetTherapeuticLink, so the mapping,
            // logging and result below run only for an error-free response.
            GetTherapeuticLinkResponse response =
                GetTherapeuticLink(CardManual.GetPatientFromInssLastNameFirstname(aInss, aLastName, aFirstName, aCardNo), eidReadingProof);

            be.ehealth.businessconnector.therlink.domain.responses.GetTherapeuticLinkResponse linkResponse =
               responseMapper.mapJaxbToGetTherapeuticLinkResponse(response);


            // The JAXB response is marshalled, not the mapped one, and the file is overwritten on
            // each call.
            Log.LogToTempFile(new MarshallerHelper(response.GetType(), response.GetType()).toString(response), "GetTherapeuticLink.xml");
            return CreateTherLinkReturn(linkResponse);
        }

        public void RevokeTherLink(string aCardNo, string aInss, string aLastName, string aFirstName)
        {
            Proof eidReadingProof = RequestObjectBuilderFactory.getProofBuilder().createProofForEidReading();
            RevokeTherapeuticLinkResponse response =
                RevokeTherapeuticLink(CardManual.GetPatientFromInssLastNameFirstname(aInss, aLastName, aFirstName, aCardNo), eidReadingProof);
            // Reached only when RevokeTherapeuticLink did not throw; the response is only logged
            // and nothing is returned to the caller.
            Log.LogToTempFile(new MarshallerHelper(response.GetType(), response.GetType()).toString(response), "RevokeTherLink.xml");
        }

        public void PutTherLink(string aCardNo, string aInss, string aLastName, string aFirstName)
        {
            Proof eidReadingProof = RequestObjectBuilderFactory.getProofBuilder().createProofForEidReading();
            PutTherapeuticLinkResponse response =
                PutTherapeuticLink(CardManual.GetPatientFromInssLastNameFirstname(aInss, aLastName, aFirstName, aCardNo), eidReadingProof);
            // As with revoke, the caller learns of success only through the absence of an
            // exception.
            Log.LogToTempFile(new MarshallerHelper(response.GetType(), response.GetType()).toString(response), "PutTherLink.xml");
        }

        private PutTherapeuticLinkResponse PutTherapeuticLink(Patient aPatient, Proof aProof)
        {
            TherLinkService therLinkService = TherlinkSessionServiceFactory.getTherlinkService();
            RequestObjectBuilder requestObjectBuilder = RequestObjectBuilderFactory.getRequestObjectBuilder();

            // Unlike revoke and get, the put request takes no start date, only an end date
            // CRequestMonths ahead.
            org.joda.time.DateTime endDate = new org.joda.time.DateTime().plusMonths(CRequestMonths);
            var putTherapeuticLinkRequest = requestObjectBuilder.createPutTherapeuticLinkRequest(endDate, aPatient, GetCareProviderHcParty(), _linkType, "", aProof);
            PutTherapeuticLinkRequest request = MapperFactory.getRequestObjectMapper().mapPutTherapeuticLinkRequest(putTherapeuticLinkRequest);
            PutTherapeuticLinkResponse putTherapeuticLinkResponse = therLinkService.putTherapeuticLink(request);

            // Error descriptions are joined with no separator, so errors 'A' and 'B' give the
            // message 'AB'; the exception is raised only when the joined text is non-empty.
            List errorList = putTherapeuticLinkResponse.getAcknowledge().getErrors();
            var errors = new StringBuilder();
            for (int i = 0; i < errorList.size(); i++)
            {
                ErrorType error = (ErrorType) errorList.get(i);
                errors.Append(error.getDescription().getValue());
            }

            if (errors.Length != 0)
            {
                throw new ExternalException(errors.ToString(), (int)ErrorCodes.ERROR_THERLINK);
            }
            return putTherapeuticLinkResponse;
        }

        private RevokeTherapeuticLinkResponse RevokeTherapeuticLink(Patient aPatient, Proof aProof)
        {
            TherLinkService therLinkService = TherlinkSessionServiceFactory.getTherlinkService();
            RequestObjectBuilder requestObjectBuilder = RequestObjectBuilderFactory.getRequestObjectBuilder();
            RequestObjectMapper mapper = MapperFactory.getRequestObjectMapper();

            // Revoke sends a window from now to CRequestMonths ahead, and passes null where put
            // passes an empty string.
            org.joda.time.DateTime startDate = new org.joda.time.DateTime();
            org.joda.time.DateTime endDate = new org.joda.time.DateTime().plusMonths(CRequestMonths);
            
            be.ehealth.businessconnector.therlink.domain.requests.RevokeTherapeuticLinkRequest revokeRequest = requestObjectBuilder.createRevokeTherapeuticLinkRequest(startDate, endDate, aPatient, GetCareProviderHcParty(), _linkType, null, aProof);
            var request = mapper.mapRevokeTherapeuticLinkRequest(revokeRequest);

            RevokeTherapeuticLinkResponse revokeTherapeuticLinkResponse = therLinkService.revokeTherapeuticLink(request);

            // Same error collection as in PutTherapeuticLink, reported with the ERROR_THERLINK
            // code.
            List errorList = revokeTherapeuticLinkResponse.getAcknowledge().getErrors();
            var errors = new StringBuilder();
            for (int i = 0; i < errorList.size(); i++)
            {
                ErrorType error = (ErrorType) errorList.get(i);
                errors.Append(error.getDescription().getValue());
            }

            if (errors.Length != 0)
            {
                throw new ExternalException(errors.ToString(), (int)ErrorCodes.ERROR_THERLINK);
            }
            return revokeTherapeuticLinkResponse;
        }

        private GetTherapeuticLinkResponse GetTherapeuticLink(Patient aPatient, Proof aProof)
        {
            CommonObjectBuilder commonObjectBuilder = RequestObjectBuilderFactory.getCommonBuilder();
            RequestObjectBuilder requestObjectBuilder = RequestObjectBuilderFactory.getRequestObjectBuilder();
            RequestObjectMapper mapper = MapperFactory.getRequestObjectMapper();
            TherLinkService therLinkService = TherlinkSessionServiceFactory.getTherlinkService();

            // The link used as search criteria spans now to CRequestMonths ahead and carries the
            // author quality from HcPartyUtil together with the configured care provider.
            org.joda.time.DateTime startDate = new org.joda.time.DateTime();
            org.joda.time.DateTime endDate = new org.joda.time.DateTime().plusMonths(CRequestMonths);
            TherapeuticLink link =
                commonObjectBuilder.createTherapeuticLink(startDate, endDate, aPatient, HcPartyUtil.getAuthorKmehrQuality(), _linkType, "", GetCareProviderHcParty());
            be.ehealth.businessconnector.therlink.domain.requests.GetTherapeuticLinkRequest request = requestObjectBuilder.createGetTherapeuticLinkRequest(link, 1000, aProof);
            GetTherapeuticLinkRequest jaxbRequest = mapper.mapGetTherapeuticLinkRequest(request);
            GetTherapeuticLinkResponse response = therLinkService.getTherapeuticLink(jaxbRequest);

            // Errors are checked on the JAXB response before it goes back to GetTherLink for
            // mapping.
            List errorList = response.getAcknowledge().getErrors();
            var errors = new StringBuilder();
            for (int i = 0; i < errorList.size(); i++)
            {
                ErrorType error = (ErrorType) errorList.get(i);
                errors.Append(error.getDescription().getValue());
            }

            if (errors.Length != 0)
            {
                throw new ExternalException(errors.ToString(), (int)ErrorCodes.ERROR_THERLINK);
            }
            return response;
        }

        /// <summary>
        /// Walks every returned link and keeps the dates of the last one whose care provider NIHII
        /// equals the session NIHII; if nothing matches, HasTherLink stays false. Example: a link
        /// for another NIHII followed by one for the session NIHII gives HasTherLink true with the
        /// second link's dates.
        /// </summary>
        private ITherLinkReturn CreateTherLinkReturn(be.ehealth.businessconnector.therlink.domain.responses.GetTherapeuticLinkResponse aResponse)
        {
            ITherLinkReturn value = new TherLinkReturn();
            value.HasTherLink = false;
            for (int i = 0; i < aResponse.getListOfTherapeuticLinks().size(); i++)
            {
                TherapeuticLink link = (TherapeuticLink) aResponse.getListOfTherapeuticLinks().get(i);
                if (link.getHcParty().getNihii() == SessionUtil.getNihii11())
                {
                    // Joda dates are copied field by field into System.DateTime values.
                    value.StartDate = TimeConversion.ToDatetime(link.getStartDate());
                    value.EndDate = TimeConversion.ToDatetime(link.getEndDate());
                    value.HasTherLink = true;
                }
            }
            return value;
        }

        /// <summary>
        /// Takes the care provider from configuration, then overwrites its family name, first name,
        /// INSS and NIHII with the current session's values, so the request names the logged-in
        /// user.
        /// </summary>
        private HcParty GetCareProviderHcParty()
        {
            HcParty value = ConfigReader.getCareProvider();
            value.setFamilyName(SessionUtil.getLastname());
            value.setFirstName(SessionUtil.getFirstname());
            value.setInss(SessionUtil.getNiss());
            value.setNihii(SessionUtil.getNihii11());
            return value;
        }
        
    }
}
