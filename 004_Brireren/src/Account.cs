/*
 * Holds an account's name, email, last-updated time and access token as Catel registered
 * properties. Every change therefore goes through SetValue, which raises change notification.
 */
using System;
using Catel.Data;

namespace Brireren
{
    public class Account : ModelBase
    {
        #region Properties
        public string FirstName
        {
            get { return GetValue<string>(FirstNameProperty); }
            set { SetValue(FirstNameProperty, value); }
        }
        /// <summary>
        /// Registering with nameof keeps this field's name in step with its wrapper property.
        /// GetValue and SetValue read and write through the field.
        /// </summary>
        public static readonly PropertyData FirstNameProperty = RegisterProperty(nameof(FirstName), typeof(string));

        public string LastName
        {
            get { return GetValue<string>(LastNameProperty); }
            set { SetValue(LastNameProperty, value); }
        }
        public static readonly PropertyData LastNameProperty = RegisterProperty(nameof(LastName), typeof(string));

        public string Email
        {
            get { return GetValue<string>(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }
        public static readonly PropertyData EmailProperty = RegisterProperty(nameof(Email), typeof(string));

        public DateTime LastUpdated
        {
            get { return GetValue<DateTime>(LastUpdatedProperty); }
            set { SetValue(LastUpdatedProperty, value); }
        }
        /// <summary>
        /// No default is registered, so LastUpdated holds default(DateTime) until it is set.
        /// </summary>
        public static readonly PropertyData LastUpdatedProperty = RegisterProperty(nameof(LastUpdated), typeof(DateTime));

        public string AccessToken
        {
            get { return GetValue<string>(AccessTokenProperty); }
            set { SetValue(AccessTokenProperty, value); }
        }
        public static readonly PropertyData AccessTokenProperty = RegisterProperty(nameof(AccessToken), typeof(string));
        #endregion

        #region Methods
        /// <summary>
        /// Concatenation treats null parts as empty: FirstName A, LastName B and no Email give A B
        /// ().
        /// </summary>
        public override string ToString()
        {
            return FirstName + " " + LastName + " (" + Email + ")";
        }
        #endregion
    }
}
