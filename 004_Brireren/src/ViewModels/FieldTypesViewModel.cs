/*
 * Lets the user pick a type for each field of a data source without touching the real fields until
 * the dialog is saved. The constructor keeps the original field array and exposes clones of it for
 * editing, along with the available type descriptions. On save, each original field receives the
 * type chosen on the clone at the same position, so cancelling leaves the originals unchanged.
 */
namespace Brireren.ViewModels
{
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.Linq;
    using Services;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;

    public class FieldTypesViewModel : ViewModelBase
    {
        public static readonly PropertyData FieldsProperty = RegisterProperty(nameof(Fields), typeof(IList<FieldTypeRecognizer>), null);
        public static readonly PropertyData TypesProperty = RegisterProperty(nameof(Types), typeof(IList<TypeDescription>), null);

        private readonly FieldTypesContext _context;
        /// <summary>
        /// Kept so SaveAsync can write the chosen types back to the context's own field objects.
        /// </summary>
        private readonly FieldTypeRecognizer[] _originalFields;

        public FieldTypesViewModel(FieldTypesContext context, ITypeDescriptionService typeDescriptionService)
        {
            Argument.IsNotNull(() => context);
            Argument.IsNotNull(() => typeDescriptionService);

            _context = context;
            var fields = context.Fields;
            _originalFields = fields;

            // Clones are edited instead of the originals, so a cancelled dialog changes nothing.
            // The list keeps the original order, which SaveAsync relies on.
            Fields = fields.Select(x => x.Clone()).ToList();
            Types = typeDescriptionService.GetAvailableTypeDescriptions();
        }

        public IList<FieldTypeRecognizer> Fields
        {
            get => GetValue<IList<FieldTypeRecognizer>>(FieldsProperty);
            private set => SetValue(FieldsProperty, value);
        }

        public IList<TypeDescription> Types
        {
            get => GetValue<IList<TypeDescription>>(TypesProperty);
            private set => SetValue(TypesProperty, value);
        }

        protected override Task InitializeAsync()
        {
            // For example, DataSource "sales.csv" gives "Configure types for: 'sales.csv'", while
            // a null, empty or whitespace source gives "Configure types".
            Title = !string.IsNullOrWhiteSpace(_context.DataSource) ? 
                $"Configure types for: '{_context.DataSource}'" : 
                $"Configure types";

            return base.InitializeAsync();
        }

        protected override Task<bool> SaveAsync()
        {
            var count = _originalFields.Length;
            var fields = Fields;
            // Fields and originals are paired by index; Fields can only be set inside this class,
            // so the cloned list always has the same length and order as the originals.
            for (var i = 0; i < count; i++)
            {
                var originalField = _originalFields[i];
                var field = fields[i];

                originalField.DefineType(field.TypeDescription);
            }

            return base.SaveAsync();
        }
    }
}
