using System;

namespace Quaravel
{
	/// <summary>
	/// Conversions for values in the formats the server and the analytics events use.
	/// </summary>
	internal static class ConversionExtensions
	{
		/// <summary>
		/// Java time stamps count milliseconds since 1970-01-01 UTC.
		/// </summary>
		public static DateTime JavaTimeStampToDateTime(this long pJavaTimeStamp)
		{
			return EVDAFEN.DateTimeExtensions.UnixEpoch.AddMilliseconds(pJavaTimeStamp);
		}

		public static long ToJavaTimeStamp(this DateTime pDateTimeUTC)
		{
			return (long)(pDateTimeUTC - EVDAFEN.DateTimeExtensions.UnixEpoch).TotalMilliseconds;
		}

		/// <summary>
		/// Transaction events take a real-currency amount as an integer in minor units: 0.99 gives 99.
		/// </summary>
		public static int TransactionEventFormat(this float pPrice)
		{
			return (int)Math.Round(pPrice * 100);
		}
	}
}
