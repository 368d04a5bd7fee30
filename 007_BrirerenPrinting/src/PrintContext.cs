/*
 * Bundles what one print job needs: a title, the chosen settings, the provider of printable
 * resources and the list of resources. The resource list starts empty and callers fill it.
 */
using System.Collections.Generic;
using Catel;
using Catel.Data;

namespace Brireren.Printing
{
    public class PrintContext
    {
        /// <summary>
        /// Uses a fresh PrintSettings, so every setting except the empty page ranges and custom
        /// options starts null.
        /// </summary>
        public PrintContext(IPrintResourceProvider printResourceProvider)
            : this(printResourceProvider, new PrintSettings()) { }

        public PrintContext(IPrintResourceProvider printResourceProvider, PrintSettings settings)
        {
            Argument.IsNotNull(() => printResourceProvider);
            Argument.IsNotNull(() => settings);

            Title = "Print job";

            PrintResourceProvider = printResourceProvider;
            Settings = settings;
            Resources = new List<PrintResource>();
        }

        public string Title { get; set; }

        public PrintSettings Settings { get; private set; }

        public IPrintResourceProvider PrintResourceProvider { get; private set; }

        public List<PrintResource> Resources { get; private set; }
    }
}
