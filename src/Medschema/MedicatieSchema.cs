/*
 * Fetches a patient's medication scheme as a PDF through the eHealth hub v3 service and hands it
 * to COM callers. GetMedicatieSchemaAsPdf stores the patient in _patient. CreatePatientIdType and
 * CreateTransactionBaseType then build the request parts, and the hub's getTransactionSet response
 * is mapped into a MedicatieSchemaReturn. Acknowledge errors become StatusCode and
 * ErrorDescription, and the first link of the first folder becomes Base64Pdf. CreatePatientIdType
 * reads _patient, so it must run after the builder call, and any exception leaves as an
 * ExternalException with ERROR_GENERAL.
 */
using System;
using System.Runtime.InteropServices;
using be.ehealth.business.common.domain;
using be.ehealth.businessconnector.hubv3.session;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.hubservices.core.v3;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using javax.xml.ws.soap;

// ReSharper disable CheckNamespace

namespace EHealthConnector.Medschema {
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("DB9161B0-64E6-4AE3-8387-3DDA0A8E0B1C")]
    public class MedicatieSchema : IMedicatieSchema {
        /// <summary>
        /// Per instance, so concurrent callers on other instances keep their own patient.
        /// CreatePatientIdType needs it to be set first by GetMedicatieSchemaAsPdf.
        /// </summary>
        private Patient _patient;
        /// <summary>
        /// Returns an empty MedicatieSchemaReturn when the hub gives a null response; a response
        /// can carry both error fields and a PDF, and both are returned together.
        /// </summary>
        public IMedicatieSchemaReturn GetMedicatieSchemaAsPdf(string aCardNo, string aInss, string aLastName, string aFirstName,string aRegio, string aReasonBreakTheGlass) {
            // The region goes into the shared connector configuration rather than into the
            // request, so it also applies to later calls until it is set again.
            ConfigFactory.getConfigValidator().getConfig().setProperty("kmehr.hubservicev3.identifier.address.nis", aRegio);

            aCardNo = "";

            var returnMedicatieSchema = new MedicatieSchemaReturn();
            try {
                // Built from the INSS and the names only; it must be assigned before
                // CreatePatientIdType, which reads it.
                _patient = new Patient.Builder()
                    .withFirstName(aFirstName)
                    .withFamilyName(aLastName)
                    .withInss(aInss)
                    .build();


                PatientIdType patientIdType = CreatePatientIdType();
                // The transaction id is a LOCAL-scheme id with SL vitalinkuri; an INSS value n
                // gives the value /subject/n/medication-scheme, and the hubservice code asks for
                // pdf.
                TransactionBaseType transactionBaseType = CreateTransactionBaseType("vitalinkuri", "/subject/" + aInss + "/medication-scheme");
                HubService hubService = HubSessionServiceFactory.getHubService();
                // The break-the-glass overload is used only when a reason is given; a null or
                // empty reason picks the plain call.
                GetTransactionSetResponse transactionResponse = string.IsNullOrEmpty(aReasonBreakTheGlass) ? hubService.getTransactionSet(patientIdType, transactionBaseType) : hubService.getTransactionSet(patientIdType, transactionBaseType, aReasonBreakTheGlass);
                // Log xml response
               System.IO.File.WriteAllText($"{System.IO.Path.GetTempPath()}{@"ObsaNor/EHealth/log/medschema_"}_{aInss}.{@"xml"}", ConnectorXmlUtils.toString(transactionResponse));

                if (transactionResponse == null) return returnMedicatieSchema;
                var errors = transactionResponse.getAcknowledge().getErrors();

                // Normaal kan er maar 1 error zijn , maar je weet maar nooit
                if (errors != null && !errors.isEmpty()) {
                    // Every code of every error overwrites the result, so the last code of the
                    // last error is returned; with two errors of one code each, the second error's
                    // code and description remain.
                    for (int nError = 0; nError < errors.size(); nError++) {
                        var error = (ErrorType)errors.get(nError);
                        for (int nCode = 0; nCode < error.getCds().size(); nCode++) {
                            var code = (CDERROR)error.getCds().get(nCode);
                            returnMedicatieSchema.StatusCode = code.getValue();
                            returnMedicatieSchema.ErrorDescription = error.getDescription() != null ? error.getDescription().getValue() : "empty description";
                        }
                    }
                }

                // return xml - pdf
                Kmehrmessage kmehrmessage = transactionResponse.getKmehrmessage();
                if (kmehrmessage != null) {
                    // Only the first folder and its first link are read; the link's byte value
                    // holds the PDF, which is returned as Base64 text.
                    var folder = (FolderType)kmehrmessage.getFolders().get(0);
                    if (folder != null) {
                        var lnkType = (LnkType)folder.getLnks().get(0);
                        if (lnkType != null) {
                            returnMedicatieSchema.Base64Pdf = Convert.ToBase64String(lnkType.getValue());
                        }
                    }
                }
            }
            catch (SOAPFaultException f) {
                // soap exceptions
                ErrorHandling.ThrowSoaError(f);
                // Reached when ErrorHandling.ThrowSoaError returns without throwing; the fault
                // message is then passed on with the general error code.
                throw new ExternalException(f.getMessage(), (int)ErrorCodes.ERROR_GENERAL);
            }
            catch (Exception e) {
                // generic exceptions
                throw new ExternalException(e.Message, (int)ErrorCodes.ERROR_GENERAL);
            }

            return returnMedicatieSchema;
        }

        /// <summary>
        /// Always adds the INSS id, and adds the eID card number as a second id only when the
        /// patient has one.
        /// </summary>
        public PatientIdType CreatePatientIdType() {
            var patientIdType = new PatientIdType();
            IDPATIENT idPatient = CreateIdPatientInss();
            patientIdType.getIds().add(idPatient);
            if (_patient.getEidCardNumber() !=null) {
                IDPATIENT idPatientCardno = CreateIdPatientCardno();
                patientIdType.getIds().add(idPatientCardno);
            }
            return patientIdType;
        }

        private IDPATIENT CreateIdPatientInss() {
            var idpatient = new IDPATIENT();
            // Both patient ids use scheme version 1.0; CreateIdPatientCardno differs only in the
            // EID_CARDNO scheme and the value it copies.
            idpatient.setS(IDPATIENTschemes.INSS);
            idpatient.setSV("1.0");
            idpatient.setValue(_patient.getInss());
            return idpatient;
        }

        private IDPATIENT CreateIdPatientCardno() {
            var idpatient = new IDPATIENT();
            idpatient.setS(IDPATIENTschemes.EID_CARDNO);
            idpatient.setSV("1.0");
            idpatient.setValue(_patient.getEidCardNumber());
            return idpatient;
        }

        public TransactionBaseType CreateTransactionBaseType(string aUri, string aValue) {
            var transactionBaseType = new TransactionBaseType();
            // The URI becomes SL and the value becomes the id value, with scheme version 1.0 and
            // scheme LOCAL.
            transactionBaseType.setId(CreateIdKmehr(aUri, "1.0", aValue, IDKMEHRschemes.LOCAL));
            CDTRANSACTION cdtransaction = GetCdhubservice("1.0", "pdf");
            transactionBaseType.getCds().add(cdtransaction);
            return transactionBaseType;
        }

        private CDTRANSACTION GetCdhubservice(string aSv, string aValue) {
            var cdtransaction = new CDTRANSACTION();
            cdtransaction.setS(CDTRANSACTIONschemes.CD_HUBSERVICE);
            cdtransaction.setSV(aSv);
            cdtransaction.setValue(aValue);
            return cdtransaction;
        }

        public IDKMEHR CreateIdKmehr(string aSl, string aSv, string aValue, IDKMEHRschemes aS) {
            var idkmehr = new IDKMEHR();
            idkmehr.setS(aS);
            idkmehr.setSL(aSl);
            idkmehr.setSV(aSv);
            idkmehr.setValue(aValue);
            return idkmehr;
        }
    }
}
