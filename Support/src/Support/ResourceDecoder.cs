/*
 * Decodes a resource stream whose first byte holds flags. Bit 1 means DES data follows an 8-byte
 * IV and an 8-byte key. Bit 2 means deflate data, read from the decrypted output if present. With
 * no flags the remaining bytes are returned unchanged. The static work buffers are reused across
 * calls under one lock, and the result is a fresh array.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;

namespace Support
{
	internal class ResourceDecoder
	{
		static ResourceDecoder()
		{
			// MaxValue and MinValue mark the capacities as unset, so the first buffers are sized
			// from the input length.
			ResourceDecoder.decryptCapacity = int.MaxValue;
			ResourceDecoder.inflateCapacity = int.MinValue;
			ResourceDecoder.decryptBuffer = null;
			ResourceDecoder.inflateBuffer = null;
			ResourceDecoder.syncRoot = new object();
		}

		internal static byte[] DecodeResource(Stream input)
		{
			byte[] result;
			lock (ResourceDecoder.syncRoot)
			{
				Stream source = input;
				MemoryStream decoded = null;
				byte flags = (byte)input.ReadByte();
				if ((flags & 1) != 0)
				{
					DESCryptoServiceProvider des = new DESCryptoServiceProvider();
					byte[] iv = new byte[8];
					input.Read(iv, 0, 8);
					des.IV = iv;
					byte[] key = new byte[8];
					input.Read(key, 0, 8);
					bool keyIsEmpty = true;
					foreach (byte keyByte in key)
					{
						if (keyByte != 0)
						{
							keyIsEmpty = false;
							break;
						}
					}
					if (keyIsEmpty)
					{
						key = Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
					}
					des.Key = key;
					if (ResourceDecoder.decryptBuffer == null)
					{
						ResourceDecoder.decryptBuffer = ResourceDecoder.decryptCapacity == int.MaxValue
							? new MemoryStream((int)input.Length)
							: new MemoryStream(ResourceDecoder.decryptCapacity);
					}
					ResourceDecoder.decryptBuffer.Position = 0L;
					ICryptoTransform transform = des.CreateDecryptor();
					int blockSize = transform.InputBlockSize;
					byte[] outputBlock = new byte[transform.OutputBlockSize];
					byte[] inputBlock = new byte[transform.InputBlockSize];
					int position = (int)input.Position;
					// Whole blocks are transformed while more than one block remains, and the last
					// goes through TransformFinalBlock to strip padding. With 17 header bytes and
					// 24 cipher bytes (length 41), reads happen at 17 and 25, then 8 bytes are
					// finalized.
					while ((long)(position + blockSize) < input.Length)
					{
						input.Read(inputBlock, 0, blockSize);
						int written = transform.TransformBlock(inputBlock, 0, blockSize, outputBlock, 0);
						ResourceDecoder.decryptBuffer.Write(outputBlock, 0, written);
						position += blockSize;
					}
					int remaining = (int)(input.Length - (long)position);
					input.Read(inputBlock, 0, remaining);
					byte[] finalBlock = transform.TransformFinalBlock(inputBlock, 0, remaining);
					ResourceDecoder.decryptBuffer.Write(finalBlock, 0, finalBlock.Length);
					source = ResourceDecoder.decryptBuffer;
					source.Position = 0L;
					decoded = ResourceDecoder.decryptBuffer;
				}
				if ((flags & 2) != 0)
				{
					try
					{
						if (ResourceDecoder.inflateBuffer == null)
						{
							ResourceDecoder.inflateBuffer = ResourceDecoder.inflateCapacity == int.MinValue
								? new MemoryStream((int)source.Length * 2)
								: new MemoryStream(ResourceDecoder.inflateCapacity);
						}
						ResourceDecoder.inflateBuffer.Position = 0L;
						DeflateStream deflateStream = new DeflateStream(source, CompressionMode.Decompress);
						int chunkSize = 1000;
						byte[] chunk = new byte[chunkSize];
						int read;
						do
						{
							// The loop ends at the first read shorter than the 1000-byte chunk.
							read = deflateStream.Read(chunk, 0, chunkSize);
							if (read > 0)
							{
								ResourceDecoder.inflateBuffer.Write(chunk, 0, read);
							}
						}
						while (read >= chunkSize);
						decoded = ResourceDecoder.inflateBuffer;
					}
					catch (Exception)
					{
					}
				}
				// If inflation throws, decoded keeps the decrypted buffer, or stays null so the
				// raw bytes are read below.
				if (decoded != null)
				{
					result = decoded.ToArray();
				}
				else
				{
					byte[] raw = new byte[input.Length - input.Position];
					input.Read(raw, 0, raw.Length);
					result = raw;
				}
			}
			return result;
		}

		private static MemoryStream decryptBuffer;
		private static MemoryStream inflateBuffer;
		private static object syncRoot;
		private static int decryptCapacity;
		private static int inflateCapacity;
	}
}
