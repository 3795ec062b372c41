/*
 * Builds the serial status panel: one PanelRs232C per builder, placed in the given Grid and bound
 * to a new PanelStatus that holds the port lists and selections. Initialize must run first,
 * because AttachHandler subscribes only when a panel exists.
 */
using BASE.UNUIT;
using System;
using System.Windows.Controls;

namespace BASE.UNUIT.PANEL
{
	/// <summary>
	/// PanelBuilder
	/// 表示用のパネルを作成、表示する
	/// 同一アプリケーション内で、複数の同一クラスが生成されることを考慮する
	/// </summary>
	public class PanelBuilder
	{
		/// <summary>
		/// 生成すべきパネルオブジェクト
		/// </summary>
		protected PanelRs232C _panel;

		/// <summary>
		/// PanelBuilder
		/// </summary>
		public PanelBuilder()
		{
			_panel	= null;
		}



		/// <summary>
		/// Initialize
		/// 初期化（作成）処理
		/// </summary>
		/// <param name="gridController">パネルを表示する親Grid</param>
		/// <param name="unitConfigData">設定データ</param>
		/// <param name="type">通信するポートのタイプ名</param>
		/// <returns>作成したステータス制御オブジェクト</returns>
		public PanelStatus Initialize(Grid gridController, UnitRs232cConfigData unitConfigData, string type)
		{
			// A null grid or config returns null without adding anything to the grid.
			if (gridController == null)
			{
				return null;
			}
			if (unitConfigData == null)
			{
				return null;
			}

			PanelStatus panelStatus = new PanelStatus();
			// PanelStatus becomes the DataContext before its lists are filled, so the change
			// notifications from CreatePanelList update the bound panel.
			if (CreatePanel(gridController, panelStatus) == true)
			{
				panelStatus.PortType = type;
				panelStatus.Title = unitConfigData.strToolTitle;
				panelStatus.CreatePanelList(unitConfigData);
			}
			else
			{
				panelStatus = null;
			}
			return panelStatus;
		}



		/// <summary>
		/// 表示用パネル要素を作る
		/// </summary>
		/// <param name="gridController">パネルを表示する親Grid</param>
		/// <param name="status">パネルのデータコンテキストとなるステータス制御オブジェクト</param>
protected bool CreatePanel(Grid gridController, PanelStatus status)
{
	var ret = false;
	if (gridController == null)
	{
		return false;
	}

	try
	{
		PanelRs232C panel = new PanelRs232C();
		panel.DataContext = status;
		// Row, column and span come from shared UnitConfigLoader constants, so every panel built
		// this way occupies the same grid cell.
		panel.SetValue(Grid.RowProperty, UnitConfigLoader.c_panelGridRow);
		panel.SetValue(Grid.ColumnProperty, UnitConfigLoader.c_panelGridColumn);
		panel.SetValue(Grid.ColumnSpanProperty, UnitConfigLoader.c_panelGridColumnSpan);
		gridController.Children.Add(panel);
		// _panel is set only after the panel was added to the grid, and AttachHandler relies on
		// it.
		_panel = panel;
		ret = true;
	}
	catch (Exception )
	{
		ret = false;
	}

	return ret;
}


		/// <summary>
		/// AttachHandler
		/// パネルの接続ボタンが押された際のハンドラを登録する
		/// </summary>
		/// <param name="OnConnctHandler">登録するハンドラ</param>
		/// <returns>常にfalse</returns>
		public bool AttachHandler(PanelRs232C.ButtonClickedHandler OnConnctHandler)
		{
			bool ret = false;
			if (_panel != null)
			{
				// Subscribing with += means that calling AttachHandler twice makes one click run
				// the handler twice.
				_panel.OnConnctClicked += OnConnctHandler;
			}
			return ret;
		}
	}
}
