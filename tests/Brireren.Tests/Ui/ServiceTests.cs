/*
 * Checks that hotfixes run once unless they allow more, and that nested logic context scopes with
 * the same tag share one context. The two hotfix classes count their runs in static fields, and
 * the hotfix test expects both to be applied by the service it resolves.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brireren.Hotfixing;
using Brireren.Services;
using Catel.IoC;
using Catel.Services;
using Xunit;

namespace Brireren.Tests.Ui
{
    public class OnceHotfix : IHotfix
    {
        /// <summary>
        /// Static and never reset, so the expected counts hold only if nothing else in the same
        /// test process applies hotfixes.
        /// </summary>
        public static int Runs;

        public bool AllowMultipleRuns => false;

        public Task ApplyHotfixAsync()
        {
            Runs++;
            return Task.CompletedTask;
        }
    }

    public class RepeatedHotfix : IHotfix
    {
        public static int Runs;

        public bool AllowMultipleRuns => true;

        public Task ApplyHotfixAsync()
        {
            Runs++;
            return Task.CompletedTask;
        }
    }

    public class ServiceTests
    {
        public ServiceTests()
        {
            Parts.Initialize(typeof(HotfixService));
        }

        [Fact]
        public async Task HotfixesRunOnceUnlessTheyAllowMore()
        {
            var hotfixService = ServiceLocator.Default.ResolveType<IHotfixService>();

            // Two calls with different stage names. Only the hotfix that allows multiple runs
            // should run again on the second call.
            await hotfixService.ApplyHotfixesAsync("startup");
            await hotfixService.ApplyHotfixesAsync("shell created");

            Assert.Equal(1, OnceHotfix.Runs);
            Assert.Equal(2, RepeatedHotfix.Runs);
        }

        [Fact]
        public void LogicContextIsReleasedWhenTheLastScopeEnds()
        {
            var service = new LogicContextService();
            var events = new List<string>();
            service.ContextCreated += (sender, e) => events.Add("created " + e.Tag);
            service.ContextReleased += (sender, e) => events.Add("released " + e.Tag);

            // The inner scope reuses the outer scope's context for the same tag: it is created
            // once and stays alive after the inner scope ends.
            using (service.DisposableContext("project"))
            {
                using (service.DisposableContext("project"))
                {
                }

                Assert.True(service.IsInContext("project"));
            }

            // The context is released only when the outermost scope is disposed, so there is
            // exactly one created event and one released event.
            Assert.False(service.IsInContext("project"));
            Assert.Equal(new[] { "created project", "released project" }, events);
        }
    }
}
