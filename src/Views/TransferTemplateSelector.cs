/*
 * Picks a display template for each payment record by comparing its Operation against a fixed
 * sequence of operation values, returning the template for the first match and falling back to the
 * default template otherwise.
 */
namespace App.Views
{
    public sealed class TransferTemplateSelector : DataTemplateSelector
    {
        public TransferTemplateSelector()
        {
        }

        /// <summary>
        /// These templates are assigned from outside through their setters, and any left unset
        /// makes the selector return null for its operation.
        /// </summary>
        public DataTemplate RechargeTemplate { get; set; }
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate CleanTemplate { get; set; }
        public DataTemplate TransferToTemplate { get; set; }
        public DataTemplate TransferFromTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var record = item as PaymentRecord;

            if (record.Operation == OperationNames.aka(0x6AEC4CF3))
            {
                return DefaultTemplate;
            }
            else if (record.Operation == OperationNames.aka(0x6AEC4C16))
            {
                return CleanTemplate;
            }
            else if (record.Operation == Constants.TransferOperation)
            {
                return TransferToTemplate;
            }
            else if (record.Operation == OperationNames.aka(0x6AEC4C20))
            {
                return TransferFromTemplate;
            }
            else if (record.Operation == OperationNames.aka(0x6AEC4C4F))
            {
                return RechargeTemplate;
            }

            // Operations that match none of the comparisons share the template used for the first
            // match.
            return DefaultTemplate;
        }
    }
}
