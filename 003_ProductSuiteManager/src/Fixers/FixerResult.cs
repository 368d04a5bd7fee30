/*
 * Outcome of a fixer run, saying whether the product needs a restart.
 */
namespace ProductSuiteManager.Fixers
{
    public class FixerResult
    {
        public FixerResult(bool isRestartRequired)
        {
            IsRestartRequired = isRestartRequired;
        }

        public bool IsRestartRequired { get; private set; }
    }
}
