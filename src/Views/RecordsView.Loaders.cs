/*
 * Declares what each records-page template loader carries: an abstract base with name scope
 * fields, parent values and the owning page. Five sealed partial loader classes inherit that base
 * and add nothing in this file.
 */
using Microsoft.Maui.Controls.Internals;

namespace App.Views;

public sealed partial class RecordsView : ContentPage
{
	/// <summary>
	/// What each template loader is handed by InitializeComponent: the page's name scope, the
	/// template's parents and the page itself.
	/// </summary>
	private abstract class TemplateLoaderScope
	{
		/// <summary>
		/// Thirty-nine scope fields, numbered 0 to 38; this file only declares them and never sets
		/// or reads them.
		/// </summary>
		internal NameScope _scope0, _scope1, _scope2, _scope3, _scope4, _scope5, _scope6, _scope7, _scope8, _scope9,
			_scope10, _scope11, _scope12, _scope13, _scope14, _scope15, _scope16, _scope17, _scope18, _scope19,
			_scope20, _scope21, _scope22, _scope23, _scope24, _scope25, _scope26, _scope27, _scope28, _scope29,
			_scope30, _scope31, _scope32, _scope33, _scope34, _scope35, _scope36, _scope37, _scope38;
		internal object[] parentValues;
		internal RecordsView root;
	}

	private sealed partial class TransferFromTemplateLoader : TemplateLoaderScope { }
	private sealed partial class ChargeTemplateLoader : TemplateLoaderScope { }
	private sealed partial class CleanTemplateLoader : TemplateLoaderScope { }
	private sealed partial class TransferToTemplateLoader : TemplateLoaderScope { }
	private sealed partial class RechargeTemplateLoader : TemplateLoaderScope { }
}
