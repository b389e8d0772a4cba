using Microsoft.Extensions.DependencyInjection;
using System.Net.Http;

public static class HttpClientSetup
{
    public static void AddHttpDravoToClient(this IServiceCollection services)
    {
#if ANDROID

        services.AddHttpClient("DravoToClient", client =>
        {

        }).ConfigurePrimaryHttpMessageHandler(s => (new GreenApp.Platforms.Android.AndroidMessageHandler()));

#else
        services.AddHttpClient("DravoToClient", client =>
        {

        });
#endif
    }
}
