/*
 * Creates the project command-line context through the type factory and fills it by parsing the
 * command line inside the constructor. As a result, ProjectCommandLineContext is already populated
 * when the provider exists.
 */
namespace Brireren.CommandLine
{
	using Catel;
	using Catel.IoC;
	using Catel.Logging;
	using Catel.Reflection;
	using Orc.CommandLine;

	public class ProjectCommandLineContextProvider : IProjectCommandLineContextProvider
	{
		#region Constructors
		public ProjectCommandLineContextProvider(ICommandLineParser commandLineParser, ITypeFactory typeFactory)
		{
			Argument.IsNotNull("commandLineParser", commandLineParser);
			Argument.IsNotNull("typeFactory", typeFactory);

			TypeFactory = typeFactory;
			// This must run before Parse below. An override of CreateCommandLineContextInstance
			// runs during construction, when only TypeFactory has been assigned.
			ProjectCommandLineContext = CreateCommandLineContextInstance();

			commandLineParser.Parse(ProjectCommandLineContext);
		}
		#endregion

		#region Properties
		protected ITypeFactory TypeFactory { get; }

		public IProjectCommandLineContext ProjectCommandLineContext { get; }
		#endregion

		protected virtual IProjectCommandLineContext CreateCommandLineContextInstance()
		{
			return TypeFactory.CreateInstance<ProjectCommandLineContext>();
		}
	}
}
