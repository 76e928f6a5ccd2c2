using System;
using System.Collections;

namespace LANROTOR;

/// <summary>
/// Typed list of Permission objects; each hook rejects anything whose exact runtime type is not
/// LANROTOR.Permission.
/// </summary>
public sealed class PermissionCollection : CollectionBase
{
	public Permission this[int index]
	{
		get => (Permission)this.List[index];
		set => this.List[index] = value;
	}
	
	public int Add(Permission value) => List.Add(value);

	public void Add(PermissionCollection value)
	{
		foreach (Permission p in value)
			Add(p);
	}
	
	public int IndexOf(Permission value) => List.IndexOf(value);
	
	public void Insert(int index, Permission value) => List.Insert(index, value);
	
	public void Remove(Permission value) => List.Remove(value);

	public bool Contains(Permission value) => List.Contains(value);

	protected override void OnInsert(int index, object value)
	{
		// Compares the exact type through a name lookup; the check relies on Permission living in
		// the LANROTOR namespace of the assembly doing the lookup.
		if(value.GetType() != System.Type.GetType("LANROTOR.Permission"))
			throw new System.ArgumentException("value must be of type Permission.", "value");
	}

	protected override void OnRemove(int index, object value)
	{
		if(value.GetType() != System.Type.GetType("LANROTOR.Permission"))
			throw new System.ArgumentException("value must be of type Permission.", "value");
	}

	protected override void OnSet(int index, object oldValue, object newValue)
	{
		if(newValue.GetType() != System.Type.GetType("LANROTOR.Permission"))
			throw new System.ArgumentException("newValue must be of type Permission.", "newValue");
	}

	protected override void OnValidate(object value)
	{
		if(value.GetType() != System.Type.GetType("LANROTOR.Permission"))
			throw new System.ArgumentException("value must be of type Permission.");
	}	
}
