/*
 * Looks up, for a patient and consult date, the doctor named as gmdmanager in the global medical
 * file (DMG) service's answer, and returns that doctor's name, NIHII number and address through a
 * COM-visible class. ConsultGmf calls CreateGmf, which builds a SelectRetrieveTransaction from a
 * kmehr patient and a transaction coded "gmd". It then passes that, a Patient business object and
 * TestFlag to the connector's request builder. The request and response are serialized to XML and
 * logged to temp files, and GetDoctorInfo walks the response's kmehr message, using GetAddress to
 * prefer a work address. The only state kept between calls is TestFlag.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using be.ehealth.business.common.domain;
using be.ehealth.businessconnector.dmg.builders;
using be.ehealth.businessconnector.dmg.session;
using be.ehealth.technicalconnector.exception;
using EHealthConnector.Common;
using EHealthConnector.Util;
using EHealthConnector.Util.Logging;
using be.ehealth.technicalconnector.utils;
using be.ehealth.businessconnector.dmg.domain;

using javax.xml.ws.soap;
using java.lang;
using Transaction = be.fgov.ehealth.standards.kmehr.schema.v1.TransactionType;
using Address = be.fgov.ehealth.standards.kmehr.schema.v1.AddressType;
using Class = System.Type;
using Exception = System.Exception;
using Item = be.fgov.ehealth.standards.kmehr.schema.v1.ItemType;
using Content = be.fgov.ehealth.standards.kmehr.schema.v1.ContentType;
using HcParty = be.fgov.ehealth.standards.kmehr.schema.v1.HcpartyType;
using IDHCPARTY = be.fgov.ehealth.standards.kmehr.id.v1.IDHCPARTY;
using IDHCPARTYSCHEMAS = be.fgov.ehealth.standards.kmehr.id.v1.IDHCPARTYschemes;
using TransactionCD = be.fgov.ehealth.standards.kmehr.cd.v1.CDTRANSACTION;
using TransactionCDSCHEMAS = be.fgov.ehealth.standards.kmehr.cd.v1.CDTRANSACTIONschemes;
using ItemCD = be.fgov.ehealth.standards.kmehr.cd.v1.CDITEM;
using ItemCDSCHEMAS = be.fgov.ehealth.standards.kmehr.cd.v1.CDITEMschemes;
using AddressCD = be.fgov.ehealth.standards.kmehr.cd.v1.CDADDRESS;
using AddressCDSCHEMAS = be.fgov.ehealth.standards.kmehr.cd.v1.CDADDRESSschemes;
using Kmehrmessage = be.fgov.ehealth.standards.kmehr.schema.v1.Kmehrmessage;
using Folder = be.fgov.ehealth.standards.kmehr.schema.v1.FolderType;
using be.fgov.ehealth.globalmedicalfile.protocol.v1;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using org.joda.time;
using ConsultGlobalMedicalFileRequest = be.fgov.ehealth.globalmedicalfile.protocol.v1.ConsultGlobalMedicalFileRequest;
using RetrieveTransactionResponse = be.fgov.ehealth.messageservices.core.v1.RetrieveTransactionResponse;
using SelectRetrieveTransaction = be.fgov.ehealth.messageservices.core.v1.SelectRetrieveTransaction;

namespace EHealthConnector.gmd
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so COM clients reach it only through IGMD.
    /// The fixed Guid keeps its COM registration identity; changing it breaks registered clients.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8B2A27D3-6017-4D74-A909-2E11F3CDF3EA")]
    public class GmdMyCareNet : IGMD
    {
        /// <summary>
        ///     Flag to test mode activation. Default is false.
        /// </summary>
        public bool TestFlag { get; set; }

        /// <summary>
        /// Returns the doctor from the response, or null when the response holds no gmdmanager item
        /// with content. Every failure reaches the caller as an ExternalException carrying
        /// ErrorCodes.ERROR_GENERAL.
        /// </summary>
        [ComVisible(true)]
        public IGMDDoctorInfo ConsultGmf(IGMDPatientInfo aPatientInfo, System.DateTime aConsultDate)
        {
            try
            {
                // Create GDM
                ConsultGlobalMedicalFileRequest gmf = CreateGmf(aPatientInfo, aConsultDate);
                // The request is serialized and logged before it is sent, so the request file
                // exists even when the call fails.
                var gmfStr = ConnectorXmlUtils.format(new MarshallerHelper(typeof(ConsultGlobalMedicalFileRequest),
                    typeof(ConsultGlobalMedicalFileRequest)).toString(gmf));
                Log.LogToTempFile(gmfStr, "RetrieveGmdRequest.xml");

                // Send Request
                ConsultGlobalMedicalFileResponse response = DmgSessionServiceFactory.getDmgService()
                    .consultGlobalMedicalFile(gmf);
                // The raw service response is turned into a RetrieveTransactionResponse, whose
                // kmehr message holds the folders that GetDoctorInfo searches.
                RetrieveTransactionResponse infoResponse = ResponseObjectBuilderFactory.getResponseObjectBuilder()
                    .handleSendResponseType(response)
                    .getRetrieveTransactionResponse();

                // Collect Doctor Information
                IGMDDoctorInfo doctor = GetDoctorInfo(infoResponse.getKmehrmessage());
                // The response is serialized only after GetDoctorInfo has run, so an exception
                // while reading the doctor leaves no response file for this call.
                var responseStr = ConnectorXmlUtils.format(
                    new MarshallerHelper(typeof(RetrieveTransactionResponse), typeof(RetrieveTransactionResponse))
                        .toString(infoResponse));
                Log.LogToTempFile(responseStr, "RetrieveGmdResponse.xml");

                // With no doctor, the two XML strings are logged but not returned to the caller.
                if (doctor != null)
                {
                    doctor.RetrieveGmdRequest = gmfStr;
                    doctor.RetrieveGmdResponse = responseStr;
                }

                return doctor;
            }
            catch (SOAPFaultException ex)
            {
                // ThrowSoaError is given the SOAP fault first. If it returns normally, the next
                // line still throws the general error with the fault message.
                ErrorHandling.ThrowSoaError(ex);
                throw new ExternalException(ex.getMessage(), (int)ErrorCodes.ERROR_GENERAL);
            }
            catch (Exception ex)
            {
                // Only the message is carried over; the original exception is not kept as an inner
                // exception.
                throw new ExternalException(ex.Message, (int)ErrorCodes.ERROR_GENERAL);
            }
        }

        /// <summary>
        ///     Creates a <see cref="TransactionCD" /> for a DMGv2 request
        /// </summary>
        /// <returns><see cref="TransactionCD" />TransactionCD</returns>
        private static TransactionCD CreateTransactionCd()
        {
            // Transaction code with scheme CD-TRANSACTION-MYCARENET, version 1.0 and value "gmd".
            // CreateMyCarenetTransactionType adds it to the request transaction.
            TransactionCD transactionCdType = new be.fgov.ehealth.standards.kmehr.cd.v1.ObjectFactory().createCDTRANSACTION();
            transactionCdType.setS(TransactionCDSCHEMAS.CD_TRANSACTION_MYCARENET);
            transactionCdType.setSV("1.0");
            transactionCdType.setValue("gmd");

            return transactionCdType;
        }

        /// <summary>
        ///     Created a <see cref="be.fgov.ehealth.messageservices.core.v1.PatientType" /> for a DMGv2 request
        /// </summary>
        /// <param name="aPatientinfo"><see cref="IGMDPatientInfo" />Basic patient information</param>
        /// <returns><see cref="be.fgov.ehealth.messageservices.core.v1.PatientType" /> with the correct parameters</returns>
        private static be.fgov.ehealth.messageservices.core.v1.PatientType CreatePatientType(IGMDPatientInfo aPatientinfo)
        {
            be.fgov.ehealth.messageservices.core.v1.PatientType patientType = new be.fgov.ehealth.messageservices.core.v1.PatientType();
            be.fgov.ehealth.standards.kmehr.id.v1.IDPATIENT ssin = new be.fgov.ehealth.standards.kmehr.id.v1.IDPATIENT();
            // A non-blank INSS identifies the patient by itself. Otherwise the patient is
            // identified by insurance membership plus sex, so Mutuality, RegNrWithMut and Sex must
            // then be filled in.
            if (!string.IsNullOrWhiteSpace(aPatientinfo.Inss))
            {
                ssin.setS(be.fgov.ehealth.standards.kmehr.id.v1.IDPATIENTschemes.ID_PATIENT);
                ssin.setSV("1.0");
                ssin.setValue(aPatientinfo.Inss);
                patientType.getIds().add(ssin);
            }
            else
            {
                // The membership number goes in the membership field, and the mutuality code
                // becomes the ID-INSURANCE identifier inside it.
                MemberinsuranceType memberinsuranceType = new MemberinsuranceType();
                memberinsuranceType.setMembership(aPatientinfo.RegNrWithMut);
                be.fgov.ehealth.standards.kmehr.id.v1.IDINSURANCE insurance =
                    new be.fgov.ehealth.standards.kmehr.id.v1.IDINSURANCE();
                insurance.setS(be.fgov.ehealth.standards.kmehr.id.v1.IDINSURANCEschemes.ID_INSURANCE);
                insurance.setSV("1.0");
                insurance.setValue(aPatientinfo.Mutuality);
                memberinsuranceType.setId(insurance);
                patientType.setInsurancymembership(memberinsuranceType);
                SexType sexType = new SexType();
                CDSEX cdsex = new CDSEX();
                cdsex.setS("CD-SEX");
                cdsex.setSV("1.0");
                // The sex value is converted by KmehrConversion.getSexValue into the code stored
                // under scheme CD-SEX, version 1.0.
                cdsex.setValue(KmehrConversion.getSexValue(aPatientinfo.Sex));
                sexType.setCd(cdsex);
                patientType.setSex(sexType);
            }

            return patientType;
        }

        /// <summary>
        ///     Creates a <see cref="Patient" /> for use with the DMGv2 business code
        /// </summary>
        /// <param name="aPatientinfo"><see cref="IGMDPatientInfo" />Basic patient information</param>
        /// <returns><see cref="Patient" />Basic patient details</returns>
        private static Patient CreatePatient(IGMDPatientInfo aPatientinfo)
        {
            // First and last name are always set. The identifier fields follow the same
            // INSS-or-mutuality choice as CreatePatientType, so the two views of the patient
            // agree.
            Patient p = new Patient();
            p.setFirstName(aPatientinfo.FirstName);
            p.setLastName(aPatientinfo.LastName);
            // A whitespace-only Inss counts as missing, as in CreatePatientType.
            if (string.IsNullOrWhiteSpace(aPatientinfo.Inss))
            {
                p.setMutuality(aPatientinfo.Mutuality);
                p.setRegNrWithMut(aPatientinfo.RegNrWithMut);
            }
            else
            {
                p.setInss(aPatientinfo.Inss);
            }

            return p;
        }

        /// <summary>
        ///     Creates a <see cref="ConsultGlobalMedicalFileRequest" /> from the given parameters.
        /// </summary>
        /// <param name="aPatientInfo"><see cref="IGMDPatientInfo" />Basic patient information</param>
        /// <param name="aConsultDate"><see cref="System.DateTime" />Date of consult</param>
        /// <returns><see cref="ConsultGlobalMedicalFileRequest" /> DMGv2 request</returns>
        private ConsultGlobalMedicalFileRequest CreateGmf(IGMDPatientInfo aPatientInfo, System.DateTime aConsultDate)
        {
            //Bouwstenen taxonomie
            SelectRetrieveTransaction request = new SelectRetrieveTransaction();
            // The kmehr patient and transaction together form the select part of the request.
            var patientType = CreatePatientType(aPatientInfo);

            request.setPatient(patientType);

            be.fgov.ehealth.messageservices.core.v1.TransactionType transactionType =
                CreateMyCarenetTransactionType(aConsultDate);
            request.setTransaction(transactionType);

            //Business Bestanden
            Patient pat = CreatePatient(aPatientInfo);

            DMGReferences dmgReferences = new DMGReferences(true);

            // The consult date is converted the same way as the transaction begin date, so both
            // carry identical date-time fields.
            org.joda.time.DateTime begindate = ToDatetime(aConsultDate);
            // TestFlag is passed through here, so it must be set before ConsultGmf is called to
            // have any effect.
            return RequestObjectBuilderFactory.getRequestObjectBuilder().buildSendConsultRequest(TestFlag, dmgReferences, pat, begindate, request);
        }

        /// <summary>
        ///     Creates a new transaction with the gmd code and the given date
        /// </summary>
        /// <param name="aDate">DateTime: Start date of the transaction</param>
        /// <returns>New TransactionType</returns>
        private static be.fgov.ehealth.messageservices.core.v1.TransactionType CreateMyCarenetTransactionType(
            System.DateTime aDate)
        {
            // Holds exactly one code, the "gmd" transaction code, with the consult date as begin
            // date.
            be.fgov.ehealth.messageservices.core.v1.TransactionType transactionType = new be.fgov.ehealth.messageservices.core.v1.ObjectFactory().createTransactionType();
            transactionType.getCds().add(CreateTransactionCd());
            transactionType.setBegindate(ToDatetime(aDate));

            return transactionType;
        }

        /// <summary>
        ///     Converts System.DateTime to org.joda.time.DateTime.
        /// </summary>
        /// <param name="aDate">DateTime: input to be converted</param>
        /// <returns>org.joda.time.DateTime</returns>
        private static org.joda.time.DateTime ToDatetime(System.DateTime aDate)
        {
            // Only the field values are copied: year, month, day, hour, minute, second and
            // millisecond. The System.DateTime Kind is ignored, and Joda interprets the fields in
            // the JVM's default time zone; for example, 2024-03-05 14:30:00.250 keeps those same
            // wall-clock fields whatever its Kind.
            return new org.joda.time.DateTime(aDate.Year, aDate.Month, aDate.Day, aDate.Hour, aDate.Minute, aDate.Second,
                aDate.Millisecond);
        }

        /// <summary>
        ///     Retrieves the doctor's information from the DMGv2 response.
        /// </summary>
        /// <param name="aKmehrmessage"><see cref="Kmehrmessage" />: The DMFv2 response message</param>
        /// <returns><see cref="IGMDDoctorInfo" /> If any doctor information was retrieved null otherwise</returns>
        private static IGMDDoctorInfo GetDoctorInfo(Kmehrmessage aKmehrmessage)
        {
            // A null message yields null. Otherwise the search goes folder, transaction, item,
            // then item code, in document order, and stops at the first match.
            if (aKmehrmessage != null)
            {
                foreach (var folder in aKmehrmessage.getFolders().ToEnumerable<Folder>())
                {
                    foreach (var transaction in folder.getTransactions().ToEnumerable<Transaction>())
                    {
                        foreach (var item in transaction.getItem().ToEnumerable<Item>())
                        {
                        
                            foreach (var itemCd in item.getCds().ToEnumerable<ItemCD>())
                            {
                                // The scheme is compared by object identity with the CD-ITEM
                                // constant, and the value must be exactly "gmdmanager", case
                                // included.
                                if (ReferenceEquals(itemCd.getS(), ItemCDSCHEMAS.CD_ITEM)
                                    && itemCd.getValue() == "gmdmanager")
                                {
                                    // Only the first content of the first matching item is used,
                                    // because the loop body always returns.
                                    foreach (var content in item.getContents()
                                        .ToEnumerable<Content>())
                                    {
                                        //de eerste hcParty is de huisarts
                                        HcParty hcParty = content.getHcparty();
                                        GMDDoctorInfo doctor = new GMDDoctorInfo();
                                        // A content without an hcparty raises an exception here,
                                        // which ConsultGmf reports as a general error.
                                        doctor.FirstName = content.getHcparty().getFirstname();
                                        doctor.LastName = content.getHcparty().getFamilyname();
                                        // Every identifier is checked. If several use scheme
                                        // ID-HCPARTY, the last one's value ends up in Nihii; if
                                        // none do, Nihii stays unset.
                                        foreach (IDHCPARTY idhcparty in content
                                            .getHcparty().getIds()
                                            .ToEnumerable<IDHCPARTY>())
                                        {
                                            if (ReferenceEquals(idhcparty.getS(),
                                                IDHCPARTYSCHEMAS.ID_HCPARTY))
                                            {
                                                doctor.Nihii = idhcparty.getValue();
                                            }
                                        }

                                        // GetAddress returns null only when the party has no
                                        // addresses, in which case the address fields stay unset.
                                        Address address = GetAddress(hcParty);
                                        if (address != null)
                                        {
                                            doctor.Street = address.getStreet();
                                            doctor.Housenumber = address.getHousenumber();
                                            doctor.Postbox = address.getPostboxnumber();
                                            doctor.Zip = address.getZip();
                                            doctor.City = address.getCity();
                                        }

                                        return doctor;
                                    }
                                }
                            }
                        
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        ///     Finds the correct address from the DMGv2 response. Currently used to find the address of the doctor.
        /// </summary>
        /// <param name="aHcParty">Given HcParty to search</param>
        /// <returns><see cref="Address" />: The work address if present, otherwise the first address</returns>
        private static Address GetAddress(HcParty aHcParty)
        {
            // The first address in the list is kept as a fallback, and the first address coded
            // "work" wins.
            Address address = null;
            foreach (Address a in aHcParty.getAddresses().ToEnumerable<Address>())
            {
                // Only the first address is taken as the fallback; later non-work addresses never
                // replace it.
                if (ReferenceEquals(address, null))
                {
                    address = a;
                }

                // For example, with addresses [home, work], home becomes the fallback, none of its
                // codes match, and work is returned as soon as its CD-ADDRESS code "work" is seen.
                foreach (AddressCD cd in a.getCds().ToEnumerable<AddressCD>())
                { 
                    if (ReferenceEquals(cd.getS(), AddressCDSCHEMAS.CD_ADDRESS) && cd.getValue() == "work")
                    {
                        return a;
                    }
                }
            }

            // Reached when no address is coded "work". It returns the first address, or null for
            // an empty list.
            return address;
        }
    }
}
