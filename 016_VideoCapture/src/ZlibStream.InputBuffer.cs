/*
 * Decompresses a bit stream made of blocks that are either stored raw or coded with fixed or
 * per-block Huffman tables, where coded blocks mix literal bytes with back-references into recent
 * output. Decompress pulls 4096-byte chunks from an Inflater until it yields nothing.
 * Inflater.Read reads a block header whenever no block is active and drains each block through
 * ReadFromBlock. BitReader supplies bits least-significant first and tracks the bit position, and
 * OutputWindow keeps a circular copy of recent output so matches can copy from it; a match cut off
 * by a full caller buffer resumes on the next Read.
 */
using System;
using System.IO;

internal sealed class StreamInflater
{
	public static void Decompress(Stream input, Stream output)
	{
		var buffer = new byte[4096];
		var inflater = new Inflater(input);
		while (true)
		{
			var read = inflater.Read(buffer, 0, buffer.Length);
			if (read <= 0)
			{
				break;
			}

			output.Write(buffer, 0, read);
		}
	}

	public sealed class Inflater
	{
		/// <summary>
		/// Block type values as they appear in the 4-bit field that follows the final-block flag.
		/// </summary>
		const int StoredBlock = 10;
		const int FixedBlock = 6;
		const int DynamicBlock = 14;

		BitReader bitReader;
		HuffmanCodes codes;
		bool isFinalBlock;
		int storedRemaining;
		long blockStartBits;
		long blockEndBits;
		bool endOfStream;
		/// <summary>
		/// Bytes of the current match not yet copied out, with matchDistance giving how far back it
		/// starts.
		/// </summary>
		int pendingLength;
		bool endOfBlock;
		/// <summary>
		/// History of recent output; a decoded distance larger than its size is rejected.
		/// </summary>
		OutputWindow window = new OutputWindow(32769);
		/// <summary>
		/// A value below zero means no block is active, so Read must read a header first.
		/// </summary>
		int blockType = -1;
		int matchDistance = -1;

		public Inflater(Stream input)
		{
			this.bitReader = new BitReader(input);
		}

		/// <summary>
		/// Fills up to count bytes and returns how many it produced. A return shorter than count,
		/// or zero, means the final block has ended. When ReadFromBlock yields nothing, the current
		/// block is finished and the next header is read.
		/// </summary>
		public int Read(byte[] buffer, int offset, int count)
		{
			if (count == 0 || endOfStream)
			{
				return 0;
			}

			var total = 0;
			while (total < count)
			{
				while (blockType < 0 && !endOfStream)
				{
					endOfStream = !ReadBlockHeader();
				}

				if (endOfStream)
				{
					break;
				}

				var read = ReadFromBlock(buffer, offset + total, count - total);
				if (read > 0)
				{
					total += read;
				}
				else
				{
					blockType = -1;
				}
			}

			return total;
		}

		/// <summary>
		/// Returns false once the block marked final has been consumed, which Read turns into
		/// endOfStream.
		/// </summary>
		bool ReadBlockHeader()
		{
			if (isFinalBlock)
			{
				return false;
			}

			blockStartBits = bitReader.bitsRead;
			isFinalBlock = bitReader.ReadBits(1) > 0;
			blockType = bitReader.ReadBits(4);

			if (blockType == StoredBlock)
			{
				// Stored data starts on a byte boundary, so the partial byte is dropped before the
				// 16-bit length.
				bitReader.AlignToByte();
				storedRemaining = bitReader.ReadBits(16) ^ 13107;
				codes = null;
				// Setting endOfBlock keeps ReadFromBlock off the Huffman path; a stored block ends
				// when storedRemaining reaches zero.
				endOfBlock = true;
			}
			else if (blockType == FixedBlock)
			{
				storedRemaining = 0;
				codes = global::b.ch;
				endOfBlock = false;
			}
			else if (blockType == DynamicBlock)
			{
				IntRange[] literalLengths;
				IntRange[] distances;
				ReadDynamicTables(bitReader, out literalLengths, out distances);
				storedRemaining = 0;
				codes = global::b.h(literalLengths, distances);
				endOfBlock = false;
			}

			blockEndBits = bitReader.bitsRead;
			return true;
		}

