/*
 * Runs each eHealth connector job once as a console walk-through on a non-production session.
 * CreateSession copies the config folder into a work folder under the temp path and initialises
 * the session from the properties file there. Main then activates a fallback session on the
 * engine, and stops with an exception before any job if that gives null. The jobs run in a fixed
 * order and only write to the console; apart from that session they pass nothing to each other.
 * Several of them (prescription, therapeutic link, consent, invoicing, eAttest) call a service,
 * then call it again to show what the first step changed.
 */
using System;
using System.IO;
using EHealthConnector.Common;
using EHealthConnector.Connector;
using EHealthConnector.Insurability;
using EHealthConnector.recipe;
using EHealthConnector.Sam;
using EHealthConnector.invoicing;
using EHealthConnector.eAttest.Services;
using EHealthConnector.eAttest.TransferObjects;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace ObsaNor
{
    /// <summary>Does the host's part: prepares a work folder with the configuration, makes a session, calls each job once.</summary>
    public static class Program
    {
        /// <summary>
        /// CreateSession passes the full path of this file to Init, so the config folder shipped
        /// next to the program must hold it at its top level.
        /// </summary>
        public const string ConfigFile = "be.ehealth.technicalconnector.properties";

        /// <summary>Copies config/ to a fresh work folder under the temp folder and initialises a session object on it.</summary>
        public static EHealthSession CreateSession()
        {
            // BaseDirectory is the folder of the running program, not the current directory, so
            // the config folder is found wherever the program is started from.
            var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
            // The path is the same on every run. Copied files overwrite those of the earlier run,
            // and files no longer in config are left in place.
            var work = Path.Combine(Path.GetTempPath(), "ObsaNor", "work");
            // Creating work\P12 also creates work itself. Main later looks for the keystore named
            // by KeyFileName in this P12 folder.
            Directory.CreateDirectory(Path.Combine(work, "P12"));
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ObsaNor", "EHealth", "log"));
            // Each file keeps its path relative to config. For example, config\P12\test.p12 gives
            // Substring "P12\test.p12" (the +1 skips the separator), which is copied to
            // work\P12\test.p12. File.Copy creates no folders, so a subfolder of config other than
            // P12 makes the copy throw.
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(work, file.Substring(source.Length + 1)), true);

            // The prescriber identity and the keystore file name and passwords for every later
            // call. The key file name is resolved against work\P12, not against config.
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
            // Must come after the copy, because Init reads the properties file from the work
            // folder, not from config.
            session.Init(Path.Combine(work, ConfigFile));
            return session;
        }

        public static void Main()
        {
            var session = CreateSession();
            // IsProduction false keeps the engine on the non-production setting for this run.
            var engine = new EhSessionEngine { IsProduction = false };
            // A null result stops the program here, so no job runs without an active session.
            if (engine.ActivateFallbackSession(session) == null)
                throw new InvalidOperationException("no fallback session");
            // EndTime is printed after activation, so it shows the validity of the session that
            // was just activated.
            Console.WriteLine("Session valid until " + session.EndTime);
            // The keystore path repeats the folder parts of CreateSession. If the work folder
            // changes there, it must change here too.
            Console.WriteLine("Keystore certificate expires " + engine.GetExpireTimeFromCertificaat(
                Path.Combine(Path.GetTempPath(), "ObsaNor", "work", "P12", session.KeyFileName), session.HolderOfKeyPassword));
            // The jobs run in this order. A job that throws ends Main, and the jobs after it do
            // not run.
            Insurability();
            Prescription();
            TherLinkAndConsent();
            Gmd();
            SearchDrugs();
            Invoicing();
            MedicationScheme();
            Tarification();
            EAttest();
        }

        /// <summary>Gets a patient's medication scheme after a therapeutic link; for one without a link, without and with break-the-glass.</summary>
        private static void MedicationScheme()
        {
            // A link is put for this patient first, so that the scheme request below is made with
            // a link in place.
            new EHealthConnector.TherLink.TherLink().PutTherLink("", "49031500117", "Claes", "Maria");
            var medschema = new EHealthConnector.Medschema.MedicatieSchema();
            // Converting from Base64 gives the PDF size in bytes. No null check is made here,
            // unlike in the loop below, so a missing PDF for the linked patient would throw.
            var scheme = medschema.GetMedicatieSchemaAsPdf("", "49031500117", "Claes", "Maria", "24062", "");
            Console.WriteLine("Medication scheme of 49031500117: " + Convert.FromBase64String(scheme.Base64Pdf).Length + " bytes of PDF");
            // For a patient with no link, the request is sent once with an empty reason and once
            // with a reason, so both answers can be compared.
            foreach (var reason in new[] { "", "patient unconscious at emergency" })
            {
                var result = medschema.GetMedicatieSchemaAsPdf("", "52082000261", "Smets", "Luc", "24062", reason);
                // Base64Pdf is checked for null because an answer without a link may carry only a
                // status and an error.
                Console.WriteLine("Without link, reason '" + reason + "': status " + result.StatusCode + " " + result.ErrorDescription
                    + ", PDF " + (result.Base64Pdf == null ? "none" : Convert.FromBase64String(result.Base64Pdf).Length + " bytes"));
            }
        }

        private static void Gmd()
        {
            var gmd = new EHealthConnector.gmd.GmdMyCareNet();
            // A GMD holder is looked up in two ways: by INSS, or by mutuality, registration number
            // and sex when no INSS is given.
            foreach (var patient in new[] { new EHealthConnector.gmd.GMDPatientInfo { Inss = "65030712121" },
                new EHealthConnector.gmd.GMDPatientInfo { Mutuality = "501", RegNrWithMut = "40404040404", Sex = EHealthConnector.Common.Sexe.MALE } })
            {
                // The holder is asked for as of today. The result is read without a null check, so
                // a null answer would throw.
                var doctor = gmd.ConsultGmf(patient, DateTime.Today);
                // The ?? operator binds more loosely than +, so its right side is the whole
                // concatenation. For the second patient, Inss is null and the label becomes
                // "501/40404040404".
                Console.WriteLine("GMD holder of " + (patient.Inss ?? patient.Mutuality + "/" + patient.RegNrWithMut) + ": "
                    + doctor.FirstName + " " + doctor.LastName + ", NIHII " + doctor.Nihii + ", " + doctor.Street + " "
                    + doctor.Housenumber + ", " + doctor.Zip + " " + doctor.City);
            }
        }

        /// <summary>Prices a consultation and a technical act for a known patient.</summary>
        private static void Tarification()
        {
            // Two treatment lines for the same encounter. Each line has its own LongPointer, which
            // is printed again with each priced line.
            var patient = new EHealthConnector.tarifering.ETarPatient
            {
                PatientId = 7, NissPatient = "71020203354", EncounterDateTime = DateTime.Today, ETarBehandelingsLijst = new[]
                {
                    new EHealthConnector.tarifering.ETarBehandeling { LongPointer = 1001, PrestatieId = 1, Nihdi = "101032", Datum = DateTime.Today },
                    new EHealthConnector.tarifering.ETarBehandeling { LongPointer = 1002, PrestatieId = 2, Nihdi = "475075", Datum = DateTime.Today }
                }
            };
            // The tariff answer carries its own line list, ETarPrestatieLijst, with fee,
            // reimbursement and patient share per line.
            var tariff = new EHealthConnector.tarifering.Tarif().GetTarif(patient);
            Console.WriteLine("Tariff " + tariff.KmehrVerzekeringId + " for " + patient.NissPatient);
            foreach (var line in tariff.ETarPrestatieLijst)
                Console.WriteLine($"  line {line.LongPointer}: {line.Nihdi} on {line.Datum:yyyy-MM-dd} fee {line.Fee} reimbursed {line.Reimbursement} patient {line.Patientfee}");
        }

        private static void Insurability()
        {
            // The request's results are read from the object's own properties, so each query gets
            // its own instance to keep the results apart. This query is by INSS, for 2024.
            var byInss = new GenericInsurability();
            byInss.GetInsurability("64091512754", ERequestType.RT_INFORMATION, EContactType.CT_AMBULATORY_CARE, new DateTime(2024, 1, 1), new DateTime(2024, 12, 31));
            PrintInsurability(byInss);
            var byMutuality = new GenericInsurability();
            // The second form asks by mutuality and registration number instead of INSS, for a
            // period of four years.
            byMutuality.GetInsurability("216", "5530611", ERequestType.RT_INVOICING, EContactType.CT_OTHER, new DateTime(2021, 1, 1), new DateTime(2024, 12, 31));
            PrintInsurability(byMutuality);
        }

        private static void PrintInsurability(GenericInsurability aIns)
        {
            // Prints the fields that the GetInsurability call filled on this object.
            Console.WriteLine($"{aIns.FirstName} {aIns.LastName}, born {aIns.Birthday:yyyy-MM-dd}, {aIns.Sex}, INSS {aIns.InssPatient}, " +
                $"mutuality {aIns.RequestMutuality} nr {aIns.RequestRegNrWithMut}, truncated {aIns.IsTruncated}, hospital {aIns.Hospital}");
            // InsItemList and GenSituation are read without a null check, so both must be set
            // after a query.
            foreach (var item in aIns.InsItemList)
                Console.WriteLine($"  period {item.PeriodStart:yyyy-MM-dd} - {item.PeriodEnd:yyyy-MM-dd} mutuality {item.Mutuality} CT {item.Ct1}/{item.Ct2}");
            Console.WriteLine("  general situation " + aIns.GenSituation.Event);
            // A missing TransferList is replaced by an empty array, so the loop runs zero times.
            foreach (var transfer in aIns.GenSituation.TransferList ?? new Transfer[0])
                Console.WriteLine($"  transfer {transfer.Direction} {transfer.Vi} on {transfer.DateTransfer:yyyy-MM-dd}");
        }

        /// <summary>A prescription with two items: a medicinal product with posology text, a substance taken twice a day.</summary>
        public static XmlAllData PrescriptionData() => new XmlAllData
        {
            Nihii = "10012345001", VoornaamArts = "Jan", AchternaamArts = "Peeters", TelefoonArts = "3250123456",
            ZipArts = "3000", CityArts = "Leuven", StreetArts = "Bondgenotenlaan 1",
            PatientId = "72070539942", VoornaamPatient = "Els", AchternaamPatient = "Maes", BirthDay = new DateTime(1972, 7, 5),
            Sex = Sexe.FEMALE, ExpirationDate = DateTime.Today.AddMonths(3), SamId = "2024-03-01", PrescriptionType = "P0",
            ItemLijst = new[]
            {
                new ItemElement { ItemType = Items.MEDICINALPRODUC, IntendedName = "Dafalgan 500 mg", IntendedCode = "1234567",
                    ProductId = "SAM-4711", BeginDate = DateTime.Today, Posology = "3 x per dag 1 tablet", Periodicity = Periodicity.NONE },
                new ItemElement { ItemType = Items.SUBSTANCEPRODUC, IntendedName = "paracetamol", IntendedCode = "2002", BeginDate = DateTime.Today,
                    Drugroute = DrugRoute.INNEMEN, Periodicity = Periodicity.PER_DAY, Temporality = Temporality.CHRONIC, Regime = new[]
                    {
                        new RegimeElement { Regimeelementmethod = RegimeElementMethod.NONE, Daytimemethod = DayTimeMethod.DAYTIME,
                            Dagperiod = Dayperiods.MORNING, Hoeveelheid = 1, Administrationunit = AdministrationUnit.AU_TABLET },
                        new RegimeElement { Regimeelementmethod = RegimeElementMethod.NONE, Daytimemethod = DayTimeMethod.TIJD,
                            Hoelaat = DateTime.Today.AddHours(21), Hoeveelheid = 0.5, Administrationunit = AdministrationUnit.AU_TABLET }
                    } }
            }
        };

        private static void Prescription()
        {
            var recipe = new Recipe();
            var data = PrescriptionData();
            // The RID returned here identifies the prescription for both revoke calls below.
            var rid = recipe.CreatePrescription(data);
            Console.WriteLine("Prescription created: " + rid);
            // PrePrescription gets only the patient id, not the prescription data.
            recipe.PrePrescription(data.PatientId);
            Console.WriteLine("P0 and P1 prepared for " + data.PatientId);
            recipe.RevokePrescription(rid, "wrong dose");
            Console.WriteLine("Prescription " + rid + " revoked");
            try
            {
                // A second revoke of the same RID is expected to fail. Any exception is caught and
                // printed, and if none is thrown, nothing is printed.
                recipe.RevokePrescription(rid, "again");
            }
            catch (Exception e)
            {
                Console.WriteLine("Revoking again refused: " + e.Message);
            }
        }

        /// <summary>Puts, gets and revokes a therapeutic link; gets and puts the patient's consent.</summary>
        private static void TherLinkAndConsent()
        {
            // The sequence is put, get, revoke, get again, so the second read shows HasTherLink
            // after the revoke.
            var therLink = new EHealthConnector.TherLink.TherLink();
            therLink.PutTherLink("", "71020203354", "Maes", "Els");
            var link = therLink.GetTherLink("", "71020203354", "Maes", "Els");
            Console.WriteLine("Therapeutic link: " + link.HasTherLink + " from " + link.StartDate + " to " + link.EndDate);
            therLink.RevokeTherLink("", "71020203354", "Maes", "Els");
            Console.WriteLine("After revoke: " + therLink.GetTherLink("", "71020203354", "Maes", "Els").HasTherLink);

            var wsConsent = new EHealthConnector.WsConsent.WsConsent();
            // Consent is read before the put, so the output shows it both before and after.
            Console.WriteLine("Consent before put: " + wsConsent.GetPatientConsent("", "71020203354", "Maes", "Els").HasConsent);
            wsConsent.PutPatientConsent("", "71020203354", "Maes", "Els");
            var consent = wsConsent.GetPatientConsent("", "71020203354", "Maes", "Els");
            Console.WriteLine("Consent: " + consent.HasConsent + " by " + consent.Author + " signed " + consent.SignDate);
        }

        /// <summary>Drug database (SAM v2): a product name in nl and in fr, an ingredient, a VMP code.</summary>
        public static void SearchDrugs()
        {
            var sam = new SamV2();
            // Each tuple holds a language, a search term and a result type. The foreach
            // deconstructs the tuple into three variables.
            foreach (var (language, name, type) in new[] { (BrasarenLanguage.LANG_NL, "augmentin", SamV2ResultType.PRODUCT),
                (BrasarenLanguage.LANG_FR, "brufen", SamV2ResultType.PRODUCT), (BrasarenLanguage.LANG_NL, "paracetamol", SamV2ResultType.INGREDIENT) })
            {
                var found = sam.SearchByName(language, name, type);
                Console.WriteLine($"SAM {found.SamId} {type} '{name}' ({language}): {found.Items.Length} row(s) {found.Error}");
                // Giving an explicit type in foreach casts each element, so an item of another
                // type throws InvalidCastException.
                foreach (SamV2ResultItem item in found.Items)
                    Console.WriteLine($"  CNK {item.Cnk} {item.Name} | {item.Form} | {item.Ingredient} | {item.Count} | reimbursable {item.Reimbursable}, available {item.Available}, out of market {item.OutOfMarket}");
            }
            // A VMP is looked up by code rather than by name, in French.
            var vmp = sam.SearchVmp(BrasarenLanguage.LANG_FR, "2002");
            Console.WriteLine($"SAM {vmp.SamId} VMP 2002: {vmp.Items.Length} row(s)");
            foreach (SamV2VmpResultItem item in vmp.Items)
                Console.WriteLine($"  {item.Name} | {item.Url} | {item.PosologyNote}");
        }

        /// <summary>Sends two invoice batches, receives and removes the answers, then cleans up a third batch.</summary>
        private static void Invoicing()
        {
            var efact = new EFact();
            // The first batch holds two invoice records between header and footer; the second
            // holds only the header and footer. The printed value is whatever SendBestanden
            // returns.
            Console.WriteLine("Sent " + efact.SendBestanden(new EFactInput { InputReference = "2024001", MutualiteitGroep = "300", Content920000 = "920000 header\n950000 invoice 1\n950000 invoice 2\n960000 footer" }));
            Console.WriteLine("Sent " + efact.SendBestanden(new EFactInput { InputReference = "2024002", MutualiteitGroep = "500", Content920000 = "920000 header\n960000 footer" }));
            // The received files and TAcks each carry a hash. The removal below names them by that
            // hash.
            var received = efact.ReceiveBestanden();
            foreach (var bestand in received.BestandLijst)
                Console.WriteLine("Message: " + bestand.Bestand);
            foreach (var tack in received.ReferenceLijst)
                Console.WriteLine("TAck for " + tack.Reference + ": " + tack.Response);
            // Every received file and TAck is removed. ConvertAll casts each element to the
            // interface type because the arrays of EFactRemove are typed by interface.
            efact.RemoveMessage(new EFactRemove
            {
                BestandHashLijst = Array.ConvertAll(received.BestandLijst, b => (IEFactBestandHash)new EFactBestandHash { Hash = b.Hash }),
                TackHashLijst = Array.ConvertAll(received.ReferenceLijst, t => (IEFactTackHash)new EFactTackHash { Hash = t.Hash })
            });
            // Receiving again shows the counts left after the removal.
            received = efact.ReceiveBestanden();
            Console.WriteLine("After removal: " + received.BestandLijst.Length + " messages, " + received.ReferenceLijst.Length + " TAcks");
            // The third batch has only a header. The counts printed after Testje show what is left
            // to receive.
            Console.WriteLine("Sent " + efact.SendBestanden(new EFactInput { InputReference = "2024003", MutualiteitGroep = "100", Content920000 = "920000 header" }));
            efact.Testje();
            received = efact.ReceiveBestanden();
            Console.WriteLine("After cleanup: " + received.BestandLijst.Length + " messages, " + received.ReferenceLijst.Length + " TAcks");
        }

        /// <summary>An eAttest for a patient with one care item per nomenclature code, given yesterday, 25 euro paid.</summary>
        public static EAttestSendRequest NewAttest(string aInss, params string[] aCodes)
        {
            // Only the INSS varies between calls. The name and sex are fixed.
            var patient = new EAttestPatient { PatientInss = aInss, PatientFirstName = "Els", PatientFamilyName = "Maes", PatientSex = Sexe.FEMALE };
            return new EAttestSendRequest
            {
                Data = new InternalData { PatientId = 1, VerstrekkerId = 1 },
                Patient = patient,
                Cga = new EAttestCga { PatientPaid = 25f, PaymentReceivingParty = "10012345001", TreatmentReason = 1 },
                Cgd = Array.ConvertAll(aCodes, code => (IEAttestCgd)new EAttestCgd
                {
                    // One care item is made per code, so with no codes Cgd is an empty array. The
                    // encounter is yesterday at 10:00; for example, a run on 5 March gives 4 March
                    // 10:00.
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
            // Sends an attest with two codes. The invoicing number in the answer is needed later
            // for the cancellation.
            var sent = service.SendEAttestRequest(NewAttest("60021512345", "101010", "475075"));
            // sent.Exception is read without a null check, so the answer must carry it even on
            // success.
            Console.WriteLine("eAttest invoicing number " + sent.InvoicingNumber + " " + sent.Exception.ErrorMessage);
            foreach (var line in sent.PrestatieResponseList)
                Console.WriteLine("  " + line.Claim.Nihdi + " on " + line.Datum.ToString("yyyy-MM-dd") + ": legal fee " + line.LegalGrantFee);
            // The same attest, with the second code replaced by 999999. The rejections in its
            // answer are printed line by line.
            var refused = service.SendEAttestRequest(NewAttest("60021512345", "101010", "999999"));
            foreach (var rejection in refused.RejectionsList)
                Console.WriteLine("eAttest rejected: " + rejection.TransactionType + " " + rejection.TransactionIndex + " code " + rejection.Code + " (" + rejection.CeCode + " " + rejection.Description + ")");
            // NewAttest with no codes is used only for its patient. The cancellation names the
            // invoicing number of the first send.
            var cancelled = service.CancelEAttestRequest(new EAttestCancelRequest { Patient = NewAttest("60021512345").Patient, Invoicingnumber = sent.InvoicingNumber, CancellationReason = Nihdicancellationreason.A });
            Console.WriteLine("eAttest " + cancelled.InvoicingNumber + " lifecycle " + cancelled.Lifecycle + " " + cancelled.Exception.ErrorMessage);
        }
    }
}
