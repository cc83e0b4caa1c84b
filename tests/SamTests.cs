/*
 * Checks name, ingredient and VMP searches on SamV2 against fixed sample data identified by its
 * SamId. Each search returns a list whose items are cast to that search's row type. Invalid
 * criteria are reported in the result's Error with an empty list. A non-numeric VMP code is the
 * exception: it surfaces as a Java NumberFormatException thrown from the call.
 */
using System.Linq;
using EHealthConnector.Common;
using EHealthConnector.Sam;
using Xunit;

namespace EHealthConnector.Tests
{
    public class SamTests
    {
        private readonly SamV2 _sam = new SamV2();

        /// <summary>
        /// Casts every item to the product row type; Cast would throw if a search returned items of
        /// another type.
        /// </summary>
        private SamV2ResultItem[] Rows(BrasarenLanguage aLanguage, string aName, SamV2ResultType aType = SamV2ResultType.PRODUCT) =>
            _sam.SearchByName(aLanguage, aName, aType).Items.Cast<SamV2ResultItem>().ToArray();

        [Fact]
        public void ProductSearchMatchesNamesInEitherLanguageAndKeepsCommunityPharmacyPackagesOnly()
        {
            // This name gives a single row, carrying CNK 1442858 and VMP code 2002.
            var found = _sam.SearchByName(BrasarenLanguage.LANG_NL, "AUGMENTIN", SamV2ResultType.PRODUCT);
            Assert.Equal("SAM-2024-06-03", found.SamId);
            var row = Assert.IsType<SamV2ResultItem>(Assert.Single(found.Items));
            Assert.Equal(("1442858", "CNK", "2002", "20", "AUGMENTIN 875 mg/125 mg", "Augmentin 875/125 filmomh. tabl.", true),
                (row.Cnk, row.CodeType, row.VmpCode, row.Count, row.OfficialName, row.Name, row.Reimbursable));
            Assert.Equal("amoxicilline, clavulaanzuur", row.Ingredient);
            // A French search text asked with Dutch as the language still matches and returns
            // Dutch names: matching covers names in either language, while rows are written in the
            // asked language.
            Assert.Equal(new[] { "Augmentin 875/125 filmomh. tabl.", "Brufen 400 mg filmomh. tabl. 30", "Brufen 400 mg filmomh. tabl. 50" },
                Rows(BrasarenLanguage.LANG_NL, "comprimés pelliculés").Select(r => r.Name));
        }

        [Fact]
        public void IngredientSearchFindsEveryProductHoldingTheSubstance()
        {
            // Every product holding the substance comes back, each with its own reimbursable flag.
            var rows = Rows(BrasarenLanguage.LANG_NL, "Paracetamol", SamV2ResultType.INGREDIENT);
            Assert.Equal(new[] { ("Dafalgan 500 mg tabl. 30", "0095166", false), ("Paracetamol EG 1 g tabl. 60", "3105463", true) },
                rows.Select(r => (r.Name, r.Cnk, r.Reimbursable)));
            // The same product is also found through its other ingredient, named in French.
            Assert.Equal("1442858", Assert.Single(Rows(BrasarenLanguage.LANG_FR, "acide clavulanique", SamV2ResultType.INGREDIENT)).Cnk);
        }

        [Fact]
        public void VmpSearchGivesARowPerCommentedClassification()
        {
            // One VMP gives one row per commented classification, each with its own URL.
            var found = _sam.SearchVmp(BrasarenLanguage.LANG_FR, "2002");
            Assert.Equal("SAM-2024-06-03", found.SamId);
            Assert.Equal(new[] { "https://www.cbip.be/fr/chapters/12?frag=10733", "https://www.cbip.be/fr/chapters/12?frag=10821" },
                found.Items.Cast<SamV2VmpResultItem>().Select(r => r.Url));
            var row = (SamV2VmpResultItem)Assert.Single(_sam.SearchVmp(BrasarenLanguage.LANG_NL, "1001").Items);
            Assert.Equal(("Paracetamol 500 mg oraal", "Volwassene: 500 mg tot 1 g per inname, max. 3 g per dag."), (row.Name, row.PosologyNote));
            // An unknown VMP code gives an empty list, not an error.
            Assert.Empty(_sam.SearchVmp(BrasarenLanguage.LANG_NL, "9999").Items);
        }

        [Fact]
        public void RowsTakeTheAskedLanguageAvailabilityAndMarketStatus()
        {
            // Availability and market status are per package: the 30-pack is neither available nor
            // out of market, while the 50-pack is both.
            var rows = Rows(BrasarenLanguage.LANG_FR, "brufen");
            Assert.Equal(new[] { ("Brufen 400 mg compr. pellic. 30", false, false), ("Brufen 400 mg compr. pellic. 50", true, true) },
                rows.Select(r => (r.Name, r.Available, r.OutOfMarket)));
            Assert.All(rows, r => Assert.Equal(("comprimé pelliculé", "ibuprofène"), (r.Form, r.Ingredient)));
        }

        [Fact]
        public void RefusedSearchSetsTheFaultAndOtherResultTypesAnswerEmpty()
        {
            // An empty name is refused through Error, with no items.
            var refused = _sam.SearchByName(BrasarenLanguage.LANG_NL, "", SamV2ResultType.PRODUCT);
            Assert.Equal("Invalid search criterion: the name part must not be empty.", refused.Error);
            Assert.Empty(refused.Items);
            // A FORMULA search returns no items and no error.
            var formula = _sam.SearchByName(BrasarenLanguage.LANG_NL, "augmentin", SamV2ResultType.FORMULA);
            Assert.Empty(formula.Items);
            Assert.Null(formula.Error);
            // A VMP code of zero is refused as not positive.
            Assert.Equal("Invalid search criterion: the VMP code must be a positive number.", _sam.SearchVmp(BrasarenLanguage.LANG_NL, "0").Error);
        }

        [Fact]
        public void NonNumericVmpCodeThrows()
        {
            // The letter O in place of a zero makes the code non-numeric, and the parsing
            // exception escapes the call instead of being put into Error.
            Assert.Throws<java.lang.NumberFormatException>(() => _sam.SearchVmp(BrasarenLanguage.LANG_NL, "20O2"));
        }
    }
}
