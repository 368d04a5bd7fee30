/*
 * Asks the system's management interface (WMI, namespace root\cimv2) for the PrinterStatus value
 * of the Win32_Printer whose name matches the given printer. The numeric value is cast onto the
 * PrinterStatus enum. A connection, query or parse failure is logged as a warning and gives
 * Unknown instead of an exception.
 */
namespace Brireren.Printing
{
    using System;
    using System.Management;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Logging;

    public class PrinterStatusService : IPrinterStatusService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PrinterStatusService));

        public virtual async Task<PrinterStatus> GetPrinterStatusAsync(Printer printer)
        {
            Argument.IsNotNull("printer", printer);

            var printerStatus = PrinterStatus.Unknown;
            try
            {
                var managementScope = new ManagementScope("\\root\\cimv2");
                managementScope.Connect();

                // Backslashes and single quotes are escaped so the name can sit inside the quoted
                // WQL literal, because a quote in the name would otherwise end the string early. A
                // null name queries for an empty name.
                var printerName = (printer.Name ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                using (var managementObjectSearcher = new ManagementObjectSearcher("SELECT PrinterStatus from Win32_Printer WHERE Name = '" + printerName + "'"))
                using (var managementObjects = managementObjectSearcher.Get())
                {
                    // With no match the status stays Unknown, and with several matches the last one
                    // wins.
                    foreach (var managementObject in managementObjects)
                    {
                        var printerStatusText = managementObject["PrinterStatus"].ToString();
                        // A missing or non-numeric value throws here and ends in the catch below, so
                        // the status stays Unknown.
                        var printerStatusValue = int.Parse(printerStatusText);
                        printerStatus = (PrinterStatus) printerStatusValue;
                    }
                }

                Log.Debug($"Determined printer status '{printerStatus}' for printer '{printer.Name}'");
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Failed to get printer status for printer '" + printer.Name + "'");
            }

            return printerStatus;
        }
    }
}
