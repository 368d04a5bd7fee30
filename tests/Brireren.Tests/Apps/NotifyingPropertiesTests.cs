using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Brireren.Services;
using Brireren.ViewModels;
using Catel.Data;
using Catel.IoC;
using Xunit;

namespace Brireren.Tests.Apps
{
    /// <summary>
    /// What a view shows is what its view model reported through PropertyChanged: each test reads the view model
    /// the way its view does, on the notification.
    /// </summary>
    public class NotifyingPropertiesTests : AppsTest
    {
        public class Invoice
        {
            public int Number { get; set; } = 42;

            public string Customer { get; set; } = "Grid";

            public string City { get; set; } = "Oslo";
        }

        /// <summary>
        /// The record details view rebuilds its tree when Items changes; the filter, grouping and sorting reach the
        /// rows through their change handlers, which run in the background. Each change is made once the previous
        /// one shows, as a user makes them.
        /// </summary>
        [Fact]
        public async Task RecordDetailsFilterGroupingAndSortingChangeTheRowsShown()
        {
            ServiceLocator.Default.RegisterType<IDeltaService, DeltaService>();
            await LoadProjectAsync("Demo");
            var viewModel = Resolve<ITypeFactory>().CreateInstanceWithParametersAndAutoCompletion<RecordDetailsViewModel>(new Invoice());
            List<RecordDetailItem> shown = null;
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(RecordDetailsViewModel.Items))
                {
                    shown = viewModel.Items;
                }
            };
            string Shown() => shown is null ? null : string.Join(" ", shown.Select(x => x.Children.Count == 0 ? x.Name : $"{x.Name}({string.Join(" ", x.Children.Select(c => c.Name))})"));

            await viewModel.InitializeViewModelAsync();
            await WaitForAsync(() => Shown() == "Number Customer City");
            Assert.Equal("Number Customer City", Shown());

            viewModel.Filter = "grid";
            await WaitForAsync(() => Shown() == "Customer");
            Assert.Equal("Customer", Shown());

            viewModel.Filter = string.Empty;
            await WaitForAsync(() => Shown() == "Number Customer City");
            await viewModel.ChangeGrouping.ExecuteAsync(RecordGrouping.Type);
            await WaitForAsync(() => shown?.Count == 2);
            Assert.Equal(new[] { "Number" }, shown.Single(x => x.Children.Count == 1).Children.Select(x => x.Name));
            Assert.Equal(new[] { "Customer", "City" }, shown.Single(x => x.Children.Count == 2).Children.Select(x => x.Name));

            await viewModel.ChangeGrouping.ExecuteAsync(RecordGrouping.None);
            await WaitForAsync(() => Shown() == "Number Customer City");
            await viewModel.SortColumn.ExecuteAsync("Name");
            await WaitForAsync(() => Shown() == "City Customer Number");
            Assert.Equal("City Customer Number", Shown());
        }

        /// <summary>
        /// The validation view shows the summary the view model writes once it has the results.
        /// </summary>
        [Fact]
        public async Task ValidationShowsTheSummaryOfItsResults()
        {
            ServiceLocator.Default.RegisterType<IValidationSummaryService, ValidationSummaryService>();
            var context = new ValidationContext();
            context.Add(new BusinessRuleValidationResult(ValidationResultType.Error, "Missing customer") { Tag = "Customers" });
            context.Add(new BusinessRuleValidationResult(ValidationResultType.Warning, "Old invoice") { Tag = "Dates" });
            var viewModel = Resolve<ITypeFactory>().CreateInstanceWithParametersAndAutoCompletion<ValidationViewModel>(context);
            string shown = null;
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ValidationViewModel.ValidationResults))
                {
                    shown = viewModel.ValidationResults;
                }
            };

            await viewModel.InitializeViewModelAsync();

            Assert.StartsWith("Total Rules: 2 ", shown);
        }

        private static async Task WaitForAsync(Func<bool> condition)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!condition() && stopwatch.Elapsed < TimeSpan.FromSeconds(5))
            {
                await Task.Delay(20);
            }
        }
    }
}
