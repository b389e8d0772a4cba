/*
 * Shows a recharge receipt passed in through Shell navigation. The "tokenResponse" query parameter
 * fills TokenResponse, and each time the page appears its fields are copied into the page's own
 * properties. The page then becomes its own binding context. Both the hardware back button and the
 * back handler send the user to the home route.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;

namespace App.Views;
[QueryProperty(nameof(TokenResponse), "tokenResponse")]
public partial class ChargeCardPage : ContentPage
{
    public int recipt_id { get; set; }
    public string token { get; set; }
    public string customer_number { get; set; }
    public string meter_number { get; set; }
    public string gen_datetime { get; set; }
    public string gen_user { get; set; }
    public decimal balance_paid { get; set; }
    public decimal balance_paidA { get; set; }
    public decimal balance_paidB { get; set; }
    public decimal recharge_value { get; set; }
    public decimal user_balance { get; set; }
    public ReceiptRecord TokenResponse { get; set; }


    public ChargeCardPage()
    {
        InitializeComponent();
        // The copy runs on Appearing rather than in the constructor, so it reads whatever
        // TokenResponse holds when the page is shown.
        this.Appearing += OnPageAppearing;
    }

    private void OnPageAppearing(object sender, EventArgs e)
    {
        // With no receipt passed, the properties keep their defaults and the binding context is
        // left unchanged.
        if (TokenResponse != null)
        {
            this.recipt_id = TokenResponse.recipt_id;
            this.token = TokenResponse.token;
            this.customer_number = TokenResponse.customer_number;
            this.meter_number = TokenResponse.meter_number;
            this.gen_datetime = TokenResponse.gen_datetime;
            this.gen_user = TokenResponse.gen_user;
            this.balance_paid = TokenResponse.balance_paid;
            this.balance_paidA = TokenResponse.balance_paidA;
            this.balance_paidB = TokenResponse.balance_paidB;
            this.recharge_value = TokenResponse.recharge_value;
            this.user_balance = TokenResponse.user_balance;

            // This is set only after every copy, so bindings read the filled values, since these
            // plain properties raise no change notifications.
            this.BindingContext = this;
        }
    }

    /// <summary>
    /// Navigation is dispatched rather than awaited because this override must return
    /// synchronously.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // التنفيذ عند الضغط علي زر الرجوع 
        Dispatcher.Dispatch(async () => await Shell.Current.GoToAsync(AppRoutes.HomePage));

        // حظر زر الرجوع 
        return true;
    }

    /// <summary>
    /// Navigates to the same home route as the back button override.
    /// </summary>
    private async void back_btn(object sender, EventArgs e)
    {

        // انتقل الي صفحة العودة

        await Shell.Current.GoToAsync(AppRoutes.HomePage);
    }
}