		int ReadFromBlock(byte[] buffer, int offset, int count)
		{
			var start = offset;

			if (blockType == StoredBlock)
			{
				if (storedRemaining > 0)
				{
					// Raw bytes go into the window too, so later matches can refer back into
					// stored data.
					var chunk = Math.Min(count, storedRemaining);
					bitReader.ReadRaw(buffer, offset, chunk);
					window.Write(buffer, offset, chunk);
					storedRemaining -= chunk;
					count -= chunk;
					offset += chunk;
				}
			}
			else if (!endOfBlock)
			{
				// Finishes a match left over from the previous call before decoding new symbols.
				if (pendingLength > 0)
				{
					CopyMatch(buffer, ref offset, ref count);
				}

				if (count > 0)
				{
					do
					{
						var symbol = DecodeSymbol(bitReader, codes.a);
						// Symbol 256 ends the block; the next call then returns zero and Read
						// moves to the next header.
						endOfBlock = symbol == 256;
						if (endOfBlock)
						{
							break;
						}

						if (symbol < 256)
						{
							buffer[offset++] = (byte)symbol;
							window.WriteByte((byte)symbol);
							count -= 1;
							continue;
						}

						if (symbol <= 285)
						{
							var length = DecodeLength(bitReader, symbol);
							var distance = DecodeDistance(bitReader, codes.l);
							if (distance < 1 || distance > window.size)
							{
								throw new InvalidDataException("Invalid match distance.");
							}

							matchDistance = distance;
							pendingLength = length;
							// The whole length is recorded as pending so that, if count runs out
							// mid-match, the remainder is copied on the next call.
							CopyMatch(buffer, ref offset, ref count);
						}
					}
					while (count > 0);
				}
			}

			blockEndBits = bitReader.bitsRead;
			return offset - start;
		}

		/// <summary>
		/// Copies min(pendingLength, count) bytes of the current match. The chunk taken from
		/// history is at most matchDistance long, so an overlapping match repeats it: distance 2,
		/// length 5 over history "ab" yields "ababa". Each piece is written back to the window as
		/// it is emitted.
		/// </summary>
		void CopyMatch(byte[] buffer, ref int offset, ref int count)
		{
			var length = Math.Min(pendingLength, count);
			var chunk = window.CopyFromHistory(matchDistance, Math.Min(length, matchDistance));
			count = count - length;
			pendingLength -= length;

			while (length > chunk.Length)
			{
				Array.Copy(chunk, 0, buffer, offset, chunk.Length);
				offset = offset + chunk.Length;
				length -= chunk.Length;
				window.Write(chunk, 0, chunk.Length);
			}

			Array.Copy(chunk, 0, buffer, offset, length);
			offset = offset + length;
			window.Write(chunk, 0, length);
		}

		/// <summary>
		/// Returns true only if all count bytes were produced, false if the stream ended first.
		/// </summary>
		public bool SkipBytes(int count)
		{
			var buffer = new byte[1024];
			int read;
			while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
			{
				count -= read;
			}

			return count <= 0;
		}

		/// <summary>
		/// Reads and discards output until the final block has ended.
		/// </summary>
		public void Drain()
		{
			var buffer = new byte[1024];
			while (Read(buffer, 0, 1024) > 0)
			{
			}
		}

		static int DecodeSymbol(BitReader reader, HuffmanNode node)
		{
			// Takes one child per input bit, chosen by whether the bit is set; running into null
			// means the bits match no code.
			while (node != null && !node.a)
			{
				node = reader.ReadBits(1) > 0 ? node.b : node.m;
			}

			if (node == null)
			{
				throw new InvalidDataException("Invalid code.");
			}

			return node.l;
		}

