// Written for this project: the Orc stand-ins' default registrations of services that are WPF types.
using System;
using System.IO;
using Catel.IoC;

namespace Orc
{
    internal static class WpfRegistration
    {
        /// <summary>
        /// Runs the registrations; without the WPF assemblies (the Linux tests) they are not made. The registrations
        /// are a separate method (the lambda), so the WPF types load only when it runs, inside this try.
        /// </summary>
        public static void Register(Action<IServiceLocator> register)
        {
            try
            {
                register(ServiceLocator.Default);
            }
            catch (FileNotFoundException)
            {
            }
        }
    }
}
