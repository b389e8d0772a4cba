/*
 * Builds in code the visual tree for one record entry: a square-cornered Frame that wraps a Grid
 * with three columns and four rows. The icon fills the first column across every row. The other
 * cells hold fixed captions and labels bound to ReciptId, CustOrAccountId, TokenOrMonthOrTax,
 * OperTime, Amount and Balance on the inherited binding context. Each call builds a new tree, and
 * calls share no state.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace App.Views
{
	public sealed partial class RecordsView : ContentPage
	{
		private sealed partial class CleanTemplateLoader
		{
			/// <summary>
			/// The returned value is the Frame, typed as object, and it is the root of the whole
			/// tree.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var frame = new Frame
				{
					CornerRadius = 0f,
					Padding = new Thickness(0),
					Margin = new Thickness(3)
				};

				var grid = new Grid
				{
					Padding = new Thickness(0)
				};
				// A Binding with no path sets the grid's BindingContext to the inherited context
				// itself, so every child binding below resolves its path against that item.
				grid.SetBinding(BindableObject.BindingContextProperty, new Binding());
				// Column 0 is fixed at 35 units for the icon, column 1 sizes to its widest
				// content, and column 2 takes whatever width remains.
				grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(35)));
				grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
				grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
				grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
				grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
				grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
				grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

				var iconBorder = new Border
				{
					Padding = new Thickness(2),
					Background = new SolidColorBrush(new Color(0f, 0.19607843f, 0.27450982f, 1f)),
					Content = new Image
					{
						Source = ImageSource.FromFile("clean.png"),
						Aspect = Aspect.AspectFit
					}
				};
				Grid.SetRow(iconBorder, 0);
				Grid.SetColumn(iconBorder, 0);
				// A span of 4 matches the four rows defined above, so the icon spans the full
				// height. A new row would need this span raised to match.
				Grid.SetRowSpan(iconBorder, 4);
				grid.Children.Add(iconBorder);

				var titleLabel = new Label
				{
					Text = "دفع رسوم نظافة",
					FontSize = 20.0,
					FontAttributes = FontAttributes.Bold,
					Margin = new Thickness(10, 0, 0, 0)
				};
				// Because this is a dynamic resource, the text colour follows the "Green1"
				// resource if it is replaced at runtime.
				titleLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
				Grid.SetRow(titleLabel, 0);
				Grid.SetColumn(titleLabel, 1);
				grid.Children.Add(titleLabel);

				var receiptStack = new HorizontalStackLayout
				{
					Spacing = 2.0,
					HorizontalOptions = LayoutOptions.Center
				};
				// The caption and the ID sit side by side in this stack, so the whole stack
				// occupies the single cell at row 0, column 2.
				Grid.SetRow(receiptStack, 0);
				Grid.SetColumn(receiptStack, 2);

				var receiptCaptionLabel = new Label
				{
					Text = "رقم الايصال",
					FontSize = 16.0,
					HorizontalTextAlignment = TextAlignment.Center
				};
				receiptCaptionLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
				// Layout ignores this row and column because the label's parent is receiptStack,
				// not the grid.
				Grid.SetRow(receiptCaptionLabel, 0);
				Grid.SetColumn(receiptCaptionLabel, 2);
				receiptStack.Children.Add(receiptCaptionLabel);

				var receiptIdLabel = new Label
				{
					FontSize = 16.0,
					HorizontalTextAlignment = TextAlignment.Center
				};
				receiptIdLabel.SetBinding(Label.TextProperty, new Binding("ReciptId"));
				receiptIdLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
				receiptStack.Children.Add(receiptIdLabel);
				grid.Children.Add(receiptStack);

				var subscriberCaptionLabel = new Label
				{
					Text = "رقم المشترك",
					FontSize = 20.0,
					HorizontalTextAlignment = TextAlignment.Center
				};
				subscriberCaptionLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
				Grid.SetRow(subscriberCaptionLabel, 1);
				Grid.SetColumn(subscriberCaptionLabel, 1);
				grid.Children.Add(subscriberCaptionLabel);

				var accountLabel = new Label
				{
					FontSize = 16.0,
					HorizontalTextAlignment = TextAlignment.Center
				};
				accountLabel.SetBinding(Label.TextProperty, new Binding("CustOrAccountId"));
				accountLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
				Grid.SetRow(accountLabel, 1);
				Grid.SetColumn(accountLabel, 2);
				grid.Children.Add(accountLabel);

				var periodLabel = new Label
				{
					FontSize = 16.0,
					HorizontalTextAlignment = TextAlignment.Center
				};
				// In row 2, this value takes column 2 and the time label takes column 1.
				periodLabel.SetBinding(Label.TextProperty, new Binding("TokenOrMonthOrTax"));
				periodLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
				Grid.SetRow(periodLabel, 2);
				Grid.SetColumn(periodLabel, 2);
				grid.Children.Add(periodLabel);

				var timeLabel = new Label
				{
					Padding = new Thickness(5, 0, 5, 0),
					FontSize = 16.0,
					HorizontalTextAlignment = TextAlignment.Center
				};
				timeLabel.SetBinding(Label.TextProperty, new Binding("OperTime"));
				timeLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
				Grid.SetRow(timeLabel, 2);
				Grid.SetColumn(timeLabel, 1);
				grid.Children.Add(timeLabel);

				var amountLabel = new Label
				{
					HorizontalTextAlignment = TextAlignment.Center
				};
				// No FontSize is set here, so the amount uses the default label size, unlike its
				// neighbours.
				amountLabel.SetBinding(Label.TextProperty, new Binding("Amount"));
				amountLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
				Grid.SetRow(amountLabel, 3);
				Grid.SetColumn(amountLabel, 1);
				grid.Children.Add(amountLabel);

				// Fixed white-on-blue colours replace the "Green1" resource here, so the balance
				// does not follow that resource.
				var balanceLabel = new Label
				{
					FontSize = 16.0,
					TextColor = Colors.White,
					BackgroundColor = Colors.Blue,
					HorizontalTextAlignment = TextAlignment.Center
				};
				balanceLabel.SetBinding(Label.TextProperty, new Binding("Balance"));
				Grid.SetRow(balanceLabel, 3);
				Grid.SetColumn(balanceLabel, 2);
				grid.Children.Add(balanceLabel);

				frame.Content = grid;
				return frame;
			}
		}
	}
}
