/*
 * Drives a character LCD in 4-bit mode through the FT232R bit-bang port, where each written byte
 * sets all eight pins at once. Cmd4bit clocks instruction nibbles with RS low, and PutChar clocks
 * data nibbles with RS high; both pulse E. Init must run before the rest. PutStr and PutInt end in
 * PutChar, and columnIndex links SetPos to PutChar for the 8x2 wrap.
 */
using System;
using System.Text;
using System.Threading;
using FTD2XX_NET;

namespace FT232LcdLib
{
	//FT232RLのデータバスD0-D7をビットバンのどのビットに対応付けるか
	enum BitBangSignal
	{
		D0 = 0,
		D1 = 1,
		D2 = 2,
		D3 = 3,
		D4 = 4,
		D5 = 5,
		D6 = 6,
		D7 = 7,
	}

	//LCDに左から順に文字を送り着けるクラスです。
	class LcdCtrl
	{
		//以下、初期化時に来る値で固定的
		readonly int LCD_RS; //RS線がどのビット位置に来ているか
		readonly int LCD_E;  //E線がどのビット位置に来ているか
		readonly int LCD_DATABITS; //データ線DB4-DB7が来ているビットたち
		readonly int LCD_DATABITS_SHIFT; //DB4のビットが、何ビット左に出てきているのか。
		readonly FTDI ftdev;

		byte[]wbuf=new byte[1]; uint writtenLength;
		int columnIndex;
		bool is8x2to16x1;
		public bool Is8x2to16x1
		{
			get{
				return is8x2to16x1;
			}
			set{
				this.is8x2to16x1=value;
				this.SetPos(0,0);
			}
		}

