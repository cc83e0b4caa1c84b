/*
 * Declares three COM-callable invoicing operations. One sends an IEFactInput and returns a string,
 * one receives an IEFactReturn, and one removes messages named by an IEFactRemove.
 */
using System;

namespace EHealthConnector.invoicing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("CB409FE3-AEB6-46B7-90D0-8C380D4FA2A7")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IEFact
    {
        string SendBestanden(IEFactInput aInEFactInput);

        IEFactReturn ReceiveBestanden();

        void RemoveMessage(IEFactRemove aEFactRemove);
    }
}
