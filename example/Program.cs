using System;
using System.IO;
using EHealthConnector.Common;
using EHealthConnector.Connector;
using EHealthConnector.eAttest.Services;
using EHealthConnector.eAttest.TransferObjects;
using EHealthConnector.eAttest.TransferObjects.Contracts;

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
            EAttest();
        }

        /// <summary>An eAttest for a patient with one care item per nomenclature code, given yesterday, 25 euro paid.</summary>
        public static EAttestSendRequest NewAttest(string aInss, params string[] aCodes)
        {
            var patient = new EAttestPatient { PatientInss = aInss, PatientFirstName = "Els", PatientFamilyName = "Maes", PatientSex = Sexe.FEMALE };
            return new EAttestSendRequest
            {
                Data = new InternalData { PatientId = 1, VerstrekkerId = 1 },
                Patient = patient,
                Cga = new EAttestCga { PatientPaid = 25f, PaymentReceivingParty = "10012345001", TreatmentReason = 1 },
                Cgd = Array.ConvertAll(aCodes, code => (IEAttestCgd)new EAttestCgd
                {
                    Claim = new EAttestClaim { Nihdi = code },
                    Encounterdatetime = DateTime.Today.AddDays(-1).AddHours(10),
                    Encounterlocation = new EAttestEncounterlocation { EncounterLocationRiziv = "10012345001", EncounterLocationType = "persphysician" },
                    Documentidentity = new EAttestDocumentidentity { EidLastReadDateTime = DateTime.Today.AddDays(-1), NihdiIdDocInputType = "1", NihdiIdDocMediaType = "eid", EidSerienummer = "592123456789" }
                })
            };
        }

        private static void EAttest()
        {
            var service = new EAttestService();
            var sent = service.SendEAttestRequest(NewAttest("60021512345", "101010", "475075"));
            Console.WriteLine("eAttest invoicing number " + sent.InvoicingNumber + " " + sent.Exception.ErrorMessage);
            foreach (var line in sent.PrestatieResponseList)
                Console.WriteLine("  " + line.Claim.Nihdi + " on " + line.Datum.ToString("yyyy-MM-dd") + ": legal fee " + line.LegalGrantFee);
            var refused = service.SendEAttestRequest(NewAttest("60021512345", "101010", "999999"));
            foreach (var rejection in refused.RejectionsList)
                Console.WriteLine("eAttest rejected: " + rejection.TransactionType + " " + rejection.TransactionIndex + " code " + rejection.Code + " (" + rejection.CeCode + " " + rejection.Description + ")");
            var cancelled = service.CancelEAttestRequest(new EAttestCancelRequest { Patient = NewAttest("60021512345").Patient, Invoicingnumber = sent.InvoicingNumber, CancellationReason = Nihdicancellationreason.A });
            Console.WriteLine("eAttest " + cancelled.InvoicingNumber + " lifecycle " + cancelled.Lifecycle + " " + cancelled.Exception.ErrorMessage);
        }
    }
}
