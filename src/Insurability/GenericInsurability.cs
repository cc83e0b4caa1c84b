/*
 * Fetches a patient's insurability from the eHealth generic insurability service and exposes the
 * answer to COM clients as flat properties. Either overload of GetInsurability validates its
 * identifiers, stores them through Init, builds the request from those stored fields in
 * RequestGenIns, sends it with the session's SAML token, and then FillFromResponse copies the
 * response back onto the same properties. Request and result share the same instance fields, so
 * each call overwrites the previous patient's data, and Init must run before RequestGenIns. Dates
 * cross between .NET and Joda-Time through two helpers that keep only the calendar day.
 */
using be.ehealth.businessconnector.genins.builders;
using be.ehealth.businessconnector.genins.domain;
using be.ehealth.businessconnector.genins.service;
using be.ehealth.technicalconnector.session;
using be.fgov.ehealth.genericinsurability.core.v1;
using be.fgov.ehealth.genericinsurability.protocol.v1;
using EHealthConnector.Common;
using System;
using System.Runtime.InteropServices;
using javax.xml.ws.soap;

namespace EHealthConnector.Insurability
{
    /// <summary>
    /// COM-creatable through the ProgId; with ClassInterfaceType.None, COM clients reach the
    /// members only through the implemented interfaces, not through an automatically generated
    /// class interface.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B577378B-B6F5-432C-BDAB-CDBB0E24D9A4")]
    [ProgId("be.obsanor.ehealth.GenericInsurability")]
    public class GenericInsurability : EHealthBase, IGenericInsurability, IEHealthBase
    {
        /// <summary>
        /// Every failure caught in the INSS overload of GetInsurability is rethrown as an
        /// ExternalException carrying this code, so COM callers see it as the HRESULT.
        /// </summary>
        private const int ConnectorErrorCode = (int)ErrorCodes.ERROR_GENERAL;

        #region Constructors

