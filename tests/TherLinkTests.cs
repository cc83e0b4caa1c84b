/*
 * Tests for the therapeutic link calls on TherLink. The constructor activates a fallback session
 * before creating the TherLink, and xUnit runs it again for each test. Put, Get and Revoke all
 * take the same four arguments: an empty or twelve-digit first argument, the INSS, the last name
 * and the first name.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Connector;
using Xunit;

namespace EHealthConnector.Tests
{
    public class TherLinkTests
    {
        private readonly TherLink.TherLink _therLink;

        public TherLinkTests()
        {
            new EhSessionEngine { IsProduction = false }.ActivateFallbackSession(ObsaNor.Program.CreateSession());
            _therLink = new TherLink.TherLink();
        }

        [Fact]
        public void PutGivesALinkFromTodayForFifteenMonths()
        {
            _therLink.PutTherLink("", "81051512345", "Wouters", "Lies");
            var link = _therLink.GetTherLink("", "81051512345", "Wouters", "Lies");
            Assert.True(link.HasTherLink);
            Assert.Equal(DateTime.Today, link.StartDate.Date);
            // A new link runs for fifteen months from today; only the date parts are compared, so
            // the time of day does not matter.
            Assert.Equal(DateTime.Today.AddMonths(15), link.EndDate.Date);
        }

        [Fact]
        public void RevokeEndsTheLink()
        {
            _therLink.PutTherLink("123456789012", "82061612346", "Mertens", "Tom");
            _therLink.RevokeTherLink("123456789012", "82061612346", "Mertens", "Tom");
            // After a revoke, Get reports no link even though a Put came first.
            Assert.False(_therLink.GetTherLink("123456789012", "82061612346", "Mertens", "Tom").HasTherLink);
        }

        [Fact]
        public void SecondPutAndRevokeWithoutLinkAreRefused()
        {
            _therLink.PutTherLink("", "83071712347", "Jacobs", "Eva");
            var put = Assert.Throws<ExternalException>(() => _therLink.PutTherLink("", "83071712347", "Jacobs", "Eva"));
            // Both refusals share one ErrorCode, so only the message tells a duplicate Put from a
            // revoke without a link.
            Assert.Equal(unchecked((int)0xA004050B), put.ErrorCode);
            Assert.Contains("already exists", put.Message);
            var revoke = Assert.Throws<ExternalException>(() => _therLink.RevokeTherLink("", "84081812348", "Claes", "Bart"));
            Assert.Equal(unchecked((int)0xA004050B), revoke.ErrorCode);
            Assert.Contains("No running therapeutic link", revoke.Message);
        }

        [Fact]
        public void OnlyLinksOfTheSessionsNihiiCount()
        {
            // Patient 60021511347 has a link with another doctor in the service's data.
            Assert.False(_therLink.GetTherLink("", "60021511347", "Janssens", "Piet").HasTherLink);
            // A link held by another doctor neither counts for Get nor blocks this Put.
            _therLink.PutTherLink("", "60021511347", "Janssens", "Piet");
            Assert.True(_therLink.GetTherLink("", "60021511347", "Janssens", "Piet").HasTherLink);
        }
    }
}
