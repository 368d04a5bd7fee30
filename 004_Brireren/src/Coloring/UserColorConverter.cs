/*
 * Turns a WPF Color into its colour-code string when CsvHelper writes a column and parses such a
 * code back when reading. Values that are not a Color are written as an empty string.
 */
namespace Brireren.Coloring
{
	using Catel.Logging;
	using Catel.Data;
	using Catel;
	using Catel.IO;
	using CsvHelper.Configuration;
	using CsvHelper;
	using System.Windows.Media;
	using Orc.Csv;

	public class UserColorConverter : TypeConverterBase
	{
		#region Constants
		/// <summary>
		/// Logging
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(typeof(UserColorConverter));
		#endregion

		public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
		{
			return value is Color color ? color.ToStringColorCode() : string.Empty;
		}

		public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
		{
			if (!text.TryParseColorCode(out Color color))
			{
				Log.Error("Failed to parse colour code '{0}'", text);
			}
			return color;
		}
	}
}