        /// <summary>
        /// GenSituation is created here so that it is never null, even before the first call;
        /// FillFromResponse replaces it on every response.
        /// </summary>
        public GenericInsurability()
        {
            GenSituation = new GeneralSituation();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Holds the INSS that is sent in the request; Init sets it, or clears it for a lookup by
        /// mutuality, and FillFromResponse overwrites it with the INSS the service returns.
        /// </summary>
        public string InssPatient { get; set; }

        /// <summary>
        /// Sent in the request and refreshed from the care receiver id in the response; Init sets
        /// it to null for a lookup by INSS.
        /// </summary>
        public string RequestMutuality { get; set; }

        public string RequestRegNrWithMut { get; set; }

        public String FirstName { get; set; }

        public String LastName { get; set; }

        /// <summary>
        /// Stays at DateTime.MinValue until a response carries a birth date; a later response
        /// without one keeps the earlier value.
        /// </summary>
        public DateTime Birthday { get; set; }

        /// <summary>
        /// DateTime.MinValue means no death date, since FillFromResponse resets it before reading
        /// each response.
        /// </summary>
        public DateTime Deceased { get; set; }

        public ESex Sex { get; set; }

        public string NihiiDentist { get; set; }

        public GeneralSituation GenSituation { get; set; }

        public Boolean PaymentByIo { get; set; }

        public Boolean SpecialSocialCategory { get; set; }

        public string Hospital { get; set; }

        public DateTime AdmissionDate { get; set; }

        public string AdmissionService { get; set; }

        /// <summary>
        /// True when the service reports that the insurability list was cut short, so InsItemList
        /// may hold fewer periods than exist.
        /// </summary>
        public Boolean IsTruncated { get; set; }

        /// <summary>
        /// Null when the response has no insurability list; otherwise one element for each item the
        /// service returned, in response order.
        /// </summary>
        public InsurabilityItem[] InsItemList { get; set; }

        /// <summary>
        /// Filled from the period echoed in the response, not from the arguments passed to
        /// GetInsurability.
        /// </summary>
        public DateTime StartDate { get; set; }

        public DateTime StopDate { get; set; }

        /// <summary>
        /// Set from the request type echoed back by the service; a value other than information or
        /// invoicing leaves the previous one.
        /// </summary>
        public ERequestType RequestType { get; set; }

        public EContactType ContactType { get; set; }
        #endregion

        #region Member of IGenericInsurability

        /// <summary>
        /// Lookup by INSS. IsValidInssPatient either returns true or throws ArgumentException, so a
        /// null or empty INSS reaches the caller as that exception and no request is sent.
        /// </summary>
        [ComVisible(true)]
        public void GetInsurability(string aPatientInss, ERequestType aRequestType, EContactType aContactType, DateTime aStartPeriod, DateTime aStopPeriod)
        {
            if (IsValidInssPatient(aPatientInss))
            {
                // Clears mutuality and registration number so that the request identifies the
                // patient by INSS alone.
                Init(aPatientInss, null, null);

                // Build request
                GetInsurabilityAsXmlOrFlatRequestType GenInsRequest = RequestGenIns(aRequestType, aContactType, aStartPeriod, aStopPeriod);
                // Exceptions thrown while building the request are outside this try block and
                // reach the caller unwrapped.
                try
                {
                    // Reads the SAML token from the current session singleton for every call and
                    // sends the built request to the generic insurability service.
                    GetInsurabilityResponse GenInsResponse = ServiceFactory.getGeninsService().getInsurability(Session.getInstance().getSession().getSAMLToken(), GenInsRequest);

                    FillFromResponse(GenInsResponse);
                }
                catch (SOAPFaultException ex)
                {
                    // If ThrowSoaError returns without throwing, the SOAP fault is still surfaced
                    // as an ExternalException with the fault message and the general error code.
                    ErrorHandling.ThrowSoaError(ex);
                    throw new ExternalException(ex.getMessage(), ConnectorErrorCode);
                }
                catch (Exception ex)
                {
                    // Any other failure, including an exception while copying the response, is
                    // wrapped with the general error code; the original exception type is not
                    // kept.
                    throw new ExternalException(ex.Message, ConnectorErrorCode);
                }
            }
        }

        /// <summary>
        /// Lookup by mutuality and registration number with that mutuality. Both validators throw
        /// ArgumentException on a null or empty value, so the body runs only when both are given.
        /// </summary>
        [ComVisible(true)]
        public void GetInsurability(string aMutuality, string aRegNrWithMut, ERequestType aRequestType, EContactType aContactType, DateTime aStartPeriod, DateTime aStopPeriod)
        {
            if (IsValidMutuality(aMutuality) && IsValidRegNrWithMut(aRegNrWithMut))
            {
                // Clears the INSS so that the request identifies the patient by mutuality and
                // registration number only.
                Init(null, aMutuality, aRegNrWithMut);

                GetInsurabilityAsXmlOrFlatRequestType GenInsRequest = RequestGenIns(aRequestType, aContactType, aStartPeriod, aStopPeriod);
                // Sends the request only when the builder returned an object.
                if (GenInsRequest != null)
                {
                    // Unlike the INSS overload, this call is not wrapped in try/catch, so service
                    // exceptions and SOAP faults reach the caller unchanged.
                    GetInsurabilityResponse GenInsResponse = ServiceFactory.getGeninsService().getInsurability(Session.getInstance().getSession().getSAMLToken(), GenInsRequest);
                    FillFromResponse(GenInsResponse);
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Keeps the first 10 characters of Joda's ISO text and parses them, so the time and offset
        /// are dropped: 2015-03-07T23:30:00.000+01:00 becomes 7 March 2015 at midnight.
        /// </summary>
        private DateTime ConvertFromJoda(org.joda.time.DateTime aJodaDate)
        {
            return Convert.ToDateTime(aJodaDate.toString().Substring(0, 10));
        }

        /// <summary>
        /// Builds a Joda date at midnight in Joda's default time zone, dropping the time of day: 7
        /// March 2015 14:30 becomes 2015-03-07T00:00.
        /// </summary>
        private org.joda.time.DateTime ConvertToJoda(DateTime aDate)
        {
            return new org.joda.time.DateTime(aDate.Year, aDate.Month, aDate.Day, 0, 0, 0, 0);
        }

        /// <summary>
        /// Maps a missing Java Boolean to false, so an absent optional flag reads as not set.
        /// </summary>
        private Boolean ToBool(java.lang.Boolean aB)
        {
            return aB == null ? false : aB.booleanValue();
        }

        /// <summary>
        /// Copies the response onto this instance's properties. The death date, hospital stay,
        /// general situation and insurability list start from their defaults, so a patient without
        /// them shows none of an earlier patient's; other fields absent from the response keep
        /// their value from an earlier call, because most assignments are guarded by a null check.
        /// </summary>
        private void FillFromResponse(GetInsurabilityResponse aResponse)
        {
            // Reset before reading the response, so a value missing from this response cannot
            // survive from the previous patient.
            Deceased = default(DateTime);
            Hospital = null;
            AdmissionDate = default(DateTime);
            AdmissionService = null;
            GenSituation = new GeneralSituation();
            InsItemList = null;
            IsTruncated = false;

            // Care receiver details
            if (aResponse.getResponse().getCareReceiverDetail() != null)
            {
                if (aResponse.getResponse().getCareReceiverDetail().getInss() != null)
                    InssPatient = aResponse.getResponse().getCareReceiverDetail().getInss();
                if (aResponse.getResponse().getCareReceiverDetail().getFirstName() != null)
                    FirstName = aResponse.getResponse().getCareReceiverDetail().getFirstName();
                if (aResponse.getResponse().getCareReceiverDetail().getLastName() != null)
                    LastName = aResponse.getResponse().getCareReceiverDetail().getLastName();
                if (aResponse.getResponse().getCareReceiverDetail().getBirthday() != null)
                    Birthday = ConvertFromJoda(aResponse.getResponse().getCareReceiverDetail().getBirthday());
                if (aResponse.getResponse().getCareReceiverDetail().getDeceased() != null)
                    Deceased = ConvertFromJoda(aResponse.getResponse().getCareReceiverDetail().getDeceased());
            }
            if (aResponse.getResponse().getCareReceiverId() != null)
            {
                if (aResponse.getResponse().getCareReceiverId().getMutuality() != null)
                    RequestMutuality = aResponse.getResponse().getCareReceiverId().getMutuality();
                if (aResponse.getResponse().getCareReceiverId().getRegNrWithMut() != null)
                    RequestRegNrWithMut = aResponse.getResponse().getCareReceiverId().getRegNrWithMut();
            }
            // Any sex value other than MALE is mapped to female.
            if (aResponse.getResponse().getCareReceiverDetail() != null)
                if (aResponse.getResponse().getCareReceiverDetail().getSex() != null)
                {
                    if (aResponse.getResponse().getCareReceiverDetail().getSex() == SexType.MALE)
                        Sex = ESex.S_MALE;
                    else
                        Sex = ESex.S_FEMALE;
                }

            // The requested period is read back from the response, and each bound is kept only
            // when present.
            if (aResponse.getResponse().getInsurabilityRequestDetail().getPeriod().getPeriodStart() != null)
                StartDate = ConvertFromJoda(aResponse.getResponse().getInsurabilityRequestDetail().getPeriod().getPeriodStart());
            if (aResponse.getResponse().getInsurabilityRequestDetail().getPeriod().getPeriodEnd() != null)
                StopDate = ConvertFromJoda(aResponse.getResponse().getInsurabilityRequestDetail().getPeriod().getPeriodEnd());

            // Response
            if (aResponse.getResponse().getInsurabilityResponseDetail() != null)
            {
                if (aResponse.getResponse().getInsurabilityResponseDetail().getGeneralSituation() != null)
                {
                    GeneralSituationType generalSituation = aResponse.getResponse().getInsurabilityResponseDetail().getGeneralSituation();
                    if (generalSituation.getEvent() != null)
                    {
                        EventType eventType = generalSituation.getEvent();
                        // CHANGE_DURING and MULTIPLE fill TransferList the same way; only the
                        // Event value differs.
                        if (eventType == EventType.CHANGE_DURING)
                        {
                            GenSituation.Event = EEventType.ET_CHANGE_DURING;
                            int nTransfer = 0;
                            if (aResponse.getResponse().getInsurabilityResponseDetail().getGeneralSituation().getTransfers() != null)
                            {
                                // The array is sized from the list size and filled by position as
                                // the iterator advances, so element i matches the i-th transfer in
                                // the response.
                                GenSituation.TransferList = new Transfer[aResponse.getResponse().getInsurabilityResponseDetail().getGeneralSituation().getTransfers().size()];
                                for (java.util.Iterator it = aResponse.getResponse().getInsurabilityResponseDetail().getGeneralSituation().getTransfers().iterator(); it.hasNext();)
                                {
                                    TransferType transferType = (TransferType)it.next();
                                    GenSituation.TransferList[nTransfer] = new Transfer();
                                    // A transfer without a direction keeps the Transfer default;
                                    // any direction other than FROM_OTHER_IO is mapped to
                                    // DT_TO_OTHER_IO.
                                    if (transferType.getDirection() != null)
                                        if (transferType.getDirection() == TransferDirectionType.FROM_OTHER_IO)
                                            GenSituation.TransferList[nTransfer].Direction = EDirectionType.DT_FROM_OTHER_IO;
                                        else
                                            GenSituation.TransferList[nTransfer].Direction = EDirectionType.DT_TO_OTHER_IO;
                                    if (transferType.getInsuranceOrg() != null)
                                        GenSituation.TransferList[nTransfer].Vi = transferType.getInsuranceOrg();
                                    if (transferType.getTransferDate() != null)
                                        GenSituation.TransferList[nTransfer].DateTransfer = ConvertFromJoda(transferType.getTransferDate());

                                    nTransfer += 1;
                                }
                            }
                        }
                        if (eventType == EventType.MULTIPLE)
                        {
                            GenSituation.Event = EEventType.ET_MUTIPLE;
                            int nTransfer = 0;
                            if (aResponse.getResponse().getInsurabilityResponseDetail().getGeneralSituation().getTransfers() != null)
                            {
                                GenSituation.TransferList = new Transfer[aResponse.getResponse().getInsurabilityResponseDetail().getGeneralSituation().getTransfers().size()];
                                for (java.util.Iterator it = aResponse.getResponse().getInsurabilityResponseDetail().getGeneralSituation().getTransfers().iterator(); it.hasNext();)
                                {
                                    TransferType transferType = (TransferType)it.next();
                                    GenSituation.TransferList[nTransfer] = new Transfer();
                                    if (transferType.getDirection() != null)
                                        if (transferType.getDirection() == TransferDirectionType.FROM_OTHER_IO)
                                            GenSituation.TransferList[nTransfer].Direction = EDirectionType.DT_FROM_OTHER_IO;
                                        else
                                            GenSituation.TransferList[nTransfer].Direction = EDirectionType.DT_TO_OTHER_IO;
                                    if (transferType.getInsuranceOrg() != null)
                                        GenSituation.TransferList[nTransfer].Vi = transferType.getInsuranceOrg();
                                    if (transferType.getTransferDate() != null)
                                        GenSituation.TransferList[nTransfer].DateTransfer = ConvertFromJoda(transferType.getTransferDate());

                                    nTransfer += 1;
                                }
                            }
                        }
                        // CLOSED_BEFORE and START_LATER carry no transfers, so TransferList keeps
                        // the default of the fresh GeneralSituation.
                        if (eventType == EventType.CLOSED_BEFORE)
                        {
                            GenSituation.Event = EEventType.ET_CLOSED_BEFORE;
                        }
                        if (eventType == EventType.START_LATER)
                        {
                            GenSituation.Event = EEventType.ET_START_LATER;
                        }
                    }
                }
                if (aResponse.getResponse().getInsurabilityResponseDetail().getHospitalized() != null)
                {
                    // Hospital and AdmissionService are copied even when null, while AdmissionDate
                    // stays at DateTime.MinValue when absent.
                    Hospital = aResponse.getResponse().getInsurabilityResponseDetail().getHospitalized().getHospital();
                    if (aResponse.getResponse().getInsurabilityResponseDetail().getHospitalized().getAdmissionDate() != null)
                    {
                        AdmissionDate = ConvertFromJoda(aResponse.getResponse().getInsurabilityResponseDetail().getHospitalized().getAdmissionDate());
                    }
                    AdmissionService = aResponse.getResponse().getInsurabilityResponseDetail().getHospitalized().getAdmissionService();
                }
                PaymentByIo = aResponse.getResponse().getInsurabilityResponseDetail().getPayment().isPaymentByIo();
                // Goes through ToBool, so a missing special social category flag becomes false.
                SpecialSocialCategory = ToBool(aResponse.getResponse().getInsurabilityResponseDetail().getPayment().isSpecialSocialCategory());

                if (aResponse.getResponse().getInsurabilityResponseDetail().getInsurabilityList() != null)
                {
                    int nInsurability = 0;
                    // The iterator and the array size come from the same item list, so the loop
                    // fills exactly every slot of InsItemList.
                    java.util.Iterator it = aResponse.getResponse().getInsurabilityResponseDetail().getInsurabilityList().getInsurabilityItems().iterator();
                    InsItemList = new InsurabilityItem[aResponse.getResponse().getInsurabilityResponseDetail().getInsurabilityList().getInsurabilityItems().size()];
                    // Read from the list itself, so IsTruncated stays false when the response has
                    // no insurability list.
                    IsTruncated = ToBool(aResponse.getResponse().getInsurabilityResponseDetail().getInsurabilityList().isTruncated());
                    while (it.hasNext())
                    {
                        InsurabilityItemType insuItemType = (InsurabilityItemType)it.next();
                        // Each item starts from InsurabilityItem defaults, and only the fields
                        // present in the response overwrite them.
                        InsItemList[nInsurability] = new InsurabilityItem();
                        if (insuItemType.getRegNrWithMut() != null)
                            InsItemList[nInsurability].RegNrWithMut = insuItemType.getRegNrWithMut();
                        if (insuItemType.getMutuality() != null)
                            InsItemList[nInsurability].Mutuality = insuItemType.getMutuality();
                        if (insuItemType.getPeriod().getPeriodStart() != null)
                            InsItemList[nInsurability].PeriodStart = ConvertFromJoda(insuItemType.getPeriod().getPeriodStart());
                        if (insuItemType.getPeriod().getPeriodEnd() != null)
                            InsItemList[nInsurability].PeriodEnd = ConvertFromJoda(insuItemType.getPeriod().getPeriodEnd());
                        if (insuItemType.getCT1() != null)
                            InsItemList[nInsurability].Ct1 = insuItemType.getCT1();
                        if (insuItemType.getCT2() != null)
                            InsItemList[nInsurability].Ct2 = insuItemType.getCT2();
                        if (insuItemType.getPaymentApproval() != null)
                            InsItemList[nInsurability].PaymentApproval = insuItemType.getPaymentApproval();
                        if (insuItemType.getInsurabilityDate() != null)
                            InsItemList[nInsurability].InsDate = ConvertFromJoda(insuItemType.getInsurabilityDate());
                        nInsurability += 1;
                    }
                }
            }
            // The request and contact types are taken from the echo in the response; an unmatched
            // value leaves the property as it was.
            if (aResponse.getResponse().getInsurabilityRequestDetail().getInsurabilityRequestType() != null)
            {
                InsurabilityRequestTypeType requestType = aResponse.getResponse().getInsurabilityRequestDetail().getInsurabilityRequestType();
                if (requestType == InsurabilityRequestTypeType.INFORMATION)
                    RequestType = ERequestType.RT_INFORMATION;
                if (requestType == InsurabilityRequestTypeType.INVOICING)
                    RequestType = ERequestType.RT_INVOICING;
            }
            if (aResponse.getResponse().getInsurabilityRequestDetail().getInsurabilityContactType() != null)
            {
                InsurabilityContactTypeType contactType = aResponse.getResponse().getInsurabilityRequestDetail().getInsurabilityContactType();
                if (contactType == InsurabilityContactTypeType.AMBULATORY_CARE)
                    ContactType = EContactType.CT_AMBULATORY_CARE;
                if (contactType == InsurabilityContactTypeType.HOSPITALIZED_ELSEWHERE)
                    ContactType = EContactType.CT_HOSPITALIZED_ELSEWHERE;
                if (contactType == InsurabilityContactTypeType.HOSPITALIZED_FOR_DAY)
                    ContactType = EContactType.CT_HOSPITALIZED_FOR_DAY;
                if (contactType == InsurabilityContactTypeType.OTHER)
                    ContactType = EContactType.CT_OTHER;
            }
        }

        /// <summary>
        /// Builds the request from the identifiers stored by Init together with the arguments. A
        /// request or contact type that matches no case is left unset in the parameters rather than
        /// rejected here.
        /// </summary>
        private GetInsurabilityAsXmlOrFlatRequestType RequestGenIns(ERequestType aRequestType, EContactType aContactType, DateTime aStartPeriod, DateTime aStopPeriod)
        {
            RequestParameters requestParameter = new RequestParameters();
            requestParameter.setInss(InssPatient);
            requestParameter.setMutuality(RequestMutuality);
            requestParameter.setRegNrWithMut(RequestRegNrWithMut);
            // Both bounds lose their time of day through ConvertToJoda, so the service always
            // receives whole days.
            requestParameter.setPeriodStart(ConvertToJoda(aStartPeriod));
            requestParameter.setPeriodEnd(ConvertToJoda(aStopPeriod));
            switch (aRequestType)
            {
                case ERequestType.RT_INFORMATION: requestParameter.setInsurabilityRequestType(InsurabilityRequestTypeType.INFORMATION); break;
                case ERequestType.RT_INVOICING: requestParameter.setInsurabilityRequestType(InsurabilityRequestTypeType.INVOICING); break;
            }
            switch (aContactType)
            {
                case EContactType.CT_AMBULATORY_CARE: requestParameter.setInsurabilityContactType(InsurabilityContactTypeType.AMBULATORY_CARE); break;
                case EContactType.CT_HOSPITALIZED_ELSEWHERE: requestParameter.setInsurabilityContactType(InsurabilityContactTypeType.HOSPITALIZED_ELSEWHERE); break;
                case EContactType.CT_HOSPITALIZED_FOR_DAY: requestParameter.setInsurabilityContactType(InsurabilityContactTypeType.HOSPITALIZED_FOR_DAY); break;
                case EContactType.CT_OTHER: requestParameter.setInsurabilityContactType(InsurabilityContactTypeType.OTHER); break;
            }

            // build XML request
            return RequestObjectBuilderFactory.getRequestObjectBuilder().createGetInsurabilityRequest(requestParameter, false);
        }

        /// <summary>
        /// Stores exactly one identification path: the caller passes null for the path it does not
        /// use, so no leftover identifier from an earlier call is sent.
        /// </summary>
        private void Init(string aPatientInss, string aMutuality, string aRegNrWithMut)
        {
            InssPatient = aPatientInss;
            RequestMutuality = aMutuality;
            RequestRegNrWithMut = aRegNrWithMut;
        }
        #endregion

        #region Validation

        /// <summary>
        /// Returns true or throws ArgumentException; it never returns false, so callers that test
        /// the result only ever see true.
        /// </summary>
        public bool IsValidInssPatient(string aInssPatient)
        {
            if (string.IsNullOrEmpty(aInssPatient))
                throw new ArgumentException("InssPatient has to be provided");
            return true;
        }

        /// <summary>
        /// Same contract as the other validators: it throws on a null or empty value and otherwise
        /// returns true.
        /// </summary>
        public bool IsValidNihiiDentist(string aNihiiDentist)
        {
            if (string.IsNullOrEmpty(aNihiiDentist))
                throw new ArgumentException("NihiiDentist has to be provided");
            return true;
        }

        public bool IsValidMutuality(string aMutuality)
        {
            if (string.IsNullOrEmpty(aMutuality))
                throw new ArgumentException("Mutuality has to be provided");
            return true;
        }

        public bool IsValidRegNrWithMut(string aRegNrWithMut)
        {
            if (string.IsNullOrEmpty(aRegNrWithMut))
                throw new ArgumentException("RegNrWithMut has to be provided");
            return true;
        }
        #endregion
    }
}
