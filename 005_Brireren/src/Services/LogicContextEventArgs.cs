/*
 * Carries an arbitrary Tag object as event data; the tag is set once in the constructor and cannot
 * change.
 */
namespace Brireren.Services
{
    using System;

    public class LogicContextEventArgs : EventArgs
    {
        #region Constructors
        public LogicContextEventArgs(object tag)
         {
             Tag = tag;
         }
        #endregion

        #region Properties
        public object Tag { get; }
        #endregion
    }
}
