/*
 * Carries an exception-files string; with no AttributeUsage, the default targets and single use
 * apply.
 */
namespace Brireren.Attributes;

using System;

public class ExceptionFilesAttribute : Attribute
{
    public ExceptionFilesAttribute(string exteptionFiles)
    {
        ExteptionFiles = exteptionFiles;
    }

    public string ExteptionFiles { get; }
}
