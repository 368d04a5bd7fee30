// Stand-in for Orc.Memento, written for this project; holds only the members the project calls.
namespace Orc.Memento
{
    /// <summary>
    /// One change that can be undone and done again.
    /// </summary>
    public interface IMementoSupport
    {
        void Undo();

        void Redo();
    }
}
