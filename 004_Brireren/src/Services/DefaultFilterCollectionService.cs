/*
 * Gives no records for any scope and returns an empty array; subclasses can call RaiseUpdated to
 * fire Updated, which nothing here raises otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace Brireren.Services
{
    public class DefaultFilterCollectionService : IFilterCollectionService
    {
        #region Events
        public event EventHandler<System.EventArgs>? Updated;
        #endregion

        #region Methods
        public IEnumerable GetRecords(string? scope)
        {
            return new object[0];
        }

        protected void RaiseUpdated()
        {
            Updated?.Invoke(this, System.EventArgs.Empty);
        }
        #endregion
    }
}
