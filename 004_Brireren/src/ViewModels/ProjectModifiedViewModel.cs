/*
 * Holds the state for a dialog that warns about unsaved project changes: a title, a message and a
 * list of buttons, each stored as a Catel registered property so bindings hear about changes.
 * Callers fill the title and message through SetTitle and SetMessage because the property setters
 * are private. For the same reason, buttons are added to the existing DataWindowButtons list
 * rather than replacing it.
 */
using System.Collections.Generic;

// ReSharper disable CheckNamespace

namespace Brireren.ViewModels
{
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Windows;

    public class ProjectModifiedViewModel : ViewModelBase
    {
        public ProjectModifiedViewModel()
        {
            // Starts as an empty list rather than null, so a view can bind to it and callers can
            // add buttons straight away.
            DataWindowButtons = new List<DataWindowButton>();
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void SetMessage(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string Message
        {
            get { return GetValue<string>(MessageProperty); }
            // Private setter, so SetMessage is the only way to change the text from outside.
            private set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Register the Message property so it is known in the class.
        /// </summary>
        public static readonly PropertyData MessageProperty = RegisterProperty("Message", typeof(string));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public IList<DataWindowButton> DataWindowButtons
        {
            get { return GetValue<IList<DataWindowButton>>(DataWindowButtonsProperty); }
            // Never replaced after construction; adding to this list does not go through SetValue,
            // so no property change is raised for it.
            private set { SetValue(DataWindowButtonsProperty, value); }
        }

        /// <summary>
        /// Register the DataWindowButtons property so it is known in the class.
        /// </summary>
        public static readonly PropertyData DataWindowButtonsProperty = RegisterProperty("DataWindowButtons", typeof(IList<DataWindowButton>));
    }
}
