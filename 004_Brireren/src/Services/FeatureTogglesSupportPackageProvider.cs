/*
 * Writes every feature toggle's name, set value and effective value to featureToggles.csv in the
 * support package, as CSV with a header row built from the row type.
 */
namespace Brireren.Services
{
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using CsvHelper;
    using Orc.FeatureToggles;
    using Orc.SupportPackage;

    public class FeatureTogglesSupportPackageProvider : SupportPackageProviderBase
    {
        #region Fields
        private readonly IFeatureToggleService _featureToggleService;
        #endregion

        #region Constructors
        public FeatureTogglesSupportPackageProvider(IFeatureToggleService featureToggleService)
        {
            Argument.IsNotNull(() => featureToggleService);

            _featureToggleService = featureToggleService;
        }
        #endregion

        #region Methods
        public override async Task ProvideAsync(ISupportPackageContext supportPackageContext)
        {
            // Each toggle becomes an anonymous object whose three properties become the CSV
            // columns, in this order.
            var features = _featureToggleService.GetToggles()
                .Select(row => new
                {
                    Name = row.Name,
                    Value = row.Value,
                    EffectiveValue = row.EffectiveValue
                })
                .ToList();

            using (var writer = new StreamWriter(supportPackageContext.GetFile("featureToggles.csv")))
            {
                // Invariant culture keeps number and boolean formatting independent of the
                // machine's locale.
                using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture, false))
                {
                    // The header comes from the runtime type of the first item, the same anonymous
                    // type every row has.
                    if (features.Count > 0)
                    {
                        csv.WriteHeader(features.FirstOrDefault().GetType());
                        await csv.NextRecordAsync();
                    }

                    foreach (var feature in features)
                    {
                        csv.WriteRecord(feature);
                        await csv.NextRecordAsync();
                    }
                }
            }
        }
        #endregion
    }
}