		/// <summary>
		/// With lowestDataBit D0, RS D4 and E D5, the masks are LCD_DATABITS 0x0F, LCD_RS 0x10 and
		/// LCD_E 0x20.
		/// </summary>
		public LcdCtrl(FTDI ftdev, BitBangSignal lowestDataBit, BitBangSignal bitRS, BitBangSignal bitE)
		{
			this.ftdev=ftdev;
			this.LCD_RS=1<<(int)bitRS;
			this.LCD_E =1<<(int)bitE;
			LCD_DATABITS_SHIFT=(int)lowestDataBit;
			this.LCD_DATABITS=(0x0f<<this.LCD_DATABITS_SHIFT);
		}
		void DelayMs(int ms)
		{
			Thread.Sleep(ms);
		}
		void DelayUs(int us)
		{
			Thread.Sleep(1);
		}
		bool Write(int byteData)
		{
			wbuf[0]=(byte)(byteData);
			return ftdev.Write(wbuf,1,ref writtenLength)==FTDI.FT_STATUS.FT_OK;
		}
		bool Write(byte[]datas)
		{
			return ftdev.Write(datas, datas.Length, ref writtenLength)==FTDI.FT_STATUS.FT_OK;
		}
		//他の信号線を、ビットバン通信をしていないときの出力状態に戻します。使い終わったらこれをしないと、出しっぱなしになってしまい、リモートも困ります。
		public void BitReset()
		{
			byte pinState =1;
			ftdev.GetPinStates(ref pinState);
			// Clears the E, RS and four data pins and writes every other pin back as it was read.
			Write(pinState & ~(LCD_E|LCD_RS|LCD_DATABITS));
		}
		//LCDに指令を出します。4ビットモードでは内部的に2回の4bit指令にしてありますが、外から見ると、1バイト（8ビット）の指令に見えます。
		public void Cmd(int data)
		{
			// 0x28 goes out as nibble 0x2 then 0x8, high half first.
			Cmd4bit(data>>4&0xf);
			Cmd4bit(data&0xf);
		}
		void Cmd4bit(int data)
		{
			int dataBits = LCD_E|(data<<this.LCD_DATABITS_SHIFT);
			Write(dataBits);
			DelayMs(1);
			// The XOR drops E while the nibble stays on the bus; RS is never set here, so the
			// nibble is taken as an instruction.
			Write(dataBits^LCD_E);
			DelayMs(1);
		}
		//LCD液晶の初期化指令
		public void Init()
		{
			DelayMs(15);
			Cmd4bit(0x3);
			DelayMs(5);
			Cmd4bit(0x3);
			DelayUs(100);
			Cmd4bit(0x3);
			Cmd4bit(0x2);//ここまで4bit
			// These send 0x28, 0x08, 0x01, 0x06 and 0x0C in turn.
			Cmd(LcdCmd.FUNCTION_SET|LcdSubCmd.LINE2);
			Cmd(LcdCmd.DISPLAY_MODE);
			Cmd(LcdCmd.CLEAR_DISPLAY);
			Cmd(LcdCmd.ENTRY_MODE |LcdSubCmd.INCREMENT);
			Cmd(LcdCmd.DISPLAY_MODE |LcdSubCmd.SET_DISPLAY);
		}
		//LCDの画面を消去
		public void Cls()
		{
			Cmd(LcdCmd.CLEAR_DISPLAY);
		}
		//LCDの文字入力するカーソル位置を指定。
		public void SetPos(int row, int column)
		{
			if(row<0 || column<0){ return; }
			// Row 1, column 3 gives 0x80|0x43 = 0xC3 and columnIndex 11; a negative row or column
			// sends nothing.
			Cmd(LcdCmd.SET_DDRAM_ADRS|row*0x40+column);
			columnIndex=row*8+column; //8x2で回り込みアドレスの自動的な計算に使用
		}
		//文字の書き込み
		public void PutChar(char c)
		{
			PutChar((Byte)c);
		}
		public void PutChar(byte c)
		{
			if(Is8x2to16x1)
			{
				// At columnIndex 8 this moves to row 1, column 0, and at 16 it returns to row 0;
				// SetPos rewrites columnIndex before the increment.
				if(columnIndex%8==0)
				{
					SetPos((columnIndex/8)%2, columnIndex%8);
				}
				columnIndex++;
			}
			// With the sample pins, 'A' (0x41) gives the writes 0x34, 0x14, 0x31, 0x11, 0x01.
			int wdat=LCD_RS|LCD_E|((c>>4&0xf)<<LCD_DATABITS_SHIFT);
			cbuf[0] = (byte) (wdat); //4bits 0xf0 set E
			cbuf[1] = (byte) (wdat^LCD_E); //4bits 0xf0 reset E
			wdat=LCD_RS|LCD_E|((c   &0xf)<<LCD_DATABITS_SHIFT);
			cbuf[2] = (byte) (wdat); //4bits 0x0f set E
			wdat=wdat^LCD_E;
			cbuf[3] = (byte) (wdat); //4bits 0x0f reset E
			cbuf[4] = (byte) (wdat^LCD_RS); //4bits 0x0f reset RS (change to command input)
			foreach(var b in cbuf) {Write(b);};
		}
		private static readonly Encoding sjis = Encoding.GetEncoding("shift_jis");
		//文字列の表示（カーソルの自動前進）
		public void PutStr(string s)
		{
			if(s==null){ return; }
			Byte[] bdata =sjis.GetBytes(s);
			foreach(Byte b in bdata){PutChar(b);}
			bdata =null;
			System.GC.Collect();
		}
		public void PutStr(string s, int row, int column)
		{
			SetPos(row,column);
			PutStr(s);
		}
		//整数の表示
		public void PutInt(int n)
		{
			PutStr(n.ToString());
		}
		public void PutInt(int n, int row, int column)
		{
			SetPos(row,column);
			PutStr(n.ToString());
		}
		//文字cgram（コードが0,1,2,3,4,5,6,7の8種類）に、新しく文字コードを入力、フォントのビットマップを打ち直す。
		public void DefChar(int id, Byte[]dots)
		{
			if(id<0 || 7<id) {return;}
			if(dots==null || dots.Length<8) {return;}
			// The 8x2 jump stays off while the rows go to CGRAM, so no DDRAM address comes between them.
			bool wrap=is8x2to16x1; is8x2to16x1=false;
			for(int i=0; i<8; i++){
				// For id 2 and row 5 the address is 0x40|0x10|5 = 0x55, and PutChar writes dots[i]
				// there; only the first eight bytes are used.
				Cmd(LcdCmd.SET_CGRAM_ADRS|id<<3|i); //cgramの、IDを3bitシフトしたポインタに、以下のコードを入力する
				PutChar(dots[i]);
			}
			is8x2to16x1=wrap;
		}
		//1バイトを4bitづつの2つの送信する配列
		byte[] cbuf=new byte[5];
	}
}
