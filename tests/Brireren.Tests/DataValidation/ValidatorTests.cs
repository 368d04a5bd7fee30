using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brireren.DataValidation;
using Brireren.DataValidation.Services;
using Brireren.Licensing;
using Catel.Data;
using Catel.IoC;
using Portable.Xaml;
using Xunit;

namespace Brireren.Tests.DataValidation
{
    public class ValidatorTests
    {
        private const string Scheme = @"<Validator>
  <Entity EntityName=""Orders"" Path=""orders.csv"">
    <Field ColumnName=""Id"" Type=""Integer""><Unique /></Field>
    <Field ColumnName=""Status""><AllowedValues Values=""Open, Closed"" /></Field>
    <Field ColumnName=""Amount"" Type=""Decimal"" IsNullable=""True""><GreaterThan Value=""0"" /></Field>
  </Entity>
</Validator>";

        public ValidatorTests()
        {
            Parts.Initialize(typeof(IDataSource), typeof(LicenseInfo), typeof(Validator));
        }

        private static string CreateFolder(string orders)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "orders.csv"), orders);
            File.WriteAllText(Path.Combine(folder, "scheme.vxml"), Scheme);
            return folder;
        }

        private static async Task<IValidationContext> ValidateBehindLicenceCheckAsync(string scheme, string folder)
        {
            var upgradeService = new FileUpgradeService();
            var validator = (Validator)XamlServices.Parse(upgradeService.Upgrade(scheme));
            validator.ServiceLocator = ServiceLocator.Default;

            var context = new ValidationContext();
            await validator.InitializeSchemeAsync(context);
            context.SynchronizeWithContext(await validator.ValidateSchemeAsync());
            if (context.HasErrors)
            {
                return context;
            }

            context.SynchronizeWithContext(await validator.ValidateAsync(folder));
            return context;
        }

        [Fact]
        public async Task RunnerStopsAtTheLicenceCheckWithoutALicence()
        {
            var folder = CreateFolder("Id,Status,Amount\n1,Open,5\n");
            var runner = new ValidatorRunner(Path.Combine(folder, "scheme.vxml"), new FileUpgradeService());

            await Assert.ThrowsAsync<InvalidLicenseException>(() => runner.ValidateAsync(folder));
        }

        [Fact]
        public async Task FolderIsValidatedAgainstTheScheme()
        {
            var folder = CreateFolder("Id,Status,Amount\n1,Open,5\n2,Closed,\n2,Pending,-1\n");

            var context = await ValidateBehindLicenceCheckAsync(Scheme, folder);

            var messages = context.GetErrors().Select(x => x.ToString()).OrderBy(x => x).ToList();
            Assert.Equal(new[]
            {
                "Error: [Orders.Amount.Row4]: Value '-1' must be 'GreaterThan' '0'",
                "Error: [Orders.Id.Row4]: Found duplicate value '2'",
                "Error: [Orders.Status.Row4]: Value 'Pending' is not allowed. Allowed values are 'Open, Closed'",
            }, messages);
        }

        [Fact]
        public async Task MissingColumnStopsTheRunBeforeTheRules()
        {
            var folder = CreateFolder("Id,Amount\n1,5\n1,6\n");

            var context = await ValidateBehindLicenceCheckAsync(Scheme, folder);

            var error = Assert.Single(context.GetErrors());
            Assert.Equal("Missing columns", error.Tag);
        }

        [Fact]
        public async Task SchemeErrorsStopTheRunBeforeTheData()
        {
            var scheme = Scheme.Replace(@"<Unique />", @"<Unique CombineWith=""Missing"" />");
            var folder = CreateFolder("Id,Status,Amount\n1,Open,5\n");

            var context = await ValidateBehindLicenceCheckAsync(scheme, folder);

            var error = Assert.Single(context.GetErrors());
            Assert.Equal("Field name 'Missing' must be defined in Orders entity", error.Message);
        }
    }
}
