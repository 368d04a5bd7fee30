// Stand-in for Orc.Wizard's wizard base, written for this project; holds only the members the project calls.
// Navigation moves through the pages in the order they were added. Next and Finish first validate and save the view
// model of the current page and stay on the page when it has errors; finishing then saves every page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Catel.Data;
using Catel.IoC;
using Catel.Logging;

namespace Orc.Wizard
{
    public abstract class WizardBase : ModelBase, IWizard
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WizardBase));

        private readonly List<IWizardPage> _pages = new List<IWizardPage>();
        private readonly ITypeFactory _typeFactory;
        private int _currentIndex;
        private object _minSize;
        private object _maxSize;
        private object _resizeMode;

        protected WizardBase(ITypeFactory typeFactory)
        {
            _typeFactory = typeFactory;
            HandleNavigationStates = true;
        }

        public string Title { get; protected set; }

        public IEnumerable<IWizardPage> Pages => _pages;

        public IWizardPage CurrentPage => _currentIndex >= 0 && _currentIndex < _pages.Count ? _pages[_currentIndex] : null;

        public int CurrentIndex => _currentIndex;

        public bool IsHelpVisible { get; protected set; }

        public bool CanShowHelp { get; protected set; }

        public bool HandleNavigationStates { get; protected set; }

        // The window settings are kept as objects, so no WPF type is part of a wizard until the window reads them.
        public Size MinSize { get => _minSize as Size? ?? new Size(650, 500); protected set => _minSize = value; }

        public Size MaxSize { get => _maxSize as Size? ?? new Size(1000, 1000); protected set => _maxSize = value; }

        public ResizeMode ResizeMode { get => _resizeMode as ResizeMode? ?? ResizeMode.NoResize; protected set => _resizeMode = value; }

        public virtual bool CanMoveForward => _currentIndex < _pages.Count - 1;

        public virtual bool CanMoveBack => _currentIndex > 0;

        public virtual bool CanResume => _currentIndex == _pages.Count - 1;

        public event EventHandler<EventArgs> CurrentPageChanged;

        public event EventHandler<EventArgs> MovedForward;

        public event EventHandler<EventArgs> MovedBack;

        public TWizardPage AddPage<TWizardPage>()
            where TWizardPage : IWizardPage
        {
            var page = _typeFactory.CreateInstance<TWizardPage>();
            InsertPage(_pages.Count, page);
            return page;
        }

        public TWizardPage FindPageByType<TWizardPage>()
            where TWizardPage : IWizardPage
        {
            return _pages.OfType<TWizardPage>().FirstOrDefault();
        }

        public void InsertPage(int index, IWizardPage page)
        {
            page.Wizard = this;
            _pages.Insert(index, page);
        }

        public void RemovePage(IWizardPage page)
        {
            var index = _pages.IndexOf(page);
            if (index < 0)
            {
                return;
            }

            _pages.RemoveAt(index);
            if (index < _currentIndex)
            {
                _currentIndex--;
            }

            _currentIndex = Math.Min(_currentIndex, Math.Max(0, _pages.Count - 1));
        }

        public virtual Task InitializeAsync()
        {
            _currentIndex = 0;
            if (CurrentPage is not null)
            {
                CurrentPage.IsVisited = true;
            }

            return Task.CompletedTask;
        }

        public virtual async Task MoveForwardAsync()
        {
            if (!CanMoveForward || !await SaveCurrentPageViewModelAsync())
            {
                return;
            }

            SetCurrentIndex(_currentIndex + 1);
            MovedForward?.Invoke(this, EventArgs.Empty);
        }

        public virtual Task MoveBackAsync()
        {
            if (!CanMoveBack)
            {
                return Task.CompletedTask;
            }

            SetCurrentIndex(_currentIndex - 1);
            MovedBack?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public virtual async Task ResumeAsync()
        {
            if (!await SaveCurrentPageViewModelAsync())
            {
                return;
            }

            Log.Debug("Saving the {0} pages of the wizard", _pages.Count);

            foreach (var page in _pages)
            {
                await page.SaveAsync();
            }
        }

        public virtual async Task CancelAsync()
        {
            foreach (var page in _pages)
            {
                await page.CancelAsync();
            }
        }

        public virtual Task CloseAsync() => Task.CompletedTask;

        public virtual Task ShowHelpAsync() => Task.CompletedTask;

        /// <summary>
        /// Validates and saves the view model of the current page; false when it has errors or does not save.
        /// </summary>
        private async Task<bool> SaveCurrentPageViewModelAsync()
        {
            var viewModel = CurrentPage?.ViewModel;
            if (viewModel is null || await viewModel.SaveViewModelAsync())
            {
                return true;
            }

            Log.Debug("The view model of page '{0}' has errors or was not saved, staying on the page", CurrentPage.GetType().Name);
            return false;
        }

        private void SetCurrentIndex(int index)
        {
            _currentIndex = index;
            CurrentPage.IsVisited = true;
            RaisePropertyChanged(nameof(CurrentPage));
            CurrentPageChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
