/// <summary>
/// Initialize has an empty body, so calling it has no effect.
/// </summary>
public static class ModuleInitializer
{
    #region Methods
    public static void Initialize()
    {
    }
    #endregion
}
