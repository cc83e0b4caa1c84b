/*
 * Places an encounter by EncounterLocationRiziv and EncounterLocationType strings plus an integer
 * NihdiService code. Each IEAttestCgd holds one.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("D8F6D106-D042-439D-BBDB-F4FBE850A93E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestEncounterlocation
    {
        string EncounterLocationRiziv { get; set; }
        string EncounterLocationType { get; set; }
        int NihdiService { get; set; }
    }
}
