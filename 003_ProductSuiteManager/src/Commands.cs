/*
 * Holds the names used to register and look up application commands, grouped into the action queue
 * and product commands. Each name is paired with an input gesture field.
 */
namespace ProductSuiteManager
{
    using System.Windows.Input;
    using Catel.MVVM;

    internal static class Commands
    {
        public static class Actions
        {
            /// <summary>
            /// nameof joins the class and member names, so this is "Actions.Add". The other
            /// constants follow the same pattern.
            /// </summary>
            public const string Add = nameof(Actions) + "." + nameof(Add);

            public static readonly InputGesture AddInputGesture;

            public const string Remove = nameof(Actions) + "." + nameof(Remove);

            public static readonly InputGesture RemoveInputGesture;

            public const string Clear = nameof(Actions) + "." + nameof(Clear);

            public static readonly InputGesture ClearInputGesture;

            public const string Apply = nameof(Actions) + "." + nameof(Apply);

            public static readonly InputGesture ApplyInputGesture;
        }

        public static class Product
        {
            /// <summary>
            /// Here nameof(Product) names this nested class, giving "Product.Run", not the Product
            /// model type.
            /// </summary>
            public const string Run = nameof(Product) + "." + nameof(Run);

            public static readonly InputGesture RunInputGesture;

            public const string OpenDirectory = nameof(Product) + "." + nameof(OpenDirectory);

            public static readonly InputGesture OpenDirectoryInputGesture;

            public const string OpenDataDirectory = nameof(Product) + "." + nameof(OpenDataDirectory);

            public static readonly InputGesture OpenDataDirectoryInputGesture;
        }
    }
}
