namespace BrataRen.Framework.Services
{
	/// <summary>
	/// An object that depends on an optional provider of type T, handed over after construction.
	/// </summary>
	public interface IHasOPDependency<T>
	{
		void RegisterProvider(T provider);
	}
}
