/*
 * Checks prescription creation through Recipe against the prescriber module's static stores:
 * Prescriptions, keyed by the returned RID, and PreparedKeys, keyed by patient and type. Each test
 * starts from the shared PrescriptionData sample with its own patient id, so entries in the static
 * stores do not collide between tests. The Kmehr XML stored with each prescription is queried by
 * XPath to check sender, patient, item order, posology and regimen.
 */
using System;
using System.Linq;
using System.Xml;
using be.business.connector.common;
using be.business.connector.recipe.prescriber;
using EHealthConnector.Connector;
using EHealthConnector.recipe;
using Xunit;

namespace EHealthConnector.Tests
{
    public class RecipeTests
    {
        private readonly Recipe _recipe = new Recipe();

        public RecipeTests() => new EhSessionEngine { IsProduction = false }.ActivateFallbackSession(ObsaNor.Program.CreateSession());

        /// <summary>
        /// Takes the shared sample and sets only PatientId, which keeps each test's entries apart
        /// in the static stores.
        /// </summary>
        private static XmlAllData Data(string aPatientId)
        {
            var data = ObsaNor.Program.PrescriptionData();
            data.PatientId = aPatientId;
            return data;
        }

        /// <summary>
        /// Returns the inner text of every selected node in document order. An XPath union of
        /// several paths therefore yields their texts as they appear in the document, not grouped
        /// per path.
        /// </summary>
        private static string[] Texts(XmlNode aNode, string aXPath) => aNode.SelectNodes(aXPath).Cast<XmlNode>().Select(n => n.InnerText).ToArray();

        [Fact]
        public void CreatedPrescriptionHoldsSenderPatientAndItemsInOrder()
        {
            var data = Data("71010112345");
            // The first item now has both a posology text and a regime; the checks below show the
            // text is written and the regimen element left out.
            data.ItemLijst[0].Regime = data.ItemLijst[1].Regime;
            var rid = _recipe.CreatePrescription(data);

            var stored = PrescriberIntegrationModuleV4Impl.Prescriptions[rid];
            Assert.Equal(("71010112345", "P0", data.ExpirationDate.ToString("yyyy-MM-dd"), "galdenor[obsanor/1.0.0.0]"),
                (stored.PatientId, stored.Type, stored.ExpirationDate, stored.Program));
            Assert.Equal(ApplicationConfig.getInstance().getProperty("online.xsd.path"), ApplicationConfig.getInstance().getProperty("online.properties.file"));
            var kmehr = stored.Kmehr.DocumentElement;
            Assert.Equal(new[] { "10012345001", "Jan", "Peeters" }, Texts(kmehr, "header/sender/hcparty[1]/id | header/sender/hcparty[1]/firstname | header/sender/hcparty[1]/familyname"));
            Assert.Equal(new[] { "71010112345" }, Texts(kmehr, "folder/patient/id[@S='ID-PATIENT']"));
            var items = kmehr.SelectNodes("folder/transaction/heading/item");
            // Item ids are numbered from 1 in list order.
            Assert.Equal(new[] { "1", "2" }, items.Cast<XmlNode>().Select(i => i["id"].InnerText));
            Assert.Equal(new[] { "SAM-4711" }, Texts(items[0], "content/cd[@SL='SAMPROOF']"));
            // The second item has no content code, while the first carries its SAM code under
            // SAMPROOF.
            Assert.Empty(Texts(items[1], "content/cd"));
            Assert.Equal(new[] { "3 x per dag 1 tablet" }, Texts(items[0], "posology/text"));
            Assert.Null(items[0]["regimen"]);
            Assert.Null(items[1]["posology"]);
            // Because the union keeps document order, the texts come back as temporality, then
            // periodicity, then route.
            Assert.Equal(new[] { "chronic", "D", "00060" }, Texts(items[1], "temporality/cd | frequency/periodicity/cd | route/cd"));
        }

        [Fact]
        public void RegimeElementsGiveTheirDayDaytimeQuantityAndUnit()
        {
            var data = Data("71010112346");
            var regime = data.ItemLijst[1].Regime;
            // The first regime element is keyed by weekday and the second by day number; each is
            // followed by its daytime and quantity.
            regime[0].Regimeelementmethod = RegimeElementMethod.WEEKDAG;
            regime[0].Weekdag = Weekdagen.SATERDAY;
            regime[1].Regimeelementmethod = RegimeElementMethod.DAGNUMMER;
            regime[1].DagNummer = 3;
            var kmehr = PrescriberIntegrationModuleV4Impl.Prescriptions[_recipe.CreatePrescription(data)].Kmehr;

            var regimen = kmehr.SelectSingleNode("//item[2]/regimen");
            // Regime elements are written flat in sequence: weekday or daynumber, then daytime,
            // then quantity, once per element.
            Assert.Equal(new[] { "weekday", "daytime", "quantity", "daynumber", "daytime", "quantity" }, regimen.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
            // The first element has the day period morning and quantity 1. The second has the
            // clock time 21:00:00 and quantity 0.5. Both use unit 00005.
            Assert.Equal(new[] { "saturday", "morning", "1", "00005", "3", "21:00:00", "0.5", "00005" },
                Texts(regimen, "weekday/cd | daytime/dayperiod/cd | daytime/time | quantity/decimal | quantity/unit/cd | daynumber"));
        }

        [Fact]
        public void NullSamIdGivesSourceNotApplicableVersionZero()
        {
            var data = Data("71010112347");
            // Without a SAM id the external source is written as "n/a" with version "0.0"; this is
            // checked on the XML string CreateXml builds directly, without creating a
            // prescription.
            data.SamId = null;
            var kmehr = new XmlDocument();
            kmehr.LoadXml(new CreateXml().MakeXmlString(data));
            Assert.Equal(new[] { "n/a", "0.0" }, Texts(kmehr, "/kmehrmessage/header/externalsource/source/*"));
        }

        [Fact]
        public void PrePrescriptionPreparesP0AndP1()
        {
            // PrePrescription prepares one key per type, made of the patient id followed by /P0
            // and /P1.
            _recipe.PrePrescription("71010112348");
            Assert.True(PrescriberIntegrationModuleV4Impl.PreparedKeys.ContainsKey("71010112348/P0"));
            Assert.True(PrescriberIntegrationModuleV4Impl.PreparedKeys.ContainsKey("71010112348/P1"));
        }

        [Fact]
        public void RevokeMarksThePrescriptionOnceAndRefusesUnknownRids()
        {
            var rid = _recipe.CreatePrescription(Data("71010112349"));
            // The revocation reason is stored on the prescription. A second revoke of the same
            // RID, and a revoke of an unknown RID, both throw.
            _recipe.RevokePrescription(rid, "wrong dose");
            Assert.Equal("wrong dose", PrescriberIntegrationModuleV4Impl.Prescriptions[rid].Revoked);
            Assert.Contains("already revoked", Assert.ThrowsAny<Exception>(() => _recipe.RevokePrescription(rid, "again")).Message);
            Assert.Contains("Unknown", Assert.ThrowsAny<Exception>(() => _recipe.RevokePrescription("BEP0NOSUCHRID", "x")).Message);
        }
    }
}
