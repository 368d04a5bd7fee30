/*
 * Base for printer-specific options. Each subclass supplies a name, its allowed values, a default
 * and the current Value, and can raise change notifications through ObservableObject.
 */
using System.Collections.Generic;
using Catel.Data;

namespace Brireren.Printing
{
    public abstract class PrintCustomOptionBase : ObservableObject
    {
        public abstract string Name { get; }

        public abstract IReadOnlyList<PrintCustomOptionValue> AvailableValues { get; }

        public abstract PrintCustomOptionValue DefaultValue { get; }

        public abstract PrintCustomOptionValue Value { get; set; }
    }
}
