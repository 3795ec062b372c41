/*
 * Builds a two-row WPF window from an XML settings file, taking the path from the first
 * command-line argument or falling back to RS232C.xml beside the executable. The unit created from
 * that file fills the grid, and a text box below it sends its contents as ASCII when Enter is
 * pressed. If creation fails, a message is shown and the method returns before the application
 * runs.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SendMessageTool.Units;

namespace SendMessageTool
{
	/// <summary>
	/// class Program
	/// RS232C Unit を読み込む最小のホストウィンドウ
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			var app = new Application();
			string pathFileName = (args.Length > 0) ? args[0] : Path.Combine(AppContext.BaseDirectory, "RS232C.xml");

			// 1行目にUnitのパネル、2行目に送信欄
			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var unit = new UnitCreater().CreateUnit(pathFileName, grid);
			if (unit == null)
			{
				MessageBox.Show("設定ファイルを読み込めませんでした: " + pathFileName);
				return;
			}

			// Enterで入力した文字列をASCIIで送信する
			var textSend = new TextBox { Margin = new Thickness(2) };
			// Row 1 puts the send box under the unit panel, which occupies row 0.
			textSend.SetValue(Grid.RowProperty, 1);
			textSend.KeyDown += (sender, e) =>
			{
				if (e.Key == Key.Enter)
				{
					// Encoding.ASCII turns any non-ASCII character into '?' before sending.
					unit.SendMessage(-1, Encoding.ASCII.GetBytes(textSend.Text));
				}
			};
			grid.Children.Add(textSend);

			app.Run(new Window { Title = "SendMessageTool", Content = grid, SizeToContent = SizeToContent.WidthAndHeight });
		}
	}
}
