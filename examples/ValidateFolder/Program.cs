// Validates a folder of delimited files against a .vxml scheme, the way a caller of the library
// does: start the parts (001, 002, 008, each after the parts it references), then run a ValidatorRunner.
// Usage: ValidateFolder <scheme.vxml> <folder>
using System;
using System.Threading.Tasks;
using Brireren.DataValidation;
using Brireren.DataValidation.Services;
using Brireren.Licensing;
using Catel.Data;

public static class Program
{
    public static async Task<int> Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("Usage: ValidateFolder <scheme.vxml> <folder>");
            return 2;
        }

        foreach (var type in new[] { typeof(IDataSource), typeof(LicenseInfo), typeof(Validator) })
        {
            type.Assembly.GetType("ModuleInitializer", true).GetMethod("Initialize").Invoke(null, null);
        }

        try
        {
            var runner = new ValidatorRunner(args[0], new FileUpgradeService());
            var validationContext = await runner.ValidateAsync(args[1]);
            foreach (var result in validationContext.GetValidations())
            {
                Console.WriteLine(result);
            }

            Console.WriteLine($"{validationContext.GetErrorCount()} errors, {validationContext.GetWarningCount()} warnings");
            return validationContext.HasErrors ? 1 : 0;
        }
        catch (InvalidLicenseException ex)
        {
            Console.Error.WriteLine($"Licence: {ex.Message}");
            return 3;
        }
    }
}
