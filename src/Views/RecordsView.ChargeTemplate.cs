/*
 * Builds, in code, the visual tree for one charge record in a list: a square-cornered frame
 * holding a five-row, three-column grid whose labels are bound to properties of the item's binding
 * context. A meter icon fills the narrow left column across all rows. Fixed captions and bound
 * values share the other two columns. Most text takes its colour from the "Green1" resource, while
 * the balance uses fixed white on blue.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace App.Views
{
    public sealed partial class RecordsView : ContentPage
    {
        sealed partial class ChargeTemplateLoader
        {
            /// <summary>
            /// Returns a new Frame on each call, typed as object, so every item gets its own
            /// controls and none are shared between rows. No data is read here; values appear only
            /// once a binding context is set.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // CornerRadius 0 gives square corners, and Padding 0 lets the grid fill the frame.
                // The margin of 3 separates neighbouring records.
                var frame = new Frame
                {
                    CornerRadius = 0,
                    Padding = 0,
                    Margin = 3
                };

                var grid = new Grid { Padding = 0 };
                // Binding "." sets the grid's context to the inherited item itself, so every
                // relative path below resolves against the record object.
                grid.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
                // Column 0 is fixed at 30 units for the icon. Column 1 sizes to its widest
                // content, and column 2 takes the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // All five rows are Auto, so the card's height is the sum of its tallest content
                // per row.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var iconBorder = new Border
                {
                    Padding = 1,
                    Stroke = Brush.Transparent,
                    Content = new Image
                    {
                        Source = ImageSource.FromFile("meter.png"),
                        Aspect = Aspect.AspectFit
                    }
                };
                Grid.SetRow(iconBorder, 0);
                Grid.SetColumn(iconBorder, 0);
                // Spanning rows 0 to 4 keeps the icon beside the whole card rather than only the
                // title row.
                Grid.SetRowSpan(iconBorder, 5);
                grid.Children.Add(iconBorder);

                var titleLabel = new Label
                {
                    Text = "شحن عداد",
                    FontSize = 20,
                    TextColor = Colors.Red,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 1);
                grid.Children.Add(titleLabel);

                // The caption and the receipt value sit side by side in one grid cell, row 0
                // column 2, 2 units apart.
                var receiptStack = new HorizontalStackLayout
                {
                    Spacing = 2,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(receiptStack, 0);
                Grid.SetColumn(receiptStack, 2);

                var receiptCaption = new Label
                {
                    Text = "رقم الايصال",
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // A dynamic resource follows later changes to the "Green1" entry. If no such key
                // is found, the label keeps its default colour.
                receiptCaption.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(receiptCaption, 0);
                Grid.SetColumn(receiptCaption, 2);
                receiptStack.Children.Add(receiptCaption);

                var receiptLabel = new Label
                {
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // String paths are resolved at runtime. A name that matches no property leaves the
                // text empty instead of throwing.
                receiptLabel.SetBinding(Label.TextProperty, "ReciptId");
                receiptLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                receiptStack.Children.Add(receiptLabel);
                grid.Children.Add(receiptStack);

                var accountLabel = new Label
                {
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                accountLabel.SetBinding(Label.TextProperty, "CustOrAccountId");
                accountLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(accountLabel, 1);
                Grid.SetColumn(accountLabel, 2);
                grid.Children.Add(accountLabel);

                // Left-to-right flow keeps this value's characters in left-to-right order whatever
                // direction the page uses.
                var tokenLabel = new Label
                {
                    FlowDirection = FlowDirection.LeftToRight,
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                tokenLabel.SetBinding(Label.TextProperty, "TokenOrMonthOrTax");
                tokenLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(tokenLabel, 2);
                Grid.SetColumn(tokenLabel, 1);
                // Spanning columns 1 and 2 gives this value the full width right of the icon in
                // row 2.
                Grid.SetColumnSpan(tokenLabel, 2);
                grid.Children.Add(tokenLabel);

                // Row 3, column 2 pairs the bound energy value with a fixed unit caption.
                var energyStack = new HorizontalStackLayout
                {
                    Spacing = 2,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(energyStack, 3);
                Grid.SetColumn(energyStack, 2);

                var energyLabel = new Label { FontSize = 16 };
                energyLabel.SetBinding(Label.TextProperty, "KwhOrTotalTransfer");
                energyLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                energyStack.Children.Add(energyLabel);

                var unitLabel = new Label
                {
                    Text = "ك.و",
                    FontSize = 16
                };
                unitLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                energyStack.Children.Add(unitLabel);
                grid.Children.Add(energyStack);

                // The horizontal padding of 5 keeps the time clear of the energy stack in the next
                // column of the same row.
                var timeLabel = new Label
                {
                    Padding = new Thickness(5, 0, 5, 0),
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                timeLabel.SetBinding(Label.TextProperty, "OperTime");
                timeLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(timeLabel, 3);
                Grid.SetColumn(timeLabel, 1);
                grid.Children.Add(timeLabel);

                // This label sets no font size, so it uses the default size, unlike the 16-point
                // labels around it.
                var amountLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
                amountLabel.SetBinding(Label.TextProperty, "Amount");
                amountLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
                Grid.SetRow(amountLabel, 4);
                Grid.SetColumn(amountLabel, 1);
                grid.Children.Add(amountLabel);

                // The colours are fixed here rather than taken from a resource, so theme changes
                // to "Green1" do not affect the balance.
                var balanceLabel = new Label
                {
                    FontSize = 16,
                    TextColor = Colors.White,
                    BackgroundColor = Colors.Blue,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                balanceLabel.SetBinding(Label.TextProperty, "Balance");
                Grid.SetRow(balanceLabel, 4);
                Grid.SetColumn(balanceLabel, 2);
                grid.Children.Add(balanceLabel);

                // The grid becomes the frame's only content, and the frame, not the grid, is the
                // root that is returned.
                frame.Content = grid;
                return frame;
            }
        }
    }
}
