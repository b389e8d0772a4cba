/*
 * Runs a two-step money transfer. The continue command checks the recipient and amount. If TRY is
 * selected, it converts the amount using a sale rate fetched over HTTP. It then works out a 3% tax
 * and the net amount, looks up the recipient's name, checks the user's balance and opens a
 * confirmation page bound to this same instance. The confirm command parses those same observable
 * strings and sends them to the request processor. On code 200 it saves a local record, broadcasts
 * it, clears two inputs and opens the done page; otherwise it shows a red snackbar.
 */
using Android.Runtime;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
public sealed partial class TransferViewModel : PageViewModel
{
    [ObservableProperty]
	private string accuontId;
    [ObservableProperty]
	private string accuontName;
    [ObservableProperty]
	private string amountTransfer;
    [ObservableProperty]
	private string amount0Transfer;
    [ObservableProperty]
	private string tax;
    [ObservableProperty]
	private string balanceTransfer;
    [ObservableProperty]
	private string isDollarSelected;
    [ObservableProperty]
	private string isTRYSelected;
    [ObservableProperty]
	private bool isConfirmTransferEnabled = true;
	/// <summary>
	/// Filled from the balance response in the continue command and compared against the gross
	/// transfer amount.
	/// </summary>
	private decimal balance;
	/// <summary>
	/// Set only as the out target of TryParse, which checks that AccuontId is numeric.
	/// </summary>
	private decimal recipientId;
	private decimal enteredAmount;
	private readonly IRequestProcessor _requestProcessor;
	private readonly IResettable dataServiceAccount;
	public TransferViewModel(IRequestProcessor requestProcessor,IResettable dataService)
	{
		_requestProcessor =requestProcessor;
		dataServiceAccount=dataService;
		
	}

	[RelayCommand]
    async Task ConfirmTransferationAsync()
	{
		// The strings were written by ContinuTransfertationAsync in invariant format. Convert
		// throws here if any of them no longer parses.
		var transferDetails=new TransferDetails
		{
			AccuontId=Convert.ToInt32(AccuontId),
			Amount0Transfer=Math.Round(Convert.ToDecimal(Amount0Transfer,CultureInfo.InvariantCulture),4),
			AmountTransfer=Math.Round(Convert.ToDecimal(AmountTransfer,CultureInfo.InvariantCulture),4),
			Tax=Math.Round(Convert.ToDecimal(Tax,CultureInfo.InvariantCulture),4),
			BalanceTransfer=Math.Round(Convert.ToDecimal(BalanceTransfer,CultureInfo.InvariantCulture),4),
		};
		var transferResponse = await _requestProcessor.Transfer(transferDetails);
		if(transferResponse.result_code==200)
		{
			// Data is turned back into JSON text and then read as a TransferRecord, whose receipt
			// id and user balance go into the stored record.
			var transferRecord=JsonConvert.DeserializeObject<TransferRecord>(transferResponse.Data.ToString());
			var operation=new KeyedEntity
			{
				Operation=Constants.TransferOperation,
				AccountId=Convert.ToInt32(AppSession.GetCurrentUser().AccountId),
				CustOrAccountId=AccuontId,
				Amount=transferDetails.BalanceTransfer,
				TokenOrMonthOrTax=transferDetails.Tax.ToString(),
				KwhOrTotalTransfer=transferDetails.AmountTransfer,
				ReciptId=transferRecord.recipt_id,
				Balance=transferRecord.userBalance,
				OperTime=DateTime.Now,
			};
			await new RecordRepository().SaveItemAsync(operation);
			WeakReferenceMessenger.Default.Send(new EntityChangedMessage(operation));
			// Only these two inputs are cleared; Amount0Transfer, Tax and BalanceTransfer keep
			// their values.
			AccuontId=string.Empty;
			AmountTransfer=string.Empty;
			await Toast.Make(Constants.TransferSuccessMessage,ToastDuration.Long,25).Show();
			await Shell.Current.GoToAsync(Constants.TransferDonePage);
		}
		else
		{
			var snackbarOptions=new SnackbarOptions
			{
				BackgroundColor=Colors.Red,
				TextColor=Colors.White,
				Font=Microsoft.Maui.Font.OfSize(Constants.SnackbarFontFamily,20),
			};
			await Snackbar.Make(transferResponse.Message,null,string.Empty,TimeSpan.FromSeconds(3),snackbarOptions).Show();
		}
	}
	/// <summary>
	/// Returns the SaleRate of the first list entry. Any exception, such as a network error, bad
	/// JSON or an empty list, yields 0, which the caller treats as no rate available.
	/// </summary>
	async Task<decimal> GetSellCurrency()
	{
		using (var httpClient = new HttpClient())
		{
			try
			{
				var response = await httpClient.GetStringAsync(Servicee.IsqichGetCush);

				var currencyNows = JsonConvert.DeserializeObject<List<RateSettings>>(response);
				var currencyNow = currencyNows[0].SaleRate;
				var sellRate = Convert.ToDecimal(currencyNow, System.Globalization.CultureInfo.InvariantCulture);
				return sellRate;
			}
			catch (Exception ex)
			{
				return 0;
			}
		}
	} 

