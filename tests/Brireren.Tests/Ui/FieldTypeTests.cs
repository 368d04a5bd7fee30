/*
 * Checks the column type recognizer and the yes/no boolean and date-time types it can return.
 * Recognize feeds sample values into a recognizer for one column of "orders.csv" and returns the
 * type left once every sample has been checked.
 */
using System.Globalization;
using Brireren.Services;
using Catel.IoC;
using Xunit;

namespace Brireren.Tests.Ui
{
    public class FieldTypeTests
    {
        public FieldTypeTests()
        {
            Parts.Initialize(typeof(FieldTypeRecognizer));
        }

        private static TypeDescription Recognize(string name, params string[] samples)
        {
            var service = ServiceLocator.Default.ResolveType<IFieldTypeRecognizerService>();
            var recognizer = service.GetFieldTypeRecognizer("orders.csv", name);
            foreach (var sample in samples)
            {
                // Every sample is parsed with the invariant culture, so decimal points and the
                // month-first dates below don't depend on the machine's culture.
                recognizer.AddSampleValue(sample, CultureInfo.InvariantCulture);
            }

            return recognizer.TypeDescription;
        }

        [Fact]
        public void RecognizerKeepsTheTypeThatMatchesEverySample()
        {
            Assert.Equal(typeof(int), Recognize("Id", "1", "2").Type);
            // A whole number followed by a fraction widens the column to decimal, and a
            // non-number, "x", turns it into string.
            Assert.Equal(typeof(decimal), Recognize("Amount", "1", "2.5").Type);
            Assert.Equal(typeof(string), Recognize("Note", "1", "x").Type);

            var date = Recognize("Date", "03/05/2020", "12/31/2021");
            Assert.Equal(typeof(System.DateTime?), date.Type);
            // 12/31 can only be month-first, which leaves MM/dd/yyyy as the pattern.
            Assert.Equal("MM/dd/yyyy", date.FormatPattern);

            var yesNo = Recognize("Done", "Y", "N", "Y");
            Assert.IsType<YesNoBooleanType>(yesNo);
            Assert.Equal("N", yesNo.ConvertToString(false, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void YesNoBooleanParsesLettersAndWordsAndWritesThePattern()
        {
            Assert.True(YesNoBoolean.TryParse("YES", out var yes) && yes.Value);
            Assert.True(YesNoBoolean.TryParse("n", out var no) && !no.Value);
            // Parsing ignores letter case, and only the letters or whole words are accepted, so
            // "yep" fails.
            Assert.False(YesNoBoolean.TryParse("yep", out _));

            // The pattern doesn't simply map to its own words: "y/n" writes the lowercase letter,
            // while "n/y" and "ja/nee" write the English words.
            Assert.Equal("y", yes.ToString("y/n"));
            Assert.Equal("Yes", yes.ToString("n/y"));
            Assert.Equal("No", no.ToString("ja/nee"));
        }

        [Fact]
        public void DateTimeTypeAcceptsATimeOnlyValue()
        {
            // Built with true, this type is expected to match a value with no date part and report
            // an hours-and-minutes pattern.
            var time = new DateTimeType(true);

            Assert.True(time.IsMatch("14:30", CultureInfo.InvariantCulture));
            Assert.Equal("HH:mm", time.FormatPattern);
        }
    }
}
