// Stand-in for Orchestra's about service, written for this project; holds only the members the project calls.
// Shows the application's about info (name, version, build date, copyright and company) in a message box.
using System;
using System.Threading.Tasks;
using Catel;
using Catel.Services;

namespace Orchestra.Services
{
    public class AboutService : IAboutService
    {
        private readonly IAboutInfoService _aboutInfoService;
        private readonly IMessageService _messageService;

        public AboutService(IAboutInfoService aboutInfoService, IMessageService messageService)
        {
            Argument.IsNotNull(nameof(aboutInfoService), aboutInfoService);
            Argument.IsNotNull(nameof(messageService), messageService);

            _aboutInfoService = aboutInfoService;
            _messageService = messageService;
        }

        public Task ShowAboutAsync()
        {
            var aboutInfo = _aboutInfoService.GetAboutInfo();
            var text = string.Join(Environment.NewLine, $"{aboutInfo.ProductName ?? aboutInfo.Name} {aboutInfo.DisplayVersion ?? aboutInfo.Version}",
                $"Built {aboutInfo.BuildDateTime:d}", aboutInfo.Copyright, aboutInfo.Company);

            return _messageService.ShowAsync(text, $"About {aboutInfo.Name}");
        }
    }
}
