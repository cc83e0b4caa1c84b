/*
 * Declares COM-visible enums for a patient's sex and a two-value language choice. The fixed GUIDs
 * and explicit numbers are what COM clients see.
 */
using System;
using System.Runtime.InteropServices;
using NLog;

using EHealthConnector.Connector;
using be.ehealth.technicalconnector.service.sts.security.impl;
using be.ehealth.technicalconnector.service.sts.security;
using be.ehealth.technicalconnector.session;

namespace EHealthConnector.Common
{
    [ComVisible(true),
        Guid("48B5C248-91D0-442F-A50A-595B758A62E4")]
    public enum Sexe
    {
        FEMALE = 0,
        MALE = 1,
        CHANGED = 2,
        UNKNOWN = 3,
        UNDEFINED = 4
    }

    [ComVisible(true),
        Guid("4F70067D-81D4-4F83-9F77-532EE247B3F2")]
    public enum BrasarenLanguage
    {
        /// <summary>
        /// Numbering starts at 1, so a default-initialised value of 0 matches neither language.
        /// </summary>
        LANG_NL = 1,
        LANG_FR = 2
    };

}
