/// <summary>
/// Returns a new default HttpClientHandler on every call, with nothing configured.
/// </summary>
public sealed class CertificateHttpHandler : IMessageHandlerProvider
{
	public HttpMessageHandler GetMessageHandler() => new HttpClientHandler();
}
