/*
 * Builds a KMEHR prescription message from an IXmlAllData instance and serializes it to XML text
 * with an XML declaration in front, returned either as a string or as UTF-8 bytes. MakeXml and
 * MakeXmlString first store the input in _xml and reset _itemnummer. They then call CreateHeader
 * and Createfolder, whose helpers all read from that stored data. The header holds the standard
 * version, a generated message id, the sender, one recipient and an external-source block. The
 * folder holds the patient and one transaction whose heading carries one medication item per entry
 * of ItemLijst. Because the input and the item counter live in fields, one instance builds one
 * message at a time.
 */
using System;
using System.Linq;
using be.ehealth.technicalconnector.exception;
using be.ehealth.technicalconnector.idgenerator;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.dt.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using EHealthConnector.Common;
using org.joda.time;
using be.ehealth.business.kmehrcommons.builders;
using ContentType = be.fgov.ehealth.standards.kmehr.schema.v1.ContentType;
using HeaderType = be.fgov.ehealth.standards.kmehr.schema.v1.HeaderType;
using LifecycleType = be.fgov.ehealth.standards.kmehr.schema.v1.LifecycleType;
using MomentType = be.fgov.ehealth.standards.kmehr.schema.v1.MomentType;
using Posology = be.fgov.ehealth.standards.kmehr.schema.v1.Posology;
using QuantityType = be.fgov.ehealth.standards.kmehr.schema.v1.QuantityType;
using TelecomType = be.fgov.ehealth.standards.kmehr.schema.v1.TelecomType;
using TemporalityType = be.fgov.ehealth.standards.kmehr.schema.v1.TemporalityType;
using TransactionType = be.fgov.ehealth.standards.kmehr.schema.v1.TransactionType;
using be.ehealth.technicalconnector.utils;
using AuthorType = be.fgov.ehealth.standards.kmehr.schema.v1.AuthorType;
using DateType = be.fgov.ehealth.standards.kmehr.schema.v1.DateType;
using DateTime = org.joda.time.DateTime;
using TextType = be.fgov.ehealth.standards.kmehr.dt.v1.TextType;

namespace EHealthConnector.recipe
{
    public class CreateXml
    {
        /// <summary>
        /// Counter behind each item's KMEHR id. CreateItemType increments it before use, and
        /// CreateHeadingType resets it to 0 just before the items are built, so the first item gets
        /// id "1".
        /// </summary>
        private int _itemnummer;

        /// <summary>
        /// Input for the message being built. CreateHeader, CreateSender, CreateAuthor,
        /// CreatePatient, CreateTransactionType and CreateHeadingType all read it. CreateHeader and
        /// Createfolder are public, but they dereference this field, so it must be assigned by
        /// MakeXml or MakeXmlString before they run.
        /// </summary>
        private IXmlAllData _xml;

        /// <summary>
        /// Create recipe
        /// </summary>
        public byte[] MakeXml(IXmlAllData aXml)
        {
            // Must be set before CreateHeader, which reads _xml.Nihii for the message id and the
            // sender.
            _xml = aXml;
            _itemnummer = 0;
            var msgheader = CreateHeader(aXml.SamId);

            var kmr = new Kmehrmessage();
            kmr.setHeader(msgheader);
            kmr.getFolders().add(Createfolder());
            // The declaration is added by hand in front of the formatted XML. The whole text is
            // then encoded as UTF-8, which matches the encoding it declares.
            return System.Text.Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                                                      ConnectorXmlUtils.format(ConnectorXmlUtils.toString(kmr)));
        }

        /// <summary>
        /// Builds the same message as MakeXml but returns the text instead of bytes. Each call
        /// generates a new message id and new header and transaction timestamps, so two calls never
        /// give identical output.
        /// </summary>
        public string MakeXmlString(IXmlAllData aXml)
        {
            _xml = aXml;
            _itemnummer = 0;
            var msgheader = CreateHeader(aXml.SamId);
            var kmr = new Kmehrmessage();
            kmr.setHeader(msgheader);
            kmr.getFolders().add(Createfolder());
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                   ConnectorXmlUtils.format(ConnectorXmlUtils.toString(kmr));
        }

