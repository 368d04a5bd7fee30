// Stand-in for Catel's AsyncEventHandler (Catel), written for this project; holds only the members the
// project calls.
using System.Threading.Tasks;

namespace Catel
{
    public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs e);
}
