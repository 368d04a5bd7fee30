/*
 * One command-line argument, made of a key and an optional value, which renders as the text to
 * place on a command line.
 */
namespace Brireren.CommandLine
{
    public class CommandLineValue
    {
        #region Constructors
        public CommandLineValue()
        {
        }

        public CommandLineValue(string key, string value = null)
        {
            Key = key;
            Value = value;
        }
        #endregion

        #region Properties
        public string Key { get; set; }

        public string Value { get; set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            // Example: ("-ac", "'Red'") gives "-ac 'Red'", while a null or whitespace value gives
            // just "-ac".
            var value = Key;
            if (!string.IsNullOrWhiteSpace(Value))
            {
                value += " " + Value;
            }

            return value;
        }
        #endregion
    }
}