        /// <summary>
        /// Fills the message header. If samVersion is null, the external source is coded "n/a" with
        /// version "0.0". Otherwise it is coded "samv2" and carries samVersion as its version.
        /// </summary>
        public HeaderType CreateHeader(string samVersion)
        {
            var header = new HeaderType();
            var standaard = new StandardType
            {
                Cd = new CDSTANDARD
                {
                    Value = "20190301",
                    SV = "1.29",
                    S = "CD-STANDARD"
                }
            };
            header.setStandard(standaard);
            // The message id joins Nihii, a dot and a freshly generated id. For example, Nihii
            // "111" with generated id "abc" gives "111.abc".
            header.getIds().add(CreateKmehrId(_xml.Nihii + "." +
                                                IdGeneratorFactory.getIdGenerator().generateId()));
            // A second header id with a local scheme, whose SV and Value both hold the same fixed
            // string.
            var idkmehr = new IDKMEHR
            {
                SV = "1.20",
                SL = "ID-OBSANOR",
                S = IDKMEHRschemes.LOCAL,
                Value = "1.20"
            };
            header.getIds().add(idkmehr);

            // A no-argument Joda DateTime is the current instant. The same instant feeds both the
            // header date and the header time, so the two cannot disagree.
            var dtm = new DateTime();
            header.setDate(dtm);
            // Rebuilding from the date and time fields drops the milliseconds. For example,
            // 10:15:30.456 becomes 10:15:30.000.
            var tm = new DateTime(dtm.getYear(),
                dtm.getMonthOfYear(),
                dtm.getDayOfMonth(),
                dtm.getHourOfDay(),
                dtm.getMinuteOfHour(),
                dtm.getSecondOfMinute());
            header.setTime(tm);
            header.setSender(CreateSender());
            header.getRecipients().add(CreateHub());
            var sourceCd = new CDEXTERNALSOURCE
            {
                S = CDEXTERNALSOURCEschemes.CD_EXTERNALSOURCE,
            };
           
            var source = new Source();
            sourceCd.SV = "1.0";
            // A null samVersion is the only case that switches the source code to "n/a". An empty
            // string still counts as a version.
            if (samVersion == null)
            {
                sourceCd.Value = "n/a";
                source.Version = "0.0";
            }
            else
            {
                sourceCd.Value = "samv2";
                source.Version = samVersion;
            }

            source.getCds().add(sourceCd);
            var externalsource = new Externalsource();
            externalsource.getSources().add(source);

            header.Externalsource = externalsource;

            return header;
        }

        /// <summary>
        /// Wraps a value in an ID-KMEHR id with scheme version 1.0. It is used for the message id
        /// and the folder, transaction, heading and item ids.
        /// </summary>
        private IDKMEHR CreateKmehrId(string aValue)
        {
            var messageId = new IDKMEHR
            {
                S = IDKMEHRschemes.ID_KMEHR,
                SV = "1.0",
                Value = aValue
            };

            return messageId;
        }

        private RecipientType CreateHub()
        {
            // The recipient is a single fixed health-care party assembled by the builder. Nothing
            // from _xml goes into it.
            var hub = new HcPartyBuilder();
            hub.id("1.0", "RECIPE", IDHCPARTYschemes.ID_HCPARTY);
            hub.cd("1.15", "orgpublichealth", CDHCPARTYschemes.CD_HCPARTY);
            hub.name("Recip-e");
            var hcpart = hub.build();
            var recipient = new RecipientType();
            recipient.getHcparties().add(hcpart);
            return recipient;
        }

