/*
 * Event arguments carrying one value of type T, set once at construction.
 */
using System;

namespace Places.Controls
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
