/*
 * Describes one rejection rule: a type string, two integer codes, a flag and an XPath string.
 */
namespace EHealthConnector.eAttest.Models
{
    public class EAttestRejectionDefinition
    {
        public string RejectionType { get; set; }
        public int BrasarenCode { get; set; }
        public int Ce { get; set; }
        public bool FBIO { get; set; }
        public string XPath { get; set; }
    }
}
