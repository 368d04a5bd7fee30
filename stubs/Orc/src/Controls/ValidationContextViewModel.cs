// Stand-in for Orc.Controls' validation context view model, written for this project; holds only the members the project calls.
// Lists the errors and warnings of the context. Open writes the validation results to a text file in the temporary folder
// and opens it; Copy puts the same text on the clipboard. Both are available while the context holds results.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Catel;
using Catel.Data;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;

namespace Orc.Controls
{
    public class ValidationContextViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ValidationContextViewModel));

        private readonly IProcessService _processService;
        private readonly IClipboardService _clipboardService;

        public ValidationContextViewModel(IValidationContext validationContext, IProcessService processService, IClipboardService clipboardService)
        {
            Argument.IsNotNull(nameof(processService), processService);
            Argument.IsNotNull(nameof(clipboardService), clipboardService);

            ValidationContext = validationContext;
            ValidationResults = validationContext is null ? new List<IValidationResult>() : validationContext.GetErrors().Concat(validationContext.GetWarnings()).ToList();
            _processService = processService;
            _clipboardService = clipboardService;

            Open = new Command(OnOpenExecute, HasResults);
            Copy = new Command(OnCopyExecute, HasResults);
        }

        public IValidationContext ValidationContext { get; }

        /// <summary>
        /// The errors, then the warnings, of the context.
        /// </summary>
        public List<IValidationResult> ValidationResults { get; }

        public Command Open { get; }

        public Command Copy { get; }

        private bool HasResults() => ValidationContext is not null && ValidationContext.GetValidations().Any();

        private void OnOpenExecute()
        {
            var fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"validation_{DateTime.Now:yyyyMMdd_HHmmss}.txt");
            File.WriteAllText(fileName, ValidationContext.ToString());

            Log.Debug("Opening the validation results in '{0}'", fileName);

            _processService.StartProcess(fileName);
        }

        private void OnCopyExecute()
        {
            _clipboardService.CopyToClipboard(ValidationContext.ToString());
        }
    }
}
