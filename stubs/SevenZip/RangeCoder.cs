// Replacement for the LZMA range decoder pieces that src/SevenZip calls (Decoder, BitDecoder),
// written from those calls and the published LZMA format: 11-bit probabilities, move bits 5, top value 1 << 24.
using System.IO;

namespace SevenZip.Compression.RangeCoder
{
	public class Decoder
	{
		const uint kTopValue = 1 << 24;
		public uint Range;
		public uint Code;
		Stream Stream;

		/// <summary>The stream starts with 5 bytes of Code, the first of them always 0.</summary>
		public void Init(Stream stream)
		{
			Stream = stream;
			Code = 0;
			Range = 0xFFFFFFFF;
			for (int i = 0; i < 5; i++)
				Code = (Code << 8) | ReadByte();
		}

		public void Normalize()
		{
			if (Range < kTopValue)
			{
				Range <<= 8;
				Code = (Code << 8) | ReadByte();
			}
		}

		// Past the end the stream reads as zeros.
		uint ReadByte()
		{
			int b = Stream.ReadByte();
			return b < 0 ? 0 : (uint)b;
		}
	}

	/// <summary>One adaptive bit: Prob is the chance of a 0 in 1/2048ths.</summary>
	public struct BitDecoder
	{
		const int kNumBitModelTotalBits = 11;
		const uint kBitModelTotal = 1 << kNumBitModelTotalBits;
		const int kNumMoveBits = 5;
		uint Prob;

		public void Init()
		{
			Prob = kBitModelTotal >> 1;
		}

		public uint Decode(Decoder rangeDecoder)
		{
			uint bound = (rangeDecoder.Range >> kNumBitModelTotalBits) * Prob;
			uint bit;
			if (rangeDecoder.Code < bound)
			{
				rangeDecoder.Range = bound;
				Prob += (kBitModelTotal - Prob) >> kNumMoveBits;
				bit = 0;
			}
			else
			{
				rangeDecoder.Range -= bound;
				rangeDecoder.Code -= bound;
				Prob -= Prob >> kNumMoveBits;
				bit = 1;
			}
			rangeDecoder.Normalize();
			return bit;
		}
	}
}
