namespace App.Views
{
    public sealed class TransferTemplateSelector : DataTemplateSelector
    {
        public TransferTemplateSelector()
        {
        }

        public DataTemplate PaymentTemplate { get; set; }
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate WithdrawalTemplate { get; set; }
        public DataTemplate ExchangeTemplate { get; set; }
        public DataTemplate TransferTemplate { get; set; }

        /// <summary>
        /// Picks one template per list item from its Operation value, and the first matching branch
        /// wins.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var messageVm = item as PaymentRecord;

            // The first matching branch also returns DefaultTemplate, so that operation looks the
            // same as one that matches none.
            if (messageVm.Operation == OperationNames.aka(0x6AEC4CF3))
            {
                return DefaultTemplate;
            }
            else if (messageVm.Operation == OperationNames.aka(0x6AEC4C16))
            {
                return WithdrawalTemplate;
            }
            else if (messageVm.Operation == OperationNames.aka(0x6AEC4C3F))
            {
                return ExchangeTemplate;
            }
            else if (messageVm.Operation == OperationNames.aka(0x6AEC4C20))
            {
                return TransferTemplate;
            }
            else if (messageVm.Operation == OperationNames.aka(0x6AEC4C4F))
            {
                return PaymentTemplate;
            }

            // Any operation not listed above, including a new one, falls back to DefaultTemplate.
            return DefaultTemplate;
        }
    }
}
