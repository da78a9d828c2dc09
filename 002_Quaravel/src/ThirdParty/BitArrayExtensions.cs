using System.Collections;

namespace Quaravel.ThirdParty
{
	using UnityEngine;
	
	internal static class BitArrayExtensions
	{
		/// <summary>
		/// Method to extract a value from this BitArray. Applies bitshifting to
		/// make sure the bits are in the correct order, and converts the result
		/// into an integer.
		/// </summary>
		public static int GetNumeral(this System.Collections.BitArray array, int startIndex, int bitLength)
		{
			// Copies the requested bits to a new array so ToNumeral reads bit 0 as the least
			// significant.
			System.Collections.BitArray temp = new System.Collections.BitArray(bitLength);
			for (int i = 0; i < bitLength; i++)
			{
				// Bits past the end of the source read as zero instead of throwing.
				if (array.Length <= startIndex + i)
				{
					//descriptor may be defined to be 3 bits but only 8-bit array passed 
					temp[i] = false;
				}
				else
				{
					temp[i] = array.Get(startIndex + i);
				}
			}

			return temp.ToNumeral();
		}

		/// <summary>
		/// Method to convert this BitArray into an integer. The bits are
		/// assumed to be in the correct order. In case it is null or longer than 32
		/// bits, an error is logged and 0 is returned.
		/// </summary>
		public static int ToNumeral(this System.Collections.BitArray array)
		{
			if (array == null)
			{
				Debug.LogError("UniGif: ToNumeral - bit array is null. Returning 0 instead.");
				return 0;
			}

			// More than 32 bits cannot fit in one int, so 0 is returned rather than a truncated
			// value.
			if (array.Length > 32)
			{
				Debug.LogError("UniGif: ToNumeral - Bit array must be at most 32 bits long. Returning 0 instead.");
				return 0;
			}

			// Convert to int array without modifying the original array
			int[] intArray = new int[1];
			// BitArray.CopyTo packs bit 0 into the lowest bit of the int, so bits {1,0,1} become
			// 5.
			array.CopyTo(intArray, 0);
			return intArray[0];
		}
	}
}
