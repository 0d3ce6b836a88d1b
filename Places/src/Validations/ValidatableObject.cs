/*
 * Wraps a bindable value together with a list of rules and an observable list of error messages.
 * Changing Value runs no checks; only Validate runs them. Validate refreshes Errors and IsValid,
 * so bound UI updates.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Places.Validations
{
    public class ValidatableObject<T> : BindableObject, IValidity
    {
        private readonly List<IValidationRule<T>> _validations;
        private readonly ObservableCollection<string> _errors;
        private T _value;
        private bool _isValid;

        public List<IValidationRule<T>> Validations
        {
          get { return _validations; }
         }

        public ObservableCollection<string> Errors
        {
          get { return _errors; }
        }

        public T Value
        {
            get { return _value; }
            set
            {
              _value = value;
              OnPropertyChanged("Value");
            }
        }

        public bool IsValid
        {
          get { return _isValid; }
          // Setting IsValid to true also empties Errors, so a valid object never shows stale
          // messages.
          set
           {
             _isValid = value;
             if (value)
             {
              _errors.Clear();
                }
              OnPropertyChanged("IsValid");
              }
        }

        public ValidatableObject()
        {
          _isValid = true;
          _errors = new ObservableCollection<string>();
          _validations = new List<IValidationRule<T>>();
        }

           public bool Validate()
           {
                // Errors are cleared first so messages from earlier runs do not pile up.
                Errors.Clear();

                // Every rule is checked, not just the first failing one. The lazy query runs
                // inside the foreach, and messages are added in rule order.
                IEnumerable<string> errors = _validations.Where(v => !v.Check(Value))
                  .Select(v => v.ValidationMessage);

                foreach (string error in errors)
                Errors.Add(error);

                IsValid = !Errors.Any();

                return IsValid;
            }
    }

}
