// Stand-in for Catel's CatelEnvironment (Catel.Core), written for this project; the project only names the type (typeof).
namespace Catel
{
    public static class CatelEnvironment
    {
    }
}
