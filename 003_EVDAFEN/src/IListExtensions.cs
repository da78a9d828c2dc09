/*
 * Adds an in-place Swap extension for any IList, exchanging two elements through a temporary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVDAFEN
{
public static class IListExtensions
{
	public static void Swap<T>(this IList<T> list, int firstIndex, int secondIndex) {
		// Equal indices return before any indexer access, so nothing is read or written.
		if (firstIndex == secondIndex) {
			return;
		}

		T tmp = list[firstIndex];
		list[firstIndex] = list[secondIndex];
		list[secondIndex] = tmp;
	}
}

}
