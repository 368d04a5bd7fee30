/// <summary>
/// Holds two internal constant strings naming version labels.
/// </summary>
class BrirerenDataValidationProvidersApi_ProcessedByFody
    {
        internal const string FodyVersion = "6.3.0.0";
        internal const string Catel = "4.5.0";
    }
