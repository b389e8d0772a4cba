/*
 * Builds the view tree for one "transfer to" record card, meant to be shown as an item in a list
 * of records. The single method creates a frame holding a three-column, four-row grid: a colored
 * icon strip fills the left column, fixed captions sit in the middle column, and bound values fill
 * the middle and right columns. Text comes from the item's ReciptId, CustOrAccountId, OperTime,
 * Amount and Balance properties, and most colors come from the Green1 and Green2 theme resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace App.Views;

public sealed partial class RecordsView : ContentPage
{
    private sealed partial class TransferToTemplateLoader
    {
        /// <summary>
        /// Each call builds a fresh, unshared tree and returns it as object, so every item gets its
        /// own controls.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // Zero padding with a 3-unit margin leaves a small gap between cards, and the grid
            // fills the frame edge to edge.
            var frame = new Frame
            {
                CornerRadius = 0f,
                Padding = new Thickness(0),
                Margin = new Thickness(3)
            };

            // Column 0 is a fixed 30-unit strip for the icon, column 1 sizes to its widest caption
            // or value, and column 2 takes the remaining width; all four rows size to their
            // content.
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
            // Sets the grid's context to the current item, which the child labels' bindings then
            // inherit.
            grid.SetBinding(BindableObject.BindingContextProperty, new Binding("."));

            var icon = new Border
            {
                Padding = new Thickness(2),
                Content = new Image
                {
                    Source = ImageSource.FromFile("transfer_in_white.png"),
                    Aspect = Aspect.AspectFit
                }
            };
            // A dynamic resource is looked up by key at runtime and follows later changes to that
            // key, so the colors track the active theme dictionary.
            icon.SetDynamicResource(VisualElement.BackgroundProperty, "Green2");
            Grid.SetRow(icon, 0);
            Grid.SetColumn(icon, 0);
            // Spanning all four rows makes the icon a full-height strip down the card's left edge.
            Grid.SetRowSpan(icon, 4);
            grid.Children.Add(icon);

            var title = new Label
            {
                Text = "تحويل رصيد إلى ",
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 0, 0)
            };
            title.SetDynamicResource(Label.TextColorProperty, "Green2");
            Grid.SetRow(title, 0);
            Grid.SetColumn(title, 1);
            grid.Children.Add(title);

            // The receipt caption and number sit side by side in one grid cell, row 0 column 2,
            // centered horizontally.
            var receiptStack = new HorizontalStackLayout
            {
                Spacing = 2,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(receiptStack, 0);
            Grid.SetColumn(receiptStack, 2);

            var receiptTitle = new Label
            {
                Text = "رقم الايصال",
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            receiptTitle.SetDynamicResource(Label.TextColorProperty, "Green1");
            Grid.SetRow(receiptTitle, 0);
            Grid.SetColumn(receiptTitle, 2);
            receiptStack.Children.Add(receiptTitle);

            var receiptId = new Label
            {
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // Binding paths must match the item's property names exactly, spelling included, or
            // the label stays empty.
            receiptId.SetBinding(Label.TextProperty, new Binding("ReciptId"));
            receiptId.SetDynamicResource(Label.TextColorProperty, "Green1");
            receiptStack.Children.Add(receiptId);

            grid.Children.Add(receiptStack);

            var accountTitle = new Label
            {
                Text = "رقم الحساب",
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Center
            };
            accountTitle.SetDynamicResource(Label.TextColorProperty, "Green1");
            Grid.SetRow(accountTitle, 1);
            Grid.SetColumn(accountTitle, 1);
            grid.Children.Add(accountTitle);

            var accountId = new Label
            {
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            accountId.SetBinding(Label.TextProperty, new Binding("CustOrAccountId"));
            accountId.SetDynamicResource(Label.TextColorProperty, "Green1");
            Grid.SetRow(accountId, 1);
            Grid.SetColumn(accountId, 2);
            grid.Children.Add(accountId);

            // Row 2 has nothing in column 2, so the operation time stands alone in that row.
            var operationTime = new Label
            {
                Padding = new Thickness(5, 0, 5, 0),
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            operationTime.SetBinding(Label.TextProperty, new Binding("OperTime"));
            operationTime.SetDynamicResource(Label.TextColorProperty, "Green1");
            Grid.SetRow(operationTime, 2);
            Grid.SetColumn(operationTime, 1);
            grid.Children.Add(operationTime);

            // No FontSize is set here, so the amount uses the platform's default size, unlike the
            // neighboring 16-point labels.
            var amount = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            amount.SetBinding(Label.TextProperty, new Binding("Amount"));
            amount.SetDynamicResource(Label.TextColorProperty, "Green1");
            Grid.SetRow(amount, 3);
            Grid.SetColumn(amount, 1);
            grid.Children.Add(amount);

            // The balance uses fixed white-on-blue colors instead of theme resources, so it looks
            // the same whatever the theme.
            var balance = new Label
            {
                FontSize = 16,
                TextColor = Colors.White,
                BackgroundColor = Colors.Blue,
                HorizontalTextAlignment = TextAlignment.Center
            };
            balance.SetBinding(Label.TextProperty, new Binding("Balance"));
            Grid.SetRow(balance, 3);
            Grid.SetColumn(balance, 2);
            grid.Children.Add(balance);

            frame.Content = grid;
            return frame;
        }
    }
}
