/*
 * Has one COM-callable operation that takes an IETarPatient with its IETarBehandeling list and
 * returns an IETarReturn.
 */
using System;

namespace EHealthConnector.tarifering
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("82D1027A-2C3C-4F40-8FE1-7866C1077594")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface ITarif
    {
        IETarReturn GetTarif(IETarPatient aInETarPatient);
    }
}
