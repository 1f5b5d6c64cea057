using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class BetterList<T> : IEnumerable<T>
{
    public BetterList() { }
    public BetterList(int capacity) { }
    public T this[int i] { get { return default(T); } set { } }
    public int Count { get { return 0; } }
    public void Add(T item) { }
    public bool Remove(T item) { return false; }
    public void RemoveAt(int index) { }
    public void Clear() { }
    public IEnumerator<T> GetEnumerator() { return null; }
    IEnumerator IEnumerable.GetEnumerator() { return null; }
}
