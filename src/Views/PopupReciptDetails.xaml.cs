/*
 * Popup that shows a meter number and charge amount by binding to itself, and closes on cancel.
 */
using MauiPopup.Views;
using System;

namespace App.Views;
public sealed partial class ConfirmChargePopup : BasePopupPage
{
    private readonly string meterNum;
    private readonly string amountCharge;
    private readonly MeterPayment request;
    public ConfirmChargePopup(MeterPayment request, string meterNum, string amountCharge)
    {
        InitializeComponent();
        this.request = request;
        this.meterNum = meterNum;
        this.amountCharge = amountCharge;

        // Set after the fields so the bound MeterNum and AmountCharge already hold their values
        // when first read.
        BindingContext = this;
    }
    public string MeterNum => meterNum;
    public string AmountCharge => amountCharge;
    private async void BtnCancel_Clicked(object sender, EventArgs e)
    {
        await MauiPopup.PopupAction.ClosePopup();
    }
}
