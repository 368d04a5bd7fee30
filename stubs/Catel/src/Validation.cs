// Stand-in for Catel's validation results and context (Catel.Data), written for this project;
// holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Catel.Data
{
    public enum ValidationResultType
    {
        Warning,
        Error
    }

    public interface IValidationResult
    {
        ValidationResultType ValidationResultType { get; }

        string Message { get; set; }

        object Tag { get; set; }
    }

    public interface IFieldValidationResult : IValidationResult
    {
        string PropertyName { get; }
    }

    public interface IBusinessRuleValidationResult : IValidationResult
    {
    }

    public abstract class ValidationResult : IValidationResult
    {
        protected ValidationResult(ValidationResultType validationResultType, string messageFormat, params object[] args)
        {
            ValidationResultType = validationResultType;
            Message = args is null || args.Length == 0 ? messageFormat : string.Format(CultureInfo.CurrentCulture, messageFormat, args);
        }

        public ValidationResultType ValidationResultType { get; }

        public string Message { get; set; }

        public object Tag { get; set; }

        public override string ToString() => Message;
    }

    public class FieldValidationResult : ValidationResult, IFieldValidationResult
    {
        public FieldValidationResult(string propertyName, ValidationResultType validationResultType, string messageFormat, params object[] args)
            : base(validationResultType, messageFormat, args)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }

        public static FieldValidationResult CreateError(string propertyName, string messageFormat, params object[] args)
            => new FieldValidationResult(propertyName, ValidationResultType.Error, messageFormat, args);

        public static FieldValidationResult CreateWarning(string propertyName, string messageFormat, params object[] args)
            => new FieldValidationResult(propertyName, ValidationResultType.Warning, messageFormat, args);
    }

    public class BusinessRuleValidationResult : ValidationResult, IBusinessRuleValidationResult
    {
        public BusinessRuleValidationResult(ValidationResultType validationResultType, string messageFormat, params object[] args)
            : base(validationResultType, messageFormat, args)
        {
        }

        public static BusinessRuleValidationResult CreateError(string messageFormat, params object[] args)
            => new BusinessRuleValidationResult(ValidationResultType.Error, messageFormat, args);

        public static BusinessRuleValidationResult CreateWarning(string messageFormat, params object[] args)
            => new BusinessRuleValidationResult(ValidationResultType.Warning, messageFormat, args);
    }

    public interface IValidationContext
    {
        bool HasErrors { get; }

        bool HasWarnings { get; }

        long LastModifiedTicks { get; }

        void Add(IFieldValidationResult fieldValidationResult);

        void Add(IBusinessRuleValidationResult businessRuleValidationResult);

        void Remove(IValidationResult validationResult);

        List<IValidationResult> GetValidations();
    }

    public class ValidationContext : IValidationContext
    {
        private readonly List<IValidationResult> _results = new List<IValidationResult>();

        public bool HasErrors => _results.Any(x => x.ValidationResultType == ValidationResultType.Error);

        public bool HasWarnings => _results.Any(x => x.ValidationResultType == ValidationResultType.Warning);

        public void Add(IFieldValidationResult fieldValidationResult) => AddResult(fieldValidationResult);

        public void Add(IBusinessRuleValidationResult businessRuleValidationResult) => AddResult(businessRuleValidationResult);

        public long LastModifiedTicks { get; private set; }

        public void Remove(IValidationResult validationResult)
        {
            _results.Remove(validationResult);
            LastModifiedTicks = DateTime.Now.Ticks;
        }

        public List<IValidationResult> GetValidations() => _results.ToList();

        public override string ToString() => string.Join(Environment.NewLine, _results.Select(x => x.ToString()));

        private void AddResult(IValidationResult result)
        {
            if (result is not null && !_results.Contains(result))
            {
                _results.Add(result);
                LastModifiedTicks = DateTime.Now.Ticks;
            }
        }
    }

    public static class ValidationContextExtensions
    {
        public static List<IValidationResult> GetErrors(this IValidationContext context) => Of(context, ValidationResultType.Error);

        public static List<IValidationResult> GetWarnings(this IValidationContext context) => Of(context, ValidationResultType.Warning);

        public static List<IFieldValidationResult> GetFieldErrors(this IValidationContext context) => Of(context, ValidationResultType.Error).OfType<IFieldValidationResult>().ToList();

        public static List<IFieldValidationResult> GetFieldWarnings(this IValidationContext context) => Of(context, ValidationResultType.Warning).OfType<IFieldValidationResult>().ToList();

        public static List<IBusinessRuleValidationResult> GetBusinessRuleValidations(this IValidationContext context) => context.GetValidations().OfType<IBusinessRuleValidationResult>().ToList();

        public static List<IBusinessRuleValidationResult> GetBusinessRuleErrors(this IValidationContext context) => Of(context, ValidationResultType.Error).OfType<IBusinessRuleValidationResult>().ToList();

        public static List<IBusinessRuleValidationResult> GetBusinessRuleWarnings(this IValidationContext context) => Of(context, ValidationResultType.Warning).OfType<IBusinessRuleValidationResult>().ToList();

        public static int GetValidationCount(this IValidationContext context) => context.GetValidations().Count;

        public static int GetErrorCount(this IValidationContext context) => context.GetErrors().Count;

        public static int GetWarningCount(this IValidationContext context) => context.GetWarnings().Count;

        /// <summary>
        /// Brings the results of <paramref name="additionalContext"/> into <paramref name="context"/>. With
        /// <paramref name="onlyAddValidation"/> (the default) results are only added; otherwise results that the other context
        /// does not hold are removed first.
        /// </summary>
        public static void SynchronizeWithContext(this IValidationContext context, IValidationContext additionalContext, bool onlyAddValidation = true)
        {
            var others = additionalContext.GetValidations();
            if (!onlyAddValidation)
            {
                foreach (var result in context.GetValidations().Where(x => !others.Contains(x)))
                {
                    context.Remove(result);
                }
            }

            foreach (var result in others)
            {
                if (result is IFieldValidationResult field)
                {
                    context.Add(field);
                }
                else if (result is IBusinessRuleValidationResult businessRule)
                {
                    context.Add(businessRule);
                }
            }
        }

        private static List<IValidationResult> Of(IValidationContext context, ValidationResultType type)
            => context.GetValidations().Where(x => x.ValidationResultType == type).ToList();
    }
}
