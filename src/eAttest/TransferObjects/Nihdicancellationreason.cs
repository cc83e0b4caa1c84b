/*
 * COM-visible set of seven single-letter cancellation reasons, A to G, numbered 0 to 6.
 */
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects
{
    [
        Guid("894909A3-0735-49BA-9A6F-12FD60867507"),
        ComVisible(true)
    ]
    public enum Nihdicancellationreason
    {
        A,B,C,D,E,F,G
    }
}
