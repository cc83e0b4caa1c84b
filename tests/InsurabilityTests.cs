/*
 * Checks GenericInsurability. GetInsurability fills this object in place, queried either by one
 * identifier or by mutuality plus membership number, over an asked period. Results are read from
 * the object's properties after the call. The tests therefore also check that a second call on the
 * same object clears values the first call set, such as hospital, admission and transfer data. An
 * unknown person raises ExternalException with an error code, while blank identifiers raise
 * ArgumentException.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Connector;
using EHealthConnector.Insurability;
using Xunit;

namespace EHealthConnector.Tests
{
    public class InsurabilityTests
    {
        /// <summary>
        /// The asked period most tests use: the whole calendar year 2024.
        /// </summary>
        private static readonly DateTime Jan2024 = new DateTime(2024, 1, 1), Dec2024 = new DateTime(2024, 12, 31);

        /// <summary>
        /// Activates a non-production fallback session before creating each GenericInsurability, so
        /// every instance runs under a fresh session.
        /// </summary>
        private static GenericInsurability Insurability()
        {
            new EhSessionEngine { IsProduction = false }.ActivateFallbackSession(ObsaNor.Program.CreateSession());
            return new GenericInsurability();
        }

        [Fact]
        public void ByInssGivesPersonPeriodAndTheAskedTypes()
        {
            var ins = Insurability();
            // Single-identifier form of the query; the request type and contact type are echoed
            // back on the object afterwards.
            ins.GetInsurability("71020203354", ERequestType.RT_INVOICING, EContactType.CT_HOSPITALIZED_FOR_DAY, Jan2024, Dec2024);
            Assert.Equal(("Marie", "Claes", new DateTime(1971, 2, 2), ESex.S_FEMALE), (ins.FirstName, ins.LastName, ins.Birthday, ins.Sex));
            // The answer fills in the mutuality and membership number the person is registered
            // under, even though the query used the single identifier.
            Assert.Equal(("306", "118245"), (ins.RequestMutuality, ins.RequestRegNrWithMut));
            var item = Assert.Single(ins.InsItemList);
            Assert.Equal(("110", "110", new DateTime(2015, 1, 1)), (item.Ct1, item.Ct2, item.PeriodStart));
            Assert.Equal((ERequestType.RT_INVOICING, EContactType.CT_HOSPITALIZED_FOR_DAY), (ins.RequestType, ins.ContactType));
            Assert.Equal((Jan2024, Dec2024), (ins.StartDate, ins.StopDate));
        }

        [Fact]
        public void ByMutualityGivesInssHospitalisationAndPayment()
        {
            var ins = Insurability();
            ins.GetInsurability("216", "5530611", ERequestType.RT_INFORMATION, EContactType.CT_OTHER, Jan2024, Dec2024);
            Assert.Equal(("53061128456", "Anna", ESex.S_FEMALE), (ins.InssPatient, ins.FirstName, ins.Sex));
            // Hospital, admission date and date of death come back as separate properties, here
            // admission on 4 November 2024 and death on 20 November 2024.
            Assert.Equal(("71000436", new DateTime(2024, 11, 4), new DateTime(2024, 11, 20)), (ins.Hospital, ins.AdmissionDate, ins.Deceased));
            Assert.True(ins.PaymentByIo && ins.SpecialSocialCategory);
            Assert.Equal("3", Assert.Single(ins.InsItemList).PaymentApproval);

            // Reusing the object for a person without hospital data resets Hospital, AdmissionDate
            // and Deceased to null and default dates instead of keeping the previous values.
            ins.GetInsurability("71020203354", ERequestType.RT_INFORMATION, EContactType.CT_OTHER, Jan2024, Dec2024);
            Assert.Equal(((string)null, default(DateTime), default(DateTime)), (ins.Hospital, ins.AdmissionDate, ins.Deceased));
        }

        [Fact]
        public void OnlyPeriodsOverlappingTheAskedPeriodComeBack()
        {
            var ins = Insurability();
            // The asked period runs from March to September 2023. Only the period starting 1
            // January 2022 overlaps it, and with no change of insurer the event stays ET_UNKNOWN.
            ins.GetInsurability("64091512754", ERequestType.RT_INFORMATION, EContactType.CT_AMBULATORY_CARE, new DateTime(2023, 3, 1), new DateTime(2023, 9, 30));
            Assert.Equal(new DateTime(2022, 1, 1), Assert.Single(ins.InsItemList).PeriodStart);
            Assert.Equal(EEventType.ET_UNKNOWN, ins.GenSituation.Event);

            // Asking from 2020 through 2024 returns three periods, and IsTruncated is set to mark
            // the list as cut short.
            ins.GetInsurability("216", "5530611", ERequestType.RT_INFORMATION, EContactType.CT_AMBULATORY_CARE, new DateTime(2020, 1, 1), Dec2024);
            Assert.Equal(3, ins.InsItemList.Length);
            Assert.True(ins.IsTruncated);
        }

        [Fact]
        public void ChangeOfInsurerGivesItsTransferSeenFromTheAnsweringInsurer()
        {
            var ins = Insurability();
            // This person changed insurer in 2024. The answer gives two periods, event
            // ET_CHANGE_DURING, and one incoming transfer from insurer 116 dated 1 July 2024.
            ins.GetInsurability("64091512754", ERequestType.RT_INFORMATION, EContactType.CT_AMBULATORY_CARE, Jan2024, Dec2024);
            Assert.Equal(EEventType.ET_CHANGE_DURING, ins.GenSituation.Event);
            Assert.Equal(2, ins.InsItemList.Length);
            var transfer = Assert.Single(ins.GenSituation.TransferList);
            Assert.Equal((EDirectionType.DT_FROM_OTHER_IO, "116", new DateTime(2024, 7, 1)), (transfer.Direction, transfer.Vi, transfer.DateTransfer));
            // A later query on the same object, for a person without a change, clears both the
            // event and the transfer list.
            ins.GetInsurability("71020203354", ERequestType.RT_INFORMATION, EContactType.CT_AMBULATORY_CARE, Jan2024, Dec2024);
            Assert.Equal((EEventType.ET_UNKNOWN, (Transfer[])null), (ins.GenSituation.Event, ins.GenSituation.TransferList));

            // Querying the former insurer by its own mutuality and membership number shows the
            // same transfer as outgoing, to 306.
            var old = Insurability();
            old.GetInsurability("116", "2209871", ERequestType.RT_INFORMATION, EContactType.CT_AMBULATORY_CARE, Jan2024, Dec2024);
            transfer = Assert.Single(old.GenSituation.TransferList);
            Assert.Equal((EDirectionType.DT_TO_OTHER_IO, "306"), (transfer.Direction, transfer.Vi));
        }

        [Fact]
        public void UnknownPersonIsTheGeneralErrorAndMissingIdsAreRefused()
        {
            var ins = Insurability();
            // An unknown person raises ExternalException carrying the general error code, with the
            // queried identifier in its message.
            var e = Assert.Throws<ExternalException>(() => ins.GetInsurability("99010199987", ERequestType.RT_INFORMATION, EContactType.CT_OTHER, Jan2024, Dec2024));
            Assert.Equal(-1610350080, e.ErrorCode);
            Assert.Contains("99010199987", e.Message);
            // An empty identifier, and a null mutuality in the two-identifier form, both raise
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => ins.GetInsurability("", ERequestType.RT_INFORMATION, EContactType.CT_OTHER, Jan2024, Dec2024));
            Assert.Throws<ArgumentException>(() => ins.GetInsurability(null, "5530611", ERequestType.RT_INFORMATION, EContactType.CT_OTHER, Jan2024, Dec2024));
        }
    }
}
