/*
 * Builds the email field as ValidatableObject<string> with two rules, a required check and then a
 * format check. The tests then look at the result of Validate, IsValid and the Errors collection,
 * including the order of the messages.
 */
using Places.Validations;
using Xunit;

namespace Places.Tests
{
    /// <summary>
    /// The email field as RegisterViewModel and RecoveryViewModel build it: required, then format.
    /// </summary>
    public class ValidationTests
    {
        /// <summary>
        /// The rules are added in this order, so a missing value puts the required message first in
        /// Errors.
        /// </summary>
        static ValidatableObject<string> EmailField(string value)
        {
            var email = new ValidatableObject<string>();
            email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El correo electrónico es requerido" });
            email.Validations.Add(new EmailRule());
            email.Value = value;
            return email;
        }

        /// <summary>
        /// Two bad inputs are checked: a trailing dot after the domain, and no "@" at all.
        /// </summary>
        [Theory]
        [InlineData("ana@places.cl", true)]
        [InlineData("ana@places.cl.", false)]
        [InlineData("ana.places.cl", false)]
        public void EmailFormatDecidesValidity(string value, bool valid)
        {
            var email = EmailField(value);

            Assert.Equal(valid, email.Validate());
            Assert.Equal(valid, email.IsValid);
            // A valid address leaves Errors empty, and an invalid one yields only the format
            // message.
            Assert.Equal(valid ? new string[0] : new[] { "Debe ser un correo electrónico válido" }, email.Errors);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("   ")]
        public void MissingEmailShowsTheRequiredMessageFirst(string value)
        {
            var email = EmailField(value);

            Assert.False(email.Validate());
            Assert.Equal("El correo electrónico es requerido", email.Errors[0]);
            // A null or blank value fails both rules, so there are two messages. The
            // whitespace-only case shows that blank text counts as missing.
            Assert.Equal(2, email.Errors.Count);
        }
    }
}
