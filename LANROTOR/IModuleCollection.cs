using System;

namespace LANROTOR
{
	/// <summary>
	/// A collection of modules of one kind (hymnals, lectionaries) seen without its kind.
	/// </summary>
	public interface IModuleCollection
	{
		Module Clone(Module original);
		bool Delete(Module module);
		Module New(string name, Guid id);
		Module this[int index] { get; set; }
	}
}
