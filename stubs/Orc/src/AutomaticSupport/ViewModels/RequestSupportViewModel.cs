// Stand-in for Orc.AutomaticSupport's request dialog view model, written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel.MVVM;

namespace Orc.AutomaticSupport.ViewModels
{
    public class RequestSupportViewModel : ViewModelBase
    {
        private readonly IAutomaticSupportService _automaticSupportService;

        public RequestSupportViewModel(IAutomaticSupportService automaticSupportService)
        {
            _automaticSupportService = automaticSupportService;
            Title = "Request support";
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await _automaticSupportService.DownloadAndRunAsync();
        }
    }
}
