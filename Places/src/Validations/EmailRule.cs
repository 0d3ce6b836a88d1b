/*
 * Validation rule that accepts a string only if it is non-empty, matches a word-character email
 * pattern and does not end with a period. The message can be replaced through the settable
 * property.
 */
using System;
using System.Text.RegularExpressions;

namespace Places.Validations
{
    public class EmailRule : IValidationRule<string>
    {
        public EmailRule()
        {
            ValidationMessage = "Debe ser un correo electrónico válido";
        }
        public string ValidationMessage { get; set; }

        public bool Check(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            var emailregex = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
            return emailregex.IsMatch(value) && !value.EndsWith(".");
        }
    }

}
