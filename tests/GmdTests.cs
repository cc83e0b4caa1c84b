/*
 * Checks the GMD consultation. ConsultGmf is asked about a female patient on a fixed date,
 * identified either by Inss or by mutuality and membership number. It returns the holder's name,
 * number and one address, or null when the patient has no file. The raw request and response XML
 * are kept on the result for inspection.
 */
using System;
using EHealthConnector.Common;
using EHealthConnector.gmd;
using Xunit;

namespace EHealthConnector.Tests
{
    public class GmdTests
    {
        /// <summary>
        /// Every test consults on 5 March 2024 with the sex set to female, and the request text
        /// checks further down rely on that sex.
        /// </summary>
        private static IGMDDoctorInfo Consult(string aInss, string aMutuality = null, string aMembership = null) =>
            new GmdMyCareNet().ConsultGmf(new GMDPatientInfo { Inss = aInss, Mutuality = aMutuality, RegNrWithMut = aMembership,
                Sex = Sexe.FEMALE }, new DateTime(2024, 3, 5));

        [Fact]
        public void ConsultGmfGivesTheHolderAtTheWorkAddressListedAfterHome()
        {
            // This holder has a home address followed by a work address, and the work address is
            // the one returned.
            var doctor = Consult("72020512345");
            Assert.Equal(("An", "Claes", "10034567004"), (doctor.FirstName, doctor.LastName, doctor.Nihii));
            Assert.Equal(("Bondgenotenlaan", "120", "2", "3000", "Leuven"),
                (doctor.Street, doctor.Housenumber, doctor.Postbox, doctor.Zip, doctor.City));
        }

        [Fact]
        public void HolderWithOnlyAHomeAddressGivesThatAddress()
        {
            // With only a home address, that address is returned and Postbox stays null.
            var doctor = Consult("80111509876");
            Assert.Equal(("Kerkstraat", "3", null, "9000", "Gent"),
                (doctor.Street, doctor.Housenumber, doctor.Postbox, doctor.Zip, doctor.City));
        }

        [Fact]
        public void MutualityAndMembershipFormIsAnswered()
        {
            // With no Inss, the request carries the membership element and no ID-PATIENT
            // identifier.
            var doctor = Consult(null, "306", "12345678901");
            Assert.Equal("10034567004", doctor.Nihii);
            Assert.Contains("<membership>12345678901</membership>", doctor.RetrieveGmdRequest);
            Assert.Contains(">female</cd>", doctor.RetrieveGmdRequest);
            Assert.DoesNotContain("ID-PATIENT", doctor.RetrieveGmdRequest);
        }

        [Fact]
        public void PatientWithoutFileGivesNull() => Assert.Null(Consult("90010100101"));

        [Fact]
        public void RawRequestAndResponseAreOnTheResult()
        {
            var doctor = Consult("58121203344");
            Assert.Contains("<id S=\"ID-PATIENT\" SV=\"1.0\">58121203344</id>", doctor.RetrieveGmdRequest);
            Assert.Contains("<cd S=\"CD-TRANSACTION-MYCARENET\" SV=\"1.0\">gmd</cd>", doctor.RetrieveGmdRequest);
            Assert.Contains("<cd S=\"CD-ITEM\" SV=\"1.0\">gmdmanager</cd>", doctor.RetrieveGmdResponse);
            Assert.Contains("<id S=\"ID-HCPARTY\" SV=\"1.0\">10098765002</id>", doctor.RetrieveGmdResponse);
        }
    }
}
