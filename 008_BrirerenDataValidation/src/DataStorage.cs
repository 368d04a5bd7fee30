/*
 * Holds the loaded tables, keyed by entity name, for one validation run.
 */
using System.Collections.Generic;

namespace Brireren.DataValidation
{
    public class DataStorage : Dictionary<string, IDataTable>
    {
    }
}
