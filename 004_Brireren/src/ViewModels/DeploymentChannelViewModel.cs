/*
 * Shows the application's release channel as read-only data. InitializeAsync copies the channel
 * from ApplicationInfo once, and the value is not refreshed while the view is open.
 */
namespace Brireren.ViewModels
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;

    public class DeploymentChannelViewModel : ViewModelBase
    {
        /// <summary>
        /// Its only setter is private and it is filled during initialization, so it keeps its
        /// default value until then.
        /// </summary>
        public static readonly PropertyData DeploymentChannelProperty = RegisterProperty(nameof(DeploymentChannel), typeof(DeploymentChannel), null);

        private readonly ApplicationInfo _applicationInfo;

        public DeploymentChannelViewModel(ApplicationInfo applicationInfo)
        {
            Argument.IsNotNull(() => applicationInfo);

            _applicationInfo = applicationInfo;
        }

        public DeploymentChannel DeploymentChannel
        {
            get { return GetValue<DeploymentChannel>(DeploymentChannelProperty); }
            private set { SetValue(DeploymentChannelProperty, value); }
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            UpdateChannelInfo();
        }

        /// <summary>
        /// Adds nothing to the base close; no subscriptions or resources are held.
        /// </summary>
        protected override async Task CloseAsync()
        {
            await base.CloseAsync();
        }

        private void UpdateChannelInfo()
        {
            // A single read from the general section of ApplicationInfo.
            DeploymentChannel = _applicationInfo.General.DeploymentChannel;
        }
    }
}