	[RelayCommand]
    async Task ContinuTransfertationAsync()
	{
		// Runs before any validation, so the reset happens even when the command returns early
		// below.
		dataServiceAccount.Reset();
		if(string.IsNullOrEmpty(IsDollarSelected)&&string.IsNullOrEmpty(IsTRYSelected))
		return;
		if(string.IsNullOrEmpty(AccuontId)||string.IsNullOrEmpty(Amount0Transfer))return;
		// On a parse failure it returns without a message, and the button is still enabled.
		if(!decimal.TryParse(AccuontId,CultureInfo.InvariantCulture,out recipientId)||!decimal.TryParse(Amount0Transfer,CultureInfo.InvariantCulture,out enteredAmount))
		{
			return;
		}
		// The button stays disabled while the checks below run. The failure and success paths
		// enable it again.
		IsConfirmTransferEnabled=false;
		AmountTransfer=Math.Round(Convert.ToDecimal(Amount0Transfer,CultureInfo.InvariantCulture),4).ToString(CultureInfo.InvariantCulture);
		// AmountTransfer starts as the entered amount rounded to 4 places. With TRY selected, it
		// is divided by the rate: for example, 100 at a rate of 32 gives 3.125.
		if(IsTRYSelected==Constants.TRYSell)
		{
			var sellRate=await GetSellCurrency();
			if(sellRate==0.00m)
			{
				await Toast.Make(Constants.TRYIsEmptyMessage,ToastDuration.Long,18).Show();
				IsConfirmTransferEnabled=true;
				return;
			}
			else
			AmountTransfer=Math.Round(enteredAmount/sellRate,4).ToString(CultureInfo.InvariantCulture);
		}
		// Above 50 only a toast is shown; the flow continues.
		if(Convert.ToDecimal(AmountTransfer,CultureInfo.InvariantCulture)>50)
		{
			await Toast.Make(Constants.TransferOver50Message,ToastDuration.Long,18).Show();
		}
		// The tax is 3% of the amount, rounded to 4 places with Math.Round's default to-even rule:
		// 3.125 gives 0.09375, which becomes 0.0938. The net amount is then 3.125 - 0.0938 =
		// 3.0312.
		Tax=Math.Round((Convert.ToDecimal(AmountTransfer,CultureInfo.InvariantCulture)*3)/100,4).ToString(CultureInfo.InvariantCulture);
		if (decimal.TryParse(Tax, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal TaxDecimal))
		{
			if (decimal.TryParse(AmountTransfer, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal amountTransferDecimal))
			{
				BalanceTransfer=Math.Round((amountTransferDecimal-TaxDecimal),4).ToString(CultureInfo.InvariantCulture);
				var balanceRequest=new LoginRequest
				{
				UserName = AppSession.GetCurrentUser().Email,
				};
				// The recipient lookup comes first; the balance is fetched only if it succeeds.
				var recipientResponse = await _requestProcessor.GetAccountName(Convert.ToInt32(AccuontId));
				if(recipientResponse.result_code==200){
				AccuontName= recipientResponse.Data.ToString();
				var balanceResponse = await _requestProcessor.GetBalance(balanceRequest);
				if (balanceResponse.result_code == 200)
				{
					// The button is re-enabled before the balance comparison, so the
					// insufficient-balance return also leaves it usable.
					IsConfirmTransferEnabled=true;
				balance = Convert.ToDecimal(balanceResponse.Data, CultureInfo.InvariantCulture);
                if (balance < Convert.ToDecimal(AmountTransfer,CultureInfo.InvariantCulture))
                {
					await Toast.Make(Constants.BalnceMessage,ToastDuration.Long,18).Show();
					return;
                }
					// Passing this instance lets the confirmation page bind to the computed values
					// that ConfirmTransferationAsync later reads.
					await Shell.Current.GoToAsync(Constants.ConfirmTransferationPage, new Dictionary<string, object>{{Constants.ReceiverPageParameters,this}});
				
				}
				else
				{
					IsConfirmTransferEnabled=true;
					await Toast.Make(balanceResponse.Message,ToastDuration.Long,18).Show();
				}
				}
				else{
					IsConfirmTransferEnabled=true;
					await Toast.Make(recipientResponse.Message,ToastDuration.Long,18).Show();
				}

			}
			}
		
	}
}
