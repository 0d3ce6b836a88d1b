/*
 * Anything carrying a settable validity flag.
 */
namespace Places.Validations
{
    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}
