/*
 * Runs all discovered fixers over a product. ValidateAsync merges the results of every fixer that
 * can handle the product. FixAsync applies each fixer whose own validation finds warnings or
 * errors. Both do their work in a task started through Task.Factory.StartNew and raise one event
 * before that work and one after.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.Logging;
using Brireren.Services;
using ProductSuiteManager.Fixers;

namespace ProductSuiteManager.Services
{
    internal class FixerService : InterfaceFinderServiceBase<IFixer>, IFixerService
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(FixerService));
        #endregion

        #region Events
        public event EventHandler<ProductEventArgs> ProductValidating;
        public event EventHandler<ProductValidatedEventArgs> ProductValidated;

        public event EventHandler<ProductEventArgs> ProductFixing;
        public event EventHandler<ProductEventArgs> ProductFixed;
        #endregion

        #region Methods
        public IEnumerable<IFixer> GetAvailableFixers()
        {
            return GetAvailableItems();
        }

        public async Task<IValidationContext> ValidateAsync(Product product)
        {
            var validationContext = new ValidationContext();

            ProductValidating?.Invoke(this, new ProductEventArgs(product));

            // StartNew with an async lambda returns a task of a task. Unwrap makes the await cover
            // the whole loop; without it the method would continue as soon as the lambda reached
            // its first await.
            await Task.Factory.StartNew(async () =>
            {
                Log.Info($"Validating '{product}'");

                SlowDownForUx();

                var availableFixers = GetAvailableFixers();
                foreach (var fixer in availableFixers)
                {
                    if (fixer.CanFix(product))
                    {
                        Log.Debug($"Validating fixer '{fixer}'");
                        var context = await fixer.ValidateAsync(product);
                        // Results from all applicable fixers build up in one context, and a fixer
                        // that returns null adds nothing.
                        if (context is not null)
                        {
                            validationContext.SynchronizeWithContext(context, true);
                        }
                    }
                }

                foreach (var warning in validationContext.GetWarnings())
                {
                    Log.Warning(warning.Message);
                }

                foreach (var error in validationContext.GetErrors())
                {
                    Log.Error(error.Message);
                }

                Log.Info($"Validated application '{product}'");
            }).Unwrap();

            // Fires only after every fixer has been validated, carrying the merged context; an
            // exception inside the work skips it.
            ProductValidated?.Invoke(this, new ProductValidatedEventArgs(product, validationContext));

            return validationContext;
        }

        public async Task FixAsync(Product product)
        {
            ProductFixing?.Invoke(this, new ProductEventArgs(product));

            await Task.Factory.StartNew(async () =>
            {
                Log.Info($"Fixing '{product}'");

                SlowDownForUx();

                var availableFixers = GetAvailableFixers();
                foreach (var fixer in availableFixers)
                {
                    // ShouldFixAsync validates the fixer again, so each fixer's validation runs a
                    // second time during a fix. Its result is waited on synchronously, while the
                    // fix itself is awaited.
                    var fix = fixer.ShouldFixAsync(product);
                    fix.Wait();

                    if (fix.Result)
                    {
                        Log.Debug($"Fixing app using fixer '{fixer}'");
                        var result = await fixer.FixAsync(product);
                        if (result.IsRestartRequired)
                        {
                            // The restart request is only logged; nothing is restarted here.
                            Log.Info($"Please restart '{product}' for the changes to take effect");
                        }
                    }
                }

                Log.Info($"Fixed '{product}'");
            }).Unwrap();

            ProductFixed?.Invoke(this, new ProductEventArgs(product));
        }

        private void SlowDownForUx()
        {
        }
        #endregion
    }
}
