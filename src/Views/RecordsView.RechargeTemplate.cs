/*
 * Builds in code the view tree for one recharge record: a frame holding a grid that shows an icon,
 * a title, the receipt number, the operation time, the amount and the balance. LoadDataTemplate
 * creates new controls on every call and returns the frame as an object. The text comes from
 * bindings that resolve against the item through the grid's binding context.
 */
namespace App.Views;

public sealed partial class RecordsView : ContentPage
{
	private sealed partial class RechargeTemplateLoader
	{
		/// <summary>
		/// Nothing is cached, so each item that uses this template gets its own separate controls.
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
			// A binding with the path "." sets the grid's context to the whole item, so child
			// paths such as ReciptId and Amount resolve directly against the record.
			grid.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
			// Column 0 is a fixed 30 units wide for the icon, column 1 sizes to its widest label,
			// and column 2 takes the remaining width.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var iconBorder = new Border
			{
				Padding = new Thickness(1),
				Stroke = Brush.Transparent,
				Content = new Image
				{
					Source = ImageSource.FromFile("payment2.png"),
					Aspect = Aspect.AspectFit
				}
			};
			Grid.SetRow(iconBorder, 0);
			Grid.SetColumn(iconBorder, 0);
			// Spanning rows 0 to 2 places the icon beside the title, time and amount lines instead
			// of stretching row 0.
			Grid.SetRowSpan(iconBorder, 3);
			grid.Children.Add(iconBorder);

			var titleLabel = new Label
			{
				Text = "تعبئة رصيد ",
				FontSize = 20,
				FontAttributes = FontAttributes.Bold,
				Margin = new Thickness(10, 0, 0, 0)
			};
			// A dynamic resource is looked up by key at runtime and follows later changes to the
			// Green1 entry, unlike a fixed color.
			titleLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
			Grid.SetRow(titleLabel, 0);
			Grid.SetColumn(titleLabel, 1);
			grid.Children.Add(titleLabel);

			// The stack keeps the caption and the receipt id side by side in one cell, and only
			// the stack itself is placed in the grid.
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
			receiptIdLabel.SetBinding(Label.TextProperty, new Binding("ReciptId"));
			receiptIdLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
			receiptStack.Children.Add(receiptIdLabel);

			grid.Children.Add(receiptStack);

			var operTimeLabel = new Label
			{
				Padding = new Thickness(5, 0, 5, 0),
				FontSize = 16,
				HorizontalTextAlignment = TextAlignment.Center
			};
			operTimeLabel.SetBinding(Label.TextProperty, new Binding("OperTime"));
			operTimeLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
			Grid.SetRow(operTimeLabel, 1);
			Grid.SetColumn(operTimeLabel, 1);
			grid.Children.Add(operTimeLabel);

			var amountLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center
			};
			amountLabel.SetBinding(Label.TextProperty, new Binding("Amount"));
			amountLabel.SetDynamicResource(Label.TextColorProperty, "Green1");
			Grid.SetRow(amountLabel, 2);
			Grid.SetColumn(amountLabel, 1);
			grid.Children.Add(amountLabel);

			// Fixed white-on-blue colors keep the balance apart from the Green1 resource styling
			// that the other labels use.
			var balanceLabel = new Label
			{
				FontSize = 16,
				TextColor = Colors.White,
				BackgroundColor = Colors.Blue,
				HorizontalTextAlignment = TextAlignment.Center
			};
			balanceLabel.SetBinding(Label.TextProperty, new Binding("Balance"));
			Grid.SetRow(balanceLabel, 2);
			Grid.SetColumn(balanceLabel, 2);
			grid.Children.Add(balanceLabel);

			frame.Content = grid;
			return frame;
		}
	}
}
