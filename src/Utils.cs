/*
 * Static helpers turn numbers into display text and convert integers to and from byte arrays. The
 * number formatters collect digits least significant first, insert a comma after every third
 * digit, then reverse the string. The getBytes overloads and getInt share the asc flag: true puts
 * the most significant byte at index 0 and false puts the least significant there, so a four-byte
 * int written and read back with the same flag round-trips.
 */
using System;
using System.Runtime.CompilerServices;

public class Utils
{
	public Utils()
	{
	}

	public static string FormatIntToString(int value)
	{
		// Negating in long lets int.MinValue become 2147483648 without overflowing.
		if (value < 0)
		{
			return "-" + FormatLongToString(-(long)value);
		}
		string result = string.Empty;
		// Zero needs this branch because the digit loop never runs for it.
		if (value != 0)
		{
			string reversed = string.Empty;
			int digitCount = 0;
			while (value > 0)
			{
				// For 1234567, reversed becomes "765,432,1" and the loop below turns it into
				// "1,234,567".
				if (digitCount != 0 && digitCount % 3 == 0)
				{
					reversed = string.Concat(reversed, ',');
				}
				reversed = string.Concat(reversed, value % 10);
				value = value / 10;
				digitCount++;
			}
			for (int i = reversed.Length - 1; i >= 0; i--)
			{
				result = string.Concat(result, reversed[i]);
			}
			return result;
		}
		else
		{
			return "0";
		}
	}

	public static string FormatLongToString(long value)
	{
		if (value < 0)
		{
			return "-" + FormatLongToString(-value);
		}
		string result = string.Empty;
		if (value != 0)
		{
			string reversed = string.Empty;
			int digitCount = 0;
			while (value > 0)
			{
				if (digitCount != 0 && digitCount % 3 == 0)
				{
					reversed = string.Concat(reversed, ',');
				}
				reversed = string.Concat(reversed, value % 10);
				value = value / 10;
				digitCount++;
			}
			for (int i = reversed.Length - 1; i >= 0; i--)
			{
				result = string.Concat(result, reversed[i]);
			}
			return result;
		}
		else
		{
			return "0";
		}
	}

	public static string FormatTimeInt(int time)
	{
		string result = string.Empty;
		// Whole hours are dropped first: 3725 becomes 125, giving "02:05".
		time = time % 3600;
		int minutes = time / 60;
		int seconds = time % 60;
		if (minutes < 10)
		{
			result = string.Concat(string.Concat(result, "0"), minutes);
		}
		else
		{
			result = string.Concat(result, minutes);
		}
		result = string.Concat(result, ':');
		if (seconds >= 10)
		{
			return string.Concat(result, seconds);
		}
		else
		{
			return string.Concat(string.Concat(result, "0"), seconds);
		}
	}

	public static string FormatTimeLong(long time)
	{
		string result = string.Empty;
		// Hours are not capped, so 3725 gives "01:02:05" and 360000 gives "100:00:00".
		long hours = time / 3600;
		time = time % 3600;
		long minutes = time / 60;
		long seconds = time % 60;
		if (hours < 10)
		{
			result = string.Concat(string.Concat(result, "0"), hours);
		}
		else
		{
			result = string.Concat(result, hours);
		}
		result = string.Concat(result, ":");
		if (minutes < 10)
		{
			result = string.Concat(string.Concat(result, "0"), minutes);
		}
		else
		{
			result = string.Concat(result, minutes);
		}
		result = string.Concat(result, ':');
		if (seconds >= 10)
		{
			return string.Concat(result, seconds);
		}
		else
		{
			return string.Concat(string.Concat(result, "0"), seconds);
		}
	}

	public static byte[] getBytes(int s, bool asc)
	{
		byte[] bytes = new byte[4];
		// For 0x01020304, asc false yields {4,3,2,1} and asc true yields {1,2,3,4}.
		if (!asc)
		{
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = (byte)((s & 255));
				s = s >> 8;
			}
		}
		else
		{
			for (int j = bytes.Length - 1; j >= 0; j--)
			{
				bytes[j] = (byte)((s & 255));
				s = s >> 8;
			}
		}
		return bytes;
	}

	public static byte[] getBytes(long s, bool asc)
	{
		byte[] bytes = new byte[8];
		if (!asc)
		{
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = (byte)((s & 255));
				s = s >> 8;
			}
		}
		else
		{
			for (int j = bytes.Length - 1; j >= 0; j--)
			{
				bytes[j] = (byte)((s & 255));
				s = s >> 8;
			}
		}
		return bytes;
	}

	public static void getBytes(int s, bool asc, byte[] buf)
	{
		// The warning does not stop the method. The loops fill all of buf, so every byte written
		// after the fourth gets the shift's sign fill: 0 for non-negative s and 255 for negative
		// s.
		if (buf == null || buf.Length < 4)
		{
			LogUtils.w("getbytes not enough length");
		}
		if (!asc)
		{
			for (int i = 0; i < buf.Length; i++)
			{
				buf[i] = (byte)((s & 255));
				s = s >> 8;
			}
		}
		else
		{
			for (int j = buf.Length - 1; j >= 0; j--)
			{
				buf[j] = (byte)((s & 255));
				s = s >> 8;
			}
		}
	}

	public static void getBytes(long s, bool asc, byte[] buf)
	{
		// Works like the int overload, but over eight bytes.
		if (buf == null || buf.Length < 8)
		{
			LogUtils.w("getbytes not enough length");
		}
		if (!asc)
		{
			for (int i = 0; i < buf.Length; i++)
			{
				buf[i] = (byte)((s & 255));
				s = s >> 8;
			}
		}
		else
		{
			for (int j = buf.Length - 1; j >= 0; j--)
			{
				buf[j] = (byte)((s & 255));
				s = s >> 8;
			}
		}
	}

	public static string GetFloatString(float x)
	{
		// The sign is dropped and the fraction is truncated to one digit, so -3.75 yields "3.7".
		x = Math.Abs(x);
		int digits = (int)x;
		string result = string.Empty;
		if (digits > 0)
		{
			// No commas are inserted here, unlike in the number formatters.
			while (digits > 0)
			{
				result = string.Concat(result, digits % 10);
				digits = digits / 10;
			}
			string forward = string.Empty;
			for (int i = result.Length - 1; i >= 0; i--)
			{
				forward = string.Concat(forward, result[i]);
			}
			result = forward;
		}
		else
		{
			result = string.Concat(result, '0');
		}
		result = string.Concat(result, ".");
		digits = (int)((x - (int)x) * 10f);
		return string.Concat(result, digits);
	}

	public static int getInt(byte[] buf, bool asc)
	{
		int result = 0;
		if (!asc)
		{
			// For {1,2}, asc false gives 513 and asc true gives 258. On arrays longer than four
			// bytes, only the last four bytes read survive the shifts.
			for (int i = buf.Length - 1; i >= 0; i--)
			{
				result = result << 8;
				result = result | buf[i] & 255;
			}
		}
		else
		{
			for (int j = 0; j < buf.Length; j++)
			{
				result = result << 8;
				result = result | buf[j] & 255;
			}
		}
		return result;
	}

	public static bool isNull(string x)
	{
		// A string of spaces is not empty, so it returns false.
		if (x != null && !x.Equals(string.Empty))
		{
			return false;
		}
		else
		{
			return true;
		}
	}
}