        private SenderType CreateSender()
        {
            // The sender holds two hcparties in this order: the prescriber, identified by Nihii,
            // and an application entry with fixed phone and email telecoms.
            var prescriber = new HcpartyType();
            var idhcparty = new IDHCPARTY
            {
                SV = "1.0",
                S = IDHCPARTYschemes.ID_HCPARTY,
                Value = _xml.Nihii
            };
            var hcpartytype = new CDHCPARTY
            {
                SV = "1.15",
                S = CDHCPARTYschemes.CD_HCPARTY
            };
            // QualityMapper.isDoctor decides the prescriber code from Nihii. Any Nihii it does not
            // accept as a doctor is coded as a dentist; no third quality is produced.
            if (QualityMapper.isDoctor(_xml.Nihii))
                hcpartytype.Value = CDHCPARTYvalues.PERSPHYSICIAN.value();
            else
                hcpartytype.Value = CDHCPARTYvalues.PERSDENTIST.value();
            prescriber.getIds().add(idhcparty);
            prescriber.getCds().add(hcpartytype);
            // Unlike CreateAuthor, the sender keeps family name and first name in separate fields.
            prescriber.Familyname = _xml.AchternaamArts;
            prescriber.Firstname = _xml.VoornaamArts;
            var sender = new SenderType();
            sender.getHcparties().add(prescriber);

            //applicatie
            var device = new HcpartyType();
            var application = new CDHCPARTY
            {
                S = CDHCPARTYschemes.CD_HCPARTY,
                SV = "1.15",
                Value = CDHCPARTYvalues.APPLICATION.value()
            };
            device.getCds().add(application);
            device.Name = "ObsaNor";
            var phone = new TelecomType();
            var cdworkaddress = new CDTELECOM
            {
                SV = "1.1",
                S = CDTELECOMschemes.CD_ADDRESS,
                Value = CDADDRESSvalues.WORK.value()
            };
            var cdtelecom = new CDTELECOM
            {
                SV = "1.0",
                S = CDTELECOMschemes.CD_TELECOM,
                Value = CDTELECOMvalues.PHONE.value()
            };
            phone.getCds().add(cdworkaddress);
            phone.getCds().add(cdtelecom);
            phone.Telecomnumber = "3200000000";
            device.getTelecoms().add(phone);

            //email
            var email = new TelecomType();
            var cdemail = new CDTELECOM
            {
                SV = "1.0",
                S = CDTELECOMschemes.CD_TELECOM,
                Value = CDTELECOMvalues.EMAIL.value()
            };

            // The same cdworkaddress object is added to both the phone and the email telecom.
            email.getCds().add(cdworkaddress);
            email.getCds().add(cdemail);
            email.Telecomnumber = "support@obsanor.example";
            device.getTelecoms().add(email);

            sender.getHcparties().add(device);

            return sender;
        }

        /// <summary>
        /// Builds the prescriber again for the transaction author. It has the same id and quality
        /// code as the sender, plus a single combined name, a phone from TelefoonArts and a work
        /// address. The SenderType is only a container: CreateTransactionType copies its hcparties
        /// into an AuthorType.
        /// </summary>
        private SenderType CreateAuthor()
        {
            var prescriber = new HcpartyType();
            var idhcparty = new IDHCPARTY
            {
                SV = "1.0",
                S = IDHCPARTYschemes.ID_HCPARTY,
                Value = _xml.Nihii
            };
            var hcpartytype = new CDHCPARTY
            {
                SV = "1.15",
                S = CDHCPARTYschemes.CD_HCPARTY
            };
            if (QualityMapper.isDoctor(_xml.Nihii))
                hcpartytype.Value = CDHCPARTYvalues.PERSPHYSICIAN.value();
            else
                hcpartytype.Value = CDHCPARTYvalues.PERSDENTIST.value();
            prescriber.getIds().add(idhcparty);
            prescriber.getCds().add(hcpartytype);
            // The name is AchternaamArts, a space, then VoornaamArts. For example, "X" and "Y"
            // give "X Y".
            prescriber.Name = _xml.AchternaamArts + " " + _xml.VoornaamArts;

            //telecom
            var tele = new TelecomType();
            var cdworkaddress = new CDTELECOM
            {
                SV = "1.1",
                S = CDTELECOMschemes.CD_ADDRESS,
                Value = CDADDRESSvalues.WORK.value()
            };

            var cdtelecom = new CDTELECOM
            {
                SV = "1.0",
                S = CDTELECOMschemes.CD_TELECOM,
                Value = CDTELECOMvalues.PHONE.value()
            };
            tele.getCds().add(cdworkaddress);
            tele.getCds().add(cdtelecom);
            tele.Telecomnumber = _xml.TelefoonArts;
            prescriber.getTelecoms().add(tele);
            

            //addresses
            var address = new AddressType();

            var country = new CountryType();
            // The country is always coded "be", whatever ZipArts, CityArts and StreetArts contain.
            var cdcountry = new CDCOUNTRY
            {
                SV = "1.2",
                S = CDCOUNTRYschemes.CD_FED_COUNTRY,
                Value = "be",
            };
            country.Cd = cdcountry;
            address.Country = country;
            address.Zip = _xml.ZipArts;
            address.City = _xml.CityArts;
            address.Street = _xml.StreetArts;
            // No house number is read from _xml. The field is given a single space.
            address.Housenumber = " ";
            var cdaddress = new CDADDRESS
            {
                SV = "1.1",
                S = CDADDRESSschemes.CD_ADDRESS,
                Value = CDADDRESSvalues.WORK.value()
            };
            address.getCds().add(cdaddress);
            prescriber.getAddresses().add(address);

            var sender = new SenderType();
            sender.getHcparties().add(prescriber);
            return sender;
        }

