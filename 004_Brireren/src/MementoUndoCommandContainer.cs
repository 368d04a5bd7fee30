/*
 * Undoes the last recorded memento action. The command is available only while the memento service
 * reports CanUndo.
 */
using Catel;
using Catel.MVVM;
using Orc.Memento;

namespace Brireren;

public class MementoUndoCommandContainer : CommandContainerBase
{
    private readonly IMementoService _mementoService;

    public MementoUndoCommandContainer(ICommandManager commandManager, IMementoService mementoService)
        : base("Memento.Undo", commandManager)
    {
        Argument.IsNotNull(nameof(mementoService), mementoService);

        _mementoService = mementoService;
        // Subscribing in the constructor means every memento change, such as a newly recorded
        // action or a redo, makes CanExecute be asked again through InvalidateCommand.
        mementoService.Updated += OnMementoServiceUpdated;
    }

    private void OnMementoServiceUpdated(object sender, System.EventArgs e)
    {
        InvalidateCommand();
    }

    protected override bool CanExecute(object parameter)
    {
        return _mementoService.CanUndo;
    }

    protected override void Execute(object parameter)
    {
        _mementoService.Undo();
    }
}
