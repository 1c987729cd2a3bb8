/*
 * Runs the library once from end to end. It opens the first FTDI device and sets all eight pins to
 * asynchronous bit-bang output, then wires the LCD as D0-D3 data, D4 RS and D5 E. It initialises
 * the LCD and writes one string per row. Last, it clears the LCD pins with BitReset before closing
 * the device.
 */
using System;
using FT232LcdLib;
using FTD2XX_NET;

namespace ft232rltest
{
	class Program
	{
		static void Main(string[] args)
		{
			//FT232RLのオープン。シリアル通信としてはバグった通信設定(9600bps)にしておきます。
			//これを行わないと、FT232LcdLibからのビットバン通信が正常に行われません。
			var dev = new FTDI();
			dev.OpenByIndex(0);
			dev.SetBitMode(0xff, FTDI.FT_BIT_MODES.FT_BIT_MODE_ASYNC_BITBANG);
			dev.SetBaudRate(9600);
			Console.WriteLine("FT232 open");
			//液晶クラスの作成。LCDのデータ線をD0から4ビットモードで繋ぎ、RSをD4、EをD5で操作することを指定します。
			var lcd = new LcdCtrl(dev, BitBangSignal.D0, BitBangSignal.D4, BitBangSignal.D5);
			//液晶の初期化処理を行います。
			lcd.Init();
			Console.WriteLine("LCD init ok");
			//液晶に文字列を表示します。
			lcd.PutStr("Hallo world!", 0, 0);
			lcd.PutStr("FT232-LCD lib.", 1, 0);
			Console.WriteLine("LCD write ok");
			//ビットバン通信を終了します。接続したままだと困る信号線を0にします。
			lcd.BitReset();
			//FT232RLをクローズします。
			dev.Close();
			Console.WriteLine("FT232 close");
			Console.WriteLine("Press any key.");
			Console.ReadKey();
		}
	}
}
