// Stand-in for Orc.Controls' callout manager, written for this project; holds only the members the project calls.
namespace Orc.Controls
{
    public interface ICalloutManager
    {
        void Register(Callout callout);

        void Unregister(Callout callout);

        void ShowCallout(string name);

        void HideCallout(string name);
    }
}
