/*
 * Reverses IsContained: each value picked by GetValuesToValidate that does appear in the
 * referenced field In is reported. In, CaseSensitive and the scheme check of the referenced entity
 * and field are inherited.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Catel.Data;
using Catel.Logging;

namespace Brireren.DataValidation
{
    public class IsNotContained : IsContained
    {
        #region Overrides of ValidationRule

        public override string Name
        {
            get { return "IsNotContained"; }
        }

        public override async Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext)
        {
            var results = new List<FieldValidationMessage>();

            var values = validationContext.Data[validationContext.EntityName].GetFieldValues(validationContext.Field.Name);

            // The referenced table is read through the Data indexer with no prior existence check,
            // and with CaseSensitive false both sides are lowercased with the context culture, as
            // in IsContained.
            var culture = validationContext.Culture ?? CultureInfo.InvariantCulture;
            var joinValuesSet = GetJoinValuesSet(validationContext.Data[In.Entity], culture);

            foreach (var item in GetValuesToValidate(values, validationContext.Field))
            {
                if (!CanContinueValidating(results, validationContext))
                {
                    break;
                }

                // A hit here is the failure case, the opposite of IsContained.
                if (joinValuesSet.Contains(CaseSensitive ? item.Value : item.Value?.ToLower(culture)))
                {
                    results.Add(CreateValidationMessage(validationContext, item.Line, $"Value '{item.Value}' exists in [{In.Entity}.{In.Name}]"));
                }
            }

            return results;
        }

        #endregion
    }

}
