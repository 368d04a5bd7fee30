/*
 * Pairs one field's value with the reader's row number. The value is null if the column was not
 * found.
 */
namespace Brireren.DataValidation
{
    public struct LineValue
    {
        #region Fields
        public int Line;

        public string Value;
        #endregion

        #region Constructors
        public LineValue(int line, string value)
        {
            Line = line;
            Value = value;
        }
        #endregion
    }
}
