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
        services.AddHttpClient(StringTable.Get(1793869482), client =>
        {
            client.BaseAddress = new Uri(Servicee.ApiBaseAddress);
        });
#endif
    }
}
