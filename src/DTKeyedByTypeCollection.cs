using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

/// <summary>
/// A keyed collection that uses the object type as the key for each stored object.
/// </summary>
/// <typeparam name="TItem">The type of items stored.</typeparam>
public class DTKeyedByTypeCollection<TItem> : KeyedCollection<Type, TItem>
{
	public DTKeyedByTypeCollection()
	{
		
	}
	
	public DTKeyedByTypeCollection(IEnumerable<TItem> items)
	{
		foreach(TItem item in items)
		{
			base.Add(item);
		}
	}
	
	/// <summary>
	/// Gets the index of an object entry for a specified type.
	/// </summary>
	/// <returns>
	/// <c>0</c> or positive number:	The index of the object.
	/// <c>-1</c>						The object type is not in the collection.
	/// </returns>
	/// <typeparam name='T'>The type of object to find in the collection.</typeparam>
	public int GetIndexForKey<T>() 
	{
		int i=0;
		foreach(TItem ti in this) {
			if( ti is T ) {
				return i;
			}
			i++;
		}
		return -1;
	}
	
	protected override Type GetKeyForItem(TItem item)
	{
		return item.GetType();		
	}
	
	public T Find<T>() 
	{
		foreach(TItem ti in this) {
			if( ti is T ) {
				return (T)(object)ti;							
			}
		}
		return default(T);
	}
	
	public Collection<T> FindAll<T>() 
	{
		Collection<T> toReturn = new Collection<T>();
		foreach(TItem ti in this) {
			if( ti is T ) {
				toReturn.Add ((T)(object)ti);
			}
		}
		return toReturn;
	}
	
	protected override void InsertItem( int index, TItem kind )
	{
		base.InsertItem( index, kind );
	}
	
	protected override void SetItem( int index, TItem kind )
	{
		base.SetItem( index, kind );
	}
	
	public T Remove<T>() 
	{
		foreach(TItem ti in this) {
			if( ti is T ) {
				this.Remove(ti);
				return (T)(object)ti;
			}
		}
		return default(T);
	}
	
	public Collection<T> RemoveAll<T>() 
	{
		Collection<T> toReturn = FindAll<T>();
		foreach(T item in toReturn) {
			this.Remove((TItem)(object)item);
		}
		return toReturn;
	}
}
