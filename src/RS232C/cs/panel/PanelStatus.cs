/*
 * View model bound to the serial panel. It holds the selectable COM ports and baud rates with
 * their current selections, the pin bits, and a SciPortConfig converted from the settings file.
 * CreatePanelList fills the lists, picks the saved entries or else the first ones, and stores the
 * converted config. GetPortConfigData later writes the current port and rate selections into that
 * same stored object. SetUnitStatus, called from the unit's status callback, splits the value into
 * port code and pin bits and raises notifications, so the bound status text, color, button text
 * and pin indicators refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using MELDARIA.SDS.PortController;
using MELDARIA.SDS.PortController.SciPort;

namespace BASE.UNUIT.PANEL
{
	public class PanelStatus : PanelStatusBase
	{
		/// <summary>
		/// 選択可能なCOMポート一覧
		/// </summary>
		protected List<string> _listComPort;

		/// <summary>
		/// 選択されているCOMポート名
		/// </summary>
		protected string _ComPortName;

		/// <summary>
		/// 選択可能なボウレート
		/// </summary>
		protected List<string> _listBodeRate;

		/// <summary>
		/// 選択されているボウレート
		/// </summary>
		protected string _textBodeRate;

		/// <summary>
		/// ポートのピンステータス
		/// </summary>
		protected int _pinStatus;

		/// <summary>
		/// 設定データを保管するクラス
		/// </summary>
		private SciPortConfig _configData;


		/// <summary>
		/// PanelStatus
		/// </summary>
		public PanelStatus()
		{
			_listComPort = new List<string>();
			_listBodeRate = new List<string>();
			_configData = null;
		}

		/// <summary>
		/// プロパティ ListComports
		/// </summary>
		public List<string> ListComports
		{
			get
			{
				return _listComPort;
			}
			// The setter ignores its value; assigning only raises the change notification.
			internal set
			{
				NotifyPropertyChanged("ListComports");
			}
		}

		/// <summary>
		/// プロパティ ComPortName
		/// </summary>
		public string ComPortName
		{
			get
			{
				return _ComPortName;
			}
			set
			{
				// Notifies only when the value actually differs.
				if (_ComPortName != value)
				{
					_ComPortName = value;
					NotifyPropertyChanged("ComPortName");
				}
			}
		}


		/// <summary>
		/// プロパティ ListBodeRates
		/// </summary>
		public List<string> ListBodeRates
		{
			get
			{
				return _listBodeRate;
			}
			internal set
			{
				NotifyPropertyChanged("ListBodeRates");
			}
		}

		/// <summary>
		/// プロパティ BodeRateText
		/// </summary>
		public string BodeRateText
		{
			get
			{
				return _textBodeRate;
			}
			set
			{
				if (_textBodeRate != value)
				{
					_textBodeRate = value;
					NotifyPropertyChanged("BodeRateText");
				}
			}
		}

		/// <summary>
		/// プロパティ PinStatus
		/// Port Pin Status From Port Driver
		/// </summary>
		public int PinStatus
		{
			get
			{
				return _pinStatus;
			}
			set
			{
				if (_pinStatus != value)
				{
					// The four pin color properties are derived from _pinStatus, so their
					// notifications are raised here as well.
					_pinStatus = value;
					NotifyPropertyChanged("PinStatus");
					NotifyPropertyChanged("statusRtsColor");
					NotifyPropertyChanged("statusCtsColor");
					NotifyPropertyChanged("statusDtrColor");
					NotifyPropertyChanged("statusDsrColor");
				}
				return;
			}
		}


		/// <summary>
		/// プロパティ statusRtsColor
		/// </summary>
		public SolidColorBrush statusRtsColor
		{
			get
			{
				// Each color property tests one bit inside the pin byte covered by
				// c_PinStatusMask. Its setter ignores the value and only notifies.
				return GetPinStatusColor(0x2000);
			}
			set
			{
				NotifyPropertyChanged("statusRtsColor");
			}
		}

		/// <summary>
		/// プロパティ statusCtsColor
		/// </summary>
		public SolidColorBrush statusCtsColor
		{
			get
			{
				return GetPinStatusColor(0x0400);
			}
			set
			{
				NotifyPropertyChanged("statusCtsColor");
			}
		}

		/// <summary>
		/// プロパティ statusDtrColor
		/// </summary>
		public SolidColorBrush statusDtrColor
		{
			get
			{
				return GetPinStatusColor(0x1000);
			}
			set
			{
				NotifyPropertyChanged("statusDtrColor");
			}
		}
		/// <summary>
		/// プロパティ statusDsrColor
		/// </summary>
		public SolidColorBrush statusDsrColor
		{
			get
			{
				return GetPinStatusColor(0x0800);
			}
			set
			{
				NotifyPropertyChanged("statusDsrColor");
			}
		}

		/// <summary>
		/// COMポートの一覧を作成する
		/// </summary>
		/// <param name="unitConfigData">設定データを保管するクラス</param>
		/// <returns>返却値 true=成功、false=失敗</returns>
		public bool CreateComPortList(UnitRs232cConfigData unitConfigData)
		{
			bool ret = false;
			try
			{
				// The existing list is cleared and refilled in place rather than replaced.
				_listComPort.Clear();
				var list = unitConfigData.GetComPortList();
				// With an empty source list, ComPortName keeps its previous value.
				if (list.Count > 0)
				{
					foreach (var item in list)
					{
						_listComPort.Add(item);
					}
					var comPos = -1;
					if (string.IsNullOrEmpty(unitConfigData.strComPort) == false)
					{
						// For example, with list [COM1, COM3], a saved COM3 selects index 1. A
						// saved COM5 gives -1 and falls back to COM1.
						comPos = list.IndexOf(unitConfigData.strComPort);
					}
					if (comPos < 0)
					{
						comPos = 0;
					}
					ComPortName = _listComPort[comPos];
				}

				NotifyPropertyChanged("ListComports");
				ret = true;
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// ボウレートの一覧を作成する
		/// </summary>
		/// <param name="unitConfigData">設定データを保管するクラス</param>
		/// <returns>返却値 true=成功、false=失敗</returns>
		public bool CreateBodeRateList(UnitRs232cConfigData unitConfigData)
		{
			bool ret = false;
			try
			{
				// Unlike the port list, this replaces the list object with a new one taken from
				// the config.
				_listBodeRate = unitConfigData.GetBodeRateList();
				if (_listBodeRate.Count > 0)
				{
					var bodePos = -1;
					if (string.IsNullOrEmpty(unitConfigData.strBodeRate) == false)
					{
						bodePos = _listBodeRate.IndexOf(unitConfigData.strBodeRate);
					}
					if (bodePos < 0)
					{
						bodePos = 0;
					}
					// A saved "19200" is selected. A saved "57600" is not a listed rate, so the
					// first listed rate is shown.
					BodeRateText = _listBodeRate[bodePos];
				}

				NotifyPropertyChanged("ListBodeRates");
				ret = true;
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// パネルインスタンスが参照する情報を設定する
		/// </summary>
		/// <param name="unitConfigData">設定データを保管するクラス</param>
		/// <returns>返却値 true=成功、false=失敗</returns>
		public bool CreatePanelList(UnitRs232cConfigData unitConfigData)
		{
			bool ret = false;
			try
			{
				// The results of both list builders are ignored; ret is false only when something
				// throws.
				CreateComPortList(unitConfigData);
				CreateBodeRateList(unitConfigData);

				// The file settings are converted once here; afterwards only the port and rate
				// selections change the stored object.
				_configData = unitConfigData.GetPortConfigData();

				ret = true;
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// GetPortConfigData
		/// 設定ファイル情報を参照することで通信設定情報を返却する
		/// </summary>
		/// <returns>返却値 設定情報</returns>
		public SciPortConfig GetPortConfigData()
		{
			SciPortConfig ret = null;
			// Null when CreatePanelList has not run or the conversion failed. Connect then passes
			// that null on to CreatePort.
			if (_configData == null)
			{
				return ret;
			}
			try
			{
				// The selections are written into the stored object itself, so each call updates
				// and returns the same shared instance. For example, BodeRateText "9600" sets
				// BodeRate to 9600.
				_configData.PortName = _ComPortName;
				_configData.BodeRate = int.Parse(_textBodeRate);
				ret = _configData;
			}
			catch (Exception )
			{
				ret = null;
			}
			return _configData;
		}


		/// <summary>
		/// 通信の状態が変更されたときに呼び出される
		/// </summary>
		/// <param name="status">通信ステータス情報（下位１バイトにPortStatusが設定されているもの）</param>
		public override bool SetUnitStatus(int status)
		{
			bool ret = false;
			// For example, status 0x0C01 gives a port code of 0x01 and pin bits of 0x0C00.
			int portstatus = status & UnitRemoteRs232C.c_PortStatusMask;
			int pinstatus = status & UnitRemoteRs232C.c_PinStatusMask;

			// PINの状態を反映する（すべてLOWの場合は0）
			PinStatus = pinstatus;           // notify to panel
			// Only a change in port code refreshes the button text, status text and color, and
			// edit enabling. The method returns true only in that case.
			if (this._unitStatus != portstatus)
			{
				// update status
				this._unitStatus = portstatus;
				NotifyPropertyChanged("CtrolButtonText");
				NotifyPropertyChanged("UnitStatusText");
				NotifyPropertyChanged("UnitStatusColor");
				NotifyPropertyChanged("IsEditEnable");

				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// OverrideMethod
		/// </summary>
		/// <returns></returns>
		protected override string GetUnitStatusText()
		{
			string statusText = "";
			// Any code other than PORT_OPENED is shown with the PORT_CLOSED entry, so
			// _dicUnitStatus must contain both keys.
			if (_unitStatus == (int)PortStatus.PORT_OPENED)
			{
				statusText = this._dicUnitStatus[this._unitStatus].Text;
			}
			else
			{
				statusText = this._dicUnitStatus[(int)PortStatus.PORT_CLOSED].Text;
			}
			return statusText;
		}

		/// <summary>
		/// OverrideMethod
		/// </summary>
		/// <returns></returns>
		protected override SolidColorBrush GetUnitStatusColor()
		{
			SolidColorBrush statusColor = Brushes.Gray;
			if (_unitStatus == (int)PortStatus.PORT_OPENED)
			{
				statusColor = this._dicUnitStatus[this._unitStatus].Color;
			}
			else
			{
				// Same fallback as the text: any status other than opened uses the PORT_CLOSED
				// color.
				statusColor = this._dicUnitStatus[(int)PortStatus.PORT_CLOSED].Color;

			}
			return statusColor;
		}

		/// <summary>
		/// OverrideMethod
		/// </summary>
		/// <returns></returns>
		protected override string GetCtrolButtonText()
		{
			// The button shows the open text unless the port is opened.
			string statusText = c_stringCtrlButtonText_Open;
			if (_unitStatus == (int)PortStatus.PORT_OPENED)
			{
				statusText = c_stringCtrlButtonText_Close;
			}
			return statusText;
		}

		/// <summary>
		/// 引数で指定された箇所のステータスを返却する
		/// </summary>
		/// <param name="statusBit">"&"演算での抽出位置</param>
		/// <returns>返却値 青=ON、灰色=OFF</returns>
		protected SolidColorBrush GetPinStatusColor(int statusBit)
		{
			SolidColorBrush ret = Brushes.Gray;
			// 引数はビットを据え置き
			var status = _pinStatus & statusBit;
			if (status != 0)
			{
				ret = Brushes.Blue;
			}

			return ret;
		}

		/// <summary>
		/// フィールド
		/// </summary>
		protected static readonly string c_stringCtrlButtonText_Open = "開く";
		protected static readonly string c_stringCtrlButtonText_Close = "閉じる";
	}
}
