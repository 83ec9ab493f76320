/*
 * Wraps one ConfirmationMethod value in an object built through FromConfirmationMethod, so the
 * choice can be held as a unit.
 */
namespace FenleFen.Core.Models
{
    public class ConfirmationMethodCache
    {
        public ConfirmationMethod ConfirmationMethod { get; set; }

        public static ConfirmationMethodCache FromConfirmationMethod(ConfirmationMethod method)
        {
            return new ConfirmationMethodCache
            {
                ConfirmationMethod = method
            };
        }
    }
}
