/*
 * Element of IEFactReturn.ReferenceLijst, with Reference and Response strings and a Hash.
 * IEFactTackHash has only that Hash property.
 */
using System;

namespace EHealthConnector.invoicing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("9D0F47AE-FCE9-4FE4-A70B-77D323490079")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IEFactTack
    {
        string Reference { get; set; }

        string Response { get; set; }

        byte[] Hash { get; set; }
    }
}
