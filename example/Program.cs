using System;
using System.IO;
using EHealthConnector.Connector;
using EHealthConnector.invoicing;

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
            Invoicing();
        }

        /// <summary>Sends two invoice batches, receives and removes the answers, then cleans up a third batch.</summary>
        private static void Invoicing()
        {
            var efact = new EFact();
            Console.WriteLine("Sent " + efact.SendBestanden(new EFactInput { InputReference = "2024001", MutualiteitGroep = "300", Content920000 = "920000 header\n950000 invoice 1\n950000 invoice 2\n960000 footer" }));
            Console.WriteLine("Sent " + efact.SendBestanden(new EFactInput { InputReference = "2024002", MutualiteitGroep = "500", Content920000 = "920000 header\n960000 footer" }));
            var received = efact.ReceiveBestanden();
            foreach (var bestand in received.BestandLijst)
                Console.WriteLine("Message: " + bestand.Bestand);
            foreach (var tack in received.ReferenceLijst)
                Console.WriteLine("TAck for " + tack.Reference + ": " + tack.Response);
            efact.RemoveMessage(new EFactRemove
            {
                BestandHashLijst = Array.ConvertAll(received.BestandLijst, b => (IEFactBestandHash)new EFactBestandHash { Hash = b.Hash }),
                TackHashLijst = Array.ConvertAll(received.ReferenceLijst, t => (IEFactTackHash)new EFactTackHash { Hash = t.Hash })
            });
            received = efact.ReceiveBestanden();
            Console.WriteLine("After removal: " + received.BestandLijst.Length + " messages, " + received.ReferenceLijst.Length + " TAcks");
            Console.WriteLine("Sent " + efact.SendBestanden(new EFactInput { InputReference = "2024003", MutualiteitGroep = "100", Content920000 = "920000 header" }));
            efact.Testje();
            received = efact.ReceiveBestanden();
            Console.WriteLine("After cleanup: " + received.BestandLijst.Length + " messages, " + received.ReferenceLijst.Length + " TAcks");
        }
    }
}
