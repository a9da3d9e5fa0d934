/*
 * Constant integer error codes and constant message strings for the status code applet, kept in
 * two separate structs; one message states a 10-character limit on status code length.
 */
namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Error reference struct
    /// </summary>
    public struct StatusCodeAppletError
    {
        public const int NOGROUPKEY = 1;
        public const int CANNOTDELETE = 2;
    }
    /// <summary>
    /// Error messages struct
    /// </summary>
    public struct StatusCodeAppletErrorMsg
    {

        public const string NOGROUPKEY = "No group key was found for the Duplicate Per Status Code node.";
        public const string STATUSCODELEN = "Status code length exceeds maximum length of 10.";
        public const string STATUSCODEDUP = "Status Code already exists";
    }

}
