/// <summary>
/// Assembly-internal contract exposing one parameterless Shutdown call, hidden from other
/// assemblies.
/// </summary>
internal interface IShutdownable
{
	void Shutdown();
}
