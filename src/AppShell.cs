/// <summary>
/// Holds no state of its own; the constructor does nothing.
/// </summary>
public sealed class AppShell : IResettable
{
    public AppShell()
    {
    }
}
