/*
 * DataTable reads FieldHeaders only after the first successful Read, and stores Row as each row's
 * line number.
 */
using System;

namespace Brireren.DataValidation
{
    public interface IDataReader : IDisposable
    {
        #region Properties
        string[] FieldHeaders { get; }

        int Row { get; }
        #endregion

        #region Methods
        bool Read();

        string GetField(int fieldIndex);
        #endregion
    }
}
