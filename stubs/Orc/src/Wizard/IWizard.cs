// Stand-in for Orc.Wizard's wizard, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Orc.Wizard
{
    public interface IWizard
    {
        string Title { get; }

        IEnumerable<IWizardPage> Pages { get; }

        IWizardPage CurrentPage { get; }

        int CurrentIndex { get; }

        bool IsHelpVisible { get; }

        bool CanShowHelp { get; }

        bool CanMoveForward { get; }

        bool CanMoveBack { get; }

        bool CanResume { get; }

        bool HandleNavigationStates { get; }

        Size MinSize { get; }

        Size MaxSize { get; }

        ResizeMode ResizeMode { get; }

        event EventHandler<EventArgs> CurrentPageChanged;

        void InsertPage(int index, IWizardPage page);

        void RemovePage(IWizardPage page);

        Task InitializeAsync();

        Task MoveForwardAsync();

        Task MoveBackAsync();

        Task ResumeAsync();

        Task CancelAsync();

        Task CloseAsync();

        Task ShowHelpAsync();
    }
}
