using System;
using System.IO;
using EHealthConnector.Common;
using EHealthConnector.Connector;
using EHealthConnector.Sam;

namespace ObsaNor
{
    /// <summary>Does the host's part: prepares a work folder with the configuration, makes a session, calls each job once.</summary>
    public static class Program
    {
        public const string ConfigFile = "be.ehealth.technicalconnector.properties";

        /// <summary>Copies config/ to a fresh work folder under the temp folder and initialises a session object on it.</summary>
        public static EHealthSession CreateSession()
        {
            var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
            var work = Path.Combine(Path.GetTempPath(), "ObsaNor", "work");
            Directory.CreateDirectory(Path.Combine(work, "P12"));
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ObsaNor", "EHealth", "log"));
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(work, file.Substring(source.Length + 1)), true);

            var session = new EHealthSession
            {
                FirstName = "Jan",
                LastName = "Peeters",
                Inss = "85073003328",
                Nihii = "10012345001",
                KeyFileName = "test.p12",
                HolderOfKeyPassword = "test",
                PersonalKeystorePassword = "test"
            };
            session.Init(Path.Combine(work, ConfigFile));
            return session;
        }

        public static void Main()
        {
            var session = CreateSession();
            var engine = new EhSessionEngine { IsProduction = false };
            if (engine.ActivateFallbackSession(session) == null)
                throw new InvalidOperationException("no fallback session");
            Console.WriteLine("Session valid until " + session.EndTime);
            Console.WriteLine("Keystore certificate expires " + engine.GetExpireTimeFromCertificaat(
                Path.Combine(Path.GetTempPath(), "ObsaNor", "work", "P12", session.KeyFileName), session.HolderOfKeyPassword));
            SearchDrugs();
        }

        /// <summary>Drug database (SAM v2): a product name in nl and in fr, an ingredient, a VMP code.</summary>
        public static void SearchDrugs()
        {
            var sam = new SamV2();
            foreach (var (language, name, type) in new[] { (BrasarenLanguage.LANG_NL, "augmentin", SamV2ResultType.PRODUCT),
                (BrasarenLanguage.LANG_FR, "brufen", SamV2ResultType.PRODUCT), (BrasarenLanguage.LANG_NL, "paracetamol", SamV2ResultType.INGREDIENT) })
            {
                var found = sam.SearchByName(language, name, type);
                Console.WriteLine($"SAM {found.SamId} {type} '{name}' ({language}): {found.Items.Length} row(s) {found.Error}");
                foreach (SamV2ResultItem item in found.Items)
                    Console.WriteLine($"  CNK {item.Cnk} {item.Name} | {item.Form} | {item.Ingredient} | {item.Count} | reimbursable {item.Reimbursable}, available {item.Available}, out of market {item.OutOfMarket}");
            }
            var vmp = sam.SearchVmp(BrasarenLanguage.LANG_FR, "2002");
            Console.WriteLine($"SAM {vmp.SamId} VMP 2002: {vmp.Items.Length} row(s)");
            foreach (SamV2VmpResultItem item in vmp.Items)
                Console.WriteLine($"  {item.Name} | {item.Url} | {item.PosologyNote}");
        }
    }
}
