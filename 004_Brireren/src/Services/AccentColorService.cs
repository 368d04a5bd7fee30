/*
 * Supplies the theme accent colour and lets a colour given on the command line override the
 * theming library's default.
 */
using Catel;
using Catel.Logging;
using Brireren.CommandLine;
using Orc.CommandLine;
using Orc.Theming;

namespace Brireren.Services
{
    using System;
    using System.Windows.Media;

    public class AccentColorService : Orc.Theming.AccentColorService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AccentColorService));
        private Color? _accentColor;
        private readonly ICommandLineParser _commandLineParser;

        public AccentColorService(ICommandLineParser commandLineParser)
        {
            Argument.IsNotNull(() => commandLineParser);

            _commandLineParser = commandLineParser;
        }

        public override Color GetAccentColor()
        {
            var context = new BrandingCommandLineContext();
            _commandLineParser.Parse(context);

            // The command line is parsed on every call but only used while no override is held, so
            // once a colour parses successfully it stays.
            if (!_accentColor.HasValue && !string.IsNullOrWhiteSpace(context.AppColor))
            {
                Log.Info("App color has been overridden by '{0}'", context.AppColor);
                try
                {
                    // ColorConverter accepts forms such as #FF0000 or a colour name; a value it
                    // cannot parse is logged and the base colour is used instead.
                    _accentColor = (Color?)ColorConverter.ConvertFromString(context.AppColor);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, "Failed to override accent color");
                }
            }

            if (_accentColor.HasValue)
            {
                return _accentColor.Value;
            }

            return base.GetAccentColor();
        }

        public override bool SetAccentColor(Color color)
        {
            // Only an existing override is replaced, so GetAccentColor returns the newly set
            // colour and not the earlier command-line one.
            if (_accentColor.HasValue)
            {
                _accentColor = color;
            }

            return base.SetAccentColor(color);
        }
    }
}
