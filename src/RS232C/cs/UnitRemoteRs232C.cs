/*
 * Manages one serial port unit, from its display panel to opening and closing the port. Initialize
 * loads the settings file, builds the status panel inside the given Grid, and hooks the panel's
 * connect button to OnConnectButton_Clicked. That handler opens or closes the port according to
 * the status the panel currently shows. Connect takes the port settings from the panel and builds
 * a controller through CreatePort, which subscribes the data and status callbacks, and then opens
 * the port. Both callbacks act only when they come from the controller held in _portInfo.
 * Initialize must succeed before Connect or the button is used, because both read _statusPanel.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using MELDARIA.SDS.PortController;
using MELDARIA.SDS.PortController.Sample;
using MELDARIA.SDS.PortController.SciPort;

using BASE.UNUIT;
using BASE.UNUIT.PANEL;

namespace BASE.UNUIT
{
	/// <summary>
	/// class UnitRemoteRs232C
	/// 外部機器の生成、破棄と管理を行うクラス
	/// </summary>
	public class UnitRemoteRs232C : UnitRemoteBase
	{
		/// <summary>
		/// The low byte of a status value carries the PortStatus code and the second byte carries
		/// pin bits. PanelStatus.SetUnitStatus splits values with these same masks. For example,
		/// 0x2401 gives a port part of 0x01 and a pin part of 0x2400.
		/// </summary>
		internal static readonly int c_PortStatusMask = 0x000000FF;
		internal static readonly int c_PinStatusMask = 0x0000FF00;

		/// <summary>
		/// ポジティブチェック信号監視用タイマタイムアウト値
		/// </summary>
		private const UInt32 TIMEOUT_ACTIVE = 120;

		/// <summary>
		/// Created in the constructor with this unit as its owner. Its portController stays null
		/// until CreatePort succeeds.
		/// </summary>
		protected ClientPortInfo _portInfo;

		/// <summary>
		/// ポートの状態を表示するパネル
		/// </summary>
		protected PanelStatus _statusPanel;

		/// <summary>
		/// ポジティブチェック信号監視カウンタ
		/// </summary>
		protected UInt32 _counterActiveTimer;

		/// <summary>
		/// 前回ステータスデータ
		/// </summary>
		protected int _preStatus;

		/// <summary>
		/// 通信するタイプの名称
		/// </summary>
		private readonly string c_PortTypeName = "COM Port";



		/// <summary>
		/// コンストラクター
		/// </summary>
		public UnitRemoteRs232C()
		{
			_portInfo = new ClientPortInfo(this);
			_statusPanel = null;
			_counterActiveTimer = 0;
			_namePortType = c_PortTypeName;
			// Starting at PORT_CLOSED means the first callback with any other port code counts as
			// a change.
			_preStatus = (int)PortStatus.PORT_CLOSED;
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~UnitRemoteRs232C()
		{
			// The finalizer closes the port only when a controller was created and reports itself
			// open.
			var controller = _portInfo.portController;
			if ((controller != null) && (controller.IsOpen()))
			{
				controller.ClosePort();
			}
		}

		/// <summary>
		/// OnPortStatusChanged
		/// ポートのステータスが変更された際に呼び出される（ハンドラー委譲先）
		/// </summary>
		/// <param name="portController">イベントが発生した局番管理オブジェクト</param>
		/// <param name="status">現在のステータス</param>
		/// <returns>処理したクライアントの接続端末ID</returns>
		/// <remarks>必要に応じて、基底クラスのVirtual関数としてオーバーライドして実装を変える</remarks>
		protected override int ProcessPortStatusChanged(PortController portController, int status)
		{
			// -1 is returned when the callback came from a different controller or when handling
			// threw.
			int idClient = -1;
			try
			{
				if (portController == _portInfo.portController)
				{
					// notify to client
					idClient = _portInfo.ClientID;
					// Only the low byte is compared with _preStatus. A change in pin bits alone
					// leaves isChanged false, but it still reaches the panel below.
					var portstatus = (status & c_PortStatusMask);
					bool isChanged = true;

					// PORT_OPENED / PORT_CLOSED以外は引数で渡されたステータスを表示するだけ
					if (_preStatus != portstatus)
					{
						_preStatus = portstatus;
						isChanged = true;
					}
					else
					{
						isChanged = false;
					}

					// ポートの接続状態だけを記憶する
					if (isChanged == true)
					{
						// _status keeps the full value, pin bits included, only when the port code
						// has just changed to opened or closed. Other codes are shown on the panel
						// but not stored.
						if ((portstatus == (int)PortStatus.PORT_OPENED) || (portstatus == (int)PortStatus.PORT_CLOSED))       // OPEN・CLOSE時
						{
							// OPENまたはCLOSEの場合は、引数で渡された値を其のまま渡す
							_status = status;
						}
					}

					// Runs on every matching callback, whether or not anything changed, so pin
					// updates always reach the panel. If _statusPanel is null, the exception is
					// caught and -1 is returned.
					_statusPanel.SetUnitStatus(status);
				}
			}
			catch (Exception )
			{
				idClient = -1;  // エラー
			}
			return idClient;
		}

		/// <summary>
		/// OnPortDataReceived
		/// ポートからデータを受信された際に呼び出される（ハンドラー委譲先）
		/// </summary>
		/// <param name="portController">イベントが発生した局番管理オブジェクト</param>
		/// <param name="message">受信データバッファー</param>
		/// <returns>処理したクライアントの接続端末ID</returns>
		/// <remarks>必要に応じて、基底クラスのVirtual関数としてオーバーライドして実装を変える</remarks>
		protected override int ProcessPortDataReceived(PortController portController, byte[] message)
		{
			int idClient = -1;
			try
			{
				if (portController == _portInfo.portController)
				{
					// notify to client
					idClient = _portInfo.ClientID;
					// The result of ProcessReceivedMessage is ignored; the client id is returned
					// as long as nothing threw.
					ProcessReceivedMessage(message);
				}
			}
			catch (Exception )
			{
				idClient = -1;  // エラー
			}
			return idClient;
		}

		/// <summary>
		/// ProcessTimeout
		/// 
		/// 起動時間で駆動する周期監視
		/// </summary>
		/// <param name="counterTimer">時間経過を表すカウンタ</param>
		/// <remarks>必要に応じて、派生クラスでオーバーライドして実装を変える</remarks>
		protected override void ProcessTimeout(UInt32 counterTimer)
		{
			// 接続されている場合は、
			if (IsConnected(-1))    // 特に接続相手の指定はしない
			{
				// ポジティブチェック信号監視
				this._counterActiveTimer++;
				// The counter advances only while connected and goes back to 0 on reaching 120
				// ticks. Disconnect also resets it.
				if (this._counterActiveTimer >= TIMEOUT_ACTIVE)
				{
					// 監視カウンタを0クリア
					this._counterActiveTimer = 0;
				}
			}
		}






		/// <summary>
		/// OnConnectButton_Clicked
		/// [Connect]ボタンが押された際に、ポートの接続・切断を行う
		/// </summary>
		protected void OnConnectButton_Clicked()
		{
			// The choice depends on the panel's displayed status, not on the controller. A panel
			// showing PORT_CLOSED triggers an open; any other status triggers a close.
			if (IsCloseing == true)
			{
				ConnectPort();
			}
			else
			{
				ClosePort();
			}
		}

		/// <summary>
		/// IsCloseing
		/// ポートが閉じているか？
		/// </summary>
		public bool IsCloseing
		{
			get
			{
				bool ret = false;

				// The panel stores only the low-byte port code, so pin bits never affect this
				// check.
				if (_statusPanel.GetUnitStatus() == (int)PortStatus.PORT_CLOSED)
				{
					ret = true;
				}

				return ret;
			}
		}





		/// <summary>
		/// ConnectPort
		/// ボタン「OPEN」から呼び出される、ポートのOpen
		/// </summary>
		/// <returns>true=成功</returns>
		public bool ConnectPort()
		{
			bool ret = false;

			try
			{
				// Connect does not use its device argument here, so null is passed.
				ret = Connect(null);
			}
			catch (Exception )
			{
				ret = false;
			}

			return ret;

		}

		/// <summary>
		/// ClosePort
		/// ボタン「CLOSE」から呼び出される、ポートのCLOSE
		/// </summary>
		/// <returns>true=成功</returns>
		public bool ClosePort()
		{
			// Disconnect resets the active counter and clears the device info and pending send
			// data before closing the port.
			bool ret = Disconnect();

			return ret;
		}


		




		/// <summary>
		/// 受信した電文に対して、処理を行う
		/// </summary>
		/// <param name="message">受信データバッファー</param>
		/// <returns>true=正常、エラー=それ以外</returns>
		protected bool ProcessReceivedMessage(byte[] message)
		{
			// Returns true for any non-null, non-empty buffer; the bytes themselves are not
			// examined.
			bool ret = false;
			try
			{
				if (message == null)
				{
				}
				else if (message.Length == 0)
				{
				}
				else
				{
					ret = true;
				}
			}
			catch (Exception )
			{
				ret = false;
			}

			return ret;
		}










		/// <summary>
		/// LoadConfig
		/// 引数で指定されたファイル（フォルダ名を含むファイル名）から設定情報を読み込む
		/// </summary>
		/// <param name="pathFileName">ファイル名</param>
		/// <returns>生成したインスタンスへの参照</returns>
		protected UnitRs232cConfigData LoadConfig(string pathFileName)
		{
			// Any exception from the loader gives null. A null config makes
			// PanelBuilder.Initialize return null, so Initialize then fails.
			UnitRs232cConfigData unitConfigData = null;
			try
			{
				var loader = new UnitRs232cConfigLoader();
				unitConfigData = loader.ReadFile(pathFileName);
			}
			catch (Exception )
			{
				unitConfigData = null;
			}
			return unitConfigData;
		}

		/// <summary>
		/// CreatePort
		/// 引数で指定された通信設定情報から、接続するポートを生成する
		/// </summary>
		/// <param name="portConfig">通信設定情報</param>
		/// <param name="appDispatcher">アプリケーションのDispatcher</param>
		/// <returns>true=成功、false=失敗</returns>
		protected bool CreatePort(SciPortConfig portConfig, Dispatcher appDispatcher)
		{
			bool ret = false;
			try
			{
				// An existing controller is closed before it is replaced, so repeated connects do
				// not leave the previous port open.
				if (_portInfo.portController != null)
				{
					// すでに設定済み
					ClosePort(_portInfo);
				}

				// 接続するポートの生成
				ComPortBuilder builder = new ComPortBuilder();
				_portInfo.portController = builder.CreatePort(portConfig);

				// ポートの生成に成功した場合、アプリケーションとのつながりを生成する
				if (_portInfo.portController != null)
				{
					// SetAppDispatcher receives the caller's dispatcher before the controller is
					// handed _callbackDispatcher two lines below.
					SetAppDispatcher(appDispatcher);

					// ポートからのサブスクライバー登録
					builder.AttachProcess(this.OnPortDataReceived, OnPortStatusChanged);
					_portInfo.portController.SetDispatcher(_callbackDispatcher);
					_portCurrentController = _portInfo.portController;
					ret = true;
				}
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}




		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="pathFileName">ファイル名</param>
		/// <param name="gridController">パネルを表示する親Gridへの参照</param>
		/// <returns>返却値 true=成功、false=失敗</returns>
		public override bool Initialize(string pathFileName, Grid gridController)
		{
			bool ret = false;
			try
			{
				// Even a null config goes on to the panel builder, which rejects it by returning
				// null.
				var unitConfigData = LoadConfig(pathFileName);
				// パネルを作る
				PanelBuilder panelBuilder = new PanelBuilder();
				var panel = panelBuilder.Initialize(gridController, unitConfigData, c_PortTypeName);
				if (panel != null)
				{
					// The handler and _statusPanel are set only when the panel was built. After a
					// failed Initialize, _statusPanel stays null.
					panelBuilder.AttachHandler(OnConnectButton_Clicked);
					_statusPanel = panel;
					ret = true;
				}
			}
			catch (Exception )
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// Connect
		/// 接続確立、Initializeで初期化した情報に基づき、接続開始要求を出す
		/// </summary>
		/// <returns>返却値 true=成功、false=失敗</returns>
		public override bool Connect(TargetDevice device)
		{
			bool ret = false;
			try
			{
				// The settings come from the panel's current port and baud-rate selections, not
				// from the file. When the connect button is the caller,
				// Dispatcher.CurrentDispatcher is the UI thread's dispatcher.
				var portConfig = _statusPanel.GetPortConfigData();
				if (CreatePort(portConfig, Dispatcher.CurrentDispatcher))
				{
					//　送信しようとしたバッファを削除する
					this.ClearSendMessage();

					// ポートをオープンする
					ret = OpenPort(_portInfo);
				}
			}
			catch (Exception )
			{
				ret = false;
			}

			return ret;
		}


		/// <summary>
		/// Disconnect
		/// 接続切断
		/// </summary>
		/// <returns>返却値 true=成功、false=失敗</returns>
		public override bool Disconnect()
		{
			bool ret = false;
			try
			{
				// Resetting the monitoring counter makes the next connection start counting from
				// zero.
				_counterActiveTimer = 0;
				// 通信先の情報を初期化
				_portInfo.device.Clear();
				//　送信しようとしたバッファを削除する
				this.ClearSendMessage();
				// ポートをクローズする
				ret = ClosePort(_portInfo);
			}
			catch (Exception )
			{
				ret = false;
			}

			return ret;
		}


		/// <summary>
		/// SendMessage
		/// 引数で指定されたメッセージを、接続中のポートへ送信する
		/// </summary>
		/// <param name="idClient">送信先のクライアント情報</param>
		/// <param name="message">送信データバッファー</param>
		/// <returns>true=成功、false=失敗</returns>
		public override bool SendMessage(int idClient, byte[] message)
		{
			bool ret = false;
			// A null or empty message returns false before the port is touched. idClient is not
			// used; every send goes to the single _portInfo.
			if (message == null)
			{
				return ret;
			}
			if (message.Length == 0)
			{
				return ret;
			}
			try
			{
				if (_portInfo != null)
				{
					ret = PostSendMessage(_portInfo, message);
				}
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// GetPortTypeName
		/// 通信するポートのタイプを表す名称を返却する
		/// </summary>
		/// <returns>通信するポートのタイプを表す名称を返却する</returns>
		public override string GetPortTypeName()
		{
			// The same constant is stored in _namePortType by the constructor and passed to the
			// panel as its type name.
			return c_PortTypeName;
		}
	}
}
