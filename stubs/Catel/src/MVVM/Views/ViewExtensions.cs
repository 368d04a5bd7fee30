// Stand-in for Catel's view helpers (Catel.MVVM.Views), written for this project; holds only the members the project
// calls. A plain static method (not an extension) so that typeof(X).AutoDetectViewPropertiesToSubscribe() keeps
// reaching ViewTypeExtensions alone.
using System;

namespace Catel.MVVM.Views
{
    public static class ViewExtensions
    {
        public static void AutoDetectViewPropertiesToSubscribe(Type viewType) => viewType.AutoDetectViewPropertiesToSubscribe();
    }
}
