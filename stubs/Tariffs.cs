// Stand-in data shared by the MyCareNet service replacements (tarification, eAttest): the tariff table of
// data/tariffs.json, nomenclature code -> legal fee, reimbursement and the patient's share.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace be.fgov.ehealth.mycarenet.standin
{
    public class Tariff
    {
        public decimal Fee { get; set; }
        public decimal Reimbursement { get; set; }
        public decimal PatientShare { get; set; }
    }

    public static class TariffTable
    {
        private static Dictionary<string, Tariff> _tariffs;

        /// <summary>The tariff of a nomenclature code, or null for a code the table lacks.</summary>
        public static Tariff Find(string aCode)
        {
            _tariffs = _tariffs ?? JsonConvert.DeserializeObject<Dictionary<string, Tariff>>(
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "tariffs.json")));
            return aCode != null && _tariffs.TryGetValue(aCode, out var tariff) ? tariff : null;
        }
    }
}
