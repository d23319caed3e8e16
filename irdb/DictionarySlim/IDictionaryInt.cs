/*
 * Contract for a dictionary from keys to int values, offering lookup, get-or-add, reverse key
 * search by value index, cloning, copying keys into arrays and bulk append that returns an int
 * array.
 */
using System;

namespace irdb.DictionarySlim;

public interface IDictionaryInt<TKey> where TKey : IEquatable<TKey>
{
  void Clear();
  int Count { get; }

  int Delta { get; set; }

  bool ContainsKey(TKey key);

  int GetOrAddValueRef(TKey key, out bool addedKey);

  bool TryGetValue(TKey key, out int value);

  int this[TKey key] { get; }

  void Clone(IDictionaryInt<TKey> sourceDict);

  void copyToXrefArrDeltaBased(TKey[] xrefArr);

  void copyToXrefArrNoDelta(TKey[] xrefArr);

  TKey findKey(int valueIndex, out bool found);

  int[] bulkAdd(IDictionaryInt<TKey> xrefToAppendGen, out int valuesAdded);
}
