/*
 * A COM-visible place of an encounter, given as a location code string, a location type string and
 * an integer service code.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("04106B85-E9EE-4EF0-A8BB-F28F886CFE37")]
    [ProgId("be.obsanor.eattest.Encounterlocation")]
    public class EAttestEncounterlocation : IEAttestEncounterlocation
	{
		public string EncounterLocationRiziv { get; set; }
		public string EncounterLocationType { get; set; }
		public int NihdiService { get; set; }
	}
}
