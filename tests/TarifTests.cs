/*
 * Tests for the tarification consult done by Tarif.GetTarif. Each test activates a non-production
 * fallback session and fills a patient with treatments whose pointers pick out the result lines.
 * The tests then check the price, refusal and justification on each line, the exception for an
 * unknown patient, and the request and response XML kept on the result.
 */
using System;
using System.Runtime.InteropServices;
using be.ehealth.businessconnector.tarification.session;
using be.fgov.ehealth.mycarenet.standin;
using EHealthConnector.Common;
using EHealthConnector.Connector;
using EHealthConnector.tarifering;
using Xunit;

namespace EHealthConnector.Tests
{
    public class TarifTests
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// PrestatieId is derived from the pointer, so pointer 2 gives 20; the first test checks
        /// that value back on the line to show each line keeps its own treatment.
        /// </summary>
        private static ETarBehandeling Treatment(ulong aPointer, string aCode) =>
            new ETarBehandeling { LongPointer = aPointer, PrestatieId = (int)aPointer * 10, Nihdi = aCode, Datum = Day };

        private static IETarReturn GetTarif(ETarPatient aPatient, params ETarBehandeling[] aTreatments)
        {
            // The session is activated on every call, so each test can run alone; it must be
            // active before Tarif is used.
            new EhSessionEngine { IsProduction = false }.ActivateFallbackSession(ObsaNor.Program.CreateSession());
            // These two assignments overwrite anything the caller set, so all treatments are
            // priced on the shared Day.
            aPatient.EncounterDateTime = Day;
            aPatient.ETarBehandelingsLijst = aTreatments;
            return new Tarif().GetTarif(aPatient);
        }

        /// <summary>
        /// Array.Find returns null when no line carries the pointer, so a missing line shows up as
        /// a NullReferenceException in the assert that follows.
        /// </summary>
        private static IETarReturnPrestatie Line(IETarReturn aResult, ulong aPointer) =>
            Array.Find(aResult.ETarPrestatieLijst, l => l.LongPointer == aPointer);

        [Fact]
        public void GetTarifPricesEachTreatmentFromTheTableAndKeepsTheXml()
        {
            var second = Treatment(2, "102771");
            // Empty related codes must not stop the second treatment from being priced like the
            // first.
            second.NihdiRelated = second.Iso3950 = "";
            var result = GetTarif(new ETarPatient { PatientId = 1, NissPatient = "71020203354" }, Treatment(1, "101032"), second);
            foreach (var (pointer, code) in new[] { (1UL, "101032"), (2UL, "102771") })
            {
                var line = Line(result, pointer);
                var tariff = TariffTable.Find(code);
                // A refusal of 0 marks an accepted line.
                Assert.Equal((code, (int)pointer * 10, Day, 0), (line.Nihdi, line.PrestatieId, line.Datum, line.Refusal));
                // The table amounts are cast to float, because a tuple compares equal only when
                // its field types match the line's float amounts.
                Assert.Equal(((float)tariff.Fee, (float)tariff.Reimbursement, (float)tariff.PatientShare), (line.Fee, line.Reimbursement, line.Patientfee));
            }
            Assert.NotEmpty(result.KmehrVerzekeringId);
            Assert.StartsWith("<RetrieveTransactionRequest messageProtocoleSchemaVersion=\"1.16\">", result.XmlTransactionRequest);
            Assert.StartsWith("<TarificationConsultationRequest", result.XmlSendRequest);
            Assert.Contains("<decimal>31.20</decimal>", result.XmlTransactionResponse);
            Assert.StartsWith("<TarificationConsultationResponse", result.XmlSendResponse);

            // This patient has no EncounterDateTime, and the session from the call above is still
            // active; the request's reference date then falls back to today.
            var today = new ETarPatient { PatientId = 5, NissPatient = "71020203354", ETarBehandelingsLijst = new[] { Treatment(8, "101010") } };
            Assert.Contains($"<referencedate>{DateTime.Today:yyyy-MM-dd}</referencedate>", new Tarif().GetTarif(today).XmlSendRequest);
        }

        [Fact]
        public void UnknownCodeIsRefusedWithZeroAmounts()
        {
            // This patient is identified by insurer and membership numbers instead of a NISS.
            var result = GetTarif(new ETarPatient { PatientId = 2, NrVerzekering = "306", MutualistischAansluitingsnummer = "118245", Sex = Sexe.FEMALE },
                Treatment(3, "999999"), Treatment(4, "101010"));
            var refused = Line(result, 3);
            // An unknown code becomes a refusal carrying the service's code, dated today, with
            // every amount at zero.
            Assert.Equal((int.Parse(TarificationSessionService.UnknownCode), DateTime.Today, 0f, 0f, 0f),
                (refused.Refusal, refused.Refusaldatum, refused.Fee, refused.Reimbursement, refused.Patientfee));
            // The other treatment in the same request is still priced, so one refused line does
            // not fail the request.
            Assert.Equal((0, 26.54f), (Line(result, 4).Refusal, Line(result, 4).Fee));
        }

        [Fact]
        public void UnknownPatientGivesTheServiceCodeInThePatientClass()
        {
            var e = Assert.Throws<ExternalException>(() => GetTarif(new ETarPatient { PatientId = 3, NissPatient = "80010112345" }, Treatment(5, "101010")));
            // The message is the service code plus 10000, so a code of 7 would read "10007".
            Assert.Equal((int.Parse(TarificationSessionService.UnknownPatient) + 10000).ToString(), e.Message);
            // unchecked is needed because the constant is larger than int.MaxValue.
            Assert.Equal(unchecked((int)0xA0040507), e.ErrorCode);
        }

        [Fact]
        public void ReasonAddsTheJustificationItemAfterTheClaims()
        {
            var result = GetTarif(new ETarPatient { PatientId = 4, NissPatient = "64091512754", Reason = "7" }, Treatment(6, "101010"), Treatment(7, "475075"));
            // With two claims, the justification item takes id 4, and its content is the patient's
            // Reason.
            Assert.Contains("<item><id S=\"ID-KMEHR\" SV=\"1.0\">4</id><cd S=\"CD-ITEM\" SV=\"1.0\">justification</cd>" +
                "<content><cd S=\"CD-MYCARENET-JUSTIFICATION\" SV=\"1.0\">7</cd></content></item>", result.XmlTransactionRequest);
            // Every line echoes the Reason as its Justification.
            Assert.All(result.ETarPrestatieLijst, l => Assert.Equal("7", l.Justification));
        }
    }
}