		static int DecodeLength(BitReader reader, int symbol)
		{
			int baseLength;
			int extraBits;
			global::b.k(symbol, out baseLength, out extraBits);
			if (extraBits > 0)
			{
				// The result is baseLength plus extraBits further bits, both looked up from the
				// symbol.
				return baseLength + reader.ReadBits(extraBits);
			}

			return baseLength;
		}

		static int DecodeDistance(BitReader reader, HuffmanNode tree)
		{
			var code = DecodeSymbol(reader, tree);
			var baseDistance = global::b.cl[code];
			var extraBits = global::b.cm[code];
			if (extraBits > 0)
			{
				return baseDistance + reader.ReadBits(extraBits);
			}

			return baseDistance;
		}

		void ReadDynamicTables(BitReader reader, out IntRange[] literalLengths, out IntRange[] distances)
		{
			// Header counts: 257 to 288 literal/length lengths, 1 to 32 distance lengths and 4 to
			// 19 code-length lengths.
			var literalCount = reader.ReadBits(5) + 257;
			var distanceCount = reader.ReadBits(5) + 1;
			var codeLengthCount = reader.ReadBits(4) + 4;
			var order = global::b.ci;
			var codeLengthLengths = new int[19];

			for (var i = 0; i < codeLengthCount; i++)
			{
				// Lengths arrive in the permuted order given by order; entries not sent stay zero.
				codeLengthLengths[order[i]] = reader.ReadBits(3);
			}

			var codeLengthTree = global::b.i(global::b.f(codeLengthLengths));
			// Literal and distance lengths are decoded as one run, so a repeat may cross from the
			// first table into the second.
			var lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

			literalLengths = new IntRange[literalCount];
			for (var i = 0; i < literalCount; i++)
			{
				literalLengths[i].End = lengths[i];
			}

			global::b.g(literalLengths);

			distances = new IntRange[distanceCount];
			for (var i = 0; i < distanceCount; i++)
			{
				distances[i].End = lengths[i + literalCount];
			}

			global::b.g(distances);
		}

		static int[] ReadCodeLengths(BitReader reader, HuffmanNode tree, int count)
		{
			var lengths = new int[count];
			for (var i = 0; i < count; i++)
			{
				var symbol = DecodeSymbol(reader, tree);
				// Symbols below 16 are lengths; 16 repeats the previous length 3 to 6 times, 17
				// and 18 skip 3 to 10 and 11 to 138 entries, which stay zero from array creation.
				// For example, i = 5 with 16 and extra bits 1 fills 5 to 8, and the loop continues
				// at 9.
				if (symbol < 16)
				{
					lengths[i] = symbol;
				}
				else if (symbol == 16)
				{
					var repeat = reader.ReadBits(2) + 3;
					// A repeat at index 0 has no previous length to copy.
					if (i == 0 || i + repeat > count)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}

					for (var r = 0; r < repeat; r++)
					{
						lengths[i + r] = lengths[i - 1];
					}

					i += repeat - 1;
				}
				else if (symbol == 17)
				{
					var zeros = reader.ReadBits(3) + 3;
					if (i + zeros > count)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}

					i += zeros - 1;
				}
				else if (symbol == 18)
				{
					var zeros = reader.ReadBits(7) + 11;
					if (i + zeros > count)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}

