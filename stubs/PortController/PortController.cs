// スタブ: 入手できない外部シリアル通信ライブラリ MELDARIA.SDS.PortController の代替。
// 呼び出されるメンバーだけを持ち、実際の通信は System.IO.Ports.SerialPort に委ねる。
using System;
using System.IO.Ports;
using System.Windows.Threading;

namespace MELDARIA.SDS.PortController
{
	/// <summary>
	/// ポートの状態（ステータスの下位１バイト、0xFF00 はピンの状態）
	/// </summary>
	public enum PortStatus
	{
		PORT_CLOSED = 0x00,
		PORT_OPENED = 0x01,
	}

	/// <summary>
	/// データ受信時に呼び出されるハンドラ
	/// </summary>
	public delegate void PortDataReceivedHandler(PortController portController, byte[] message);

	/// <summary>
	/// ステータス変更時に呼び出されるハンドラ
	/// </summary>
	public delegate void PortStatusChangedHandler(PortController portController, int status);

	/// <summary>
	/// class PortController
	/// １つのシリアルポートを管理し、受信とステータス変更をDispatcher経由で通知する
	/// </summary>
	public class PortController
	{
		internal static readonly int c_PinRts = 0x2000;
		internal static readonly int c_PinDtr = 0x1000;
		internal static readonly int c_PinDsr = 0x0800;
		internal static readonly int c_PinCts = 0x0400;

		/// <summary>
		/// 管理するシリアルポート
		/// </summary>
		private readonly SerialPort _port;

		/// <summary>
		/// 通知先のスレッドのDispatcher
		/// </summary>
		private Dispatcher _dispatcher;

		/// <summary>
		/// データ受信時の通知先
		/// </summary>
		internal PortDataReceivedHandler _dataReceivedHandler;

		/// <summary>
		/// ステータス変更時の通知先
		/// </summary>
		internal PortStatusChangedHandler _statusChangedHandler;

		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="port">管理するシリアルポート</param>
		internal PortController(SerialPort port)
		{
			_port = port;
			_port.DataReceived += OnDataReceived;
			_port.PinChanged += OnPinChanged;
		}

		/// <summary>
		/// ポートが開いているか？
		/// </summary>
		public bool IsOpen()
		{
			return _port.IsOpen;
		}

		/// <summary>
		/// ポートを開き、PORT_OPENEDとピンの状態を通知する
		/// </summary>
		/// <returns>true=成功</returns>
		public bool OpenPort()
		{
			bool ret = false;
			try
			{
				_port.Open();
				OnPinChanged(_port, null);      // PORT_OPENEDを開いた時のピンの状態と共に通知する
				ret = true;
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// ポートを閉じ、PORT_CLOSEDを通知する
		/// </summary>
		/// <returns>true=成功</returns>
		public bool ClosePort()
		{
			bool ret = false;
			try
			{
				_port.Close();
				NotifyStatus((int)PortStatus.PORT_CLOSED);
				ret = true;
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// データを送信する
		/// </summary>
		/// <param name="message">送信データバッファー</param>
		/// <returns>true=成功</returns>
		public bool SendMessage(byte[] message)
		{
			bool ret = false;
			try
			{
				_port.Write(message, 0, message.Length);
				ret = true;
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// 未送信のデータを破棄する（閉じている場合は何もしない）
		/// </summary>
		public void ClearSendBuffer()
		{
			if (_port.IsOpen)
			{
				_port.DiscardOutBuffer();
			}
		}

		/// <summary>
		/// 通知を実行するスレッドのDispatcherを設定する
		/// </summary>
		/// <param name="dispatcher">アプリケーションのDispatcher</param>
		public void SetDispatcher(Dispatcher dispatcher)
		{
			_dispatcher = dispatcher;
		}

		/// <summary>
		/// 受信したバイト列を通知する
		/// </summary>
		private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			byte[] message = new byte[_port.BytesToRead];
			int length = _port.Read(message, 0, message.Length);
			Array.Resize(ref message, length);
			_dispatcher?.BeginInvoke(new Action(() => _dataReceivedHandler?.Invoke(this, message)));
		}

		/// <summary>
		/// ピンの状態を通知する
		/// </summary>
		private void OnPinChanged(object sender, SerialPinChangedEventArgs e)
		{
			int pins = 0;
			pins |= _port.RtsEnable ? c_PinRts : 0;
			pins |= _port.DtrEnable ? c_PinDtr : 0;
			pins |= _port.DsrHolding ? c_PinDsr : 0;
			pins |= _port.CtsHolding ? c_PinCts : 0;
			NotifyStatus(pins | (int)PortStatus.PORT_OPENED);
		}

		/// <summary>
		/// ステータスをDispatcher経由で通知する
		/// </summary>
		private void NotifyStatus(int status)
		{
			_dispatcher?.BeginInvoke(new Action(() => _statusChangedHandler?.Invoke(this, status)));
		}
	}
}
