/*
 * Checks the range decoder's bit-tree reads against a small range encoder written in the test,
 * which uses the same 11-bit probabilities, adaptation by 1/32 and byte normalisation. Each test
 * encodes the same symbols with a 3-bit tree, flushes the encoder into a Decoder, and expects the
 * BitTreeDecoder method under test to return those symbols in the same order. The third test
 * places the tree at offset 4 inside a larger model array to check the static ReverseDecode.
 */
using System.IO;
using SevenZip.Compression.RangeCoder;
using Xunit;

namespace Hunter.Tests
{
	public class LzmaBitTreeTests
	{
		static readonly uint[] Symbols = { 5, 0, 7, 2, 5, 6 };

		// Test helper: a range encoder with the same bit model, writing each symbol's bits through a tree.
		class Encoder
		{
			readonly MemoryStream _out = new MemoryStream();
			readonly uint[] _probs = new uint[16];
			ulong _low;
			/// <summary>
			/// The range starts at its full 32-bit width, and a cache size of 1 means the first
			/// ShiftLow writes the initial zero cache byte.
			/// </summary>
			uint _range = 0xFFFFFFFF;
			byte _cache;
			long _cacheSize = 1;

			/// <summary>
			/// 1024 is half of 2048, so every bit starts out equally likely.
			/// </summary>
			public Encoder() { for (int i = 0; i < _probs.Length; i++) _probs[i] = 1024; }

			public void Tree(uint symbol, int bits, bool reverse, int offset = 0)
			{
				// Node indices start at 1 and grow as m*2+bit, so 3 bits reach nodes 1 to 7; with
				// offset 4 the largest index is 11, which is why the third test uses 12 models.
				// For example, 6 (binary 110) read high bit first uses nodes 1, 3 and 7, and read
				// low bit first uses nodes 1, 2 and 5.
				uint m = 1;
				for (int i = 0; i < bits; i++)
				{
					uint bit = (symbol >> (reverse ? i : bits - 1 - i)) & 1;
					Bit(ref _probs[offset + m], bit);
					m = (m << 1) + bit;
				}
			}

			void Bit(ref uint prob, uint bit)
			{
				// With prob 1024 and a full range, bound is about half the range; a 0 keeps the
				// lower part and a 1 the upper part.
				uint bound = (_range >> 11) * prob;
				if (bit == 0) { _range = bound; prob += (2048 - prob) >> 5; }
				else { _low += bound; _range -= bound; prob -= prob >> 5; }
				// Bytes are shifted out whenever the range falls below 2^24, which keeps at least
				// 24 bits of precision.
				while (_range < (1u << 24)) { _range <<= 8; ShiftLow(); }
			}

			void ShiftLow()
			{
				// A byte can be written only if the top byte of low is below 0xFF or a carry has
				// reached bit 32; otherwise it could still change and is held back by growing the
				// count of pending bytes.
				if ((uint)_low < 0xFF000000 || (_low >> 32) != 0)
				{
					byte temp = _cache;
					// A carry adds 1 to the cached byte, and the pending 0xFF bytes become 0x00;
					// without a carry they are written as 0xFF.
					do { _out.WriteByte((byte)(temp + (_low >> 32))); temp = 0xFF; } while (--_cacheSize != 0);
					_cache = (byte)((uint)_low >> 24);
				}
				_cacheSize++;
				_low = (_low & 0x00FFFFFF) << 8;
			}

			public Decoder Finish()
			{
				// Five shifts flush all of low and the pending bytes, so the decoder can read to
				// the end of the last symbol.
				for (int i = 0; i < 5; i++) ShiftLow();
				Decoder decoder = new Decoder();
				decoder.Init(new MemoryStream(_out.ToArray()));
				return decoder;
			}
		}

		[Fact]
		public void DecodeReadsMostSignificantBitFirst()
		{
			Encoder enc = new Encoder();
			foreach (uint s in Symbols) enc.Tree(s, 3, false);
			Decoder dec = enc.Finish();
			BitTreeDecoder tree = new BitTreeDecoder(3);
			tree.Init();
			foreach (uint s in Symbols) Assert.Equal(s, tree.Decode(dec));
		}

		[Fact]
		public void ReverseDecodeReadsLeastSignificantBitFirst()
		{
			Encoder enc = new Encoder();
			foreach (uint s in Symbols) enc.Tree(s, 3, true);
			Decoder dec = enc.Finish();
			BitTreeDecoder tree = new BitTreeDecoder(3);
			tree.Init();
			foreach (uint s in Symbols) Assert.Equal(s, tree.ReverseDecode(dec));
		}

		[Fact]
		public void StaticReverseDecodeUsesTreeInsideSharedArray()
		{
			Encoder enc = new Encoder();
			foreach (uint s in Symbols) enc.Tree(s, 3, true, 4);
			Decoder dec = enc.Finish();
			BitDecoder[] models = new BitDecoder[12];
			for (int i = 0; i < models.Length; i++) models[i].Init();
			foreach (uint s in Symbols) Assert.Equal(s, BitTreeDecoder.ReverseDecode(models, 4, dec, 3));
		}
	}
}
