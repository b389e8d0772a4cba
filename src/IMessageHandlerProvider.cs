/*
 * Contract for obtaining an HttpMessageHandler, which an HttpClient can be built on.
 */
using System.Net.Http;

public interface IMessageHandlerProvider
{
	HttpMessageHandler GetMessageHandler();
}
