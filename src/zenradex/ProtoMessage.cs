/*
 * A small protobuf codec in which each message maps field numbers to lists of raw values. Builders
 * fill those lists through Put, ToByteArray writes them in ascending field number, and Read fills
 * them back from bytes. Getters convert the last raw value on demand, and nested messages stay as
 * bytes until R parses and caches them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Google.Protobuf;

namespace zenradex
{
	/// <summary>
	/// Shared base of the protocol messages: fields kept by number in wire form (varint as ulong,
	/// fixed32 as uint, length-delimited as byte[] or a nested message), written and read with
	/// Google.Protobuf's CodedOutputStream / CodedInputStream.
	/// </summary>
	public abstract class ProtoMessage
	{
		private readonly SortedDictionary<int, List<object>> fields = new SortedDictionary<int, List<object>>();

		public byte[] ToByteArray()
		{
			MemoryStream ms = new MemoryStream();
			CodedOutputStream o = new CodedOutputStream(ms);
			foreach (KeyValuePair<int, List<object>> f in fields)
			{
				foreach (object v in f.Value)
				{
					if (v is ulong) { o.WriteTag(f.Key, WireFormat.WireType.Varint); o.WriteUInt64((ulong)v); }
					else if (v is uint) { o.WriteTag(f.Key, WireFormat.WireType.Fixed32); o.WriteFixed32((uint)v); }
					else { o.WriteTag(f.Key, WireFormat.WireType.LengthDelimited); o.WriteBytes(ByteString.CopyFrom(v is ProtoMessage ? ((ProtoMessage)v).ToByteArray() : (byte[])v)); }
				}
			}
			// Without Flush, bytes still buffered in CodedOutputStream would be missing from
			// ToArray.
			o.Flush();
			return ms.ToArray();
		}

		internal void Read(byte[] data)
		{
			CodedInputStream s = new CodedInputStream(data ?? new byte[0]);
			uint tag;
			while ((tag = s.ReadTag()) != 0)
			{
				switch (WireFormat.GetTagWireType(tag))
				{
					// Read appends, so a repeated number keeps every value and the singular
					// getters use the last one.
					case WireFormat.WireType.Varint: Put(WireFormat.GetTagFieldNumber(tag), s.ReadUInt64(), true); break;
					case WireFormat.WireType.Fixed32: Put(WireFormat.GetTagFieldNumber(tag), s.ReadFixed32(), true); break;
					case WireFormat.WireType.LengthDelimited: Put(WireFormat.GetTagFieldNumber(tag), s.ReadBytes().ToByteArray(), true); break;
					// Fixed64 and other wire types are skipped, so those fields are lost.
					default: s.SkipLastField(); break;
				}
			}
		}

		/// <summary>
		/// With add false, the earlier values of n are dropped first. So Set replaces, Add appends,
		/// and Set(n, null) leaves the field absent.
		/// </summary>
		internal void Put(int n, object v, bool add)
		{
			if (!add) fields.Remove(n);
			if (v == null) return;
			if (v is int) v = (ulong)(long)(int)v;
			else if (v is long) v = (ulong)(long)v;
			else if (v is bool) v = (bool)v ? 1UL : 0UL;
			else if (v is float) v = BitConverter.ToUInt32(BitConverter.GetBytes((float)v), 0);
			else if (v is string) v = Encoding.UTF8.GetBytes((string)v);
			List<object> list;
			if (!fields.TryGetValue(n, out list)) fields[n] = list = new List<object>();
			list.Add(v);
		}

		protected bool Has(int n) { return fields.ContainsKey(n); }

		private object One(int n)
		{
			List<object> list;
			return fields.TryGetValue(n, out list) ? list[list.Count - 1] : null;
		}

		/// <summary>
		/// Each getter gives the type's default when the number is absent or holds another wire
		/// form.
		/// </summary>
		protected int I(int n) { object v = One(n); return v is ulong ? (int)(ulong)v : 0; }
		protected long L(int n) { object v = One(n); return v is ulong ? (long)(ulong)v : 0L; }
		protected bool B(int n) { object v = One(n); return v is ulong && (ulong)v != 0; }
		protected float F(int n) { object v = One(n); return v is uint ? BitConverter.ToSingle(BitConverter.GetBytes((uint)v), 0) : 0f; }
		protected string S(int n) { object v = One(n); return v is byte[] ? Encoding.UTF8.GetString((byte[])v) : string.Empty; }
		/// <summary>
		/// When the field is absent, this returns a fresh U that isn't cached, so changes to it
		/// don't reach the parent.
		/// </summary>
		protected U M<U>(int n) where U : ProtoMessage<U>, new() { IList<U> l = R<U>(n); return l.Count > 0 ? l[l.Count - 1] : new U(); }

		protected IList<U> R<U>(int n) where U : ProtoMessage<U>, new()
		{
			List<U> result = new List<U>();
			List<object> list;
			if (fields.TryGetValue(n, out list))
			{
				for (int i = 0; i < list.Count; i++)
				{
					// Once parsed, the message replaces its bytes in the list, so later reads
					// return the same instances.
					if (list[i] is byte[]) list[i] = ProtoMessage<U>.ParseFrom((byte[])list[i]);
					result.Add(list[i] as U);
				}
			}
			return result.AsReadOnly();
		}
	}

	public abstract class ProtoMessage<T> : ProtoMessage where T : ProtoMessage<T>, new()
	{
		public static T ParseFrom(byte[] data)
		{
			T m = new T();
			m.Read(data);
			return m;
		}

		public class Builder<TB> where TB : Builder<TB>
		{
			private T m = new T();

			protected TB Set(int n, object v) { m.Put(n, v, false); return (TB)this; }
			protected TB Add(int n, object v) { m.Put(n, v, true); return (TB)this; }

			/// <summary>
			/// Build returns the builder's own message, not a copy, so later Set or Add calls
			/// change it too.
			/// </summary>
			public T Build() { return m; }
		}
	}
}
