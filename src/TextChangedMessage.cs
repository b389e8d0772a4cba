/*
 * Messenger payload that carries one string, read back through the inherited Value property.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

public sealed class TextChangedMessage(string value) : ValueChangedMessage<string>(value);
