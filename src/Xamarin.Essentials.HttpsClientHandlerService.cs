public sealed class CertificateHttpHandler : IMessageHandlerProvider
{
}
