using Catel.IoC;
using Brireren.DataValidation.Services;

/// <summary>
/// Registers the data source factories that the validator looks up.
/// </summary>
public static class ModuleInitializer
{
    #region Methods
    public static void Initialize()
    {
        ServiceLocator.Default.RegisterType<IDataSourceFactory, DelimitedFileDataSourceFactory>();
    }
    #endregion
}
