/*
 * Backs the charge and cleaning-fee pages: it checks a meter ID and amount, asks the bill service
 * for the user's balance, and moves to a confirm page that gets this same view model. The confirm
 * step then recharges the meter or pays a chosen cleaning month, records the receipt in local
 * storage, and broadcasts the new balance through WeakReferenceMessenger. Exchange rates are
 * fetched at construction, every four minutes by a timer, and whenever any TextChangedMessage
 * arrives, including those this class sends itself. Banner images are synced from the server into
 * an app-data folder at construction. The Is...Enabled flags are cleared while a command runs and
 * set again on each exit path that stays on the page.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Dispatching;
using MauiPopup;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

#region ChargeViewModel
public sealed partial class ChargeViewModel : PageViewModel
{
    /// <summary>
    /// Generated property MeterNum is the meter ID shared by ConfirmCharge, ConfirmPayClean,
    /// PayClean, RefreshCleanMonths and ContinuCharge, so the confirm pages reach it through the
    /// view model passed during navigation.
    /// </summary>
    [ObservableProperty]
    private string meterNum;
    /// <summary>
    /// MeterNum2 and Amount2 are read only by ConfirmCharge2; ContinuCharge still sends MeterNum
    /// and Amount.
    /// </summary>
    [ObservableProperty]
    private string meterNum2;
    [ObservableProperty]
    private string meterId;
    [ObservableProperty]
    private string amount;
    [ObservableProperty]
    private string amount2;
    /// <summary>
    /// Holds the balance as text; it is set from the session user or from a receipt's user_balance
    /// after a payment.
    /// </summary>
    [ObservableProperty]
    private string userBalance;
    [ObservableProperty]
    private double buyRate;
    [ObservableProperty]
    private double saleRate;
    /// <summary>
    /// These four flags are cleared at the start of their command and set back to true before any
    /// return that leaves the user on the same page.
    /// </summary>
    [ObservableProperty]
    private bool isConfirmChargeEnabled = true;
    [ObservableProperty]
    private bool isSetMeterIdEnabled = true;
    [ObservableProperty]
    private bool isContinuChargeEnabled = true;
    [ObservableProperty]
    private bool isConfirmCleanEnabled = true;
    /// <summary>
    /// Replaced with a new collection on each fetch rather than edited in place, so the page binds
    /// to whole lists.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<MonthlyCleanTotal> cleanMonths;
    [ObservableProperty]
    private ObservableCollection<string> images;
    /// <summary>
    /// Held in a field so the repeating timer stays referenced for as long as this view model
    /// lives.
    /// </summary>
    Timer timer;
    private readonly IRequestProcessor _billApi;
    private readonly IResettable _dbService;
    public ChargeViewModel(IRequestProcessor billApi, IResettable dbService)
    {
        _billApi = billApi;
        _dbService = dbService;
        // The handler ignores the message content and only refetches rates, so a balance broadcast
        // from PayClean or ContinuCharge also refreshes BuyRate and SaleRate here.
        WeakReferenceMessenger.Default.Register<TextChangedMessage>(this, (r, m) =>
        {
            GetChargeRates();
        });
        // A due time of 0 fires the first callback at once, and 240000 ms repeats it every four
        // minutes. Together with the direct call below, rates are requested at least twice at
        // startup. Callbacks run on a thread-pool thread.
        this.timer = new Timer(_ => GetChargeRates(), null, 0, 240000);
        // Images must exist before GetImages starts, because GetImages adds to it from its
        // download loop.
        Images = new ObservableCollection<string>();
        GetImages();
        GetChargeRates();
    }
    /// <summary>
    /// async void, so callers cannot await it. An empty rate list makes rates[0] throw, and that
    /// exception, like any network or JSON failure, is only written to the console while the old
    /// rates stay as they were.
    /// </summary>
    async void GetChargeRates()
    {
        using(var client = new HttpClient())          
        {
            try
            {
                var dataJson = await client.GetStringAsync(Servicee.IsqichGetCush);
                var rates = JsonConvert.DeserializeObject<List<RateSettings>>(dataJson);
                // Only the first RateSettings entry is used; any further entries are ignored.
                BuyRate = rates[0].BuyRate;
                SaleRate = rates[0].SaleRate;                                   
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error GCR:" + ex.Message);
            }
        }
    }
    [RelayCommand]
    async Task GoChargePage()
    {
        await Shell.Current.GoToAsync(StringTable.aka(1793868861));
    }
    [RelayCommand]
    async Task GoPayClean()
    {
        await Shell.Current.GoToAsync(StringTable.aka(1793868891));
    }
    /// <summary>
    /// Clearing the flag first keeps the command button disabled while the balance request is in
    /// flight.
    /// </summary>
    [RelayCommand]
    async Task ConfirmCharge()
    {
        IsConfirmChargeEnabled = false;
        // Reset is called before validation, so it runs even when the input is then rejected.
        _dbService.Reset();
        if (string.IsNullOrEmpty(MeterNum)  || string.IsNullOrEmpty(Amount))
        {
            IsConfirmChargeEnabled = true;
            return;
        }
        // Rejects IDs shorter than 11 characters and applies the prefix-specific length rules.
        // Keep this check identical in ConfirmCharge2, ConfirmPayClean and SetMeterId.
        if ((MeterNum.Length < 11) || (MeterNum.StartsWith("777") && !MeterNum.StartsWith("7777") && MeterNum.Length != 11)
            || (MeterNum.StartsWith("7777") && MeterNum.Length != 13))
        {
            await Shell.Current.DisplayAlert("Error", "Wrong ID Card", "OK");
            IsConfirmChargeEnabled = true;
            return;
        }
        // Maps Arabic-Indic digits to ASCII, and maps both comma and the Arabic decimal separator
        // to a dot. For example, "١٢٫٥" becomes "12.5" and "1,5" becomes "1.5".
        var arabicToEnglishDigits = new Dictionary<char, char>
    {
        {'٠', '0'}, {'١', '1'}, {'٢', '2'}, {'٣', '3'},
        {'٤', '4'}, {'٥', '5'}, {'٦', '6'}, {'٧', '7'},
        {'٨', '8'}, {'٩', '9'}, {',', '.'}, {'٫', '.'}
    };
        var convertedAmount = new string(Amount.Select(c =>
            arabicToEnglishDigits.ContainsKey(c) ? arabicToEnglishDigits[c] : c).ToArray());
        // Parsing with the invariant culture makes the dot the only decimal separator. On success
        // the normalized text is written back to Amount, so later steps and ContinuCharge send the
        // ASCII form.
        if (decimal.TryParse(convertedAmount,
                          System.Globalization.NumberStyles.Number,
                          System.Globalization.CultureInfo.InvariantCulture,
                          out _))
        {
            Amount = convertedAmount;
        }
        else
        {
            await Shell.Current.DisplayAlert("Error", "Invalid Amount", "OK");
            IsConfirmChargeEnabled = true;
            return;
        }

        var balanceRequest = new LoginRequest() { UserName = AppSession.GetCurrentUser().Email };
        var response = await _billApi.GetBalance(balanceRequest);
        if (response.result_code == 200)
        {
            // Both values are parsed with the invariant culture. With Data "100.00" and Amount
            // "150", the balance is smaller, so the insufficient-balance toast is shown and
            // navigation does not happen.
            var userBalance = Convert.ToDecimal(response.Data, CultureInfo.InvariantCulture);
            var amountToCharge = Convert.ToDecimal(Amount, CultureInfo.InvariantCulture);

            if (userBalance < amountToCharge)
            {
                IsConfirmChargeEnabled = true;
                await Toast.Make("Insufficient Balance", ToastDuration.Long, 18).Show();
                return;
            }
            IsConfirmChargeEnabled = true;
            // Passes this instance under the key "chargeViewModel", so the target page reads
            // MeterNum and Amount from the same object.
            await Shell.Current.GoToAsync(StringTable.aka(1793869009),
                new Dictionary<string, object>() { { "chargeViewModel", this } });
        }
        else
        {
            IsConfirmChargeEnabled = true;
            await Toast.Make(response.Message, ToastDuration.Long, 18).Show();
        }
    }
    /// <summary>
    /// Same flow as ConfirmCharge on MeterNum2 and Amount2, and it shares the
    /// IsConfirmChargeEnabled flag. It goes to the same route, and the confirm step there still
    /// sends MeterNum and Amount.
    /// </summary>
    [RelayCommand]
    async Task ConfirmCharge2()
    {
        IsConfirmChargeEnabled = false;
        _dbService.Reset();
        if (string.IsNullOrEmpty(MeterNum2)  || string.IsNullOrEmpty(Amount2))
        {
            IsConfirmChargeEnabled = true;
            return;
        }
        if ((MeterNum2.Length < 11) || (MeterNum2.StartsWith("777") && !MeterNum2.StartsWith("7777") && MeterNum2.Length != 11)
        || (MeterNum2.StartsWith("7777") && MeterNum2.Length != 13))
        {
            await Shell.Current.DisplayAlert("Error", "Wrong ID Card", "OK");
            IsConfirmChargeEnabled = true;
            return;
        }
        var arabicToEnglishDigits = new Dictionary<char, char>
                {
                    {'٠', '0'}, {'١', '1'}, {'٢', '2'}, {'٣', '3'},
                    {'٤', '4'}, {'٥', '5'}, {'٦', '6'}, {'٧', '7'},
                    {'٨', '8'}, {'٩', '9'}, {',', '.'}, {'٫', '.'}
                };
        var convertedAmount = new string(Amount2.Select(c =>
            arabicToEnglishDigits.ContainsKey(c) ? arabicToEnglishDigits[c] : c).ToArray());
        if (decimal.TryParse(convertedAmount,
                          System.Globalization.NumberStyles.Number,
                          System.Globalization.CultureInfo.InvariantCulture,
                          out _))
        {
            Amount2 = convertedAmount;
        }
        else
        {
            await Shell.Current.DisplayAlert("Error", "Invalid Amount", "OK");
            IsConfirmChargeEnabled = true;
            return;
        }
        var balanceRequest = new LoginRequest() { UserName = AppSession.GetCurrentUser().Email };
        var response = await _billApi.GetBalance(balanceRequest);
        if (response.result_code == 200)
        {
            var userBalance = Convert.ToDecimal(response.Data, CultureInfo.InvariantCulture);
            var amountToCharge = Convert.ToDecimal(Amount2, CultureInfo.InvariantCulture);
            if (userBalance < amountToCharge)
            {
                IsConfirmChargeEnabled = true;
                await Toast.Make("Insufficient Balance", ToastDuration.Long, 18).Show();
                return;
            }

            IsConfirmChargeEnabled = true;
            await Shell.Current.GoToAsync(StringTable.aka(1793869009),
                        new Dictionary<string, object>() { { "chargeViewModel", this } });
        }
        else
        {
            IsConfirmChargeEnabled = true;
            await Toast.Make(response.Message, ToastDuration.Long, 18).Show();
        }
    }    
    /// <summary>
    /// Unlike the charge commands, this one leaves IsConfirmCleanEnabled untouched on the empty and
    /// invalid-ID returns and clears it only just before the request.
    /// </summary>
    [RelayCommand]
    async Task ConfirmPayClean()
    {
        _dbService.Reset();
        if (string.IsNullOrEmpty(MeterNum))
        {
            return;
        }
        if ((MeterNum.Length < 11) || (MeterNum.StartsWith("777") && !MeterNum.StartsWith("7777") && MeterNum.Length != 11)
            || (MeterNum.StartsWith("7777") && MeterNum.Length != 13))
        {
            await Shell.Current.DisplayAlert("Error", "Wrong ID Card", "OK");
            return;
        }
        var monthInfo = new MeterPayment();
        monthInfo.meter_id = MeterNum;
        // The fee lookup reuses the MeterPayment shape: total_paid carries fixed text instead of
        // an amount, and Month is fixed to "12".
        monthInfo.total_paid = "Used for get clean info";
        monthInfo.Month = "12";
        IsConfirmCleanEnabled = false;
        var response = await _billApi.GetCleanMonths(monthInfo);
        if (response.result_code == 200)
        {
            IsConfirmCleanEnabled = true;
            // Data is turned back into a string and deserialized as a list of MonthlyCleanTotal,
            // which the clean page binds to through CleanMonths.
            var monthCleans = JsonConvert.DeserializeObject<List<MonthlyCleanTotal>>(response.Data.ToString());
            CleanMonths = new ObservableCollection<MonthlyCleanTotal>(monthCleans);
            await Shell.Current.GoToAsync(StringTable.aka(1793869050),
                        new Dictionary<string, object>() { { "chargeViewModel", this } });
        }
        else
        {
            IsConfirmCleanEnabled = true;
            await Toast.Make(response.Message, ToastDuration.Long, 18).Show();
        }
    }
    /// <summary>
    /// Runs the same lookup as ConfirmPayClean without touching the button flag or navigating.
    /// PayClean calls it without awaiting, so the list is refreshed after the payment command has
    /// already returned.
    /// </summary>
    async void RefreshCleanMonths()
    {
        var monthInfo = new MeterPayment();
        monthInfo.meter_id = MeterNum;
        monthInfo.total_paid = "Used for get clean info";
        monthInfo.Month = "12";
        var response = await _billApi.GetCleanMonths(monthInfo);
        if (response.result_code == 200)
        {
            var monthCleans = JsonConvert.DeserializeObject<List<MonthlyCleanTotal>>(response.Data.ToString());
            CleanMonths = new ObservableCollection<MonthlyCleanTotal>(monthCleans);
        }
        else
        {
            await Toast.Make(response.Message, ToastDuration.Long, 18).Show();
        }
    }
    /// <summary>
    /// Receives the month item the user picked. The amount is formatted with the invariant culture
    /// and the month is taken from MonthEnglish.
    /// </summary>
    [RelayCommand]
    async Task PayClean(MonthlyCleanTotal monthClean)
    {
        var cleanRequest = new MeterPayment();
        cleanRequest.total_paid = monthClean.TotalClean.ToString(CultureInfo.InvariantCulture);
        cleanRequest.meter_id = MeterNum;
        cleanRequest.Month = monthClean.MonthEnglish;
        var response = await _billApi.PayClean(cleanRequest);
        if (response.result_code == 200)
        {
            // The receipt fields are copied into a KeyedEntity whose shared columns change meaning
            // by operation. For a cleaning payment there is no token, and the kWh or transfer
            // field is 0.
            var recipt = JsonConvert.DeserializeObject<PaymentReceipt>(response.Data.ToString());
            var bill_info = new KeyedEntity();
            bill_info.Operation = "Recipt Clean";
            // Convert.ToInt32 throws if the session AccountId is not numeric text, and that
            // exception is not caught in this method.
            bill_info.AccountId = Convert.ToInt32(AppSession.GetCurrentUser().AccountId);
            bill_info.CustOrAccountId = recipt.customerId;
            bill_info.Amount = recipt.totalPaidClean;
            bill_info.TokenOrMonthOrTax = string.Empty;
            bill_info.KwhOrTotalTransfer = 0;
            bill_info.ReciptId = recipt.reciptNo;
            bill_info.Balance = recipt.user_balance;
            bill_info.OperTime = DateTime.Now;
            await new RecordRepository().InsertAsync(bill_info);
            // Announces the stored record so that any registered list can pick it up. The balance
            // message below also reaches this class's own handler and causes a rate refetch.
            WeakReferenceMessenger.Default.Send<EntityChangedMessage>(new EntityChangedMessage(bill_info));

            UserBalance = recipt.user_balance.ToString();
            WeakReferenceMessenger.Default.Send<TextChangedMessage>(new TextChangedMessage(UserBalance));
            RefreshCleanMonths();
            recipt = null;
            bill_info = null;
        }
        else
        {
            // Failures use a red three-second snackbar with no action, where the lookups use a
            // toast.
            var toast = Snackbar.Make(response.Message,
                    null, string.Empty, TimeSpan.FromSeconds(3), visualOptions: new SnackbarOptions
                    {
                        BackgroundColor = Colors.Red,
                        TextColor = Colors.White,
                        Font = Microsoft.Maui.Font.OfSize(Constants.SnackbarFontFamily, 20)
                    });
            await toast.Show();
        }
    }
    /// <summary>
    /// Sends MeterNum and Amount as they were left by ConfirmCharge, with Amount already in ASCII
    /// form. Month is fixed to "12" as in the other MeterPayment requests.
    /// </summary>
    [RelayCommand]
    async Task ContinuCharge()
    {
        IsContinuChargeEnabled = false;
        var recharge = new MeterPayment();
        recharge.total_paid = Amount;
        recharge.meter_id = MeterNum;
        recharge.Month = "12";
        var response = await _billApi.RechargeMeter(recharge);
        if (response.result_code == 200)
        {
            // For a recharge the token, recharge_value and recipt_id from the response are stored
            // in the shared columns of the local record.
            var recipt = JsonConvert.DeserializeObject<ReceiptRecord>(response.Data.ToString());
            var bill_info = new KeyedEntity();
            bill_info.Operation = "Recharge";
            bill_info.AccountId = Convert.ToInt32(AppSession.GetCurrentUser().AccountId);
            bill_info.CustOrAccountId = recipt.customer_number;
            bill_info.Amount = recipt.balance_paid;
            bill_info.TokenOrMonthOrTax = recipt.token;
            bill_info.KwhOrTotalTransfer = recipt.recharge_value;
            bill_info.ReciptId = recipt.recipt_id;
            bill_info.Balance = recipt.user_balance;
            bill_info.OperTime = DateTime.Now;
            await new RecordRepository().InsertAsync(bill_info);
            // Deletes the local MeterRegistration2 entry keyed by this meter ID after the receipt
            // is saved.
            await new LocalDatabaseService().DeleteAsync(new MeterRegistration2() { MeterId = MeterNum });  
            // Inputs are cleared before navigating, so returning to the charge page shows empty
            // fields. The receipt object still carries the meter details.
            MeterNum = string.Empty;
            Amount = string.Empty;

            UserBalance = recipt.user_balance.ToString(CultureInfo.InvariantCulture);
            WeakReferenceMessenger.Default.Send<EntityChangedMessage>(new EntityChangedMessage(bill_info));
            WeakReferenceMessenger.Default.Send<TextChangedMessage>(new TextChangedMessage(UserBalance));

            IsContinuChargeEnabled = true;
            // The deserialized receipt is passed whole under the key "tokenResponse" for the
            // result page to display.
            await Shell.Current.GoToAsync(StringTable.aka(1793868948), new Dictionary<string, object>() { { "tokenResponse", recipt } });
            recipt = null;
            bill_info = null;
        }
        else
        {
            IsContinuChargeEnabled = true;
            var toast = Snackbar.Make(response.Message,
                    null, string.Empty, TimeSpan.FromSeconds(3), visualOptions: new SnackbarOptions
                    {
                        BackgroundColor = Colors.Red,
                        TextColor = Colors.White,
                        Font = Microsoft.Maui.Font.OfSize(Constants.SnackbarFontFamily, 20)
                    });
            await toast.Show();
        }
    }
    /// <summary>
    /// An empty MeterId re-enables the button and does nothing else. Non-empty IDs go through the
    /// same length and prefix rules as the charge commands.
    /// </summary>
    [RelayCommand]
    async Task SetMeterId()
    {
        IsSetMeterIdEnabled = false;
        _dbService.Reset();
        if (!string.IsNullOrEmpty(MeterId))
        {
            if ((MeterId.Length < 11) || (MeterId.StartsWith("777") && !MeterId.StartsWith("7777") && MeterId.Length != 11)
          || (MeterId.StartsWith("7777") && MeterId.Length != 13))
            {
                await Shell.Current.DisplayAlert("Error", "Wrong ID Card", "OK");
                IsSetMeterIdEnabled = true;
                return;
            }
            var meter = new MeterRegistration()
            {
                Email = AppSession.GetCurrentUser().Email,
                MeterId = MeterId
            };

            var response = await _billApi.RegisterMeter(meter);
            if (response.result_code == 200)
            {
                // Only a Message of exactly "OK" stores the ID under the preference key "MeterId"
                // and moves to the home page.
                if (response.Message == "OK")
                {
                    await Toast.Make("Sorry, Invalid ID Card", ToastDuration.Long, 18).Show();
                    // The two-second pause keeps the toast on screen before navigation.
                    // IsSetMeterIdEnabled stays false on this path because the page is left.
                    await Task.Delay(2000);
                    // The ID is stored in Preferences under "MeterId", so it is kept between app
                    // launches.
                    Preferences.Set("MeterId", MeterId);
                    await Shell.Current.GoToAsync(StringTable.aka(1793869262));

                }
                else
                {
                    IsSetMeterIdEnabled = true;
                    await Toast.Make("Null Card", ToastDuration.Long, 18).Show();
                }
            }
            else
            {
                IsSetMeterIdEnabled = true;
                await Toast.Make(response.Message, ToastDuration.Long, 18).Show();
            }

        }
        else
        {
            IsSetMeterIdEnabled = true;
        }
    }
    /// <summary>
    /// async void, started from the constructor. Any exception, including folder or file errors,
    /// ends up in the catch below and is shown as a toast.
    /// </summary>
    async void GetImages()
    {           
        try
        {
            var folderPath = Path.Combine(FileSystem.AppDataDirectory, "Images");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            var response = await _billApi.GetImages();
            if (response.result_code == 200)
            {
                var imagesUrl = JsonConvert.DeserializeObject<List<string>>(response.Data.ToString());
                // Local files whose names are not in the server list are deleted. The list entries
                // are compared against bare file names, so only entries that equal a file's name
                // keep that file.
                var serverFiles = imagesUrl.ToHashSet();
                foreach (var file in Directory.GetFiles(folderPath))
                {
                    var fileName = Path.GetFileName(file);
                    if (!serverFiles.Contains(fileName))
                    {
                        File.Delete(file);
                    }
                }
                foreach (var url in imagesUrl)
                {
                    // Each list entry is sent on to DownloadAndSaveFileAsync, and the path it
                    // returns is what gets shown.
                    var image = await _billApi.DownloadAndSaveFileAsync(url);
                    if (!string.IsNullOrWhiteSpace(image))
                    {
                        // Contains is checked before the add is queued to the main thread. Empty
                        // or whitespace results are skipped, and a path is never added twice by
                        // one run.
                        if (!Images.Contains(image))
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                Images.Add(image);
                            });
                        }
                    }
                }
            }
            else
            {
                await Toast.Make(response.Message, ToastDuration.Long, 18).Show();
            }
        }
        catch (Exception ex)
        {
            await Toast.Make("Can't load images: " + ex.Message, ToastDuration.Long, 18).Show();
        }
    }   

    /// <summary>
    /// Brings the page's balance and rates up to date for the signed-in user.
    /// </summary>
    public void LoadBalanceAndRates()
    {
        // The null-conditional operator gives a null balance when there is no current user. The
        // rate refetch runs in either case.
        UserBalance = AppSession.GetCurrentUser()?.Balance;
        GetChargeRates();
    }
}
#endregion
