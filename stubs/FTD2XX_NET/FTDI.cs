// Stand-in for FTDI's D2XX .NET wrapper (FTD2XX_NET.dll) and the FT232R chip behind it, for
// machines without the chip. One FT232R stands at index 0. Each byte written sets the output
// pins that SetBitMode's mask names, and every pin state is kept in Written, as a logic
// analyser on D0-D7 would see it. It does not model the LCD.
using System.Collections.Generic;

namespace FTD2XX_NET
{
	public class FTDI
	{
		public enum FT_STATUS
		{
			FT_OK,
			FT_DEVICE_NOT_FOUND,
			FT_DEVICE_NOT_OPENED,
		}
		public class FT_BIT_MODES
		{
			public const byte FT_BIT_MODE_ASYNC_BITBANG=0x01;
		}

		public readonly List<byte> Written=new List<byte>();
		bool isOpen;
		byte outputMask;
		byte pinState;

		public FT_STATUS OpenByIndex(uint index)
		{
			if(index!=0){ return FT_STATUS.FT_DEVICE_NOT_FOUND; }
			isOpen=true;
			return FT_STATUS.FT_OK;
		}
		public FT_STATUS SetBitMode(byte mask, byte mode)
		{
			if(!isOpen){ return FT_STATUS.FT_DEVICE_NOT_OPENED; }
			outputMask=mask;
			return FT_STATUS.FT_OK;
		}
		public FT_STATUS SetBaudRate(uint baudRate)
		{
			return isOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
		}
		public FT_STATUS Write(byte[] buffer, int count, ref uint written)
		{
			written=0;
			if(!isOpen){ return FT_STATUS.FT_DEVICE_NOT_OPENED; }
			for(int i=0; i<count; i++)
			{
				pinState=(byte)(pinState&~outputMask | buffer[i]&outputMask);
				Written.Add(pinState);
				written++;
			}
			return FT_STATUS.FT_OK;
		}
		public FT_STATUS GetPinStates(ref byte pins)
		{
			if(!isOpen){ return FT_STATUS.FT_DEVICE_NOT_OPENED; }
			pins=pinState;
			return FT_STATUS.FT_OK;
		}
		public FT_STATUS Close()
		{
			if(!isOpen){ return FT_STATUS.FT_DEVICE_NOT_OPENED; }
			isOpen=false;
			return FT_STATUS.FT_OK;
		}
	}
}
