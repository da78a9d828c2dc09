using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

#pragma warning disable 436

namespace EVDAFEN {

/**
 * Static helpers for dealing with *any* IEnumerable.
 */
public static class EnumerableExtensions
{
#region C#-isms

	/**
	 * True if any element matches the predicate.
	 */
	public static bool Any<T>(this IEnumerable<T> pEnumerable, Func<T, bool> pPredicate)
	{
		foreach (T item in pEnumerable)
			if (pPredicate(item))
				return true;
		return false;
	}

	/**
	 * First element, or default(T) if the enumerable is empty.
	 */
	public static T FirstOrDefault<T>(this IEnumerable<T> pEnumerable)
	{
		using (IEnumerator<T> iter = pEnumerable.GetEnumerator()) {
			if (iter.MoveNext()) {
				return iter.Current;
			}
			return default(T);
		}
	}

	/**
	 * Returns a list.
	 */
	public static List<T> ToList<T>(this IEnumerable<T> pEnumerable)
	{
		return new List<T>(pEnumerable);
	}

	/**
	 * Returns an array.
	 */
	public static T[] ToArray<T>(this IEnumerable<T> pEnumerable)
	{
		return new List<T>(pEnumerable).ToArray();
	}

	/**
	 * does k contain v
	 */
	public static bool Contains<T>(this T[] pArray, T pValue)
	{
		for(int i=0; i < pArray.Length; ++i)
			if(pArray[i].Equals(pValue))
				return true;
		return false;
	}

	/**
	 * returns i of px. or -1
	 */
	public static int IndexOf<T>(this T[] pArray, T pValue)
	{
		for(int i=0; i < pArray.Length; ++i)
			if(pArray[i].Equals(pValue))
				return i;
		return -1;
	}

	/// <summary>
	/// Copies the first min(new, old) elements into a fresh array, so growing pads with default(T)
	/// and shrinking drops the tail; the source array is left untouched.
	/// </summary>
	public static T[] GetResized<T>(this T[] pArray, int pNewSize) {
		T[] L = new T[pNewSize];
		for(int i = 0; i < Mathf.Min(L.Length, pArray.Length); i++)
			L[i] = pArray[i];
		return L;
	}

	public static string Join(string pSeparator, IEnumerable<string> pValues) {
		StringBuilder b = new StringBuilder();
		IEnumerator<string> pe = pValues.GetEnumerator();
		if (pe.MoveNext ()) {
			b.Append (pe.Current);
			while (pe.MoveNext ()) {
				b.Append(pSeparator).Append(pe.Current);
			}
		}
		return b.ToString ();
	}

	/**
	 * Returns a sorted list.
	 */
	public static List<T> Sorted<T>(this IEnumerable<T> pEnumerable) {
		// A null comparer makes List.Sort use Comparer<T>.Default, which throws if T has no
		// default ordering.
		return Sorted<T>(pEnumerable, null);
	}

	/**
	 * Sorted, but accepting a comparer function.
	 */
	public static List<T> Sorted<T>(this IEnumerable<T> pEnumerable, Comparison<T> pComparer) {

		List<T> L = new List<T>(pEnumerable);
		if(null != pComparer)
			L.Sort(pComparer);
		else
			L.Sort();
		return L;
	}

	/**
	 * Randomize a list
	 */
	public static void Shuffle<T>(this List<T> pList)
	{
		// Fisher-Yates: Random.Range(int,int) excludes its max, so i+1 lets element i stay put;
		// counting down to 1 leaves index 0 to be settled by earlier swaps.
		for (int i = pList.Count-1; i >= 1; --i) {
			Swap(pList, i, UnityEngine.Random.Range(0, i+1));
		}
	}

	/**
	 * Shuffle, for arrays.
	 */
	public static void Shuffle<T>(this T[] pArray)
	{
		for (int i = pArray.Length-1; i >= 1; --i) {
			Swap(pArray, i, UnityEngine.Random.Range(0, i+1));
		}
	}

	/**
	 * Swap any two elements of a list.
	 */
	public static void Swap<T>(this List<T> pList, int pIndexOne, int pIndexTwo)
	{
		T valueOne = pList[pIndexOne];
		pList[pIndexOne] = pList[pIndexTwo];
		pList[pIndexTwo] = valueOne;
	}

