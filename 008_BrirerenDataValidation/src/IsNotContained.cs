/*
 * Reverses IsContained: each value picked by GetValuesToValidate that does appear in the
 * referenced field In is reported. In, CaseSensitive and the scheme check of the referenced entity
 * and field are inherited.
 */
using System.Collections.Generic;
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
            // and values are matched exactly as stored.
            var joinValuesSet = new HashSet<string>(validationContext.Data[In.Entity].GetFieldValues(In.Name).Select(x => x.Value));

            foreach (var item in GetValuesToValidate(values, validationContext.Field))
            {
                if (!CanContinueValidating(results, validationContext))
                {
                    break;
                }

                // A hit here is the failure case, the opposite of IsContained.
                if (joinValuesSet.Contains(item.Value))
                {
                    results.Add(CreateValidationMessage(validationContext, item.Line, $"Value '{item.Value}' exists in [{In.Entity}.{In.Name}]"));
                }
            }

            return results;
        }

        #endregion
    }

}
