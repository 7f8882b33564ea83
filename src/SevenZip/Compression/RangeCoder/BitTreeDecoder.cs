/*
 * Decodes fixed-width symbols bit by bit through a binary tree of adaptive bit models driven by
 * the range decoder. Node indices start at 1, so Models[0] stays unused. Init must run before
 * decoding. Decode reads the most significant bit first, while ReverseDecode reads the least
 * significant bit first.
 */
namespace SevenZip.Compression.RangeCoder
{
	struct BitTreeDecoder
	{
		BitDecoder[] Models;
		int NumBitLevels;
		public BitTreeDecoder(int numBitLevels)
		{
			NumBitLevels = numBitLevels;
			Models = new BitDecoder[1 << numBitLevels];
		}

		public void Init()
		{
			for (uint i = 1; i < (1 << NumBitLevels); i++)
				Models[i].Init();
		}

		public uint Decode(Decoder rangeDecoder)
		{
			uint m = 1;
			for (int bitIndex = NumBitLevels; bitIndex > 0; bitIndex--)
				m = (m << 1) + Models[m].Decode(rangeDecoder);
			// Removes the leading 1 bit. With three levels and bits 1, 0, 1, m goes 1 → 3 → 6 →
			// 13, and 13 − 8 = 5.
			return m - ((uint)1 << NumBitLevels);
		}

		public uint ReverseDecode(Decoder rangeDecoder)
		{
			uint m = 1;
			uint symbol = 0;
			for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
			{
				uint bit = Models[m].Decode(rangeDecoder);
                m <<= 1;
                m += bit;
				symbol |= (bit << bitIndex);
			}
			return symbol;
		}

        public static uint ReverseDecode(BitDecoder[] Models, uint startIndex, Decoder rangeDecoder, int NumBitLevels)
		{
			uint m = 1;
			uint symbol = 0;
			for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
			{
				uint bit = Models[startIndex + m].Decode(rangeDecoder);
                m <<= 1;
                m += bit;
				symbol |= (bit << bitIndex);
			}
			return symbol;
		}
	}
}
