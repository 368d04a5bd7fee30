/*
 * Rebuilds the command line used to start the application again. GenerateExecutableOnly finds the
 * program to launch; when the update system is available, it prefers an update.exe found beside or
 * above the entry assembly. GenerateParameters collects arguments from every ICommandLineGenerator
 * type known to the type cache. Generate joins the two parts. In both parts the temp, local app
 * data and app data folders are swapped for environment-variable tokens, so the line holds tokens
 * instead of those folders.
 */
using System;
using Catel;
using Catel.IoC;
using Catel.Logging;
using Catel.Reflection;
using Brireren.CommandLine;
using Orc.CommandLine;
using Orc.FileSystem;
using Orc.ProjectManagement;
using Orc.Squirrel;

namespace Brireren.Services
{
    using System.IO;
    using System.Linq;

    public class CommandLineGenerationService : ICommandLineGenerationService
    {
        private readonly IProjectManager _projectManager;
        private readonly IUpdateService _updateService;
        private readonly IFileService _fileService;
        private readonly ICommandLineService _commandLineService;
        private readonly ICommandLineParser _commandLineParser;
        private readonly ITypeFactory _typeFactory;

        public CommandLineGenerationService(IProjectManager projectManager, IUpdateService updateService, IFileService fileService,
            ICommandLineService commandLineService, ICommandLineParser commandLineParser, ITypeFactory typeFactory)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => updateService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => commandLineService);
            Argument.IsNotNull(() => commandLineParser);
            Argument.IsNotNull(() => typeFactory);

            _projectManager = projectManager;
            _updateService = updateService;
            _fileService = fileService;
            _commandLineService = commandLineService;
            _commandLineParser = commandLineParser;
            _typeFactory = typeFactory;
        }

        public virtual string Generate()
        {
            var executable = GenerateExecutableOnly();
            var parameters = GenerateParameters();
            if (!string.IsNullOrWhiteSpace(parameters))
            {
                // When the line starts update.exe, the arguments are wrapped in
                // --process-start-args, the Squirrel option for arguments meant for the started
                // program; otherwise they are added after a space.
                if (executable.ContainsIgnoreCase("--processStart"))
                {
                    executable += $" --process-start-args=\"{parameters}\"";
                }
                else
                {
                    executable = $"{executable} {parameters}";
                }
            }

            return executable;
        }

        public virtual string GenerateExecutableOnly()
        {
            var entryAssembly = AssemblyHelper.GetEntryAssembly();
            var filePath = entryAssembly.GetAssemblyLocation();
            // The assembly path is quoted so that a path with spaces stays one argument when no
            // update.exe is found.
            var actualFilePathToRestart = $"\"{filePath}\"";

            // Workaround for shortcut
            if (_updateService.IsUpdateSystemAvailable)
            {
                var folderPath = Directory.GetParent(filePath)?.FullName;
                // Walks up from the assembly's own folder toward the drive root and stops at the
                // first update.exe. For C:\Apps\Brireren\bin\Brireren.exe it checks C:\Apps\Brireren\bin, then
                // C:\Apps\Brireren, and so on; GetParent returns null at the root, which ends the loop.
                while (!string.IsNullOrWhiteSpace(folderPath))
                {
                    var updateFilePath = Path.Combine(folderPath, "update.exe");

                    if (_fileService.Exists(updateFilePath))
                    {
                        actualFilePathToRestart = $"\"{updateFilePath}\" --processStart {entryAssembly.GetName().Name}.exe";
                        break;
                    }

                    folderPath = Directory.GetParent(folderPath)?.FullName;
                }
            }

            actualFilePathToRestart = ReplaceSpecialPaths(actualFilePathToRestart);

            return actualFilePathToRestart;
        }

        public virtual string GenerateParametersOnly()
        {
            return GenerateParameters();
        }

        protected virtual string GenerateParameters()
        {
            var commandLineContext = new EmptyCommandLineContext();

            _commandLineParser.Parse(commandLineContext);

            var arguments = string.Empty;

            // Every type that implements ICommandLineGenerator is created through the type
            // factory, so its dependencies are injected. Each one receives the argument string
            // built so far, so later generators see the output of earlier ones.
            var commandLineGenerators = TypeCache.GetTypesImplementingInterface(typeof(ICommandLineGenerator));
            foreach (var commandLineGeneratorType in commandLineGenerators)
            {
                var commandLineGenerator = (ICommandLineGenerator)_typeFactory.CreateInstance(commandLineGeneratorType);
                var commandLineValues = commandLineGenerator.GenerateParameters(arguments);
                foreach (var commandLineValue in commandLineValues)
                {
                    var arg = commandLineValue.ToString();
                    // Joining onto an empty start leaves a leading space, so a single value -x
                    // gives " -x".
                    arguments = string.Join(" ", arguments, arg);
                }
            }

            arguments = ReplaceSpecialPaths(arguments);

            return arguments;
        }

        /// <summary>
        /// Replaces all special paths in the input
        /// </summary>
        /// <param name="input">Input</param>
        /// <returns>Calculated result</returns>
        private string ReplaceSpecialPaths(string input)
        {
            var result = input;
            // Temp is replaced first so that a temp folder inside local app data gets the %temp%
            // token instead of %localappdata% plus the rest of its path. Matching ignores case.
            result = result.ReplaceIgnoreCase(Path.GetTempPath(), @"%temp%" + Path.DirectorySeparatorChar);
            result = result.ReplaceIgnoreCase(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"%localappdata%");
            result = result.ReplaceIgnoreCase(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"%appdata%");
            return result;
        }

        private class EmptyCommandLineContext : ContextBase
        {

        }
    }
}
