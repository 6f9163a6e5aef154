/*
 * Collects the fixed strings a web-service layer uses: a user name, state codes, validation
 * states, result codes, and error codes with their descriptions. Each ERRORCODE_ constant pairs
 * with the ERRORDESC_ constant that has the same suffix.
 */
using System;

namespace NORSATIX.Isor.Application.Bll
{
    public static class WebConstants
    {
        public const string WEBSERVICE_USER = "Multichannel";

        public const string SMSTATE_1OF2   = "FOBB_BANK_SIGN_1OF2";
        public const string SMSTATE_2OF2   = "FOBB_BANK_SIGN_2OF2";
        public const string SMSTATE_DECLINED = "FOBB_DECLINED";
        public const string SMSTATE_CANCELED = "FOBB_CANCELED";

        public const string VALIDSTATE_NONVALIDATED  = "NON_VALIDATED";
        public const string VALIDSTATE_INVALID       = "INVALID";
        /// <summary>
        /// This value contains a space, unlike the other validation states, which use underscores.
        /// </summary>
        public const string VALIDSTATE_NOSIGNATURE   = "NO SIGNATURE";
        public const string VALIDSTATE_VALIDATED     = "VALIDATED";
        public const string VALIDSTATE_AFTERCP       = "VALIDATED_AFTER_CP";
 
        // Invoke Result
        public const string RESULT_OK = "0";
        public const string RESULT_WARNING = "4";
        public const string RESULT_ERROR = "8";
        /// <summary>
        /// Result codes are strings, and "C" is not a digit, so parsing them as integers would
        /// fail; compare them as text.
        /// </summary>
        public const string RESULT_CRITICAL = "C";

        // Invoke Errors
        public const String ERRORCODE_GENERAL                   = "MSLC001";
        public const String ERRORCODE_BUSINESS                  = "MSL8000";
        public const String ERRORCODE_NOAPPLICATION             = "MSL8010";
        public const String ERRORCODE_INVALIDAPPLICATION        = "MSL8011";
        public const String ERRORCODE_WARN_PUBLISHMSL           = "MSL4010";
        public const String ERRORCODE_WARN_SETDOCUMENT          = "MSL4011";

        public const String ERRORDESC_GENERAL              = "General error";
        public const String ERRORDESC_BUSINESS             = "General business error";
        public const String ERRORDESC_NOAPPLICATION        = "Missing application error";
        /// <summary>
        /// This and the two WARN descriptions contain a {0} placeholder for String.Format.
        /// String.Format(ERRORDESC_INVALIDAPPLICATION, 42) yields "Invalid application error 42",
        /// while formatting it with no argument throws a FormatException.
        /// </summary>
        public const String ERRORDESC_INVALIDAPPLICATION   = "Invalid application error {0}";
        public const String ERRORDESC_WARN_PUBLISHMSL      = "Error PublishMsl {0}";
        public const String ERRORDESC_WARN_SETDOCUMENT     = "Error SetDocument.Content {0}";

    }
}