        /// <summary>
        /// Creates the whole recipe
        /// </summary>
        /// <returns>folderType</returns>
        public FolderType Createfolder()
        {
            // The folder id is always "1". The folder holds exactly one patient and one
            // transaction.
            var folder = new FolderType();
            folder.getIds().add(CreateKmehrId("1"));
            folder.Patient = CreatePatient();
            folder.getTransactions().add(CreateTransactionType());
            return folder;
        }

        private PersonType CreatePatient()
        {
            var person = new PersonType();
            // The patient is identified by _xml.PatientId under the ID-PATIENT scheme, with one
            // first name and one family name.
            var patientId = new IDPATIENT
            {
                S = IDPATIENTschemes.ID_PATIENT,
                SV = "1.0",
                Value = _xml.PatientId
            };
            person.getIds().add(patientId);
            person.getFirstnames().add(_xml.VoornaamPatient);
            person.Familyname = _xml.AchternaamPatient;


            var birthdate = new DateType();
            // Only the calendar part of BirthDay is kept. The time is set to midnight, so a
            // BirthDay value with a time of 15:40 still yields 00:00:00.
            birthdate.Date = new DateTime(_xml.BirthDay.Year, _xml.BirthDay.Month, _xml.BirthDay.Day, 0, 0, 0);

            person.Birthdate = birthdate;
            
            var geslacht = new SexType();
            // KmehrConversion.getSexValue turns the _xml.Sex value into the code string.
            var gendercode = new CDSEX
            {
                S = "CD-SEX",
                SV = "1.1",
                Value = KmehrConversion.getSexValue(_xml.Sex)
            };
            geslacht.Cd = gendercode;
            person.Sex = geslacht;

            return person;
        }

        private TransactionType CreateTransactionType()
        {
            // The counter set here is set back to 0 in CreateHeadingType before any item is
            // numbered, so item ids still start at "1".
            _itemnummer = 1;
            var transaction = new TransactionType();
            var author = new AuthorType();
            // Only the hcparty list of the CreateAuthor result is carried over into the author.
            author.getHcparties().addAll(CreateAuthor().getHcparties());
            var cdtransaction = new CDTRANSACTION
            {
                S = CDTRANSACTIONschemes.CD_TRANSACTION,
                SV = "1.13",
                Value = CDTRANSACTIONvalues.PHARMACEUTICALPRESCRIPTION.value()
            };
            transaction.getCds().add(cdtransaction);
            transaction.getIds().add(CreateKmehrId("1"));
            transaction.Author = author;
            transaction.Iscomplete = true;
            transaction.Isvalidated = true;
            // As in the header, the current instant gives the date, and a copy without
            // milliseconds gives the time. These values are taken later than the header's, so they
            // can differ from it.
            var dtm = new DateTime();
            transaction.Date = dtm;
            var tm = new DateTime(dtm.getYear(),
                dtm.getMonthOfYear(),
                dtm.getDayOfMonth(),
                dtm.getHourOfDay(),
                dtm.getMinuteOfHour(),
                dtm.getSecondOfMinute());
            transaction.Time = tm;
            // Like the birth date, the expiration date keeps only its calendar part, at midnight.
            transaction.Expirationdate = new DateTime(_xml.ExpirationDate.Year, _xml.ExpirationDate.Month,
                _xml.ExpirationDate.Day, 0, 0, 0);

            transaction.getHeading().add(CreateHeadingType());
            return transaction;
        }

