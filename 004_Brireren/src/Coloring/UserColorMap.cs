/*
 * Maps UserColor's Value column directly and its Color column through UserColorConverter.
 */
namespace Brireren.Coloring
{
	using CsvHelper.Configuration;

	public class UserColorMap : ClassMap<UserColor>
	{
		public UserColorMap()
		{
			Map(x => x.Value);
			Map(x => x.Color).TypeConverter<UserColorConverter>();
		}
	}
}
