/*
 * Converts between ConfirmationMethod and its lowercase text form, in both directions.
 */
namespace FenleFen.Core.Models
{
    public static class ConfirmationMethodExtensions
    {
        public static ConfirmationMethod ToConfirmationMethod(this string text)
        {
            // Matching ignores case; null, empty or unknown text falls to LOCAL_AUTH, so "SMS"
            // gives SMS and "face" gives LOCAL_AUTH.
            switch (text?.ToLower())
            {
                case "sms": return ConfirmationMethod.SMS;
                case "pin": return ConfirmationMethod.PIN;
                default: return ConfirmationMethod.LOCAL_AUTH;
            }
        }

        public static string ToText(this ConfirmationMethod method)
        {
            switch (method)
            {
                case ConfirmationMethod.SMS: return "sms";
                case ConfirmationMethod.PIN: return "pin";
                // Any value without its own text, such as LOCAL_AUTH, maps to an empty string.
                default: return string.Empty;
            }
        }
    }
}
