/*
 * Builds one transfer-record card in code: a square-cornered frame around a grid with three
 * columns and four rows. A green icon strip runs down the left, and the labels beside it are bound
 * to the record's properties. Each call creates a fresh tree with no shared state, and the bound
 * labels take their text from whatever object becomes the returned frame's binding context. Every
 * label except the balance label takes its colour from the "Green1" dynamic resource, so changing
 * that resource restyles existing cards.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace App.Views
{
    public sealed partial class RecordsView : ContentPage
    {
        private sealed partial class TransferFromTemplateLoader
        {
            /// <summary>
            /// Returns the frame typed as object. The labels bind to ReciptId, CustOrAccountId,
            /// OperTime, Amount and Balance by path, so a context lacking one of these leaves that
            /// label empty instead of throwing.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var frame = new Frame
                {
                    CornerRadius = 0f,
                    Padding = new Thickness(0),
                    Margin = new Thickness(3)
                };

                // Column 0 is fixed at 30 units for the icon, column 1 sizes to its widest label,
                // and column 2 takes whatever width remains. All four rows size to their content.
                var grid = new Grid
                {
                    Padding = new Thickness(0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(30)),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star)
                    },
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)
                    }
                };
                // Binding the grid's context to "." ties it to the source object itself, so every
                // child path below resolves against the same record the frame receives.
                grid.SetBinding(BindableObject.BindingContextProperty, new Binding("."));

                var iconBorder = new Border
                {
                    Padding = new Thickness(2),
                    Content = new Image
                    {
                        Source = ImageSource.FromFile("transfer_to_white.png"),
                        Aspect = Aspect.AspectFit
                    }
                };
                Grid.SetRow(iconBorder, 0);
                Grid.SetColumn(iconBorder, 0);
                // Spanning all four rows makes the green icon strip run the full height of the
                // card, however tall the label rows grow.
                Grid.SetRowSpan(iconBorder, 4);
                // A dynamic resource is looked up through the resource dictionaries at runtime and
                // re-applied if the "Green1" entry is replaced, unlike a static colour.
                iconBorder.SetDynamicResource(VisualElement.BackgroundProperty, "Green1");
                grid.Children.Add(iconBorder);

                var titleLabel = new Label
                {
                    Text = "تحويل رصيد من ",
                    FontSize = 20,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                titleLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 1);
                grid.Children.Add(titleLabel);

                // The receipt caption and the receipt number share a single cell, row 0 in column
                // 2, placed side by side and centred within that column.
                var receiptStack = new HorizontalStackLayout
                {
                    Spacing = 2,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(receiptStack, 0);
                Grid.SetColumn(receiptStack, 2);

                var receiptCaptionLabel = new Label
                {
                    Text = "رقم الايصال",
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                receiptCaptionLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(receiptCaptionLabel, 0);
                Grid.SetColumn(receiptCaptionLabel, 2);
                receiptStack.Children.Add(receiptCaptionLabel);

                var receiptIdLabel = new Label
                {
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The path is spelled ReciptId and must match the source property name exactly, or
                // the label stays blank.
                receiptIdLabel.SetBinding(Label.TextProperty, new Binding("ReciptId"));
                receiptIdLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                receiptStack.Children.Add(receiptIdLabel);
                grid.Children.Add(receiptStack);

                var accountCaptionLabel = new Label
                {
                    Text = "رقم الحساب",
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                accountCaptionLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                // Row 1 pairs the fixed caption text in column 1 with the bound account value in
                // column 2.
                Grid.SetRow(accountCaptionLabel, 1);
                Grid.SetColumn(accountCaptionLabel, 1);
                grid.Children.Add(accountCaptionLabel);

                var accountIdLabel = new Label
                {
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                accountIdLabel.SetBinding(Label.TextProperty, new Binding("CustOrAccountId"));
                accountIdLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(accountIdLabel, 1);
                Grid.SetColumn(accountIdLabel, 2);
                grid.Children.Add(accountIdLabel);

                var operationTimeLabel = new Label
                {
                    Padding = new Thickness(5, 0, 5, 0),
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The time is shown as the bound value's default string form, because this binding
                // sets no converter or format.
                operationTimeLabel.SetBinding(Label.TextProperty, new Binding("OperTime"));
                operationTimeLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(operationTimeLabel, 2);
                Grid.SetColumn(operationTimeLabel, 1);
                grid.Children.Add(operationTimeLabel);

                // With no FontSize set, the amount uses the platform's default size, unlike the 16
                // and 20 used elsewhere.
                var amountLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center
                };
                amountLabel.SetBinding(Label.TextProperty, new Binding("Amount"));
                amountLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(amountLabel, 3);
                Grid.SetColumn(amountLabel, 1);
                grid.Children.Add(amountLabel);

                // The balance uses fixed white-on-blue colours rather than "Green1", so it keeps
                // these colours when the theme resource changes.
                var balanceLabel = new Label
                {
                    FontSize = 16,
                    TextColor = Colors.White,
                    BackgroundColor = Colors.Blue,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                balanceLabel.SetBinding(Label.TextProperty, new Binding("Balance"));
                Grid.SetRow(balanceLabel, 3);
                Grid.SetColumn(balanceLabel, 2);
                grid.Children.Add(balanceLabel);

                // The grid becomes the frame's only content, and the frame is the root element
                // handed back to the caller.
                frame.Content = grid;
                return frame;
            }
        }
    }
}
