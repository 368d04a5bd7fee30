/*
 * Queues a "Fix" action for a product. Its Id uses only the product name and the type name, so it
 * is the same for every channel and deployment group of that product. It needs no elevation and
 * adds no downloads.
 */
using Catel;
using Catel.Data;
using System.ComponentModel;

namespace ProductSuiteManager
{
    public class FixProductAction : ReleaseChannelActionBase
    {
        public FixProductAction()
        {
        }

        public override string Id
        {
            get
            {
                return ReleaseChannel.Product.Name + "_" + GetType().Name ;
            }
        }

        public override bool RequiresElevatedPermissions => false;

        public override string Description
        {
            get { return "Fix " + ReleaseChannel.Product.Name; }
        }

        public override string Name
        {
            get { return "Fix"; }
        }        

        /// <summary>
        /// Id and Description both read ReleaseChannel, so a new channel notifies both. The base
        /// class also raises Id for this change.
        /// </summary>
        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.PropertyName.Equals(nameof(ReleaseChannel)))
            {
                RaisePropertyChanged(nameof(Id));
            }

            if (e.PropertyName.Equals(nameof(ReleaseChannel)))
            {
                RaisePropertyChanged(nameof(Description));
            }
        }
    }
}
