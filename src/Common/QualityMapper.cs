/*
 * Treats a string as a doctor's number when its first character is "1": "10012345678" gives true,
 * while "30012345678" and "" give false.
 */
using System;
using EHealthConnector.eAttest.TransferObjects;


namespace EHealthConnector.Common
{
    public class QualityMapper
    {

        public static bool isDoctor(String nihii)
        {
            if (nihii.StartsWith("1"))
            {
                return true;
            }
            return false;
        }
    }
}
