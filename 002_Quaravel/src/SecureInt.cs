/*
 * Stores an int next to a hash of it and checks that they match before every read, comparison and
 * arithmetic step. A mismatched value reads as 0 with an error logged, compares false and sorts as
 * equal. Arithmetic on a mismatched value yields a default instance. The implicit conversion from
 * int builds a fresh matching pair, so plain ints can be assigned and compared directly.
 */
using System;
using UnityEngine;

namespace Quaravel
{
	public struct SecureInt : IComparable<SecureInt>, IEquatable<SecureInt>
	{
		int _value;
		int _valueHash;

		public SecureInt(int value)
		{
			_value = value;
			// Both fields must change together, or IsConsistent reports a mismatch.
			_valueHash = CalculateHash(_value);
		}

		public int Value
		{
			get 
			{
				if(IsConsistent)
				{
					return _value;
				}
				else
				{
					Debug.LogError("Score inconsistent");
					// A failed check reads as 0, so callers cannot tell it apart from a stored
					// zero.
					return 0;
				}
			}
			set 
			{
				// A default SecureInt (value and hash both 0) takes its first value like a fresh one.
				if(IsConsistent || (_value == 0 && _valueHash == 0))
				{
					_value = value;
					_valueHash = CalculateHash(value);
				}
				else
				{
					Debug.LogError("Score inconsistent");
					_value = 0;
				}
			}
		}

		public bool IsConsistent
		{ 
			get { return _valueHash == CalculateHash(_value); }
		}

		public static bool operator==(SecureInt lhs, SecureInt rhs)
		{
			// Both sides must pass the check, so two mismatched instances are unequal even when
			// their raw values match.
			return (lhs.IsConsistent && rhs.IsConsistent && lhs._value == rhs._value);
		}

		public static bool operator!=(SecureInt lhs, SecureInt rhs)
		{
			return !(lhs == rhs);
		}

		public static bool operator==(SecureInt lhs, int rhs)
		{
			return (lhs.IsConsistent && lhs._value == rhs);
		}

		public static bool operator!=(SecureInt lhs, int rhs)
		{
			return !(lhs == rhs);
		}

		public static bool operator >(SecureInt lhs, int rhs)
		{
			return (lhs.IsConsistent && lhs._value > rhs);
		}

		public static bool operator <(SecureInt lhs, int rhs)
		{
			return (lhs.IsConsistent && lhs._value < rhs);
		}

		public static bool operator <=(SecureInt lhs, int rhs)
		{
			return (lhs.IsConsistent && lhs._value <= rhs);
		}

		public static bool operator >=(SecureInt lhs, int rhs)
		{
			return (lhs.IsConsistent && lhs._value >= rhs);
		}

		public static SecureInt operator-(SecureInt lhs, SecureInt rhs)
		{
			if(!lhs.IsConsistent || !rhs.IsConsistent)
			{
				// Returns a default instance, with both fields 0, instead of a difference.
				return new SecureInt();
			}

			return new SecureInt(lhs.Value - rhs.Value);
		}

		public static SecureInt operator -(SecureInt lhs, int rhs)
		{
			if(!lhs.IsConsistent)
			{
				return new SecureInt();
			}

			return new SecureInt(lhs.Value - rhs);
		}

		public static SecureInt operator ++(SecureInt lhs)
		{
	        if (!lhs.IsConsistent)
			{
				return new SecureInt();
			}
			
			// lhs is a copy of the operand. The Value setter rehashes it, and the copy is returned
			// for the caller's variable to take.
			lhs.Value += 1;
			return lhs;
		}

		public static SecureInt operator --(SecureInt lhs)
		{
	        if (!lhs.IsConsistent)
			{
				return new SecureInt();
			}

			lhs.Value -= 1;
			return lhs;
		}

		private static int CalculateHash(int h)
		{
			// Unchecked arithmetic lets shifts and the multiply wrap on overflow instead of
			// throwing. The same input always gives the same hash, which is what IsConsistent
			// relies on.
			unchecked
			{
				h ^= 0x3d;
				h ^= h >> 16;
				h += h << 3;
				h ^= h >> 4;
				h *= 0x27d4eb2d;
				h ^= h >> 15;
				return h;
			}
		}

		public static implicit operator SecureInt(int value)
		{
			return new SecureInt(value);
		}

		#region IComparable<SecureInt> implementation		
		public int CompareTo(SecureInt other)
		{
			if(IsConsistent && other.IsConsistent)
			{
				// The sign of the raw difference gives the order. For example, 5 against 3 returns
				// 2. If either side fails the check, the result is 0.
				return _value - other._value;
			}
			return 0;
		}
		#endregion

		#region IEquatable<SecureInt> implementation		
		public bool Equals(SecureInt other)
		{
			return (IsConsistent && other.IsConsistent && _value == other._value);
		}
		
		public override string ToString ()
		{
			// Prints the raw value without the consistency check that Value performs.
			return _value.ToString();
		}
		
		// override object.GetHashCode
		public override int GetHashCode()
		{
			// Uses the raw value only, so instances that Equals treats as equal get equal codes.
			return _value.GetHashCode();
		}

		public override bool Equals (object obj)
		{
			if(!object.ReferenceEquals(obj, null) && obj is SecureInt)
			{
				// Unboxes and defers to ==, so the same consistency rule applies.
				return (this == (SecureInt)obj);
			}

			return false;
		}
		#endregion
	}
}
