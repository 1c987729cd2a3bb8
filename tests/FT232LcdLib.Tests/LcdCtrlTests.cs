/*
 * Tests drive LcdCtrl through an FTDI device opened at index 0, whose Write records every
 * resulting pin state in Written. Latched then turns that record back into what an LCD would
 * latch, so each expected list reads as LCD bytes rather than raw pin states. xUnit builds a new
 * instance per test, so Written starts empty each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FT232LcdLib;
using FTD2XX_NET;
using Xunit;

namespace FT232LcdLib.Tests
{
	//ft232rltestと同じ繋ぎ方: DB4-DB7をD0-D3、RSをD4、EをD5
	public class LcdCtrlTests
	{
		readonly FTDI dev=new FTDI();
		readonly LcdCtrl lcd;

		public LcdCtrlTests()
		{
			dev.OpenByIndex(0);
			// Mask 0xff makes D0-D7 all outputs, so every written bit reaches the pin state, D6
			// and D7 included.
			dev.SetBitMode(0xff, FTDI.FT_BIT_MODES.FT_BIT_MODE_ASYNC_BITBANG);
			lcd=new LcdCtrl(dev, BitBangSignal.D0, BitBangSignal.D4, BitBangSignal.D5);
		}

		// What the LCD latches at each falling edge of E: the nibble on D0-D3. The first
		// `single` nibbles stand alone, then two make a byte; RS high on both adds 0x100.
		List<int> Latched(int single=0)
		{
			var nibbles=new List<int>();
			for(int i=1; i<dev.Written.Count; i++)
			{
				// E on D5 is 0x20, so this catches each falling edge of E; 0x1f keeps the data
				// nibble on D0-D3 and RS on D4.
				if((dev.Written[i-1]&0x20)!=0 && (dev.Written[i]&0x20)==0){ nibbles.Add(dev.Written[i]&0x1f); }
			}
			var latched=nibbles.Take(single).ToList();
			for(int i=single; i+1<nibbles.Count; i+=2)
			{
				// Example: nibbles 0x14 then 0x11 give 0x100 | 0x40 | 0x1 = 0x141, which is 'A'
				// with RS high; the loop bound drops a trailing unpaired nibble.
				latched.Add((nibbles[i]&nibbles[i+1]&0x10)<<4 | (nibbles[i]&0xf)<<4 | nibbles[i+1]&0xf);
			}
			return latched;
		}

		[Fact]
		public void DemoRunsToItsEnd()
		{
			var output=new StringWriter();
			Console.SetOut(output);
			Console.SetIn(new StringReader("x"));
			Assembly.Load("ft232rltest").EntryPoint.Invoke(null, new object[]{ new string[0] });
			Assert.Equal(new[]{ "FT232 open", "LCD init ok", "LCD write ok", "FT232 close", "Press any key." },
				output.ToString().Split(new[]{ Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
		}

		[Fact]
		public void InitSwitchesTo4BitThenSetsTheDisplayUp()
		{
			lcd.Init();
			// The first four nibbles, 3, 3, 3 and 2, are latched alone.
			Assert.Equal(new[]{ 0x3, 0x3, 0x3, 0x2, 0x28, 0x08, 0x01, 0x06, 0x0C }, Latched(4));
		}

		[Fact]
		public void PutStrSendsTheAddressThenShiftJisBytesAndRestsWithRsAndELow()
		{
			lcd.PutStr(null);
			lcd.SetPos(-1, 0);
			lcd.SetPos(0, -1);
			Assert.Empty(dev.Written);
			lcd.PutStr("Aｱ", 1, 3);
			// 0xC3 sets DDRAM address 0x43, which is row 1, column 3; 'ｱ' is 0xB1 in Shift_JIS.
			Assert.Equal(new[]{ 0xC3, 0x100|'A', 0x1B1 }, Latched());
			//アドレス指令が4バイト、1文字が5バイト
			Assert.Equal(0, dev.Written[8]&0x30);
			// 0x30 selects RS and E; by those counts, index 8 is the last state after 'A' and
			// index 13 the last after 'ｱ'.
			Assert.Equal(0, dev.Written[13]&0x30);
		}

		[Fact]
		public void PutIntSendsTheSignAndDigits()
		{
			lcd.PutInt(-12, 0, 5);
			Assert.Equal(new[]{ 0x85, 0x100|'-', 0x100|'1', 0x100|'2' }, Latched());
		}

		[Fact]
		public void ClsSendsClearDisplay()
		{
			lcd.Cls();
			Assert.Equal(new[]{ 0x01 }, Latched());
		}

		[Fact]
		public void DefCharWritesEightDotRowsToCgram()
		{
			var dots=new byte[]{ 0x1F, 0x11, 0x0A, 0x04, 0x04, 0x0A, 0x11, 0x1F };
			lcd.DefChar(-1, dots);
			lcd.DefChar(8, dots);
			lcd.DefChar(2, null);
			lcd.DefChar(2, new byte[7]);
			Assert.Empty(dev.Written);
			// Each dot row follows its own CGRAM address command, 0x40 | (2*8 + i), which is
			// 0x50+i.
			var expected=Enumerable.Range(0, 8).SelectMany(i => new[]{ 0x50+i, 0x100|dots[i] }).ToList();
			lcd.DefChar(2, dots);
			Assert.Equal(expected, Latched());
			//8x2の回り込みでも、DDRAMアドレス指令を挟まない
			lcd.Is8x2to16x1=true;
			dev.Written.Clear();
			lcd.DefChar(2, dots);
			Assert.Equal(expected, Latched());
		}

		[Fact]
		public void Is8x2to16x1PutsTheSecondEightCharactersAt0xC0()
		{
			lcd.Is8x2to16x1=true;
			lcd.PutStr("ABCDEFGHIJKLMNOP");
			var expected=new List<int>{ 0x80, 0x80 };
			expected.AddRange("ABCDEFGH".Select(c => 0x100|c));
			expected.Add(0xC0);
			expected.AddRange("IJKLMNOP".Select(c => 0x100|c));
			Assert.Equal(expected, Latched());
		}

		[Fact]
		public void CmdSendsHighNibbleThenLowNibbleWithRsLow()
		{
			lcd.Cmd(0x0F);
			Assert.Equal(new[]{ 0x0, 0xF }, Latched(2));
		}

		[Fact]
		public void BitResetDrivesTheLcdLinesLowAndKeepsD6AndD7()
		{
			uint written=0;
			dev.Write(new byte[]{ 0xFF }, 1, ref written);
			lcd.BitReset();
			// 0xC0 means D6 and D7 stay high from the 0xFF write, while D0-D5 go low.
			Assert.Equal(0xC0, dev.Written.Last());
		}
	}
}
