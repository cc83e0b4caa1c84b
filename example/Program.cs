using System;
using System.IO;
using EHealthConnector.Connector;
using EHealthConnector.Insurability;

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

            var byInss = new GenericInsurability();
            byInss.GetInsurability("64091512754", ERequestType.RT_INFORMATION, EContactType.CT_AMBULATORY_CARE, new DateTime(2024, 1, 1), new DateTime(2024, 12, 31));
            PrintInsurability(byInss);
            var byMutuality = new GenericInsurability();
            byMutuality.GetInsurability("216", "5530611", ERequestType.RT_INVOICING, EContactType.CT_OTHER, new DateTime(2021, 1, 1), new DateTime(2024, 12, 31));
            PrintInsurability(byMutuality);
        }

        private static void PrintInsurability(GenericInsurability aIns)
        {
            Console.WriteLine($"{aIns.FirstName} {aIns.LastName}, born {aIns.Birthday:yyyy-MM-dd}, {aIns.Sex}, INSS {aIns.InssPatient}, " +
                $"mutuality {aIns.RequestMutuality} nr {aIns.RequestRegNrWithMut}, truncated {aIns.IsTruncated}, hospital {aIns.Hospital}");
            foreach (var item in aIns.InsItemList)
                Console.WriteLine($"  period {item.PeriodStart:yyyy-MM-dd} - {item.PeriodEnd:yyyy-MM-dd} mutuality {item.Mutuality} CT {item.Ct1}/{item.Ct2}");
            Console.WriteLine("  general situation " + aIns.GenSituation.Event);
            foreach (var transfer in aIns.GenSituation.TransferList ?? new Transfer[0])
                Console.WriteLine($"  transfer {transfer.Direction} {transfer.Vi} on {transfer.DateTransfer:yyyy-MM-dd}");
        }
    }
}
