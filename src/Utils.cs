using System;
using System.Runtime.CompilerServices;

public class Utils
{
	public Utils()
	{
	}

	public static string FormatIntToString(int value)
	{
		if (value < 0)
		{
			return "-" + FormatLongToString(-(long)value);
		}
		string empty = string.Empty;
		if (value != 0)
		{
			string str = string.Empty;
			int num = 0;
			while (value > 0)
			{
				if (num != 0 && num % 3 == 0)
				{
					str = string.Concat(str, ',');
				}
				str = string.Concat(str, value % 10);
				value = value / 10;
				num++;
			}
			for (int i = str.Length - 1; i >= 0; i--)
			{
				empty = string.Concat(empty, str[i]);
			}
			return empty;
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
		string empty = string.Empty;
		if (value != (long)0)
		{
			string str = string.Empty;
			int num = 0;
			while (value > (long)0)
			{
				if (num != 0 && num % 3 == 0)
				{
					str = string.Concat(str, ',');
				}
				str = string.Concat(str, value % (long)10);
				value = value / (long)10;
				num++;
			}
			for (int i = str.Length - 1; i >= 0; i--)
			{
				empty = string.Concat(empty, str[i]);
			}
			return empty;
		}
		else
		{
			return "0";
		}
	}

	public static string FormatTimeInt(int time)
	{
		string empty = string.Empty;
		time = time % 3600;
		int num = time / 60;
		int num1 = time % 60;
		if (num < 10)
		{
			empty = string.Concat(string.Concat(empty, "0"), num);
		}
		else
		{
			empty = string.Concat(empty, num);
		}
		empty = string.Concat(empty, ':');
		if (num1 >= 10)
		{
			return string.Concat(empty, num1);
		}
		else
		{
			return string.Concat(string.Concat(empty, "0"), num1);
		}
	}

	public static string FormatTimeLong(long time)
	{
		string str = string.Empty;
		long num = time / (long)3600;
		time = time % (long)3600;
		long num1 = time / (long)60;
		long num2 = time % (long)60;
		if (num < (long)10)
		{
			str = string.Concat(string.Concat(str, "0"), num);
		}
		else
		{
			str = string.Concat(str, num);
		}
		str = string.Concat(str, ":");
		if (num1 < (long)10)
		{
			str = string.Concat(string.Concat(str, "0"), num1);
		}
		else
		{
			str = string.Concat(str, num1);
		}
		str = string.Concat(str, ':');
		if (num2 >= (long)10)
		{
			return string.Concat(str, num2);
		}
		else
		{
			return string.Concat(string.Concat(str, "0"), num2);
		}
	}

	public static byte[] getBytes(int s, bool asc)
	{
		byte[] num = new byte[4];
		if (!asc)
		{
			for (int i = 0; i < (int)num.Length; i++)
			{
				num[i] = (byte)((s & 255));
				s = s >> 8;
			}
		}
		else
		{
			for (int j = (int)num.Length - 1; j >= 0; j--)
			{
				num[j] = (byte)((s & 255));
				s = s >> 8;
			}
		}
		return num;
	}

	public static byte[] getBytes(long s, bool asc)
	{
		byte[] num = new byte[8];
		if (!asc)
		{
			for (int i = 0; i < (int)num.Length; i++)
			{
				num[i] = (byte)((s & (long)255));
				s = s >> 8;
			}
		}
		else
		{
			for (int j = (int)num.Length - 1; j >= 0; j--)
			{
				num[j] = (byte)((s & (long)255));
				s = s >> 8;
			}
		}
		return num;
	}

	public static void getBytes(int s, bool asc, byte[] buf)
	{
		if (buf == null || (int)buf.Length < 4)
		{
			LogUtils.w("getbytes not enough length");
		}
		if (!asc)
		{
			for (int i = 0; i < (int)buf.Length; i++)
			{
				buf[i] = (byte)((s & 255));
				s = s >> 8;
			}
		}
		else
		{
			for (int j = (int)buf.Length - 1; j >= 0; j--)
			{
				buf[j] = (byte)((s & 255));
				s = s >> 8;
			}
		}
	}

	public static void getBytes(long s, bool asc, byte[] buf)
	{
		if (buf == null || (int)buf.Length < 8)
		{
			LogUtils.w("getbytes not enough length");
		}
		if (!asc)
		{
			for (int i = 0; i < (int)buf.Length; i++)
			{
				buf[i] = (byte)((s & (long)255));
				s = s >> 8;
			}
		}
		else
		{
			for (int j = (int)buf.Length - 1; j >= 0; j--)
			{
				buf[j] = (byte)((s & (long)255));
				s = s >> 8;
			}
		}
	}

	public static string GetFloatString(float x)
	{
		x = Math.Abs(x);
		int num = (int)x;
		string empty = string.Empty;
		if (num > 0)
		{
			while (num > 0)
			{
				empty = string.Concat(empty, num % 10);
				num = num / 10;
			}
			string str = string.Empty;
			for (int i = empty.Length - 1; i >= 0; i--)
			{
				str = string.Concat(str, empty[i]);
			}
			empty = str;
		}
		else
		{
			empty = string.Concat(empty, '0');
		}
		empty = string.Concat(empty, ".");
		num = (int)((x - (float)((int)x)) * 10f);
		return string.Concat(empty, num);
	}

	public static int getInt(byte[] buf, bool asc)
	{
		int num = 0;
		if (!asc)
		{
			for (int i = (int)buf.Length - 1; i >= 0; i--)
			{
				num = num << 8;
				num = num | buf[i] & 255;
			}
		}
		else
		{
			for (int j = 0; j < (int)buf.Length; j++)
			{
				num = num << 8;
				num = num | buf[j] & 255;
			}
		}
		return num;
	}

	public static bool isNull(string x)
	{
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