        private HeadingType CreateHeadingType()
        {
            var headingType = new HeadingType();
            // The heading id is always "1". Items are added in ItemLijst order, one per entry.
            headingType.getIds().add(CreateKmehrId("1"));
            var heading = new CDHEADING
            {
                S = CDHEADINGschemes.CD_HEADING,
                SV = "1.2",
                Value = CDHEADINGvalues.PRESCRIPTION.value()
            };
            headingType.getCds().add(heading);
            _itemnummer = 0;
            // An empty ItemLijst yields a prescription heading with no items.
            for (var i = 0; i < _xml.ItemLijst.Count(); i++)
                headingType.getItem().add(CreateItemType(_xml.ItemLijst[i]));

            return headingType;
        }

        private ItemType CreateItemType(ItemElement aItemelement)
        {
            // Incrementing before use numbers the items 1, 2, 3 in list order. For example, three
            // entries get ids "1", "2" and "3".
            _itemnummer++;
            var item = new ItemType();
            item.getIds().add(CreateKmehrId(_itemnummer.ToString()));
            var itemcode = new CDITEM
            {
                S = CDITEMschemes.CD_ITEM,
                SV = "1.11",
                Value = CDITEMvalues.MEDICATION.value()
            };
            item.getCds().add(itemcode);
            // This first content may stay empty when CreateContentType finds the fields it needs
            // missing for the item type.
            item.getContents().add(CreateContentType(aItemelement.ItemType, aItemelement.IntendedName,
                aItemelement.IntendedCode, aItemelement.Magistral,aItemelement.Lang));
            // Only medicinal-product items get a second content, which carries ProductId as a
            // local SAMPROOF code.
            if (aItemelement.ItemType == Items.MEDICINALPRODUC)
            {
                item.getContents().add(CreateContentSamProof(aItemelement.ProductId));
            }
            item.Beginmoment = CreateMomentType(aItemelement.BeginDate);
            var conversion = new Conversion();
            var route = conversion.GetDrugRouteString(aItemelement.Drugroute);
            // An empty route string from the Conversion leaves Route unset. The same rule applies
            // to the periodicity just below.
            if (route.Length != 0)
                item.Route = new RouteType { Cd = new CDDRUGROUTE { S = "CD-DRUG-ROUTE", SV = "1.0", Value = route } };
            var periodicity = conversion.GetPeriodicityString(aItemelement.Periodicity);
            if (periodicity.Length != 0)
                item.Frequency = new FrequencyType { Periodicity = new PeriodicityType { Cd = new CDPERIODICITY { S = "CD-PERIODICITY", SV = "1.0", Value = periodicity } } };
            item.Temporality = CreateTemporalityType(aItemelement.Temporality);
            // Free-text posology takes precedence. Regime is used only when Posology is null or
            // empty, and if both are absent the item has neither.
            if ((aItemelement.Posology != null) && (aItemelement.Posology.Length != 0))
            {
                item.Posology=CreatePosology(aItemelement.Posology);
            }
            else if (aItemelement.Regime != null)
            {
                item.Regimen=CreateRegimenFromElementData(aItemelement.Regime);
            }
            // Every item gets the lifecycle "prescribed" and a quantity of 1.
            item.Lifecycle = CreateLifecycleType();
            item.Quantity = CreateQuantityType();
            return item;
        }

