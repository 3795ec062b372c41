// スタブ: 入手できない外部シリアル通信ライブラリ MELDARIA.SDS.PortController の代替。
// 呼び出されるメンバーだけを持ち、実際の通信は System.IO.Ports.SerialPort に委ねる。
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace MELDARIA.SDS.PortController.SciPort
{
	/// <summary>
	/// class SciPortConfig
	/// シリアルポートの通信設定
	/// </summary>
	public class SciPortConfig
	{
		/// <summary>
		/// パリティ（System.IO.Ports.Parity と同じ並び）
		/// </summary>
		public enum PARITY { None, Odd, Even, Mark, Space }

		/// <summary>
		/// ストップビット（System.IO.Ports.StopBits と同じ並び）
		/// </summary>
		public enum STOPBITS { None, One, Two, OnePointFive }

		public string PortTitle { get; set; }
		public string PortName { get; set; }
		public int BodeRate { get; set; } = 9600;
		public PARITY Parity { get; set; } = PARITY.None;
		public int BitLength { get; set; } = 8;
		public STOPBITS StopBit { get; set; } = STOPBITS.One;
	}

	/// <summary>
	/// class SciPortDriver
	/// システムのシリアルポートを扱う
	/// </summary>
	public static class SciPortDriver
	{
		/// <summary>
		/// システムに登録されたシリアルポート名を一覧に追加する
		/// </summary>
		/// <param name="listPort">追加先の一覧</param>
		/// <returns>true=１つ以上見つかった</returns>
		public static bool GetSystemPortList(List<string> listPort)
		{
			bool ret = false;
			try
			{
				var names = SerialPort.GetPortNames();
				listPort.AddRange(names);
				ret = (names.Length > 0);
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}
	}

	/// <summary>
	/// class ComPortBuilder
	/// 通信設定からポートを生成し、ハンドラを登録する
	/// </summary>
	public class ComPortBuilder
	{
		/// <summary>
		/// 生成したポート
		/// </summary>
		private PortController _portController;

		/// <summary>
		/// 通信設定に従ったシリアルポートを生成する
		/// </summary>
		/// <param name="portConfig">通信設定</param>
		/// <returns>生成したポート</returns>
		public PortController CreatePort(SciPortConfig portConfig)
		{
			var port = new SerialPort(portConfig.PortName, portConfig.BodeRate, (Parity)portConfig.Parity, portConfig.BitLength, (StopBits)portConfig.StopBit);
			_portController = new PortController(port);
			return _portController;
		}

		/// <summary>
		/// 生成したポートに受信、ステータス変更のハンドラを登録する
		/// </summary>
		/// <param name="dataHandler">データ受信時のハンドラ</param>
		/// <param name="statusHandler">ステータス変更時のハンドラ</param>
		/// <returns>true=成功、false=ポート未生成</returns>
		public bool AttachProcess(PortDataReceivedHandler dataHandler, PortStatusChangedHandler statusHandler)
		{
			bool ret = false;
			if (_portController != null)
			{
				_portController._dataReceivedHandler += dataHandler;
				_portController._statusChangedHandler += statusHandler;
				ret = true;
			}
			return ret;
		}
	}
}
