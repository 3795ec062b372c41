using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using MELDARIA.SDS.PortController;

namespace BASE.UNUIT.PANEL
{
	/// <summary>
	/// class PanelStatusBase
	/// パネルのデータコンテキストとなるステータス制御の基底クラス
	/// </summary>
	public abstract class PanelStatusBase : INotifyPropertyChanged
	{
		/// <summary>
		/// ステータスの表示内容
		/// </summary>
		protected class UnitStatusItem
		{
			public string Text { get; }
			public SolidColorBrush Color { get; }

			public UnitStatusItem(string text, SolidColorBrush color)
			{
				Text = text;
				Color = color;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// ポートの状態（PortStatus）
		/// </summary>
		protected int _unitStatus;

		/// <summary>
		/// ポートの状態と、表示内容の変換辞書
		/// </summary>
		protected Dictionary<int, UnitStatusItem> _dicUnitStatus;

		/// <summary>
		/// タイトル
		/// </summary>
		private string _title;

		/// <summary>
		/// 通信するポートのタイプ名
		/// </summary>
		private string _portType;

		/// <summary>
		/// コンストラクター
		/// </summary>
		public PanelStatusBase()
		{
			_unitStatus = (int)PortStatus.PORT_CLOSED;
			_dicUnitStatus = new Dictionary<int, UnitStatusItem>
			{
				{ (int)PortStatus.PORT_OPENED, new UnitStatusItem("オープン", Brushes.Green) },
				{ (int)PortStatus.PORT_CLOSED, new UnitStatusItem("クローズ", Brushes.Gray) }
			};
		}

		/// <summary>
		/// プロパティ Title
		/// </summary>
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
				NotifyPropertyChanged("Title");
			}
		}

		/// <summary>
		/// プロパティ PortType
		/// </summary>
		public string PortType
		{
			get
			{
				return _portType;
			}
			set
			{
				_portType = value;
				NotifyPropertyChanged("PortType");
			}
		}

		/// <summary>
		/// プロパティ CtrolButtonText
		/// </summary>
		public string CtrolButtonText
		{
			get
			{
				return GetCtrolButtonText();
			}
		}

		/// <summary>
		/// プロパティ UnitStatusText
		/// </summary>
		public string UnitStatusText
		{
			get
			{
				return GetUnitStatusText();
			}
		}

		/// <summary>
		/// プロパティ UnitStatusColor
		/// </summary>
		public SolidColorBrush UnitStatusColor
		{
			get
			{
				return GetUnitStatusColor();
			}
		}

		/// <summary>
		/// プロパティ IsEditEnable
		/// ポートが開いている間は設定を変更できない
		/// </summary>
		public bool IsEditEnable
		{
			get
			{
				return (_unitStatus != (int)PortStatus.PORT_OPENED);
			}
		}

		/// <summary>
		/// GetUnitStatus
		/// </summary>
		/// <returns>ポートの状態（PortStatus）</returns>
		public int GetUnitStatus()
		{
			return _unitStatus;
		}

		public abstract bool SetUnitStatus(int status);
		protected abstract string GetUnitStatusText();
		protected abstract SolidColorBrush GetUnitStatusColor();
		protected abstract string GetCtrolButtonText();

		/// <summary>
		/// NotifyPropertyChanged
		/// プロパティの変更をバインド先へ通知する
		/// </summary>
		/// <param name="propertyName">プロパティ名</param>
		public void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
