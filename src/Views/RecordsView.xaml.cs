/*
 * Builds the page in code: a selector gets five item templates, and the list requests more records
 * when one item remains.
 */
namespace App.Views;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

public sealed partial class RecordsView : ContentPage
{
	/// <summary>
	/// Each template builds its items through a loader that shares this page's name scope.
	/// </summary>
	private void InitializeComponent()
	{
		var viewModel = new PosViewModel();
		var resources = new ResourceDictionary();

		var scope = NameScope.GetNameScope(this) as NameScope ?? new NameScope();
		NameScope.SetNameScope(this, scope);
		this.Resources = resources;

		var chargeTemplate = new DataTemplate();
		var chargeLoader = new ChargeTemplateLoader
		{
			_scope0 = scope,
			_scope1 = scope,
			_scope2 = scope,
			_scope3 = scope,
			_scope4 = scope,
			_scope5 = scope,
			_scope6 = scope,
			_scope7 = scope,
			_scope8 = scope,
			_scope9 = scope,
			_scope10 = scope,
			_scope11 = scope,
			_scope12 = scope,
			_scope13 = scope,
			_scope14 = scope,
			_scope15 = scope,
			_scope16 = scope,
			_scope17 = scope,
			_scope18 = scope,
			_scope19 = scope,
			_scope20 = scope,
			_scope21 = scope,
			_scope22 = scope,
			_scope23 = scope,
			_scope24 = scope,
			_scope25 = scope,
			_scope26 = scope,
			_scope27 = scope,
			_scope28 = scope,
			_scope29 = scope,
			_scope30 = scope,
			_scope31 = scope,
			_scope32 = scope,
			_scope33 = scope,
			_scope34 = scope,
			_scope35 = scope,
			_scope36 = scope,
			_scope37 = scope,
			_scope38 = scope,
			parentValues = new object[] { chargeTemplate, resources, this },
			root = this
		};
		chargeTemplate.LoadTemplate = chargeLoader.LoadDataTemplate;
		resources.Add("ChargeTemplate", chargeTemplate);

		var cleanTemplate = new DataTemplate();
		var cleanLoader = new CleanTemplateLoader
		{
			_scope0 = scope,
			_scope1 = scope,
			_scope2 = scope,
			_scope3 = scope,
			_scope4 = scope,
			_scope5 = scope,
			_scope6 = scope,
			_scope7 = scope,
			_scope8 = scope,
			_scope9 = scope,
			_scope10 = scope,
			_scope11 = scope,
			_scope12 = scope,
			_scope13 = scope,
			_scope14 = scope,
			_scope15 = scope,
			_scope16 = scope,
			_scope17 = scope,
			_scope18 = scope,
			_scope19 = scope,
			_scope20 = scope,
			_scope21 = scope,
			_scope22 = scope,
			_scope23 = scope,
			_scope24 = scope,
			_scope25 = scope,
			_scope26 = scope,
			_scope27 = scope,
			_scope28 = scope,
			_scope29 = scope,
			_scope30 = scope,
			_scope31 = scope,
			_scope32 = scope,
			_scope33 = scope,
			_scope34 = scope,
			_scope35 = scope,
			_scope36 = scope,
			_scope37 = scope,
			_scope38 = scope,
			parentValues = new object[] { cleanTemplate, resources, this },
			root = this
		};
		cleanTemplate.LoadTemplate = cleanLoader.LoadDataTemplate;
		resources.Add("CleanTemplate", cleanTemplate);

		var transferToTemplate = new DataTemplate();
		var transferToLoader = new TransferToTemplateLoader
		{
			_scope0 = scope,
			_scope1 = scope,
			_scope2 = scope,
			_scope3 = scope,
			_scope4 = scope,
			_scope5 = scope,
			_scope6 = scope,
			_scope7 = scope,
			_scope8 = scope,
			_scope9 = scope,
			_scope10 = scope,
			_scope11 = scope,
			_scope12 = scope,
			_scope13 = scope,
			_scope14 = scope,
			_scope15 = scope,
			_scope16 = scope,
			_scope17 = scope,
			_scope18 = scope,
			_scope19 = scope,
			_scope20 = scope,
			_scope21 = scope,
			_scope22 = scope,
			_scope23 = scope,
			_scope24 = scope,
			_scope25 = scope,
			_scope26 = scope,
			_scope27 = scope,
			_scope28 = scope,
			_scope29 = scope,
			_scope30 = scope,
			_scope31 = scope,
			_scope32 = scope,
			_scope33 = scope,
			_scope34 = scope,
			_scope35 = scope,
			_scope36 = scope,
			_scope37 = scope,
			_scope38 = scope,
			parentValues = new object[] { transferToTemplate, resources, this },
			root = this
		};
		transferToTemplate.LoadTemplate = transferToLoader.LoadDataTemplate;
		resources.Add("TranferToTemplate", transferToTemplate);

		var transferFromTemplate = new DataTemplate();
		var transferFromLoader = new TransferFromTemplateLoader
		{
			_scope0 = scope,
			_scope1 = scope,
			_scope2 = scope,
			_scope3 = scope,
			_scope4 = scope,
			_scope5 = scope,
			_scope6 = scope,
			_scope7 = scope,
			_scope8 = scope,
			_scope9 = scope,
			_scope10 = scope,
			_scope11 = scope,
			_scope12 = scope,
			_scope13 = scope,
			_scope14 = scope,
			_scope15 = scope,
			_scope16 = scope,
			_scope17 = scope,
			_scope18 = scope,
			_scope19 = scope,
			_scope20 = scope,
			_scope21 = scope,
			_scope22 = scope,
			_scope23 = scope,
			_scope24 = scope,
			_scope25 = scope,
			_scope26 = scope,
			_scope27 = scope,
			_scope28 = scope,
			_scope29 = scope,
			_scope30 = scope,
			_scope31 = scope,
			_scope32 = scope,
			_scope33 = scope,
			_scope34 = scope,
			_scope35 = scope,
			_scope36 = scope,
			_scope37 = scope,
			_scope38 = scope,
			parentValues = new object[] { transferFromTemplate, resources, this },
			root = this
		};
		transferFromTemplate.LoadTemplate = transferFromLoader.LoadDataTemplate;
		resources.Add("TranferFromTemplate", transferFromTemplate);

		var rechargeTemplate = new DataTemplate();
		var rechargeLoader = new RechargeTemplateLoader
		{
			_scope0 = scope,
			_scope1 = scope,
			_scope2 = scope,
			_scope3 = scope,
			_scope4 = scope,
			_scope5 = scope,
			_scope6 = scope,
			_scope7 = scope,
			_scope8 = scope,
			_scope9 = scope,
			_scope10 = scope,
			_scope11 = scope,
			_scope12 = scope,
			_scope13 = scope,
			_scope14 = scope,
			_scope15 = scope,
			_scope16 = scope,
			_scope17 = scope,
			_scope18 = scope,
			_scope19 = scope,
			_scope20 = scope,
			_scope21 = scope,
			_scope22 = scope,
			_scope23 = scope,
			_scope24 = scope,
			_scope25 = scope,
			_scope26 = scope,
			_scope27 = scope,
			_scope28 = scope,
			_scope29 = scope,
			_scope30 = scope,
			_scope31 = scope,
			_scope32 = scope,
			_scope33 = scope,
			_scope34 = scope,
			_scope35 = scope,
			_scope36 = scope,
			_scope37 = scope,
			_scope38 = scope,
			parentValues = new object[] { rechargeTemplate, resources, this },
			root = this
		};
		rechargeTemplate.LoadTemplate = rechargeLoader.LoadDataTemplate;
		resources.Add("RechargeTemplate", rechargeTemplate);

		var templateSelector = new TransferTemplateSelector
		{
			DefaultTemplate = chargeTemplate,
			CleanTemplate = cleanTemplate,
			TransferToTemplate = transferToTemplate,
			TransferFromTemplate = transferFromTemplate,
			RechargeTemplate = rechargeTemplate
		};
		resources.Add("TemplateSelector", templateSelector);

		this.FlowDirection = FlowDirection.RightToLeft;
		this.Title = "سجل العمليات السابقة";
		this.BindingContext = viewModel;
		this.Resources = resources;

		var layout = new StackLayout
		{
			Spacing = 5d,
			Padding = new Thickness(10d)
		};

		var collectionView = new CollectionView();
		collectionView.SetBinding(ItemsView.ItemsSourceProperty, "Records");
		collectionView.VerticalOptions = LayoutOptions.FillAndExpand;
		collectionView.ItemTemplate = templateSelector;
		collectionView.RemainingItemsThreshold = 1;
		collectionView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "LoadMoreRecordsCommand");

		layout.Children.Add(collectionView);
		this.Content = layout;
	}
}
