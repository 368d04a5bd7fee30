/*
 * Checks that data one service instance stores is read back by a later one: EULA acceptance, the
 * version history log and user-defined field types. Each test runs in the temp folder AppsTest
 * sets up. A restart is imitated either by RegisterServices, which registers fresh configuration
 * and settings services, or by building a new service instance, so the second instance must find
 * the value in what the first one stored.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Brireren.Services;
using Catel.Configuration;
using Catel.IoC;
using Orc.FileSystem;
using Orchestra.Models;
using Orchestra.Services;
using Xunit;
using ApplicationDataTarget = Catel.IO.ApplicationDataTarget;

namespace Brireren.Tests.Apps
{
    /// <summary>
    /// The class serves as its own IAboutInfoService, so CreateEulaService can hand itself to
    /// EulaService.
    /// </summary>
    public class ApplicationDataTests : AppsTest, IAboutInfoService
    {
        /// <summary>
        /// About info holds the program's icon, a WPF image: the EULA text that uses it is not read here.
        /// </summary>
        public AboutInfo GetAboutInfo() => throw new NotSupportedException();

        private EulaService CreateEulaService() => new EulaService(this, Resolve<IFileService>(), Resolve<IConfigurationService>());

        [Fact]
        public void EulaAcceptanceIsStoredInTheConfigurationUntilDeclined()
        {
            var eulaService = CreateEulaService();
            Assert.False(eulaService.IsEulaAccepted);
            eulaService.AcceptEula();
            var acceptanceDate = eulaService.AcceptanceDate;
            Assert.NotNull(acceptanceDate);

            // After re-registering, the new EulaService must find both the acceptance and its date
            // in the stored configuration.
            RegisterServices();
            eulaService = CreateEulaService();
            Assert.True(eulaService.IsEulaAccepted);
            Assert.Equal(acceptanceDate, eulaService.AcceptanceDate);
            eulaService.DontAcceptEula();

            // After declining, a further restart must show neither acceptance nor a date.
            RegisterServices();
            eulaService = CreateEulaService();
            Assert.False(eulaService.IsEulaAccepted);
            Assert.Null(eulaService.AcceptanceDate);
        }

        [Fact]
        public void EveryStartAppendsTheVersionToTheHistory()
        {
            ServiceLocator.Default.RegisterType<IVersionHistoryService, VersionHistoryService>();
            Resolve<IVersionHistoryService>().LogCurrentVersion();
            Resolve<IVersionHistoryService>().LogCurrentVersion();

            // The log sits in Root/appdata/UserRoaming, as GetApplicationDataDirectory builds it.
            // Two calls give two lines, each made of a yyyy-MM-dd HH:mm:ss stamp, four spaces and
            // a non-blank word.
            var lines = File.ReadAllLines(Path.Combine(GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "versionhistory.log"));
            Assert.Equal(2, lines.Length);
            Assert.All(lines, x => Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d    \S+", x));
        }

        [Fact]
        public async Task UserDefinedFieldTypesAreSavedAndReadBackInTheNextRun()
        {
            Parts.Initialize(typeof(FieldTypeRecognizer));
            var typeDescriptionService = Resolve<ITypeDescriptionService>();
            FieldTypeRecognizer DefinedBy(string name, Type type)
            {
                var recognizer = new FieldTypeRecognizer(name, typeDescriptionService);
                recognizer.DefineType(typeDescriptionService.GetTypeDescription(type));
                return recognizer;
            }

            var typeFactory = Resolve<ITypeFactory>();
            // One instance saves and another one reads, so the types must come from the file.
            await typeFactory.CreateInstance<UserDefinedFieldTypesService>().SaveTypesAsync("orders.csv", new[] { DefinedBy("Amount", typeof(decimal)), DefinedBy("Id", typeof(int)) });

            var service = typeFactory.CreateInstance<UserDefinedFieldTypesService>();
            TypeDescription idType = null;
            // Polls up to 50 times with 100 ms pauses, about 5 s in all, in case the new instance
            // does not have the saved types at once. If they never appear, idType stays null and
            // the assertion below fails.
            for (var i = 0; i < 50 && (idType = service.GetUserDefinedTypeForField("orders.csv", "Id")) is null; i++)
            {
                await Task.Delay(100);
            }

            Assert.Equal(typeof(int), idType?.Type);
            Assert.Equal(typeof(decimal), service.GetUserDefinedTypeForField("orders.csv", "Amount").Type);
            Assert.Null(service.GetUserDefinedTypeForField("orders.csv", "Note"));

            // Another settings file holds only its own types.
            var otherFile = Path.Combine(GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "other", "UserDefinedFieldTypes.csv");
            // After SetFileName only the other file counts, so the orders.csv types are no longer
            // found, and saving returns.csv writes nothing about orders.csv there.
            service.SetFileName(otherFile);
            Assert.Null(service.GetUserDefinedTypeForField("orders.csv", "Id"));
            await service.SaveTypesAsync("returns.csv", new[] { DefinedBy("Reason", typeof(string)) });
            Assert.DoesNotContain("orders.csv", File.ReadAllText(otherFile));
        }
    }
}
