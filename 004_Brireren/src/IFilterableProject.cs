/*
 * Orc project extended with an optional, settable filtering predicate over objects.
 */
using System;

using Catel;

using Orc.ProjectManagement;

namespace Brireren
{
    public interface IFilterableProject : IProject
    {
        Func<object, bool>? FilteringFunc { get; set; }
    }
}
