/*
 * Wraps a PaymentRecord as a messenger message, so receivers read it from Value.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

public sealed class EntityChangedMessage : ValueChangedMessage<PaymentRecord>
{
	public EntityChangedMessage(PaymentRecord value) : base(value) { }
}
