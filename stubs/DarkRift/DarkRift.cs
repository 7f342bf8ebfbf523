// Small replacement for the DarkRift 2 client library: its names for only what this project calls,
// over real TCP; a frame is the body's length, the tag and the body, as stubs/GameServer reads it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DarkRift
{
	public interface IDarkRiftSerializable
	{
		void Serialize(SerializeEvent e);
		void Deserialize(DeserializeEvent e);
	}

	public class SerializeEvent
	{
		public DarkRiftWriter Writer;
	}

	public class DeserializeEvent
	{
		public DarkRiftReader Reader;
	}

	public enum SendMode { Unreliable, Reliable }

	public enum ConnectionState { Disconnected, Connected }

	public class DarkRiftWriter
	{
		internal MemoryStream stream = new MemoryStream();
		BinaryWriter w;
		public DarkRiftWriter() => w = new BinaryWriter(stream);
		public void Write(int value) => w.Write(value);
		public void Write(ushort value) => w.Write(value);
		public void Write(float value) => w.Write(value);
		public void Write(bool value) => w.Write(value);
		public void Write(int[] value) => Each(value, Write);
		public void Write(ushort[] value) => Each(value, Write);
		public void Write<T>(T value) where T : IDarkRiftSerializable => value.Serialize(new SerializeEvent { Writer = this });
		public void Write<T>(T[] value) where T : IDarkRiftSerializable => Each(value, Write);
		void Each<T>(T[] value, Action<T> write)
		{
			w.Write(value.Length);
			Array.ForEach(value, write);
		}
	}

	public class DarkRiftReader
	{
		BinaryReader r;
		public DarkRiftReader(byte[] body) => r = new BinaryReader(new MemoryStream(body));
		public int ReadInt32() => r.ReadInt32();
		public ushort ReadUInt16() => r.ReadUInt16();
		public float ReadSingle() => r.ReadSingle();
		public bool ReadBoolean() => r.ReadBoolean();
		public int[] ReadInt32s() => Each(ReadInt32);
		public ushort[] ReadUInt16s() => Each(ReadUInt16);
		public T[] ReadSerializables<T>() where T : IDarkRiftSerializable, new() => Each(ReadSerializable<T>);
		public T ReadSerializable<T>() where T : IDarkRiftSerializable, new()
		{
			T value = new T();
			value.Deserialize(new DeserializeEvent { Reader = this });
			return value;
		}
		T[] Each<T>(Func<T> read)
		{
			var value = new T[r.ReadInt32()];
			for (int i = 0; i < value.Length; i++)
				value[i] = read();
			return value;
		}
	}

	public class Message : IDisposable
	{
		byte[] body;
		public ushort Tag { get; private set; }

		public static Message CreateEmpty(ushort tag) => new Message { Tag = tag, body = new byte[0] };

		public static Message Create<T>(ushort tag, T obj) where T : IDarkRiftSerializable
		{
			var writer = new DarkRiftWriter();
			writer.Write(obj);
			return new Message { Tag = tag, body = writer.stream.ToArray() };
		}

		public T Deserialize<T>() where T : IDarkRiftSerializable, new() => new DarkRiftReader(body).ReadSerializable<T>();

		/// <summary>
		/// Dispose does nothing here; in DarkRift it returns the message to a pool for reuse.
		/// </summary>
		public void Dispose() { }

		// The frame, as both ends of the connection write and read it.
		public void WriteTo(Stream stream)
		{
			var frame = new MemoryStream();
			var w = new BinaryWriter(frame);
			w.Write(body.Length);
			w.Write(Tag);
			w.Write(body);
			lock (stream)
			{
				stream.Write(frame.ToArray());
			}
		}

		public static Message ReadFrom(Stream stream)
		{
			var r = new BinaryReader(stream);
			int length = r.ReadInt32();
			return new Message { Tag = r.ReadUInt16(), body = r.ReadBytes(length) };
		}
	}
}

namespace DarkRift.Client
{
	public class MessageReceivedEventArgs : EventArgs
	{
		internal Message message;
		public ushort Tag => message.Tag;
		public Message GetMessage() => message;
	}
}

namespace DarkRift.Client.Unity
{
	// The server's frames are read on a thread and raised from Update, on the main thread.
	public class UnityClient : UnityEngine.MonoBehaviour
	{
		TcpClient tcp;
		ConcurrentQueue<Message> received = new ConcurrentQueue<Message>();
		public ushort ID { get; private set; }
		public ConnectionState ConnectionState { get; private set; }
		public event EventHandler<MessageReceivedEventArgs> MessageReceived;

		// The server's first two bytes are the id it gives this client.
		public void Connect(IPAddress ip, int port, bool noDelay)
		{
			tcp = new TcpClient { NoDelay = noDelay };
			tcp.Connect(ip, port);
			ID = new BinaryReader(tcp.GetStream()).ReadUInt16();
			ConnectionState = ConnectionState.Connected;
			new Thread(() =>
			{
				try
				{
					while (true)
						received.Enqueue(Message.ReadFrom(tcp.GetStream()));
				}
				catch (Exception) { }
				ConnectionState = ConnectionState.Disconnected;
			}) { IsBackground = true }.Start();
		}

		/// <summary>
		/// sendMode is ignored and every message goes over the one TCP stream, whereas DarkRift
		/// sends Unreliable messages over UDP.
		/// </summary>
		public bool SendMessage(Message message, SendMode sendMode)
		{
			try
			{
				message.WriteTo(tcp.GetStream());
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void Disconnect()
		{
			tcp?.Close();
			ConnectionState = ConnectionState.Disconnected;
		}

		void Update()
		{
			while (received.TryDequeue(out Message message))
				MessageReceived?.Invoke(this, new MessageReceivedEventArgs { message = message });
		}
	}
}
