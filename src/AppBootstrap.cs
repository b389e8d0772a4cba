using System;
using App.Views;

/// <summary>
/// helping class to build service for aplications
/// </summary>
public static class AppBootstrap
{
    /// <summary>
    /// Holds the start-up container; it stays null until something assigns it.
    /// </summary>
    private static IServiceProvider ServiceProvider;

    /// <summary>
    /// Builds the app: its services, view models and the pages that take them.
    /// </summary>
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<ThemedApplication>()
            .ConfigureEffects(effects => effects.Add<PayCleanEffect, SoftInputModeEffect>());

        builder.Services.AddHttpDravoToClient();
        builder.Services.AddSingleton<IRequestProcessor, RemoteApiClient>();
        builder.Services.AddSingleton<IResettable, AppShell>();

        // The charge and transfer pages share one view model each, so their confirm pages see
        // what was typed.
        builder.Services.AddSingleton<ChargeViewModel>();
        builder.Services.AddSingleton<TransferViewModel>();
        builder.Services.AddTransient<LoginViewModel>();
        builder.Services.AddTransient<ProfileViewModel>();
        builder.Services.AddTransient<ForgotPasswordViewModel>();
        builder.Services.AddTransient<ForgotPasswordViewModel2>();

        builder.Services.AddTransient<LoadingPage>();
        builder.Services.AddTransient<LoginPage>();
        builder.Services.AddTransient<ActivationPage>();
        builder.Services.AddTransient<SignUpView>();
        builder.Services.AddTransient<ForgotPasswordPage>();
        builder.Services.AddTransient<ResetPasswordView>();
        builder.Services.AddTransient<UpdateProfilePage>();
        builder.Services.AddTransient<HomePage>();
        builder.Services.AddTransient<ChargePage>();
        builder.Services.AddTransient<ChargeConfirmPopup>();
        builder.Services.AddTransient<PayCleanView>();
        builder.Services.AddTransient<PopupConfirmPayPage>();
        builder.Services.AddTransient<SetMeterPage>();
        builder.Services.AddTransient<TransferPage>();
        builder.Services.AddTransient<TransferConfirmPage>();

        var app = builder.Build();
        ServiceProvider = app.Services;
        return app;
    }

    public static IServiceProvider GetServices() => ServiceProvider;
}