	/**
	 * Swap any two elements of an array.
	 */
	public static void Swap<T>(this T[] pArray, int pIndexOne, int pIndexTwo)
	{
		T valueOne = pArray[pIndexOne];
		pArray[pIndexOne] = pArray[pIndexTwo];
		pArray[pIndexTwo] = valueOne;
	}

#endregion

#region Loan-outs from Haskell/Scheme

	/**
	 * Random element of an array, weighted by pWeightFunction.
	 */
	public static T GetRandomWeighted<T>(this T[] pArray, Func<T, float> pWeightFunction)
	{
		// Weights are summed once and then re-evaluated per element, so pWeightFunction must
		// return the same value on both passes. Example: weights 1,3 with roll 0.5 gives 2.0;
		// 2.0-1 is still 1.0 and 1.0-3 goes below 0, so the second element is picked.
		float totalWeights = pArray.Map<T, float>(pWeightFunction).Sum();
		float percentage = UnityEngine.Random.value * totalWeights;
		for (int i = 0; i < pArray.Length; ++i) {
			percentage -= pWeightFunction(pArray[i]);
			// Strict < 0 means a zero-weight element is never picked.
			if (percentage < 0.0f) {
				return pArray[i];
			}
		}

		// Reached on an empty array, or when float rounding leaves the remainder at or above zero
		// after the last element.
		return default(T);
	}

	/**
	 * Same, but for a list.
	 */
	public static T GetRandomWeighted<T>(this IList<T> pList, Func<T, float> pWeightFunction)
	{
		float totalWeights = pList.Map<T, float>(pWeightFunction).Sum();
		float percentage = UnityEngine.Random.value * totalWeights;
		for (int i = 0; i < pList.Count; ++i) {
			percentage -= pWeightFunction(pList[i]);
			if (percentage < 0.0f) {
				return pList[i];
			}
		}

		return default(T);
	}

	public static T GetRandom<T>(this T[] pArray)
	{
		int iLength = pArray.Length;
		if (iLength == 0) {
			return default(T);
		}
		// The int overload of Random.Range excludes its upper bound, so the index stays below
		// iLength.
		return pArray[UnityEngine.Random.Range(0, iLength)];
	}

	public static T GetRandom<T>(this IList<T> pList)
	{
		int iCount = pList.Count;
		if (iCount == 0) {
			return default(T);
		}
		return pList[UnityEngine.Random.Range(0, iCount)];
	}

	/// <summary>
	/// Materialises the whole sequence before picking, so an infinite enumerable never returns.
	/// </summary>
	public static T GetRandom<T>(this IEnumerable<T> enumerable)
	{
		return new List<T>(enumerable).GetRandom<T>();
	}

	public static T Find<T>(this IEnumerable<T> pEnumerable, Func<T, bool> pPredicate)
	{
		foreach(T item in pEnumerable)
			if(pPredicate(item))
				return item;
		return default(T);
	}

	/**
	 * Filter element from IEnumerable based on predicate.
	 */
	public static IEnumerable<T> Filter<T>(this IEnumerable<T> pEnumerable, Func<T, bool> pPredicate)
	{
		// Lazy: the predicate runs only as the result is enumerated, and again on each new
		// enumeration.
		foreach (T item in pEnumerable)
		{
			if (pPredicate(item))
			{
				yield return item;
			}
		}
	}

	/**
	 * *Remove* element from IEnumeration based on predicate
	 */
	public static IEnumerable<T> FilterRemove<T>(this IEnumerable<T> pEnumerable, Func<T, bool> pPredicate)
	{
		foreach(T item in pEnumerable)
		{
			if(!pPredicate(item))
			{
				yield return item;
			}
		}
	}

	/**
	 * Remove element(s) from a list based on predicate
	 */
	public static int RemoveIf<T>(this IList<T> pList, Func<T, bool> pPredicate)
	{
		int n = 0;
		// Walks backwards so RemoveAt does not shift indices that are still to be checked. Returns
		// how many were removed.
		for (int i = pList.Count - 1; i >= 0; --i)
		{
			if (pPredicate(pList[i]))
			{
				pList.RemoveAt(i);
				n++;
			}
		}
		return n;
	}

