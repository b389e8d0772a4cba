/// <summary>
/// Holds no state of its own; the constructor does nothing.
/// </summary>
public sealed class AppShell : IResettable
{
    public AppShell()
    {
    }

    /// <summary>
    /// Nothing to reset: the class holds no state.
    /// </summary>
    public void Reset()
    {
    }
}
