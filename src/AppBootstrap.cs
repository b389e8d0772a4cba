using System;

/// <summary>
/// helping class to build service for aplications
/// </summary>
public static class AppBootstrap
{
    /// <summary>
    /// Holds the start-up container; it stays null until something assigns it.
    /// </summary>
    private static IServiceProvider ServiceProvider;
}