        /// <summary>
        /// Picks the product content from the item type. A medicinal product with both a name and a
        /// code uses that code with SV "WSSAMv2". With a name and a language but no code, it uses a
        /// fixed code with SV "LOCALDB". A substance needs both a name and a code, and a compound
        /// prescription needs both a language and a magistral text. If the fields a branch needs
        /// are missing, or the item type has no case, an empty ContentType is returned.
        /// </summary>
        private ContentType CreateContentType(Items aItemtype, string aIntendedname, string aIntendedcode, string aMagistral,string aLang)
        {
            var contenttype = new ContentType();
            switch (aItemtype)
            {
                case Items.MEDICINALPRODUC:
                    if ((aIntendedname != null) && (aIntendedcode != null))
                    {
                        var medicinalproduct = new MedicinalProductType();
                        var intendedcode = new CDDRUGCNK
                        {
                            S = CDDRUGCNKschemes.CD_DRUG_CNK,
                            SV = "WSSAMv2",
                            Value = aIntendedcode
                        };
                       
                            medicinalproduct.Intendedname = aIntendedname;
                            medicinalproduct.getIntendedcds().add(intendedcode);
                        
                        contenttype.Medicinalproduct = medicinalproduct;
                    }else if ((aIntendedname != null) && (aLang != null))
                    {
                        // Here aLang only gates the branch. Its value is not written anywhere in
                        // the product.
                        var medicinalproduct = new MedicinalProductType();
                        var intendedcode = new CDDRUGCNK
                        {
                            S = CDDRUGCNKschemes.CD_DRUG_CNK,
                            SV = "LOCALDB",
                            Value = "0000000"
                        };

                        medicinalproduct.Intendedname = aIntendedname;
                        medicinalproduct.getIntendedcds().add(intendedcode);

                        contenttype.Medicinalproduct = medicinalproduct;
                    }
                    break;
                case Items.SUBSTANCEPRODUC:
                    if ((aIntendedname != null) && (aIntendedcode != null))
                    {
                        var substanceproduct = new Substanceproduct();
                        var intendedcode = new CDINNCLUSTER
                        {
                            SV ="2.0",
                            S = CDINNCLUSTERschemes.CD_INNCLUSTER,
                            Value = aIntendedcode,    
                        };
                        
                        substanceproduct.Intendedcd = intendedcode;
                        substanceproduct.Intendedname = aIntendedname;
                        contenttype.Substanceproduct = substanceproduct;
                    }
                    break;
                case Items.COMPOUNDPRESCRIPTION:
                    if ((aLang != null) && (aMagistral != null))
                    {
                        var compoundprescription = new CompoundprescriptionType();
                        // The magistral text is tagged with the caller's language, unlike posology
                        // text, which is always "nl".
                        var magistraltext = new TextType
                        {
                            L = aLang,
                            Value = aMagistral
                        };
                        compoundprescription.getMagistraltext().add(magistraltext);
                        contenttype.Compoundprescription = compoundprescription;
                    }
                    break;
            }

            return contenttype;
        }

        /// <summary>
        /// Flattens each regime element into consecutive entries. First comes an optional day
        /// marker (weekday, day number or date), then a daytime, then a quantity. An element with
        /// another method contributes only the daytime and the quantity. For example, two WEEKDAG
        /// elements yield six entries.
        /// </summary>
        private Regimen CreateRegimenFromElementData(RegimeElement[] aRegimearray)
        {
            var regimen = new Regimen();
            var conversion = new Conversion();
            foreach (var element in aRegimearray)
            {
                if (element.Regimeelementmethod == RegimeElementMethod.WEEKDAG)
                    regimen.getEntries().add(CreateWeekdayType(element.Weekdag));
                else if (element.Regimeelementmethod == RegimeElementMethod.DAGNUMMER)
                    regimen.getEntries().add(element.DagNummer);
                else if (element.Regimeelementmethod == RegimeElementMethod.DATE)
                    regimen.getEntries().add(new DateTime(element.Wanneer.Year, element.Wanneer.Month, element.Wanneer.Day, 0, 0, 0));
                var daytime = new DaytimeType();
                if (element.Daytimemethod == DayTimeMethod.TIJD)
                    daytime.Time = new DateTime(new DateTimeOffset(System.DateTime.Today + element.Hoelaat.TimeOfDay));
                else
                    daytime.Dayperiod = new DayperiodType { Cd = new CDDAYPERIOD { S = "CD-DAYPERIOD", SV = "1.0", Value = conversion.GetDayperiods(element.Dagperiod) } };
                regimen.getEntries().add(daytime);
                regimen.getEntries().add(new QuantityType
                {
                    Decimal = new java.math.BigDecimal(((decimal)element.Hoeveelheid).ToString(System.Globalization.CultureInfo.InvariantCulture)),
                    Unit = new AdministrationunitType { Cd = new CDADMINISTRATIONUNIT { S = "CD-ADMINISTRATIONUNIT", SV = "1.0", Value = conversion.GetAdministrationUnitString(element.Administrationunit) } }
                });
            }
            return regimen;
        }

        private LifecycleType CreateLifecycleType()
        {
            var lifecycle = new LifecycleType();
            var cdlifecycle = new CDLIFECYCLE();
            cdlifecycle.SV = "1.9";
            cdlifecycle.S = "CD-LIFECYCLE";
            // Every item is marked with the fixed lifecycle value PRESCRIBED.
            cdlifecycle.Value = CDLIFECYCLEvalues.PRESCRIBED;
            lifecycle.Cd = cdlifecycle;
            return lifecycle;
        }