					i += zeros - 1;
				}
			}

			return lengths;
		}
	}

	private sealed class BitReader
	{
		/// <summary>
		/// Bits are loaded least-significant first; bitsFreeInBuffer counts bits loaded into
		/// bitBuffer and bitsInBuffer counts those already consumed.
		/// </summary>
		uint bitBuffer;
		int bitsInBuffer;
		int bitsFreeInBuffer;

		Stream stream;

		internal long bitsRead;

		internal BitReader(Stream mStream)
		{
			this.stream = mStream;
		}

		internal int ReadBits(int bitsToFetch)
		{
			this.bitsRead += bitsToFetch;

			// Loads whole bytes until enough unconsumed bits exist; from empty, ReadBits(3) loads
			// one byte and leaves five bits for the next call. The checked cast throws
			// OverflowException when ReadByte returns -1 at end of input.
			for (var i = bitsToFetch - (bitsFreeInBuffer - bitsInBuffer); i > 0; i -= 8)
			{
				bitBuffer = bitBuffer | checked((uint)stream.ReadByte()) << bitsFreeInBuffer;
				bitsFreeInBuffer += 8;
			}

			var result = ((int)(bitBuffer >> bitsInBuffer) & ((1 << bitsToFetch) - 1));
			bitsInBuffer += bitsToFetch;

			if (bitsFreeInBuffer == bitsInBuffer)
			{
				// final adjust.
				bitsFreeInBuffer = bitsInBuffer = 0;
				bitBuffer = 0;
				return result;
			}

			// Shifting out consumed bits keeps fewer than eight unconsumed, so reads of up to 16
			// bits fit in the 32-bit buffer.
			if (bitsInBuffer >= 8)
			{
				bitBuffer >>= bitsInBuffer;
				bitsFreeInBuffer -= bitsInBuffer;
				bitsInBuffer = 0;
			}

			return result;
		}

		/// <summary>
		/// Discards the unconsumed bits, always fewer than eight, and counts them as read so
		/// bitsRead stays on a byte boundary.
		/// </summary>
		internal void AlignToByte()
		{
			if (bitsFreeInBuffer != bitsInBuffer)
			{
				bitsRead += bitsFreeInBuffer - bitsInBuffer;
			}

			bitsFreeInBuffer = bitsInBuffer = 0;
			bitBuffer = 0;
		}

		internal void ReadRaw(byte[] buf, int offset, int count)
		{
			int num = this.stream.Read(buf, offset, count);
			// Counts the bytes actually returned by the stream, in bits.
			this.bitsRead += num << 3;
		}
	}

	private sealed class OutputWindow
	{
		byte[] window;
		/// <summary>
		/// Index of the next write; the history runs backwards from here and wraps at size.
		/// </summary>
		int end;
		internal int size;
		internal long totalWritten;

		internal OutputWindow(int size)
		{
			this.size = size;
			window = new byte[size];
		}

		internal void WriteByte(byte b)
		{
			window[end++] = b;
			if (end >= size)
			{
				end = 0;
			}

			totalWritten++;
		}

		internal void Write(byte[] buf, int offset, int count)
		{
			this.totalWritten += count;
			// Only the last size bytes of a large write can matter, so just those are kept and end
			// wraps to zero.
			if (count >= size)
			{
				Array.Copy(buf, offset + count - size, window, 0, size);
				end = 0;
			}
			else
			{
				if (end + count > size)
				{
					var num = size - end;
					var num2 = end + count - size;
					Array.Copy(buf, offset, window, end, num);
					end = num2;
					Array.Copy(buf, offset + num, window, 0, num2);
				}
				else
				{
					Array.Copy(buf, offset, window, end, count);
					end += count;
					if (end == size)
					{
						end = 0;
					}
				}
			}
		}

		/// <summary>
		/// Returns count bytes starting offset bytes before end; callers keep count at or below
		/// offset. With size 10, end 3 and offset 5, the bytes come from indexes 8 and 9 and then
		/// from 0 onward.
		/// </summary>
		internal byte[] CopyFromHistory(int offset, int count)
		{
			var array = new byte[count];
			if (end >= offset)
			{
				Array.Copy(window, end - offset, array, 0, count);
			}
			else
			{
				var num = offset - end;
				if (num >= count)
				{
					Array.Copy(window, size - num, array, 0, count);
				}
				else
				{
					Array.Copy(window, size - num, array, 0, num);
					Array.Copy(window, 0, array, num, count - num);
				}
			}

			return array;
		}
	}
}
