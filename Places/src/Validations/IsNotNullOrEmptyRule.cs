/*
 * Validation rule that fails for null and for strings that are empty or only whitespace.
 */
namespace Places.Validations
{
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public IsNotNullOrEmptyRule()
        {
            ValidationMessage = "Should not be empty";
        }
        public string ValidationMessage { get; set; }


        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }
            // For a T that is not string, the as-cast yields null, so any non-null non-string
            // value also returns false.
            return !string.IsNullOrWhiteSpace(value as string);
        }
    }
}
