/*
 * Exception carrying a validation message. The second constructor also keeps the Field and
 * FieldValidationMessage that the message came from, and it takes its text from that message's
 * Message.
 */
using System;
using Catel.Data;

namespace Brireren.DataValidation
{
    public class ValidationException : Exception
    {
        /// <summary>
        /// Only the text is set here, so Field and FieldValidationMessage stay null.
        /// </summary>
        public ValidationException(string validationMessage) : base(validationMessage)
        {
        }

        public ValidationException(Field field, FieldValidationMessage fieldValidationMessage) : base(fieldValidationMessage.Message)
        {
            Field = field;
            FieldValidationMessage = fieldValidationMessage;
        }

        public Field Field { get; private set; }
        public FieldValidationMessage FieldValidationMessage { get; private set; }
    }
}