	/**
	 * Map elements to their return values using some function pMapper
	 */
	public static IEnumerable<S> Map<T, S>(this IEnumerable<T> pEnumerable, Func<T, S> pMapper)
	{
		foreach (T item in pEnumerable) {
			yield return pMapper(item);
		}
	}

	/**
	 * Call pFunction on each element of pEnumerable.
	 */
	public static void Apply<T>(this IEnumerable<T> pEnumerable, Action<T> pFunction)
	{
		foreach (T item in pEnumerable) {
			pFunction(item);
		}
	}

	/**
	 * Apply pReducer to the enumerable.  If the enumerable is empty, return
	 * default(T), otherwise reduce it to a single value.
	 */
	public static T Reduce<T>(this IEnumerable<T> pEnumerable, Func<T, T, T> pReducer)
	{
		using (IEnumerator<T> iter = pEnumerable.GetEnumerator()) {
			// Empty enumerable.
			if (!iter.MoveNext()) {
				return default(T);
			}

			// The first element seeds the aggregate, so the reducer is never called for a
			// single-element sequence.
			T aggregate = iter.Current;
			while (iter.MoveNext()) {
				aggregate = pReducer(aggregate, iter.Current);
			}
			return aggregate;
		}
	}

	/**
	 * Sum of an int enumerable.
	 */
	public static int Sum(this IEnumerable<int> pEnumerable)
	{
		// An empty sequence sums to default(int), 0. Addition is unchecked, so overflow wraps.
		return pEnumerable.Reduce<int>(delegate(int a, int b) {
			return a + b;
		});
	}

	/**
	 * Same but for elements of type float.
	 */
	public static float Sum(this IEnumerable<float> pEnumerable)
	{
		return pEnumerable.Reduce<float>(delegate(float a, float b) {
			return a + b;
		});
	}

	/**
	 * Join the strings, separated by pJoinString.
	 */
	public static string Join(this IEnumerable<string> pEnumerable, string pJoinString)
	{
		StringBuilder sb = new StringBuilder();
		using (IEnumerator<string> iter = pEnumerable.GetEnumerator()) {
			if (iter.MoveNext()) {
				sb.Append(iter.Current);
				while (iter.MoveNext()) {
					sb.Append(pJoinString);
					sb.Append(iter.Current);
				}
			}
		}
		return sb.ToString();
	}

	/**
	 * Concatenate arrays into one larger array.
	 */
	public static T[] Concatenate<T>(this T[] pArray1, params T[][] pMore)
	{
		// The total length is computed first so the result is allocated once.
		int iResultLen = pArray1.Length;
		foreach (T[] array in pMore) {
			iResultLen += array.Length;
		}

		T[] resultArray = new T[iResultLen];
		pArray1.CopyTo(resultArray, 0);
		int iPos = pArray1.Length;
		foreach (T[] array in pMore) {
			array.CopyTo(resultArray, iPos);
			iPos += array.Length;
		}

		return resultArray;
	}

	/**
	 * Essentially select(X->ToString())
	 */
	public static IEnumerable<string> AllToString<T>(this IEnumerable<T> pEnumerable)
	{
		foreach (T item in pEnumerable) {
			// A null element throws here, at enumeration time rather than at the call.
			yield return item.ToString();
		}
	}

#endregion

	/**
	 * Return an IEnumerable for a slice of the list from offset to the end.
	 */
	public static IEnumerable<T> Slice<T>(this IList<T> pList, int pOffset) {
		for (int ix = pOffset; ix < pList.Count; ++ix) {
			yield return pList[ix];
		}
	}

	/**
	 * Return an IEnumerable for a slice of the list from offset, going for
	 * count elements, possibly to the end of the list.
	 */
	public static IEnumerable<T> Slice<T>(this IList<T> pList, int pOffset, int pCount) {
		// Stops at whichever comes first, pOffset+pCount or the end of the list, so an over-long
		// count is clipped.
		for (int ix = pOffset; ix < pOffset + pCount && ix < pList.Count; ++ix) {
			yield return pList[ix];
		}
	}

	/**
	 * Element-wise comparison of two byte arrays.
	 */
	static public bool ArrayEquals( this byte[] pLeft, byte[] pRight) {
		if (pLeft.Length != pRight.Length) {
			return false;
		}

		for (int i = 0; i < pLeft.Length; ++i) {
			if (pLeft[i] != pRight[i]) { return false; }
		}
		return true;
	}
}

}
