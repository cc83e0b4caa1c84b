using System;
using System.IO;
using EHealthConnector.Connector;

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

            var gmd = new EHealthConnector.gmd.GmdMyCareNet();
            foreach (var patient in new[] { new EHealthConnector.gmd.GMDPatientInfo { Inss = "65030712121" },
                new EHealthConnector.gmd.GMDPatientInfo { Mutuality = "501", RegNrWithMut = "40404040404", Sex = EHealthConnector.Common.Sexe.MALE } })
            {
                var doctor = gmd.ConsultGmf(patient, DateTime.Today);
                Console.WriteLine("GMD holder of " + (patient.Inss ?? patient.Mutuality + "/" + patient.RegNrWithMut) + ": "
                    + doctor.FirstName + " " + doctor.LastName + ", NIHII " + doctor.Nihii + ", " + doctor.Street + " "
                    + doctor.Housenumber + ", " + doctor.Zip + " " + doctor.City);
            }
        }
    }
}
