/*
 * Holds a PIN entry that is typed one character at a time, never longer than a set maximum, and
 * exposes each position for binding. Every change to Value shortens it if needed and raises
 * notifications on this model, on an optional parent view model property and through
 * ValueChangedAction. It then starts a debounced check that runs the configured validation and, if
 * that passes, the success command. Nothing is validated until SetValidation has been called.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace FenleFen.Core.Models
{
    public class PincodeModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Time of the most recent Value assignment; HandleValidation compares against it to skip
        /// stale runs.
        /// </summary>
        DateTime _typingStopped;

        int _maxLength = 4;
        int _validationDelay = 50;
        /// <summary>
        /// Validation check and success command stay null until SetValidation, so until then
        /// HandleValidation only waits and does nothing.
        /// </summary>
        Func<PincodeModel, Task<bool>> _validationMethod;
        Action _raiseParentPropertyChangedAction;
        IMvxAsyncCommand _onSuccessCommand;


        string _value = string.Empty;
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Null is stored as is, and longer input is cut: with a maximum of 4, "12345"
                // becomes "1234", so extra typed digits are dropped.
                if (value != null)
                {
                    if (value.Length > _maxLength)
                        value = value.Substring(0, _maxLength);
                }



                _value = value;

                // Notifications are raised before validation starts, so listeners already see the
                // new value by the time the success command can run.
                RaiseAllPropertiesChanged();
                ValueChanged();
                HandleValidation();
            }
        }


        public PincodeModel(int maxLength = 4)
        {
            _maxLength = maxLength;
        }

        /// <summary>
        /// Debounces validation, because each call waits the delay and then goes on only if no
        /// later assignment happened in the meantime. With a 50 ms delay and sets at 0 and 30 ms,
        /// the first call wakes at 50 ms, sees 20 ms elapsed and skips. The second wakes at 80 ms,
        /// sees 50 ms and validates.
        /// </summary>
        private async void HandleValidation()
        {

            _typingStopped = DateTime.Now;
            await Task.Delay(TimeSpan.FromMilliseconds(_validationDelay));

            if (_validationMethod != null)
            {
                if (DateTime.Now - _typingStopped >= TimeSpan.FromMilliseconds(_validationDelay))
                {
                    var isValid = await _validationMethod(this);
                    if (isValid && _onSuccessCommand != null)
                        await _onSuccessCommand.ExecuteAsync();
                }
            }

        }

        public void SetValidation(Func<PincodeModel, Task<bool>> validationMethod, IMvxAsyncCommand onSuccessCommand)
        {
            _validationMethod = validationMethod;
            _onSuccessCommand = onSuccessCommand;
        }

        public void SetPropertyChangedOnParentViewModel<T, T2>(T viewmodel, Expression<Func<T2>> property) where T : MvxNotifyPropertyChanged
        {
            // Only the latest parent binding is kept, and the property name is resolved from the
            // expression on each value change.
            _raiseParentPropertyChangedAction = () =>
            {
                viewmodel.RaisePropertyChanged(viewmodel.GetPropertyNameFromExpression(property));
            };
        }

        void ValueChanged()
        {
            _raiseParentPropertyChangedAction?.Invoke();
            ValueChangedAction?.Invoke();
        }

        public Action ValueChangedAction { get; set; }

        public void Delete()
        {
            if (Value?.Length > 0)
            {
                // Goes through the setter, so deleting also fires notifications and validation.
                Value = Value.Substring(0, Value.Length - 1);
            }
        }

        public void Add(string charr)
        {
            // Null or empty input is ignored, and anything appended past the maximum is cut by the
            // setter.
            if (!string.IsNullOrEmpty(charr))
                Value += charr;
        }

        public bool IsFilled
        {
            get
            {
                // Filled only at exactly the maximum length; a null value counts as length 0.
                var lengthOkay = (_value?.Length ?? 0) == _maxLength;
                return lengthOkay;
            }
        }

        /// <summary>
        /// Positions are 1-based, and positions beyond the maximum length are never filled.
        /// </summary>
        public bool Field1Filled => FieldFilled(1);
        public bool Field2Filled => FieldFilled(2);
        public bool Field3Filled => FieldFilled(3);
        public bool Field4Filled => FieldFilled(4);
        public bool Field5Filled => FieldFilled(5);
        public bool Field6Filled => FieldFilled(6);

        public bool FieldFilled(int fieldIndex)
        {
            return (_value?.Length ?? 0) >= fieldIndex;
        }


        public string Field1Value => GetFieldValue(1);
        public string Field2Value => GetFieldValue(2);
        public string Field3Value => GetFieldValue(3);
        public string Field4Value => GetFieldValue(4);
        public string Field5Value => GetFieldValue(5);
        public string Field6Value => GetFieldValue(6);


        /// <summary>
        /// Returns the character at a 1-based position, or empty if it is not typed yet; for "27",
        /// position 2 gives "7" and position 3 gives "".
        /// </summary>
        public string GetFieldValue(int fieldIndex)
        {
            if (!FieldFilled(fieldIndex))
                return string.Empty;
            return _value.Substring(fieldIndex - 1, 1);
        }

        /// <summary>
        /// Equality is by the Value string only: two null models are equal, and one null is not.
        /// </summary>
        public static bool operator == (PincodeModel a, PincodeModel b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Value == b.Value;
        }

        public static bool operator != (PincodeModel a, PincodeModel b) => !(a == b);
    }
}
