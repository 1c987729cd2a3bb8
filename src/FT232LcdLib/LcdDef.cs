/*
 * Holds the codes sent through Cmd: a LcdCmd value picks the instruction, and LcdSubCmd flags are
 * ORed into its low bits, as in DISPLAY_MODE|SET_DISPLAY|SET_CURSOR = 0x0E. A flag only has
 * meaning with its own instruction; INCREMENT and SET_CURSOR are both 0x2.
 */
namespace FT232LcdLib
{
	//HITACHI製液晶のLCD制御指令の命令部分
	struct LcdCmd
	{
		public const int CLEAR_DISPLAY =0x01;
		public const int RETURN_HOME   =0x02;
		public const int ENTRY_MODE    =0x04;
		public const int DISPLAY_MODE  =0x08;
		public const int CURSOR_MODE   =0x10;
		public const int FUNCTION_SET  =0x20;
		public const int SET_CGRAM_ADRS=0x40;
		public const int SET_DDRAM_ADRS=0x80;
	}
	//HITACHI製液晶のLCD制御指令の命令部分の右4bitの引数の代表的な数値
	struct LcdSubCmd
	{
		public const int INCREMENT =0x2;
		public const int WITH_SHIFT=0x1;
		public const int SET_DISPLAY=0x4;
		public const int SET_CURSOR =0x2;
		public const int CURSOR_BLINK      =0x1;
		public const int SHIFT_ON          =0x8;
		public const int RIGHT             =0x4;
		public const int DL8BIT=0x10;
		public const int LINE2 =0x8;
		public const int FONT5X10=0x4;
	}
}
