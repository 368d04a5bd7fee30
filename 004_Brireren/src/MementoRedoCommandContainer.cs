/*
 * Redoes the last undone memento action. The command's availability follows the memento service's
 * CanRedo.
 */
using Catel;
using Catel.MVVM;
using Orc.Memento;

namespace Brireren;

public class MementoRedoCommandContainer : CommandContainerBase
{
    private readonly IMementoService _mementoService;

    public MementoRedoCommandContainer(ICommandManager commandManager, IMementoService mementoService)
        : base("Memento.Redo", commandManager)
    {
        Argument.IsNotNull(nameof(mementoService), mementoService);

        _mementoService = mementoService;
        // Each Updated event invalidates the command so CanExecute is asked again; for example,
        // redo becomes available right after an undo makes it possible.
        mementoService.Updated += OnMementoServiceUpdated;
    }

    private void OnMementoServiceUpdated(object sender, System.EventArgs e)
    {
        InvalidateCommand();
    }

    protected override bool CanExecute(object parameter)
    {
        return _mementoService.CanRedo;
    }

    protected override void Execute(object parameter)
    {
        _mementoService.Redo();
    }
}
