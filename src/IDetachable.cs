/// <summary>
/// A component that can take itself (or what it shows) off its owner on request.
/// </summary>
public interface IDetachable
{
	void Detach();
}
