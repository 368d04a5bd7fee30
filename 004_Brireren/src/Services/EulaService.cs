/*
 * Tracks whether the user has accepted the licence terms and produces the text of the terms.
 * Acceptance and its date are kept in roaming configuration, and the constructor loads them.
 * AcceptEula and DontAcceptEula update both the configuration and the properties, and raise
 * EulaAccepted or EulaNotAccepted only when the state really changes. GetEula reads the text from
 * an embedded resource and fills in the company and product names from the about info.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Catel;
using Catel.Configuration;
using Catel.Logging;
using Catel.Reflection;
using Orc.FileSystem;
using Orchestra.Models;
using Orchestra.Services;

namespace Brireren.Services
{
    using System;

    public class EulaService : IEulaService
    {
        /// <summary>
        /// Manifest resource name of the terms file inside the assembly passed to GetEula.
        /// </summary>
        private const string EulaResourceName = "Brireren.Resources.Files.eula.txt";

        /// <summary>
        /// Placeholders in the terms text that GetEula replaces with the about info's company and
        /// product name.
        /// </summary>
        private const string CompanyNameTemplate = "[COMPANY_NAME]";
        private const string ProductNameTemplate = "[PRODUCT_NAME]";

        private static readonly ILog Log = LogManager.GetLogger(typeof(EulaService));

        private readonly IAboutInfoService _aboutInfoService;
        private readonly IFileService _fileService;
        private readonly IConfigurationService _configurationService;

        public EulaService(IAboutInfoService aboutInfoService, IFileService fileService, IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => aboutInfoService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => configurationService);

            _aboutInfoService = aboutInfoService;
            _fileService = fileService;
            _configurationService = configurationService;

            IsEulaAccepted = _configurationService.GetRoamingValue("Eula.AcceptedEula", false);
            if (IsEulaAccepted)
            {
                // The date is loaded only when acceptance is stored, so after the terms have been
                // declined, AcceptanceDate stays null.
                AcceptanceDate = _configurationService.GetRoamingValue("Eula.AcceptanceDate", new DateTime?());
            }
        }

        public event EventHandler<EventArgs> EulaAccepted;
        public event EventHandler<EventArgs> EulaNotAccepted;

        public bool IsEulaAccepted { get; private set; }

        public DateTime? AcceptanceDate { get; private set; }

        public void AcceptEula()
        {
            if (!IsEulaAccepted)
            {
                // A date that is already stored is reused, and DontAcceptEula never clears it, so
                // accepting again after declining keeps the first acceptance date. The date is
                // written only when none exists.
                var acceptanceDate = _configurationService.GetRoamingValue("Eula.AcceptanceDate", new DateTime?());
                if (!acceptanceDate.HasValue)
                {
                    acceptanceDate = DateTime.Now;
                    _configurationService.SetRoamingValue("Eula.AcceptanceDate", acceptanceDate);
                }

                _configurationService.SetRoamingValue("Eula.AcceptedEula", true);

                IsEulaAccepted = true;
                AcceptanceDate = acceptanceDate;

                EulaAccepted?.Invoke(this, EventArgs.Empty);
            }
        }

        public void DontAcceptEula()
        {
            if (IsEulaAccepted)
            {
                _configurationService.SetRoamingValue("Eula.AcceptedEula", false);

                IsEulaAccepted = false;
                AcceptanceDate = null;

                EulaNotAccepted?.Invoke(this, EventArgs.Empty);
            }
        }

        public string GetEula(Assembly assembly = null)
        {
            if (assembly is null)
            {
                assembly = AssemblyHelper.GetEntryAssembly();
            }

            var aboutInfo = _aboutInfoService.GetAboutInfo();

            // Note: we will always get the version we are currently using.
            var path = assembly.ExtractEmbeddedResource(EulaResourceName, Path.GetTempFileName(), true);

            // The resource is written to a new temporary file and then read back through the file
            // service. A missing file, or text without the heading SOFTWARE LICENSE TERMS, throws
            // a BrirerenException that is also logged as an error.
            if (!_fileService.Exists(path))
            {
                throw Log.ErrorAndCreateException<BrirerenException>("Failed to load eula from embedded resources");
            }

            var text = _fileService.ReadAllText(path);

            if (!text.Contains("SOFTWARE LICENSE TERMS"))
            {
                throw Log.ErrorAndCreateException<BrirerenException>("Loaded eula but didn't contain license terms, eula contains invalid content");
            }

            var replaceDictionary = new Dictionary<string, string>
            {
                { CompanyNameTemplate, aboutInfo.Company},
                {ProductNameTemplate, aboutInfo.Name},
            };

            foreach (var keyValue in replaceDictionary)
            {
                Log.Debug("Replacing '{0}' by '{1}'", keyValue.Key, keyValue.Value);
                // Replace matches exact case and replaces every occurrence of each placeholder.
                text = text.Replace(keyValue.Key, keyValue.Value);
            }

            return text;
        }
    }
}
