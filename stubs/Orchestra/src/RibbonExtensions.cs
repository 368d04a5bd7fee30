// Stand-in for Orchestra's ribbon helpers, written for this project; holds only the members the project calls.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Catel.IoC;
using Orchestra.Services;
using Ribbon = Fluent.Ribbon;

namespace Orchestra
{
    public static class RibbonExtensions
    {
        public static Fluent.Button AddRibbonButton(this Ribbon ribbon, ImageSource imageSource, Action action)
        {
            var button = new Fluent.Button { Content = new Image { Source = imageSource, Width = 16, Height = 16 } };
            button.Click += (sender, e) => action();
            ribbon.ToolBarItems.Add(button);
            return button;
        }

        public static Fluent.Button AddAboutButton(this Ribbon ribbon)
        {
            var aboutButton = ribbon.ToolBarItems.OfType<Fluent.Button>().FirstOrDefault(x => Equals(x.Tag, "About"));
            if (aboutButton is not null)
            {
                return aboutButton;
            }

            var button = new Fluent.Button { Content = "?", Tag = "About", ToolTip = "About" };
            button.Click += async (sender, e) =>
            {
                var serviceLocator = ServiceLocator.Default;
                if (serviceLocator.IsTypeRegistered<IAboutService>())
                {
                    await serviceLocator.ResolveType<IAboutService>().ShowAboutAsync();
                }
            };

            ribbon.ToolBarItems.Add(button);
            return button;
        }
    }
}
