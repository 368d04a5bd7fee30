// Stand-in for Catel's BeginEditEventArgs (Catel.Core), written for this project; the project only names the type (typeof).
using System;

namespace Catel
{
    public class BeginEditEventArgs : EventArgs
    {
    }
}
