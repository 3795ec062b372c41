/*
 * Abstract base for units that talk to an external device through a PortController. Port status
 * and data events pass through handlers to virtual Process hooks, whose base versions do nothing
 * and return -1. SetAppDispatcher stores the dispatcher and creates a one-second DispatcherTimer,
 * so ProcessTimeout only starts running after that call. The open, close and send helpers turn a
 * null controller or any exception into false.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using MELDARIA.SDS.PortController;
using MELDARIA.SDS.PortController.Sample;

namespace BASE.UNUIT
{
	/// <summary>
	/// class UnitRemoteBase
	/// 外部機器と通信するUnitの基底クラス
	/// </summary>
	public abstract class UnitRemoteBase
	{
		/// <summary>
		/// 周期監視の間隔
		/// </summary>
		private static readonly TimeSpan c_timerInterval = TimeSpan.FromSeconds(1);

		/// <summary>
		/// 現在のステータス
		/// </summary>
		protected int _status;

		/// <summary>
		/// 通信するタイプの名称
		/// </summary>
		protected string _namePortType;

		/// <summary>
		/// 現在使用しているポート
		/// </summary>
		protected PortController _portCurrentController;

		/// <summary>
		/// 通知を実行するアプリケーションのDispatcher
		/// </summary>
		protected Dispatcher _callbackDispatcher;

		/// <summary>
		/// 周期監視タイマ
		/// </summary>
		private DispatcherTimer _timer;

		/// <summary>
		/// 周期監視タイマの経過回数
		/// </summary>
		private UInt32 _counterTimer;

		/// <summary>
		/// Derived units supply initialization from a settings file, connect, disconnect, send and
		/// the port type name.
		/// </summary>
		public abstract bool Initialize(string pathFileName, Grid gridController);
		public abstract bool Connect(TargetDevice device);
		public abstract bool Disconnect();
		public abstract bool SendMessage(int idClient, byte[] message);
		public abstract string GetPortTypeName();

		/// <summary>
		/// ポートのステータスが変更された際の処理
		/// </summary>
		/// <returns>処理したクライアントの接続端末ID、基底クラスでは-1</returns>
		protected virtual int ProcessPortStatusChanged(PortController portController, int status)
		{
			// -1 means no client was handled; overrides return the ID of the client they
			// processed.
			return -1;
		}

		/// <summary>
		/// ポートからデータを受信した際の処理
		/// </summary>
		/// <returns>処理したクライアントの接続端末ID、基底クラスでは-1</returns>
		protected virtual int ProcessPortDataReceived(PortController portController, byte[] message)
		{
			return -1;
		}

		/// <summary>
		/// 周期監視、SetAppDispatcherで開始したタイマから１秒ごとに呼び出される
		/// </summary>
		/// <param name="counterTimer">時間経過を表すカウンタ</param>
		protected virtual void ProcessTimeout(UInt32 counterTimer)
		{
		}

		/// <summary>
		/// OnPortStatusChanged
		/// ポートのステータスが変更された際に呼び出されるハンドラ
		/// </summary>
		protected void OnPortStatusChanged(PortController portController, int status)
		{
			// The hook's returned client ID is discarded here.
			ProcessPortStatusChanged(portController, status);
		}

		/// <summary>
		/// OnPortDataReceived
		/// ポートからデータを受信した際に呼び出されるハンドラ
		/// </summary>
		protected void OnPortDataReceived(PortController portController, byte[] message)
		{
			ProcessPortDataReceived(portController, message);
		}

		/// <summary>
		/// SetAppDispatcher
		/// アプリケーションのDispatcherを記憶し、周期監視タイマを開始する（初回のみ）
		/// </summary>
		/// <param name="appDispatcher">アプリケーションのDispatcher</param>
		protected void SetAppDispatcher(Dispatcher appDispatcher)
		{
			_callbackDispatcher = appDispatcher;
			// Only the first call creates the timer. Later calls replace only _callbackDispatcher,
			// and the timer stays on the dispatcher given first.
			if (_timer == null)
			{
				// This DispatcherTimer constructor starts the timer immediately, and ticks run on
				// appDispatcher's thread.
				_timer = new DispatcherTimer(c_timerInterval, DispatcherPriority.Normal, OnTimerTick, appDispatcher);
			}
		}

		/// <summary>
		/// 周期監視タイマのハンドラ
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			// The counter is incremented before the hook, so the first tick passes 1, the second
			// 2, and so on.
			_counterTimer++;
			ProcessTimeout(_counterTimer);
		}

		/// <summary>
		/// IsConnected
		/// ポートが開いているか？
		/// </summary>
		/// <param name="idClient">接続端末ID（-1=指定なし）</param>
		/// <returns>true=開いている</returns>
		public bool IsConnected(int idClient)
		{
			// idClient is not consulted; the result depends only on the current controller being
			// present and open.
			return (_portCurrentController != null) && _portCurrentController.IsOpen();
		}

		/// <summary>
		/// OpenPort
		/// 引数で指定されたポートを開く
		/// </summary>
		/// <returns>true=成功</returns>
		protected bool OpenPort(ClientPortInfo portInfo)
		{
			bool ret = false;
			try
			{
				// A null controller yields false without throwing.
				if (portInfo.portController != null)
				{
					ret = portInfo.portController.OpenPort();
				}
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// ClosePort
		/// 引数で指定されたポートを閉じる
		/// </summary>
		/// <returns>true=成功</returns>
		protected bool ClosePort(ClientPortInfo portInfo)
		{
			bool ret = false;
			try
			{
				if (portInfo.portController != null)
				{
					ret = portInfo.portController.ClosePort();
				}
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// PostSendMessage
		/// 引数で指定されたポートへデータを送信する
		/// </summary>
		/// <returns>true=成功、false=ポートが開いていない、または失敗</returns>
		protected bool PostSendMessage(ClientPortInfo portInfo, byte[] message)
		{
			bool ret = false;
			try
			{
				// A closed port yields false instead of sending or queuing the data.
				if ((portInfo.portController != null) && portInfo.portController.IsOpen())
				{
					ret = portInfo.portController.SendMessage(message);
				}
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// ClearSendMessage
		/// 現在のポートの未送信データを破棄する
		/// </summary>
		protected void ClearSendMessage()
		{
			try
			{
				// Acts only on _portCurrentController, not on a port passed in, and any exception
				// is silently ignored.
				if (_portCurrentController != null)
				{
					_portCurrentController.ClearSendBuffer();
				}
			}
			catch (Exception )
			{
			}
		}
	}
}
