// Stand-in for Catel's validation context extension methods (Catel), written for this project; holds only the members
// the project calls. HasWarningsOrErrors sits in namespace Catel: its callers import Catel, not always Catel.Data.
using Catel.Data;

namespace Catel
{
    public static class ValidationContextStateExtensions
    {
        public static bool HasWarningsOrErrors(this IValidationContext context) => context.HasWarnings || context.HasErrors;
    }
}
