/*
 * Checks the medication schema fetched as a PDF. With a therapeutic link, or with a non-empty
 * break-the-glass reason as the last argument, the patient's PDF comes back Base64-encoded and
 * matches a file under data. Otherwise a status code and description come back with no PDF. The
 * fetch also writes its fifth argument into the technical connector configuration.
 */
using System;
using System.IO;
using be.ehealth.technicalconnector.config;
using EHealthConnector.Connector;
using EHealthConnector.Medschema;
using Xunit;

namespace EHealthConnector.Tests
{
    public class MedschemaTests
    {
        public MedschemaTests() =>
            new EhSessionEngine { IsProduction = false }.ActivateFallbackSession(ObsaNor.Program.CreateSession());

        /// <summary>
        /// Reads the expected PDF from data/medschema-&lt;identifier&gt;.pdf next to the test
        /// binaries.
        /// </summary>
        private static byte[] Pdf(string aInss) => File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", $"medschema-{aInss}.pdf"));

        [Fact]
        public void WithALinkGivesThePatientsPdfAndWritesTheRegion()
        {
            // Registers the therapeutic link first, so the fetch below is made with a link in
            // place.
            new TherLink.TherLink().PutTherLink("", "49031500117", "Claes", "Maria");
            var scheme = new MedicatieSchema().GetMedicatieSchemaAsPdf("", "49031500117", "Claes", "Maria", "11002", "");
            Assert.Null(scheme.StatusCode);
            Assert.Equal(Pdf("49031500117"), Convert.FromBase64String(scheme.Base64Pdf));
            // The fifth fetch argument ends up as the NIS address identifier in the configuration.
            Assert.Equal("11002", ConfigFactory.getConfigValidator().getProperty("kmehr.hubservicev3.identifier.address.nis"));
        }

        [Fact]
        public void WithoutALinkOnlyABreakTheGlassReasonGivesThePdf()
        {
            var refused = new MedicatieSchema().GetMedicatieSchemaAsPdf("", "52082000261", "Smets", "Luc", "24062", "");
            Assert.Equal("NO_THERAPEUTIC_LINK", refused.StatusCode);
            Assert.Contains("no therapeutic link", refused.ErrorDescription);
            Assert.Null(refused.Base64Pdf);
            // The same patient is served once the last argument carries a break-the-glass reason,
            // despite the missing link.
            var scheme = new MedicatieSchema().GetMedicatieSchemaAsPdf("", "52082000261", "Smets", "Luc", "24062", "unconscious");
            Assert.Equal(Pdf("52082000261"), Convert.FromBase64String(scheme.Base64Pdf));
        }

        [Fact]
        public void UnknownPatientGivesTheServicesCode()
        {
            // Even with a break-the-glass reason, an unknown patient yields UNKNOWN_PATIENT and no
            // PDF.
            var result = new MedicatieSchema().GetMedicatieSchemaAsPdf("", "53091500371", "Wuyts", "Karel", "24062", "unconscious");
            Assert.Equal(("UNKNOWN_PATIENT", null), (result.StatusCode, result.Base64Pdf));
        }
    }
}
