/*
 * Tests the data validator end to end. Each test writes a scheme and data files into a new temp
 * folder, runs ValidatorRunner on it and compares the sorted result strings. The shared scheme and
 * data make each rule fail on a known row. The other tests vary them to show scheme errors,
 * missing data, licence refusal, an unsupported source and the reuse of a stream scheme. The
 * constructor initializes the parts and registers NoLicenseValidationService, which the licence
 * test replaces.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brireren.DataValidation;
using Brireren.DataValidation.Services;
using Brireren.Licensing;
using Catel.Data;
using Catel.IoC;
using Xunit;

namespace Brireren.Tests.DataValidation
{
    public class ValidatorTests
    {
        /// <summary>
        /// Customers is tab-delimited. Orders sets no delimiter and is read from a comma file. Ref
        /// is trimmed at both ends, so " R1 " on row 2 passes the pattern and the length rule.
        /// </summary>
        private const string Scheme = @"<Validator xmlns=""clr-namespace:Brireren.DataValidation;assembly=Brireren.DataValidation"">
  <Entity EntityName=""Customers"" Path=""customers.txt"" Delimiter=""tab"">
    <Field ColumnName=""Code""><Unique /></Field>
    <Field ColumnName=""Name"" />
    <Field ColumnName=""Country""><AllowedValues Values=""NL, BE"" CaseSensitive=""False"" /></Field>
  </Entity>
  <Entity EntityName=""Orders"" Path=""orders.csv"">
    <Field ColumnName=""Id"" Type=""Integer""><Unique /></Field>
    <Field ColumnName=""Customer""><IsContained In=""Customers.Code"" /></Field>
    <Field ColumnName=""Ref"" Trim=""Start, End""><RegEx Match=""^R[0-9]+$"" /><StringLength MaxLength=""3"" /><IsNotContained In=""Customers.Code"" /></Field>
    <Field ColumnName=""Qty"" Type=""Integer""><GreaterThan Value=""0"" /><LessThanOrEqualTo Value=""100"" /></Field>
    <Field ColumnName=""Price"" Type=""Decimal"" IsNullable=""True""><GreaterThanOrEqualTo Value=""0"" /><LessThan Value=""1000"" /></Field>
    <Field ColumnName=""Total"" Type=""Decimal""><NotEqualTo Value=""0"" /><GreaterThanOrEqualTo FieldName=""Qty"" /></Field>
    <Field ColumnName=""Currency""><EqualTo Value=""EUR"" /></Field>
    <Field ColumnName=""Date"" Type=""DateTime"" />
  </Entity>
</Validator>";

        /// <summary>
        /// Row 4 (C3) has an empty Name and a country outside NL and BE. The lower-case "nl" on row
        /// 2 passes because the allowed values are compared without case.
        /// </summary>
        private const string Customers = "Code\tName\tCountry\nC1\tAlice\tnl\nC2\tBob\tBE\nC3\t\tXX\n";

        /// <summary>
        /// The header counts as row 1, so the order for C9 is row 4 and the duplicate Id 3 is row
        /// 5. Row 3 has an empty Price, which passes because Price is nullable.
        /// </summary>
        private const string Orders = "Id,Customer,Ref,Qty,Price,Total,Currency,Date\n" +
                                      "1,C1, R1 ,5,10,50,EUR,2024-01-31\n" +
                                      "2,C2,R22,100,,700,EUR,2024-02-01\n" +
                                      "3,C9,R333,0,5,0,USD,2024-02-30\n" +
                                      "3,C1,C1,101,2000,1,EUR,2024-03-01\n";

        public ValidatorTests()
        {
            Parts.Initialize(typeof(IDataSource), typeof(LicenseInfo), typeof(Validator));
            ServiceLocator.Default.RegisterType<ILicenseValidationService, NoLicenseValidationService>();
        }

        /// <summary>
        /// Each call gets its own temp folder. Passing null for customers or orders leaves that
        /// file out.
        /// </summary>
        private static string CreateFolder(string scheme = Scheme, string customers = Customers, string orders = Orders)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "scheme.vxml"), scheme);
            if (customers is not null)
            {
                File.WriteAllText(Path.Combine(folder, "customers.txt"), customers);
            }

            if (orders is not null)
            {
                File.WriteAllText(Path.Combine(folder, "orders.csv"), orders);
            }
            return folder;
        }

        private static async Task<string[]> ValidateAsync(string folder)
        {
            var runner = new ValidatorRunner(Path.Combine(folder, "scheme.vxml"), new FileUpgradeService());
            var context = await runner.ValidateAsync(folder);
            // Sorted by text so the asserts do not depend on the order in which rules report.
            return context.GetValidations().Select(x => x.ToString()).OrderBy(x => x).ToArray();
        }

        [Fact]
        public async Task FolderIsValidatedAgainstTheScheme()
        {
            var results = await ValidateAsync(CreateFolder());

            // Worked cases: R333 has four characters, over MaxLength 3, while R22 passes. Total 1
            // on row 5 is compared with that row's Qty of 101. Row 2's Total of 700 is not below
            // its Qty of 100.
            Assert.Equal(new[]
            {
                "Error: [Customers.Country.Row4]: Value 'XX' is not allowed. Allowed values are 'NL, BE'",
                "Error: [Customers.Name.Row4]: Field cannot be null or empty",
                "Error: [Orders.Currency.Row4]: Value 'USD' must be 'EqualTo' 'EUR'",
                "Error: [Orders.Customer.Row4]: Value 'C9' does not exist in [Customers.Code]",
                "Error: [Orders.Date.Row4]: Value '2024-02-30' is not DateTime",
                "Error: [Orders.Id.Row5]: Found duplicate value '3'",
                "Error: [Orders.Price.Row5]: Value '2000' must be 'LessThan' '1000'",
                "Error: [Orders.Qty.Row4]: Value '0' must be 'GreaterThan' '0'",
                "Error: [Orders.Qty.Row5]: Value '101' must be 'LessThanOrEqualTo' '100'",
                "Error: [Orders.Ref.Row4]: Value 'R333' must be shorter than 3 characters",
                "Error: [Orders.Ref.Row5]: Value 'C1' does not match pattern '^R[0-9]+$'",
                "Error: [Orders.Ref.Row5]: Value 'C1' exists in [Customers.Code]",
                "Error: [Orders.Total.Row4]: Value '0' must be 'NotEqualTo' '0'",
                "Error: [Orders.Total.Row5]: Value '1' must be 'GreaterThanOrEqualTo' '101'",
            }, results);
        }

        [Fact]
        public async Task LicenceRefusalStopsTheRun()
        {
            ServiceLocator.Default.RegisterType<ILicenseValidationService, DataValidatorLicenseValidationService>();
            var folder = CreateFolder();
            var runner = new ValidatorRunner(Path.Combine(folder, "scheme.vxml"), new FileUpgradeService());

            await Assert.ThrowsAsync<InvalidLicenseException>(() => runner.ValidateAsync(folder));
        }

        [Fact]
        public async Task SchemeErrorsStopTheRunBeforeTheData()
        {
            // The first entity with a scheme error stops the checks of the entities after it.
            var scheme = Scheme.Replace(@"Type=""Integer""><Unique />", @"Type=""Integer""><Unique CombineWith=""Missing"" />")
                               .Replace(@"In=""Customers.Code"" />", @"In=""Suppliers.Code"" />")
                               .Replace(@"FieldName=""Qty""", @"FieldName=""Cost""");

            // The orders file holds the text "not read", and the expected list holds scheme errors
            // only.
            var results = await ValidateAsync(CreateFolder(scheme, orders: "not read"));

            Assert.Equal(new[]
            {
                "Error: [Orders.Id]: Field name 'Missing' must be defined in Orders entity",
                "Error: [Orders.Total]: Field 'Cost' must be defined in Orders entity",
                "Error: Entity 'Suppliers' is not defined in the validation scheme",
                "Error: Entity 'Suppliers' is not defined in the validation scheme",
            }, results);
        }

        [Fact]
        public async Task MissingDataStopsTheRunBeforeTheRules()
        {
            // With no orders file, the only result is that Orders is required.
            var missingEntity = await ValidateAsync(CreateFolder(customers: "Code\tName\tCountry\nC1\tAlice\tNL\n", orders: null));
            Assert.Equal(new[] { "Error: 'Orders' not found, but required" }, missingEntity);

            // Renaming the Currency header gives a message without the "Error:" prefix, as the
            // expected string shows.
            var missingColumn = await ValidateAsync(CreateFolder(orders: Orders.Replace("Currency", "Money")));
            Assert.Equal(new[] { "Unable to find column 'Currency' in 'orders.csv'" }, missingColumn);
        }

        [Fact]
        public async Task UnsupportedSourceIsReported()
        {
            var folder = CreateFolder();
            var runner = new ValidatorRunner(Path.Combine(folder, "scheme.vxml"), new FileUpgradeService());

            // A folder that does not exist is not taken as any supported source. The run returns
            // one error instead of throwing.
            var context = await runner.ValidateAsync(Path.Combine(folder, "no-such-folder"));

            Assert.Equal("The directory or file or connection string format is not supported", Assert.Single(context.GetErrors()).Message);
        }

        [Fact]
        public async Task ShortRowFailsItsConditionsInsteadOfStoppingTheRun()
        {
            // Row 6 has four of the eight columns. Its missing Total reads as empty and fails
            // NotEqualTo 0, while the run goes on.
            var results = await ValidateAsync(CreateFolder(orders: Orders + "4,C1,R4,5\n"));

            Assert.Contains("Error: [Orders.Total.Row6]: Value '' must be 'NotEqualTo' '0'", results);
        }

        [Fact]
        public async Task IsNotContainedHonoursCaseSensitive()
        {
            var scheme = Scheme.Replace(@"<IsNotContained In=""Customers.Code"" />", @"<IsNotContained In=""Customers.Code"" CaseSensitive=""False"" />");

            // Row 5's Ref becomes c1. With CaseSensitive False, it still counts as present among
            // the C-codes of Customers.Code.
            var results = await ValidateAsync(CreateFolder(scheme, orders: Orders.Replace("3,C1,C1,", "3,C1,c1,")));

            Assert.Contains("Error: [Orders.Ref.Row5]: Value 'c1' exists in [Customers.Code]", results);
        }

        [Fact]
        public async Task FieldWithoutNameOrColumnIsASchemeError()
        {
            // Removing Name's ColumnName leaves a field with neither attribute. The only result is
            // this scheme error, so no data rule reports.
            var results = await ValidateAsync(CreateFolder(Scheme.Replace(@"<Field ColumnName=""Name"" />", @"<Field />")));

            Assert.Equal(new[] { "Error: Customers. A field must have the 'ColumnName' or 'ColumnIndex' attribute specified." }, results);
        }

        [Fact]
        public async Task StreamSchemeGivesTheSameResultsOnASecondRun()
        {
            var folder = CreateFolder();
            // The scheme comes from a stream. The assert checks that a second run on the same
            // runner gives the same results as the first.
            var runner = new ValidatorRunner(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Scheme)), new FileUpgradeService());

            var first = await runner.ValidateAsync(folder);
            var second = await runner.ValidateAsync(folder);

            Assert.Equal(first.GetValidations().Select(x => x.ToString()).OrderBy(x => x), second.GetValidations().Select(x => x.ToString()).OrderBy(x => x));
        }
    }
}
