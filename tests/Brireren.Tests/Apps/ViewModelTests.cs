/*
 * Tests that the grouping and sorting chosen in the record details view model are kept with the
 * Demo project. The view model is built for an Order and changed through its commands. The
 * services are then registered again, the project is reloaded and a newly built view model is
 * checked.
 */
using System.Threading.Tasks;
using Brireren.Services;
using Brireren.ViewModels;
using Catel.IoC;
using Xunit;

namespace Brireren.Tests.Apps
{
    public class ViewModelTests : AppsTest
    {
        /// <summary>
        /// A plain record handed to the view model as its parameter. Its values play no part in the
        /// asserts.
        /// </summary>
        public class Order
        {
            public int Id { get; set; } = 7;

            public string Customer { get; set; } = "Grid";
        }

        private static async Task<RecordDetailsViewModel> ShowRecordDetailsAsync()
        {
            // The Order is passed as a constructor parameter, and the type factory fills in the
            // other parameters from the service locator.
            var viewModel = Resolve<ITypeFactory>().CreateInstanceWithParametersAndAutoCompletion<RecordDetailsViewModel>(new Order());
            await viewModel.InitializeViewModelAsync();
            return viewModel;
        }

        [Fact]
        public async Task RecordDetailsGroupingAndSortingAreSavedWithTheProjectAndComeBack()
        {
            ServiceLocator.Default.RegisterType<IDeltaService, DeltaService>();
            await LoadProjectAsync("Demo");
            var viewModel = await ShowRecordDetailsAsync();
            await viewModel.ChangeGrouping.ExecuteAsync(RecordGrouping.Category);
            await viewModel.SortColumn.ExecuteAsync("Name");

            // Services are registered again before the reload, so the asserts check what comes
            // back with the reloaded project.
            RegisterServices();
            await LoadProjectAsync("Demo");
            viewModel = await ShowRecordDetailsAsync();
            Assert.Equal(RecordGrouping.Category, viewModel.Grouping);
            Assert.Equal(RecordSortingOrder.Ascending, viewModel.SortByName);
        }
    }
}
