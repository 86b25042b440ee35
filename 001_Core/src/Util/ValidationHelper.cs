using System.Text.RegularExpressions;

namespace Core.Util
{
    public static class ValidationHelper
    {
        /// <summary>
        /// Null or empty input is rejected before the pattern runs. The pattern accepts a quoted or
        /// dotted local part, then either a bracketed four-number domain or dotted labels.
        /// </summary>
        public static bool IsEmailValid(string strIn)
        {
            if (string.IsNullOrEmpty(strIn))
            {
                return false;
            }

            return Regex.IsMatch(strIn,
                @"^(?(" + "\")(" + "\".+?" + "\"@)|(([0-9a-zA-Z]((\\.(?!\\.))|" + "[-!#\\$%&\'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-zA-Z])@))" + "(?(\\[)" + "(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-zA-Z][-\\w]*[0-9a-zA-Z]\\.)+[a-zA-Z]{2,6}))$");
        }

        public static bool IsNumberValid(string strIn)
        {
            // This succeeds only if the whole string parses as a long, so "12a" fails, and so does
            // a value outside the long range.
            return long.TryParse(strIn, out _);
        }
    }
}
