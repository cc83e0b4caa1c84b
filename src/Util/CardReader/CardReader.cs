/*
 * Builds patient identities for eHealth requests, either read from an inserted eID card or
 * assembled from typed-in INSS, names and card number. CardReading gets the two forms, a domain
 * Patient and a KMEHR PatientIdType, from the card, and CardManual builds the same two forms from
 * strings.
 */
using System;
using be.ehealth.business.common.domain;
using be.ehealth.business.common.util;
using be.ehealth.businessconnector.wsconsent.builders;
using be.fgov.ehealth.hubservices.core.v2;
using be.fgov.ehealth.standards.kmehr.id.v1;

namespace EHealthConnector.Util.CardReader
{
    internal static class CardReading
    {
        public static Patient GetPatientFromEid()
        {
            return EidUtils.readFromEidCard();
        }

        public static PatientIdType GetPatientIdTypeFromCard()
        {
            return RequestObjectBuilderFactory.getPatientInfoBuilder().readFromEidCard();
        }
    }

    internal static class CardManual
    {
        public static Patient GetPatientFromInssLastNameFirstname(String aInss, String aLastName, String aFirstName, String aCardNo)
        {
            // Only the empty string leaves out the eID; a null card number takes the second branch
            // and is passed to withEid.
            if (aCardNo == "")
            {
                return new Patient.Builder()
                    .withFamilyName(aLastName)
                    .withFirstName(aFirstName)
                    .withInss(aInss)
                    .build();
            }
            
            return new Patient.Builder()
                .withFamilyName(aLastName)
                .withFirstName(aFirstName)
                .withInss(aInss)
                .withEid(aCardNo)
                .build();
        }

        public static PatientIdType GetPatientIdTypeManually(String aCardNo, String aInss, String aLastName, String aFirstName)
        {
            PatientIdType patientIdType = new PatientIdType();
            IDPATIENT idInss = new IDPATIENT();
            IDPATIENT idCardNo;

            idInss.setS(IDPATIENTschemes.INSS);
            idInss.setSV("1.0");            
            // The INSS identifier is added even when no INSS is given, with its value left unset.
            // The card-number identifier is added only for a non-empty number, so the list holds
            // one or two entries.
            if (aInss != null && aInss != "")
                idInss.setValue(aInss);
            
            patientIdType.getIds().add(idInss);
            if (aCardNo != null && aCardNo != "")
            {
                idCardNo = new IDPATIENT();
                idCardNo.setS(IDPATIENTschemes.EID_CARDNO);
                idCardNo.setSV("1.0");
                idCardNo.setValue(aCardNo);
                patientIdType.getIds().add(idCardNo);
            }
            return patientIdType;
        }
    }
}