        private QuantityType CreateQuantityType()
        {
            var quantity = new QuantityType();
            // The quantity is fixed at 1 and carries no unit.
            quantity.Decimal = new java.math.BigDecimal("1");
            return quantity;
        }

        private MomentType CreateMomentType(System.DateTime aDate)
        {
            var moment = new MomentType();
            // Seconds and milliseconds are dropped but the minute is kept. For example, 14:37:52
            // becomes 14:37:00.
            moment.Date = new DateTime(aDate.Year, aDate.Month, aDate.Day,aDate.Hour, aDate.Minute, 0);
            return moment;
        }

        private Posology CreatePosology(string aPoso)
        {
            // The posology text is always tagged "nl", regardless of the item's Lang.
            Posology posology = new Posology();
            var txt = new TextType
            {
                Value = aPoso,
                L = "nl"
            };
            posology.Text = txt;
            return posology;
        }
        
        /// <summary>
        /// Maps the application's Temporality onto the KMEHR code one to one. A value with no case
        /// leaves the code's Value unset.
        /// </summary>
        public TemporalityType CreateTemporalityType(Temporality aValue)
        {
            var temporality = new TemporalityType();
            var cdtemporality = new CDTEMPORALITY();
            cdtemporality.SV = "1.0";
            cdtemporality.S = "CD-TEMPORALITY";
            switch (aValue)
            {
                case Temporality.ACUTE:
                    cdtemporality.Value = CDTEMPORALITYvalues.ACUTE;
                    break;
                case Temporality.CHRONIC:
                    cdtemporality.Value = CDTEMPORALITYvalues.CHRONIC;
                    break;
                case Temporality.ONESHOT:
                    cdtemporality.Value = CDTEMPORALITYvalues.ONESHOT;
                    break;
                case Temporality.REACTIVATION:
                    cdtemporality.Value = CDTEMPORALITYvalues.REACTIVATION;
                    break;
                case Temporality.REMISSION:
                    cdtemporality.Value = CDTEMPORALITYvalues.REMISSION;
                    break;
                case Temporality.SUBACUTE:
                    cdtemporality.Value = CDTEMPORALITYvalues.SUBACUTE;
                    break;
            }

            temporality.Cd = cdtemporality;
            return temporality;
        }

        /// <summary>
        /// Maps a Weekdagen value onto the KMEHR weekday code. The SATERDAY member maps to
        /// SATURDAY, and a value with no case leaves Value unset.
        /// </summary>
        public WeekdayType CreateWeekdayType(Weekdagen aDag)
        {
            var weekday = new WeekdayType();
            var cdweekday = new CDWEEKDAY();
            cdweekday.S = "CD-WEEKDAY";
            cdweekday.SV = "1.0";
            switch (aDag)
            {
                case Weekdagen.MONDAY:
                    cdweekday.Value = CDWEEKDAYvalues.MONDAY;
                    break;
                case Weekdagen.TUESDAY:
                    cdweekday.Value = CDWEEKDAYvalues.TUESDAY;
                    break;
                case Weekdagen.WEDNESDAY:
                    cdweekday.Value = CDWEEKDAYvalues.WEDNESDAY;
                    break;
                case Weekdagen.THURSDAY:
                    cdweekday.Value = CDWEEKDAYvalues.THURSDAY;
                    break;
                case Weekdagen.FRIDAY:
                    cdweekday.Value = CDWEEKDAYvalues.FRIDAY;
                    break;
                case Weekdagen.SATERDAY:
                    cdweekday.Value = CDWEEKDAYvalues.SATURDAY;
                    break;
                case Weekdagen.SUNDAY:
                    cdweekday.Value = CDWEEKDAYvalues.SUNDAY;
                    break;
            }
            weekday.Cd = cdweekday;
            return weekday;
        }

        /// <summary>
        /// Wraps the given proof string in a local SAMPROOF content code. An empty string still
        /// produces an entry.
        /// </summary>
        private ContentType CreateContentSamProof(string aProof)
        {
            var contenttype = new ContentType();
            var cdcontent = new CDCONTENT
            {
                SV = "1.0",
                SL = "SAMPROOF",
                S = CDCONTENTschemes.LOCAL,
                Value = aProof
            };
            contenttype.getCds().add(cdcontent);
            return contenttype;
        }
    }
}
