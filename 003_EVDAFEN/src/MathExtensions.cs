namespace EVDAFEN {
/**
 * Extension methods for the ints and stuff
 */
public static class MathExtensions {
	// bit twiddling.
	public static int RoundUpToNextPowerOfTwo(this int x) {
		// Decrementing first keeps exact powers of two as they are: 8 becomes 7, spreads out to 7,
		// then 8. For 5, 4 spreads to 7, giving 8. Input 0 gives 0, and results above 2^30
		// overflow.
		x--;
		x |= x >> 1; // handle 2 bit numbers
		x |= x >> 2; // handle 4 bit numbers
		x |= x >> 4; // handle 8 bit numbers
		x |= x >> 8; // handle 16 bit numbers
		x |= x >> 16; // handle 32 bit numbers
		x++;

		return x;
	}
}

}
