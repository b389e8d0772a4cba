/// <summary>
/// Lets callers invoke a single parameterless Reset through the interface alone.
/// </summary>
public interface IResettable
{
	void Reset();
}
